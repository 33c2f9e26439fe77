using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Shared.Components;

/// <summary>
/// MonthCount month grids (weeks starting on Monday) from the month of StartDate, where days are
/// picked and unpicked by clicking. SelectedDays is the caller's own list: a click adds the day to
/// it or removes it, then reports the change through OnDaySelection.
/// </summary>
public class MultiCalendar : ComponentBase
{
    /// <summary>
    /// Whether a day was picked or unpicked.
    /// </summary>
    public enum DaySelectionChange
    {
        Added,
        Removed
    }

    /// <summary>
    /// The clicked day (midnight) and what happened to it.
    /// </summary>
    public class DaySelectionChangedArgs
    {
        public DateTime Date { get; set; }
        public DaySelectionChange Change { get; set; }
    }

    [Parameter]
    public int MonthCount { get; set; } = 1;

    [Parameter]
    public DateTime StartDate { get; set; } = DateTime.Today;

    [Parameter]
    public List<DateTime> SelectedDays { get; set; } = new();

    /// <summary>
    /// A plain callback: the caller re-renders itself if it needs to.
    /// </summary>
    [Parameter]
    public Action<DaySelectionChangedArgs>? OnDaySelection { get; set; }

    private bool IsSelected(DateTime date) => SelectedDays.Any(x => x.Date == date);

    private void ToggleDay(DateTime date)
    {
        DaySelectionChange change;
        if (IsSelected(date))
        {
            SelectedDays.RemoveAll(x => x.Date == date);
            change = DaySelectionChange.Removed;
        }
        else
        {
            SelectedDays.Add(date);
            change = DaySelectionChange.Added;
        }
        OnDaySelection?.Invoke(new DaySelectionChangedArgs { Date = date, Change = change });
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var firstMonth = new DateTime(StartDate.Year, StartDate.Month, 1);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "multi-calendar");
        for (var i = 0; i < Math.Max(1, MonthCount); i++)
        {
            RenderMonth(builder, 2, firstMonth.AddMonths(i));
        }
        builder.CloseElement();
    }

    private void RenderMonth(RenderTreeBuilder builder, int sequence, DateTime month)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "table");
        builder.AddAttribute(1, "class", "table table-sm table-borderless text-center mb-3");

        builder.OpenElement(2, "thead");
        builder.OpenElement(3, "tr");
        builder.OpenElement(4, "th");
        builder.AddAttribute(5, "colspan", 7);
        builder.AddAttribute(6, "class", "text-capitalize");
        builder.AddContent(7, month.ToString("Y", CultureInfo.CurrentCulture));
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(8, "tr");
        var dayNames = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
        // DayNames is Sunday-first; Monday (1) comes first here and Sunday (7 % 7 = 0) last.
        for (var weekday = 1; weekday <= 7; weekday++)
        {
            builder.OpenElement(9, "th");
            builder.AddAttribute(10, "class", "font-weight-normal text-muted");
            builder.AddContent(11, dayNames[weekday % 7]);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "tbody");
        // Monday-based column of the 1st: Monday 0 ... Sunday 6.
        var offset = ((int)month.DayOfWeek + 6) % 7;
        var days = DateTime.DaysInMonth(month.Year, month.Month);
        for (var cell = 0; cell < offset + days; cell += 7)
        {
            builder.OpenElement(13, "tr");
            for (var column = 0; column < 7; column++)
            {
                var day = cell + column - offset + 1;
                builder.OpenElement(14, "td");
                builder.AddAttribute(15, "class", "p-0");
                if (day >= 1 && day <= days)
                {
                    var date = new DateTime(month.Year, month.Month, day);
                    builder.OpenElement(16, "button");
                    builder.AddAttribute(17, "type", "button");
                    builder.AddAttribute(18, "class", IsSelected(date) ? "btn btn-sm btn-primary w-100" : "btn btn-sm btn-light w-100");
                    builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleDay(date)));
                    builder.AddContent(20, day);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseRegion();
    }
}
