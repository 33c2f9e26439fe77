/*
 * Admin page for planning which days of a season have shifts, and for editing each day's shift
 * config, capacity and comment in one request. OnInitializedAsync loads seasons, shift configs and
 * tenant settings. SetSelectedSeasonAsync then fetches the current season's plans into
 * _updateShiftPlansRequest, the one model shared by the calendar, the form rows and the submit.
 * Picking or unpicking days in MultiCalendar adds, restores, drops or flags plans in that list
 * through OnDaySelection. HandleValidSubmit sends the whole list and replaces it with the
 * service's reply, and BuildRenderTree draws everything by hand.
 */
using BlazorComponentUtilities;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using BelriDex.Shared.Models.Settings;
using System.Linq.Expressions;
using BelriDex.Shared.Models.ShiftPlan;

namespace BelriDex.Client.Pages.ShiftPlan;

[Authorize(Roles = "Administrator")]
[Route("/shift/plan/planner")]
public class Planner : ComponentBase
{
    /// <summary>
    /// Every element built here carries this attribute so the page's scoped CSS matches. The two markup
    /// strings in RenderShiftPlans hard-code the same value, so all three must change together.
    /// </summary>
    private const string CssScope = "b-l0enzm6src";

    /// <summary>
    /// The form's model. Only its ShiftPlans list is ever replaced, never the object itself, so the
    /// EditContext built on it stays bound to the live data.
    /// </summary>
    private UpdateShiftPlansRequest _updateShiftPlansRequest = new UpdateShiftPlansRequest() 
    { 
        ShiftPlans = new List<ShiftPlanModel>() 
    };
    private Dictionary<string, object> _editFormClasses = new() { { "class", "form-inline form-inline-rows" } };
    private EditContext _plannerEditContext;
    [Inject] private IAppDataService AppDataService { get; set; }
    [Inject] private IShiftService ShiftService { get; set; }
    private List<ShiftConfigModel> _shiftConfigs = new() { };
    private ICollection<SeasonModel> _seasons;
    private SeasonModel _selectedSeason = new SeasonModel();
    private TenantSettingModel _tenantSetting = new TenantSettingModel();
    private bool _loading = true;

    /// <summary>
    /// Palette shared by the legend and the plan rows. Both index it modulo its length, so a
    /// config's colour depends only on its position in _shiftConfigs.
    /// </summary>
    private string[] colors = Colors.Array;

    /// <summary>
    /// Builds the legend swatch style for the config at position i. For example, with a five-colour
    /// palette, i = 7 picks colors[2].
    /// </summary>
    private string ShiftConfigStyle(int i)
    {
        return new StyleBuilder()
            .AddStyle("border", $"1px solid silver")
            .AddStyle("background-color", colors[i % colors.Length])
            .Build();
    }

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        // This is created before the first await because Blazor renders while OnInitializedAsync
        // is suspended, and EditForm needs a non-null EditContext on that render.
        _plannerEditContext = new EditContext(_updateShiftPlansRequest);
        _seasons = await AppDataService.GetSeasonsAsync(force: false);
        _shiftConfigs = (await AppDataService.GetShiftConfigsAsync(force: false)).ToList();
        _tenantSetting = await AppDataService.GetTenantSettingAsync(false);

        // Single throws unless exactly one season is flagged current, so the page fails to load in
        // any other case.
        _selectedSeason = _seasons.Single(x => x.IsCurrent);
        await SetSelectedSeasonAsync(_selectedSeason);

        _loading = false;
    }

    private async Task SetSelectedSeasonAsync(SeasonModel selectedSeason)
    {
        _selectedSeason = selectedSeason;
        // Plans are reloaded from the service for the chosen season, which drops any unsaved
        // changes in the list.
        _updateShiftPlansRequest.ShiftPlans =
            (await ShiftService.GetShiftPlansAsync(seasonId: _selectedSeason.Id)).ToList();

        // The calendar highlights exactly the days that have a plan, so its selection starts in
        // step with the list.
        _selectedDays = _updateShiftPlansRequest.ShiftPlans.Select(x => x.Date).ToList();
    }

    private List<DateTime> _selectedDays = new();

    /// <summary>
    /// Keeps the plan list in step with the calendar. Matching is by DateTime equality on Date, so
    /// the calendar's date and the stored date must agree including time of day.
    /// </summary>
    private void OnDaySelection(MultiCalendar.DaySelectionChangedArgs e)
    {
        if (e.Change == MultiCalendar.DaySelectionChange.Added)
        {
            var itm = _updateShiftPlansRequest.ShiftPlans.FirstOrDefault(x => x.Date == e.Date);
            if (itm == null)
            {
                // A newly picked day gets the first config in _shiftConfigs, active or not. First
                // throws if the list is empty.
                _updateShiftPlansRequest.ShiftPlans.Add(new ShiftPlanModel()
                {
                    Date = e.Date,
                    ShiftConfigId = _shiftConfigs.First().Id
                });
            }
            else
            {
                // Re-picking a day that was flagged for deletion restores the existing plan
                // instead of adding a second one for the same date.
                itm.Deleted = false;
            }
        }
        else
        {
            var itm = _updateShiftPlansRequest.ShiftPlans.FirstOrDefault(x => x.Date == e.Date);
            if (itm != null)
            {
                // An Id of 0 marks a plan that was never saved, so it can simply be dropped. Saved
                // plans are kept and flagged so the update request carries the deletion.
                if (itm.Id == 0)
                {
                    _updateShiftPlansRequest.ShiftPlans.Remove(itm);
                }
                else
                {
                    itm.Deleted = true;
                }
            }
        }

        // The calendar calls back through a plain Action rather than an EventCallback, so this
        // component is not re-rendered automatically.
        StateHasChanged();
    }

    private async Task HandleValidSubmit()
    {
        _loading = true;
        _updateShiftPlansRequest.SeasonId = _selectedSeason.Id;
        // The list the service returns replaces the local one. Whatever it sends back, such as new
        // ids, becomes the basis for further edits.
        _updateShiftPlansRequest.ShiftPlans =
            (await ShiftService.UpdateShiftPlansAsync(_updateShiftPlansRequest)).ToList();
        _loading = false;
        StateHasChanged();
    }

    /// <summary>
    /// Layout: a loading overlay, then a row holding the calendar beside a column made of the
    /// colour legend and the plan form. Sequence numbers restart inside each child fragment because
    /// every fragment has its own builder.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Loading>(0);
        builder.AddAttribute(1, "Visible", _loading);
        builder.CloseComponent();

        builder.OpenComponent<Blazorise.Container>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<Blazorise.Div>(0);
            container.AddAttribute(1, "Flex", Blazorise.Flex.Row);
            container.AddAttribute(2, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<Blazorise.Div>(0);
                row.AddAttribute(1, "class", "col-max-width-300");
                row.AddAttribute(2, "ChildContent", (RenderFragment)RenderCalendar);
                row.CloseComponent();

                row.OpenComponent<Blazorise.Div>(3);
                row.AddAttribute(4, "Flex", Blazorise.Flex.Column);
                row.AddAttribute(5, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<Blazorise.Div>(0);
                    column.AddAttribute(1, "Flex", Blazorise.Flex.Row.Wrap);
                    column.AddAttribute(2, "ChildContent", (RenderFragment)RenderShiftConfigLegend);
                    column.CloseComponent();

                    column.OpenComponent<EditForm>(3);
                    column.AddAttribute(4, "EditContext", _plannerEditContext);
                    column.AddAttribute(5, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
                    // The form's context argument is unused. The rows bind straight to
                    // _updateShiftPlansRequest, which is also the EditContext's model.
                    column.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => RenderShiftPlans));
                    column.CloseComponent();
                }));
                row.CloseComponent();
            }));
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderCalendar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MultiCalendar>(0);
        // The calendar shows SeasonLength months, counted from the selected season's start date.
        builder.AddAttribute(1, "MonthCount", _tenantSetting.SeasonLength);
        builder.AddAttribute(2, "OnDaySelection", new Action<MultiCalendar.DaySelectionChangedArgs>(OnDaySelection));
        builder.AddAttribute(3, "StartDate", _selectedSeason.Start.Date);
        builder.AddAttribute(4, "SelectedDays", _selectedDays);
        builder.CloseComponent();
    }

    private void RenderShiftConfigLegend(RenderTreeBuilder builder)
    {
        // Here i is the config's position among all configs, as for the plan rows, so a legend
        // entry has the colour of its plans.
        foreach (var (shiftConfig, i) in _shiftConfigs.Select((x, i) => (x, i)).Where(x => x.x.Active))
        {
            builder.OpenComponent<Blazorise.Div>(0);
            builder.AddAttribute(1, "Style", ShiftConfigStyle(i));
            builder.AddAttribute(2, "Margin", Blazorise.Margin.Is2.FromEnd);
            builder.AddAttribute(3, "Padding", Blazorise.Padding.Is1.OnAll);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, shiftConfig.Name)));
            builder.CloseComponent();
        }
    }

    private void RenderShiftPlans(RenderTreeBuilder builder)
    {
        // Sorting before GroupBy puts the month groups in chronological order, since GroupBy keeps
        // the order in which keys first appear.
        var months = _updateShiftPlansRequest.ShiftPlans
            .OrderBy(x => x.Date)
            .GroupBy(x => new { x.Date.Year, x.Date.Month });

        foreach (var month in months)
        {
            // The month heading comes from the group's first day, formatted with the current
            // culture's year-month pattern.
            var monthStart = new DateTime(month.Key.Year, month.Key.Month, 1);
            // Sequence numbers are fixed per source position and are reused on each loop pass,
            // which is how Blazor's diffing expects loops to be written.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "font-weight: 600");
            builder.AddAttribute(2, CssScope);
            builder.AddContent(3, monthStart.ToString("Y"));
            builder.CloseElement();

            foreach (var shiftPlan in month.OrderBy(x => x.Date))
            {
                // The config is found by id in _shiftConfigs; a config missing from the list gives
                // -1 and the row stays uncoloured. Colours repeat past the end of the palette.
                var i = _shiftConfigs.FindIndex(x => x.Id == shiftPlan.ShiftConfigId);

                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "form-inline-row align-items-center py-1 pl-1");
                // position: relative anchors the deleted overlay added below to this row.
                builder.AddAttribute(6, "style", "position: relative; background-color: " + (i < 0 ? "transparent" : colors[i % colors.Length]));
                builder.AddAttribute(7, CssScope);

                builder.OpenElement(8, "label");
                builder.AddAttribute(9, "class", "form-check-label width-200 just-left");
                builder.AddAttribute(10, CssScope);
                // The date shows the abbreviated weekday followed by day.month.year, with no
                // leading zeros on day or month.
                builder.AddContent(11, shiftPlan.Date.ToString("ddd d.M.yyyy"));
                builder.CloseElement();

                builder.OpenComponent<InputSelect<int>>(12);
                builder.AddAttribute(13, "Class", "form-control mx-2 width-200");
                builder.AddAttribute(14, "Value", shiftPlan.ShiftConfigId);
                // Each pass of foreach has its own shiftPlan variable, so every row's callbacks
                // write to that row's plan only.
                builder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<int>(this, value => shiftPlan.ShiftConfigId = value));
                // The Input components require a ValueExpression to identify the field in the
                // EditContext and throw without one.
                builder.AddAttribute(16, "ValueExpression", (Expression<Func<int>>)(() => shiftPlan.ShiftConfigId));
                builder.AddAttribute(17, "ChildContent", (RenderFragment)RenderShiftConfigOptions);
                builder.CloseComponent();

                builder.OpenComponent<Blazorise.NumericEdit<int>>(18);
                builder.AddAttribute(19, "Class", "width-75");
                builder.AddAttribute(20, "Value", shiftPlan.Capacity);
                builder.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<int>(this, value => shiftPlan.Capacity = value));
                builder.AddAttribute(22, "ValueExpression", (Expression<Func<int>>)(() => shiftPlan.Capacity));
                builder.CloseComponent();

                builder.OpenComponent<InputText>(23);
                builder.AddAttribute(24, "class", "form-control mr-sm-2");
                builder.AddAttribute(25, "style", "width: inherit !important; flex-grow: 1");
                builder.AddAttribute(26, "placeholder", "Kommentti");
                builder.AddAttribute(27, "Value", shiftPlan.Comment);
                builder.AddAttribute(28, "ValueChanged", EventCallback.Factory.Create<string>(this, value => shiftPlan.Comment = value));
                builder.AddAttribute(29, "ValueExpression", (Expression<Func<string>>)(() => shiftPlan.Comment));
                builder.CloseComponent();

                // Rows flagged for deletion stay visible and are still sent on submit. The overlay
                // only marks them.
                if (shiftPlan.Deleted)
                {
                    builder.AddMarkupContent(30, "<div class=\"deleted-overlay\" b-l0enzm6src></div>");
                }

                builder.CloseElement();
            }
        }

        // A submit button inside the EditForm triggers validation, then HandleValidSubmit.
        builder.AddMarkupContent(31, "<button type=\"submit\" class=\"btn btn-primary mb-2\" b-l0enzm6src>Tallenna</button>");
    }

    private void RenderShiftConfigOptions(RenderTreeBuilder builder)
    {
        // Only active configs are offered as options, while the legend colours still follow each
        // config's position among all configs.
        foreach (var shiftConfig in _shiftConfigs.Where(x => x.Active))
        {
            builder.OpenElement(0, "option");
            // The option value is the config id, which InputSelect<int> parses back into
            // ShiftConfigId.
            builder.AddAttribute(1, "value", shiftConfig.Id);
            builder.AddAttribute(2, CssScope);
            builder.AddContent(3, shiftConfig.Name);
            builder.AddContent(4, " ");
            builder.AddContent(5, shiftConfig.WorkStart);
            builder.AddContent(6, " - ");
            builder.AddContent(7, shiftConfig.WorkEnd);
            builder.CloseElement();
        }
    }
}
