/*
 * Lists an instructor's shifts for the current season in a card, always showing upcoming shifts
 * and showing past ones only while a checkbox is ticked. On init it loads the season, fetches the
 * instructor's shifts for that range and keeps the result of the shift service's SanitizeShifts,
 * which is what gets counted and drawn. Past and upcoming are split by comparing each shift's
 * Start with DateTime.Today, local midnight. Each row shows start date and time, end time, and
 * badges for course shifts and planned shifts, styled by whether the shift lies before today.
 */
using BlazorComponentUtilities;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Models.Shift;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Pages.Instructors.Components;

public class InstructorShifts : ComponentBase
{
    [Parameter] public int Id { get; set; }
    [Inject] IShiftService _shiftService { get; set; } = null!;
    [Inject] IAppDataService _appDataService { get; set; } = null!;
    /// <summary>
    /// Starts empty so the header shows a count of 0 until loading finishes.
    /// </summary>
    ICollection<ShiftModel> _shifts = new List<ShiftModel>();


    string ShiftCss(ShiftModel shift)
    {
        var res = new CssBuilder("list-group-item list-group-item-fat d-flex justify-content-between align-items-center");
        // Any shift starting before today's midnight, such as yesterday evening, is drawn in the
        // lighter style.
        res = res.AddClass("list-group-item-light", shift.Start < DateTime.Today);
        return res.Build();
    }

    string BadgeCss(ShiftModel shift)
    {
        var res = new CssBuilder("badge badge-pill ml-1");
        // A shift starting exactly at midnight today matches neither of these two conditions, so
        // its badge keeps only the base classes.
        res = res.AddClass("badge-primary", shift.Start > DateTime.Today);
        res = res.AddClass("badge-secondary", shift.Start < DateTime.Today);
        return res.Build();
    }

    bool _loading;
    bool _showPastEvents;


    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        var period = await _appDataService.GetCurrentSeasonAsync();
        var shifts = await _shiftService.GetInstructorShiftsAsync(period.Start, period.End, Id);
        _shifts = _shiftService.SanitizeShifts(shifts);
        _loading = false;
    }

    /// <summary>
    /// The value comes from the checkbox's ChangeEventArgs and is cast to bool.
    /// </summary>
    void TogglePastEvents(object? value)
    {
        _showPastEvents = (bool)value!;
    }

    void RenderShift(RenderTreeBuilder builder, int sequence, ShiftModel shift)
    {
        // The region gives each row its own sequence space, so the inner numbers 0 to 13 can
        // repeat for every shift while all rows in one loop share the outer number.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "li");
        builder.AddAttribute(1, "class", ShiftCss(shift));
        builder.OpenElement(2, "span");
        // "g" gives the short date and time and "t" only the time, both in the current culture.
        builder.AddContent(3, shift.Start.ToString("g"));
        builder.CloseElement();
        builder.AddMarkupContent(4, "<i class=\"fas fa-arrow-right mx-1\"></i>");
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "mr-auto");
        builder.AddContent(7, shift.End.ToString("t"));
        builder.CloseElement();
        if (shift.ShiftType == ShiftType.Course)
        {
            builder.OpenElement(8, "span");
            builder.AddAttribute(9, "class", BadgeCss(shift));
            builder.AddContent(10, "K");
            builder.CloseElement();
        }
        if (shift.IsPlanned)
        {
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", BadgeCss(shift));
            builder.AddMarkupContent(13, "<i class=\"fas fa-star\"></i>");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseRegion();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card overlay-container mb-2");
        builder.OpenComponent<SubLoading>(2);
        builder.AddAttribute(3, "Visible", _loading);
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card-header");
        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", "navbar-brand h1 mb-0");
        builder.AddContent(8, "Vuorot: ");
        // The count covers every shift, including past ones while they are hidden.
        builder.AddContent(9, _shifts.Count);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.OpenElement(11, "ul");
        builder.AddAttribute(12, "class", "list-group mb-2 list-group-flush");

        builder.OpenElement(13, "li");
        builder.AddAttribute(14, "class", "list-group-item list-group-item-fat list-group-item-secondary d-flex justify-content-between align-items-center");
        builder.AddMarkupContent(15, "<span>Menneet</span>");
        builder.OpenElement(16, "label");
        builder.AddAttribute(17, "class", "ml-auto");
        builder.OpenElement(18, "input");
        builder.AddAttribute(19, "type", "checkbox");
        builder.AddAttribute(20, "class", "mr-1");
        builder.AddAttribute(21, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, args => TogglePastEvents(args.Value)));
        // A null value drops the checked attribute, so the box is unticked when the flag is false.
        builder.AddAttribute(22, "checked", _showPastEvents ? "checked" : null);
        builder.CloseElement();
        builder.AddContent(23, "Näytä");
        builder.CloseElement();
        builder.CloseElement();

        if (_showPastEvents)
        {
            foreach (var shift in _shifts.Where(x => x.Start < DateTime.Today))
            {
                RenderShift(builder, 24, shift);
            }
        }

        builder.AddMarkupContent(25, "<li class=\"list-group-item list-group-item-fat font-weight-bolder\">Tulevat</li>");
        // A shift starting exactly at midnight today counts as upcoming.
        foreach (var shift in _shifts.Where(x => x.Start >= DateTime.Today))
        {
            RenderShift(builder, 26, shift);
        }

        // The empty message appears only when there are no shifts at all; if only past shifts
        // exist and they are hidden, the upcoming section is simply left blank.
        if (_shifts.Count == 0)
        {
            builder.AddMarkupContent(27, "<li class=\"list-group-item list-group-item-fat\">Ei vuoroja</li>");
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
