/*
 * Lets the user choose a date range, starting with the current season, and reports it to the
 * parent through DateChanged as a start and end pair on every change. The two pickers edit _start
 * and _end directly. The season buttons replace both values with a whole season, found by looking
 * up the season that contains the day just before the start or just after the end. After each
 * season change the same lookups decide whether the previous and next buttons are disabled.
 */
using Blazorise;
using Blazorise.Icons.FontAwesome;
using BelriDex.Client.Services;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace BelriDex.Client.Pages.Report;
public class SeasonNavBar : ComponentBase
{
    private DatePicker<DateTime> _startPicker;
    private DatePicker<DateTime> _endPicker;

    /// <summary>
    /// The range reported to the parent; the pickers, the season buttons and the adjacent-season
    /// lookups all read and write these two fields.
    /// </summary>
    private DateTime _start;
    private DateTime _end;

    /// <summary>
    /// These disable the step buttons and are recomputed only in ToggleButtonsAsync, which
    /// SetSeasonAsync calls; editing a picker by hand leaves them as they were.
    /// </summary>
    private bool _previousDisabled;
    private bool _nextDisabled;

    [Inject] private IAppDataService AppDataService { get; set; }
    [Parameter] public EventCallback<(DateTime, DateTime)> DateChanged { get; set; }

    [Inject] private ILogger<SeasonNavBar> _logger { get; set; }

    /// <summary>
    /// Each picker change reports the full pair with the other bound unchanged, so the parent
    /// always receives both bounds together.
    /// </summary>
    private async Task OnEndChanged(DateTime value)
    {
        _end = value;
        await DateChanged.InvokeAsync((_start, _end));
    }

    private async Task OnStartChanged(DateTime value)
    {
        _start = value;
        await DateChanged.InvokeAsync((_start, _end));
    }

    protected override async Task OnInitializedAsync()
    {
        // Seasons are fetched before the current season is looked up; the return value is not kept
        // here.
        await AppDataService.GetSeasonsAsync(false);
        await SelectThisSeasonAsync();
    }

    private async Task SelectThisSeasonAsync()
    {
        var thisSeason = await AppDataService.GetCurrentSeasonAsync();

        await SetSeasonAsync(thisSeason);
    }

    /// <summary>
    /// Sets both bounds first because ToggleButtonsAsync looks up the seasons around the new _start
    /// and _end; only after that is the parent told of the new range.
    /// </summary>
    private async Task SetSeasonAsync(SeasonModel season)
    {
        _start = season.Start;
        _end = season.End;

        await ToggleButtonsAsync();

        await DateChanged.InvokeAsync((_start, _end));
    }

    private async Task SelectPreviousSeasonAsync()
    {
        // The previous season is the one that contains the day before _start, so a hand-edited
        // _start changes which season is found; when none is found, nothing changes.
        var previousSeason = await AppDataService.GetSeasonByDateAsync(_start.AddDays(-1));
        if (previousSeason is null) return;

        await SetSeasonAsync(previousSeason);
    }

    private async Task ToggleButtonsAsync()
    {
        // A button is disabled when no season covers the day just outside the range on its side.
        // For example, if the range starts on day S and no season contains day S minus one, the
        // previous button is disabled.
        var previous = await AppDataService.GetSeasonByDateAsync(_start.AddDays(-1));
        var next = await AppDataService.GetSeasonByDateAsync(_end.AddDays(1));

        _previousDisabled = previous is null;
        _nextDisabled = next is null;
    }

    private async Task SelectNextSeasonAsync()
    {
        // Mirrors the previous-season lookup, using the day after _end.
        var nextSeason = await AppDataService.GetSeasonByDateAsync(_end.AddDays(1));
        if (nextSeason is null) return;

        await SetSeasonAsync(nextSeason);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddAttribute(1, "Flex", Flex.JustifyContent.Center);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Button>(3);
            content.AddAttribute(4, "Color", Color.Primary);
            content.AddAttribute(5, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, SelectPreviousSeasonAsync));
            content.AddAttribute(6, "Disabled", _previousDisabled);
            content.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, "Edellinen kausi")));
            content.CloseComponent();

            content.OpenComponent<Div>(9);
            content.AddAttribute(10, "Position", Position.Relative);
            content.AddAttribute(11, "ChildContent", (RenderFragment)(wrapper =>
            {
                wrapper.OpenComponent<DatePicker<DateTime>>(12);
                // The picker shows _start and passes edits to OnStartChanged; the captured
                // reference stores the component instance in _startPicker.
                wrapper.AddAttribute(13, "Date", _start);
                wrapper.AddAttribute(14, "class", "width-200 text-center");
                wrapper.AddAttribute(15, "DateChanged", EventCallback.Factory.Create<DateTime>(this, OnStartChanged));
                wrapper.AddComponentReferenceCapture(16, value => _startPicker = (DatePicker<DateTime>)value);
                wrapper.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<Icon>(17);
            content.AddAttribute(18, "Name", FontAwesomeIcons.ArrowRight);
            content.AddAttribute(19, "Flex", Flex.AlignSelf.Center);
            content.AddAttribute(20, "Margin", Margin.Is2.OnX);
            content.CloseComponent();

            content.OpenComponent<Div>(21);
            content.AddAttribute(22, "Position", Position.Relative);
            content.AddAttribute(23, "ChildContent", (RenderFragment)(wrapper =>
            {
                wrapper.OpenComponent<DatePicker<DateTime>>(24);
                wrapper.AddAttribute(25, "Date", _end);
                wrapper.AddAttribute(26, "class", "width-200 text-center");
                wrapper.AddAttribute(27, "DateChanged", EventCallback.Factory.Create<DateTime>(this, OnEndChanged));
                wrapper.AddComponentReferenceCapture(28, value => _endPicker = (DatePicker<DateTime>)value);
                wrapper.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<Button>(29);
            content.AddAttribute(30, "Color", Color.Primary);
            content.AddAttribute(31, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, SelectNextSeasonAsync));
            content.AddAttribute(32, "Disabled", _nextDisabled);
            content.AddAttribute(33, "ChildContent", (RenderFragment)(text => text.AddContent(34, "Seuraava kausi")));
            content.CloseComponent();

            content.OpenComponent<Button>(35);
            content.AddAttribute(36, "Color", Color.Primary);
            // This button has no disabled state and runs the same current-season lookup as
            // initialisation.
            content.AddAttribute(37, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, SelectThisSeasonAsync));
            content.AddAttribute(38, "ChildContent", (RenderFragment)(text => text.AddContent(39, "Nykyinen kausi")));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
