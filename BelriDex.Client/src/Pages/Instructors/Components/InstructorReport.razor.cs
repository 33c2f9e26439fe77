/*
 * Shows a card with one instructor's pay so far in the current season, split into lessons, courses
 * and other work plus their total, each formatted as currency. On init it loads the instructor and
 * the current season, then fetches the sum report from season start up to the earlier of now and
 * season end. Administrators get a button that opens a modal prefilled for recording other work,
 * and saving in that modal fetches the report again. The render tree is built by hand with fixed
 * sequence numbers and captures the modal reference the button needs.
 */
using BelriDex.Client.Extensions;
using BelriDex.Client.Pages.Event.Components;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Report;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Pages.Instructors.Components;

public class InstructorReport : ComponentBase
{
    /// <summary>
    /// Instructor id, used for the instructor lookup, the report query, the link to all events and
    /// the InstructorId of a new event.
    /// </summary>
    [Parameter] public int Id { get; set; }
    [Inject] IReportService ReportService { get; set; } = null!;
    [Inject] IInstructorService InstructorService { get; set; } = null!;
    [Inject] IAppDataService AppDataService { get; set; } = null!;
    [Inject] NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Starts as an empty report so the first render, before the fetch completes, has amounts to
    /// read.
    /// </summary>
    InstructorSumReport _report = new();
    InstructorModel _instructor = new();
    /// <summary>
    /// RefreshReport reads Start and End from this, so it relies on OnInitializedAsync having
    /// loaded the season first.
    /// </summary>
    SeasonModel? _season;
    /// <summary>
    /// Assigned by the reference capture during rendering, so OnAddOtherClick works only after the
    /// component has rendered once.
    /// </summary>
    OtherWorkModal _otherWorkModal = null!;


    /// <summary>
    /// Drives the SubLoading overlay through its Visible parameter.
    /// </summary>
    bool _loading;

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        // The lookup loads the list anew when Id is not cached yet, such as an instructor created
        // after the list was loaded.
        _instructor = (await InstructorService.GetInstructorAsync(Id))!;
        _season = await AppDataService.GetCurrentSeasonAsync();
        // The flag is cleared here, then RefreshReport sets it again for the report fetch and
        // clears it when that is done.
        _loading = false;
        await RefreshReport();
    }

    async Task RefreshReport()
    {
        _loading = true;
        // Local time including time of day, so today's report includes events up to this moment.
        var today = DateTime.Now;
        // The end date is clamped to the season end: viewing a season that ended in May during
        // June gives the report up to season end, while during the season it runs up to now.
        _report = await ReportService.GetInstructorSumReportAsync(_season.Start, today > _season.End ? _season.End : today, Id);
        _loading = false;
    }

    void OnShowAllClick()
    {
        NavigationManager.NavigateTo($"/instructor/{Id}/events");
    }

    async Task OnAddOtherClick()
    {
        // The start comes from the Next30Min extension applied to now, and the event lasts one
        // hour from it.
        var eventStart = DateTime.Now.Next30Min();
        // Prefilled as an availability event for this instructor that is hidden from the calendar;
        // the modal shows it for editing before any save.
        var eventModel = new EventModel
        {
            Start = eventStart,
            End = eventStart.AddHours(1),
            Discipline = DisciplineType.MC,
            InstructorId = Id,
            Type = EventType.InstructorAvailable,
            HideFromCalendar = true
        };
        await _otherWorkModal.OpenModal(eventModel);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card overlay-container");
        builder.OpenComponent<SubLoading>(2);
        builder.AddAttribute(3, "Visible", _loading);
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card-header d-flex justify-content-between align-items-center");
        builder.AddMarkupContent(6, "<span class=\"navbar-brand h1 mb-0\">Opetukset</span>");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "ml-auto");
        builder.OpenComponent<AuthorizeView>(9);
        builder.AddAttribute(10, "Roles", "Administrator");
        // AuthorizeView renders this fragment only for users in the Administrator role; the
        // authentication state passed in is not used.
        builder.AddAttribute(11, "ChildContent", (RenderFragment<AuthenticationState>)(context => adminBuilder =>
        {
            adminBuilder.OpenElement(12, "button");
            adminBuilder.AddAttribute(13, "class", "btn btn-secondary btn-sm");
            adminBuilder.AddAttribute(14, "type", "button");
            adminBuilder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAddOtherClick));
            adminBuilder.AddMarkupContent(16, "<i class=\"fas fa-plus mr-1\"></i>Korvaus");
            adminBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.OpenElement(17, "button");
        builder.AddAttribute(18, "class", "btn btn-primary btn-sm");
        builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnShowAllClick));
        builder.AddMarkupContent(20, "<i class=\"fas fa-table mr-1\"></i>Kaikki");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(21, "div");
        builder.OpenElement(22, "ul");
        builder.AddAttribute(23, "class", "list-group mb-2 list-group-flush");

        builder.OpenElement(24, "li");
        builder.AddAttribute(25, "class", "list-group-item list-group-item-fat d-flex justify-content-between align-items-center");
        builder.AddMarkupContent(26, "<span>Yksärit ja ryhmät:</span>");
        builder.OpenElement(27, "span");
        builder.AddContent(28, _report.Lessons.ToString("C"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(29, "li");
        builder.AddAttribute(30, "class", "list-group-item list-group-item-fat d-flex justify-content-between align-items-center");
        builder.AddMarkupContent(31, "<span>Kurssit:</span>");
        builder.OpenElement(32, "span");
        builder.AddContent(33, _report.Courses.ToString("C"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(34, "li");
        builder.AddAttribute(35, "class", "list-group-item list-group-item-fat d-flex justify-content-between align-items-center");
        builder.AddMarkupContent(36, "<span>Muut:</span>");
        builder.OpenElement(37, "span");
        builder.AddContent(38, _report.Other.ToString("C"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(39, "li");
        builder.AddAttribute(40, "class", "list-group-item list-group-item-fat d-flex justify-content-between align-items-center font-weight-bold");
        builder.AddMarkupContent(41, "<span>Yhteensä:</span>");
        builder.OpenElement(42, "span");
        // The total is summed here from the three shown parts, so it always matches the rows above
        // it.
        builder.AddContent(43, (_report.Other + _report.Lessons + _report.Courses).ToString("C"));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<OtherWorkModal>(44);
        // The save callback ignores its EventChangedArgs and just reruns RefreshReport, which
        // updates the amounts and rerenders the card.
        builder.AddAttribute(45, "OnSaveCallback", EventCallback.Factory.Create<EventChangedArgs>(this, RefreshReport));
        builder.AddComponentReferenceCapture(46, value => _otherWorkModal = (OtherWorkModal)value);
        builder.CloseComponent();
    }
}
