/*
 * Shows a modal that lets the user tick which participants of a course event attended, and saves
 * those ticks. OpenModal stores the event, seeds _attendance from its participant list, and shows
 * the Modal instance captured during rendering. The switches write only into _attendance.
 * SaveAttendance sends the ticked ids to the course service, then rebuilds the state from the ids
 * the service returns and notifies the parent through OnParticipantsSavedCallback. OpenModal needs
 * the component to have rendered once, because the Modal reference is null until then.
 */
using System.Linq.Expressions;
using Blazorise;
using BelriDex.Client.Services;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Event;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Pages.Event.Components;

public class ShowCourseEventModal : ComponentBase
{
    /// <summary>
    /// The empty instance is what renders before OpenModal supplies a real event.
    /// </summary>
    private EventModel _eventModel { get; set; } = new();
    /// <summary>
    /// Maps participant id to its switch state. Every participant in _eventModel.Participants needs
    /// an entry, because RenderParticipantRow indexes the dictionary directly and a missing id
    /// would throw KeyNotFoundException.
    /// </summary>
    private Dictionary<int, bool> _attendance = new();
    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, and null before the first render.
    /// </summary>
    private Modal _showCourseEventModal = null!;
    /// <summary>
    /// Drives the Loading and Disabled state of the save button while the service call is pending.
    /// </summary>
    private bool _loading;

    [Parameter]
    public EventCallback OnParticipantsSavedCallback { get; set; }

    [Inject] private ICourseService _courseService { get; set; } = null!;

    public async Task OpenModal(EventModel model)
    {
        _eventModel = model;

        // Example: participants 3, 5 and 8 with EventParticipants [5] give {3:false, 5:true,
        // 8:false}. Duplicate participant ids would make ToDictionary throw.
        _attendance = _eventModel.Participants.ToDictionary(p => p.Id, p => _eventModel.EventParticipants.Contains(p.Id));

        await _showCourseEventModal.Show();
    }

    /// <summary>
    /// Setting _loading before the first await lets Blazor re-render with the button disabled while
    /// the request runs.
    /// </summary>
    private async Task SaveAttendance()
    {
        _loading = true;

        // Only ticked ids are sent. Unticked participants are simply left out rather than sent as
        // false.
        List<int> participantIds = _attendance.Where(x => x.Value).Select(x => x.Key).ToList();

        List<int> updated = (await _courseService.UpdateCourseEventParticipantsAsync(_eventModel.Id, participantIds)).ToList();
        // The state is rebuilt from the service's returned list, not the sent one, so the switches
        // show what was actually stored. Returned ids that are not participants get no switch but
        // are kept in EventParticipants.
        _attendance = _eventModel.Participants.ToDictionary(p => p.Id, p => updated.Contains(p.Id));

        _eventModel.EventParticipants = updated;

        await OnParticipantsSavedCallback.InvokeAsync();

        _loading = false;
    }

    private async Task HideModal()
    {
        await _showCourseEventModal.Hide();
    }

    /// <summary>
    /// Sequence numbers are fixed per source location and kept apart across the helpers. The header
    /// uses 4–16, the body 18–82, the footer 84–98 and the reference capture 99, so Blazor's diff
    /// can match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Modal>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(modal =>
        {
            modal.OpenComponent<ModalContent>(2);
            modal.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ModalHeader>(4);
                content.AddAttribute(5, "ChildContent", (RenderFragment)RenderHeader);
                content.CloseComponent();

                content.OpenComponent<ModalBody>(18);
                content.AddAttribute(19, "ChildContent", (RenderFragment)RenderBody);
                content.CloseComponent();

                content.OpenComponent<ModalFooter>(84);
                content.AddAttribute(85, "ChildContent", (RenderFragment)RenderFooter);
                content.CloseComponent();
            }));
            modal.CloseComponent();
        }));
        // The reference capture comes after the ChildContent attribute, because Blazor requires
        // attributes to directly follow OpenComponent.
        builder.AddComponentReferenceCapture(99, component => _showCourseEventModal = (Modal)component);
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalTitle>(6);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(title =>
        {
            title.OpenElement(8, "span");
            title.AddContent(9, _eventModel.Title);
            title.CloseElement();
            title.AddMarkupContent(10, " ");
            title.OpenElement(11, "span");
            // "g" gives the start date and time, "t" only the end time, so sessions crossing
            // midnight show no end date.
            title.AddContent(12, _eventModel.Start.ToString("g"));
            title.AddContent(13, " - ");
            title.AddContent(14, _eventModel.End.ToString("t"));
            title.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<CloseButton>(16);
        builder.CloseComponent();
    }

    private void RenderBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Table>(20);
        builder.AddAttribute(21, "Narrow", true);
        builder.AddAttribute(22, "Striped", true);
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(table =>
        {
            table.OpenComponent<TableHeader>(24);
            table.AddAttribute(25, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<TableRow>(26);
                header.AddAttribute(27, "ChildContent", (RenderFragment)(row =>
                {
                    AddHeaderCell(row, 28, "Nimi");
                    AddHeaderCell(row, 32, "Huoltaja");
                    AddHeaderCell(row, 36, "Maksu");
                    AddHeaderCell(row, 40, "Paikalla");
                }));
                header.CloseComponent();
            }));
            table.CloseComponent();

            table.OpenComponent<TableBody>(44);
            table.AddAttribute(45, "ChildContent", (RenderFragment)(body =>
            {
                // Every row reuses sequence 46 and has no key, so rows are diffed by position in
                // the participant list.
                foreach (ParticipantModel p in _eventModel.Participants)
                {
                    body.OpenComponent<TableRow>(46);
                    body.AddAttribute(47, "ChildContent", (RenderFragment)(row => RenderParticipantRow(row, p)));
                    body.CloseComponent();
                }
            }));
            table.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderParticipantRow(RenderTreeBuilder builder, ParticipantModel p)
    {
        builder.OpenComponent<TableRowHeader>(48);
        builder.AddAttribute(49, "ChildContent", (RenderFragment)(cell => cell.AddContent(50, p.Name)));
        builder.CloseComponent();

        builder.OpenComponent<TableRowCell>(52);
        builder.AddAttribute(53, "ChildContent", (RenderFragment)(cell =>
        {
            cell.AddContent(54, p.CustomerName);
            cell.AddContent(55, ", ");
            cell.AddContent(56, p.CustomerPhone);
        }));
        builder.CloseComponent();

        builder.OpenComponent<TableRowCell>(58);
        builder.AddAttribute(59, "ChildContent", (RenderFragment)(cell =>
        {
            if (p.PaymentOk)
            {
                AddStatusBadge(cell, 60, Color.Success, IconName.Check, "OK");
            }
            else
            {
                AddStatusBadge(cell, 68, Color.Danger, IconName.Times, "Ei");
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<TableRowCell>(77);
        builder.AddAttribute(78, "ChildContent", (RenderFragment)(cell =>
        {
            cell.OpenComponent<Switch<bool>>(79);
            // Checked, CheckedChanged and CheckedExpression together form a two-way binding on the
            // same dictionary entry. Toggling changes only local state until the save button is
            // clicked.
            cell.AddAttribute(80, "Checked", _attendance[p.Id]);
            cell.AddAttribute(81, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => { _attendance[p.Id] = value; }));
            cell.AddAttribute(82, "CheckedExpression", (Expression<Func<bool>>)(() => _attendance[p.Id]));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderFooter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(86);
        builder.AddAttribute(87, "Color", Color.Secondary);
        // Hiding does not reset _attendance. Unsaved toggles stay until the next OpenModal
        // rebuilds it from the model.
        builder.AddAttribute(88, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, HideModal));
        builder.AddAttribute(89, "ChildContent", (RenderFragment)(button => button.AddContent(90, "Sulje")));
        builder.CloseComponent();

        builder.OpenComponent<Button>(92);
        builder.AddAttribute(93, "Color", Color.Primary);
        builder.AddAttribute(94, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAttendance));
        // Showing the spinner and disabling the button together block a second click during a
        // pending save.
        builder.AddAttribute(95, "Loading", _loading);
        builder.AddAttribute(96, "Disabled", _loading);
        builder.AddAttribute(97, "ChildContent", (RenderFragment)(button => button.AddContent(98, "Tallenna")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence, sequence+1 and sequence+2. That is why callers space header cells four apart:
    /// 28, 32, 36 and 40.
    /// </summary>
    private static void AddHeaderCell(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenComponent<TableHeaderCell>(sequence);
        builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(cell => cell.AddContent(sequence + 2, text)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Consumes sequence through sequence+7. The two callers use 60 (up to 67) and 68 (up to 75),
    /// which stays below the next cell's 77.
    /// </summary>
    private static void AddStatusBadge(RenderTreeBuilder builder, int sequence, Color color, IconName iconName, string text)
    {
        builder.OpenComponent<Badge>(sequence);
        builder.AddAttribute(sequence + 1, "Color", color);
        builder.AddAttribute(sequence + 2, "Pill", true);
        builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(badge =>
        {
            badge.OpenComponent<Icon>(sequence + 4);
            badge.AddAttribute(sequence + 5, "Name", iconName);
            badge.AddAttribute(sequence + 6, "Margin", Margin.Is1.FromEnd);
            badge.CloseComponent();
            badge.AddContent(sequence + 7, text);
        }));
        builder.CloseComponent();
    }
}
