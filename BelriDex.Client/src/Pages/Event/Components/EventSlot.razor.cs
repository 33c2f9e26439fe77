/*
 * Renders one clickable time slot for an instructor at a given time, highlighted while the mouse
 * is over it. Each menu choice builds a new EventModel that starts at the slot's time for that
 * instructor and hands it to the parent through OnClickCallback. The choice made sets the event
 * type and discipline. Pasting goes through the event service, which holds the clipboard, and then
 * notifies the parent through OnPasteCallback.
 */
using BelriDex.Client.Services;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Extensions;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using BlazorComponentUtilities;
using BelriDex.Shared.Models.Event;

namespace BelriDex.Client.Pages.Event.Components;

public partial class EventSlot
{
    /// <summary>
    /// OnMouseOver and OnMouseOut toggle this flag, and CssClass adds event-slot-hover only while
    /// it is true.
    /// </summary>
    private bool _mouseOver;

    private ICollection<DisciplineType> _popperDisciplines = new List<DisciplineType>();

    [Parameter]
    public int Height { get; set; }

    [Parameter]
    public DateTime DateTime { get; set; }

    [Parameter]
    public InstructorModel Instructor { get; set; } = new InstructorModel();

    [Parameter]
    public string? Id { get; set; }

    [Parameter]
    public EventCallback<EventModel> OnClickCallback { get; set; }

    [Parameter]
    public EventCallback OnPasteCallback { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Inject]
    private IEventService EventService { get; set; } = null!;

    /// <summary>
    /// A Height of 40 gives an inline height of 40px.
    /// </summary>
    private string CssStyle => 
        new StyleBuilder()
            .AddStyle("height", $"{Height}px")
            .Build();

    private string CssClass =>
        new CssBuilder()
            .AddClass("event-slot")
            .AddClass("event-slot-hover", _mouseOver)
            .AddClass("justify-content-center")
            .AddClass("align-items-center")
            .AddClass("d-flex")
            .Build();

    private void OnMouseOver()
    {
        _mouseOver = true;
    }

    private void OnMouseOut()
    {
        _mouseOver = false;
    }

    /// <summary>
    /// The colon is escaped for the format string, so a 09:30 slot shows as "Name, 09:30" on a
    /// 24-hour clock.
    /// </summary>
    private string MenuTitle() => $"{Instructor.Name}, {DateTime:HH\\:mm}";

    private void OnPopperDisciplineClick(DisciplineType discipline)
    {
        OnClickCallback.InvokeAsync(new EventModel
        {
            Start = DateTime,
            Discipline = discipline,
            InstructorId = Instructor.Id,
            Type = EventType.Lesson
        });
    }

    private void OnPopperPauseClick()
    {
        OnClickCallback.InvokeAsync(new EventModel
        {
            Start = DateTime,
            Discipline = DisciplineType.NotSpecified,
            InstructorId = Instructor.Id,
            Type = EventType.Pause
        });
    }

    private void OnPopperOtherClick()
    {
        // Only this choice sets End, one hour after the slot start.
        OnClickCallback.InvokeAsync(new EventModel
        {
            Start = DateTime,
            End = DateTime.AddHours(1),
            Discipline = DisciplineType.NotSpecified,
            InstructorId = Instructor.Id,
            Type = EventType.OtherWork
        });
    }

    private async Task OnPopperPasteClickAsync()
    {
        // The paste finishes before the parent is told to refresh, so the refresh can include the
        // pasted event.
        await EventService.PasteEventAsync(Instructor.Id, DateTime);

        // Refresh parent
        await OnPasteCallback.InvokeAsync();
    }

    private bool HasClipboardContent
    {
        get { return EventService.HasClipboardContent; }
    }

    private bool CanPasteEvent()
    {
        // The clipboard is checked first, so the service's CanPasteEvent is only asked when there
        // is something to paste.
        if (!HasClipboardContent)
            return false;

        return EventService.CanPasteEvent(Instructor);
    }
}
