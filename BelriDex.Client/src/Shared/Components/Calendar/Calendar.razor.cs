/*
 * Renders a month grid of day cells for the month containing Date, with weeks running Monday to
 * Sunday, and hands each cell to CalendarDay. OnParametersSet indexes CalendarEvents by date
 * before rendering. BuildRenderTree then walks a fixed count of cells, maps each cell index to a
 * date through FirstDayIndex and GetDate, and passes the matching event, if any, through
 * DayTemplate. Leading and trailing cells show dates from the neighbouring months and are flagged
 * through InCurrentMonth.
 */
using BelriDex.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BelriDex.Client.Shared.Components.Calendar
{
    using BelriDex.Shared.Models.ShiftPlan;

    public class Calendar<TDayContent> : ComponentBase where TDayContent : IHasDate, new()
    {
        private const string CssScope = "hv-calendar";
        /// <summary>
        /// Added as a valueless attribute to every element this component emits itself.
        /// </summary>
        private const string ScopeAttribute = "b-5op680f3zz";

        [Parameter]
        public int MonthCount { get; set; } = 1;
    
        [Parameter]
        public IEnumerable<TDayContent> CalendarEvents { get; set; }

        [Parameter]
        public RenderFragment<TDayContent> DayTemplate { get; set; }

        [Parameter]
        public RenderFragment<int> DayNumberTemplate { get; set; }

        [Parameter]
        public bool AlwaysDisplaySixWeeks { get; set; }

        [Parameter]
        public DateTime Date { get; set; }

        private DateTime StartDate => Date.StartOfMonth();

        /// <summary>
        /// Offset of the month's first day in a Monday-first week: Monday gives 0 and Sunday gives
        /// 6. A month starting on a Wednesday gives 2, so two cells from the previous month come
        /// first.
        /// </summary>
        private int FirstDayIndex => StartDate.DayOfWeek == DayOfWeek.Sunday ? 6 : (int)StartDate.DayOfWeek - 1;

        /// <summary>
        /// Both branches equal StartDate plus (dayIndex minus FirstDayIndex) days. With
        /// FirstDayIndex 2, cell 0 is two days before the first of the month and cell 2 is the
        /// first.
        /// </summary>
        private DateTime GetDate(int dayIndex)
        {
            var firstDayIndex = FirstDayIndex;
            return dayIndex >= firstDayIndex ? StartDate.AddDays(dayIndex - firstDayIndex) : StartDate.AddDays(-(firstDayIndex - dayIndex));
        }

        private bool InCurrentMonth(DateTime date) => date.Month == StartDate.Month;

        /// <summary>
        /// Rebuilt on every parameter set. A cell finds its event only when the event's Date equals
        /// the cell's computed date exactly, time part included.
        /// </summary>
        private Dictionary<DateTime, TDayContent> _eventsDictionary = new();
    
        /// <summary>
        /// Uses five weeks (35 cells) unless the leading offset plus the month length overflows
        /// them. A 31-day month starting on a Saturday needs 5 + 31 = 36 cells, so it gets 42. A
        /// 28-day February starting on a Monday still gets 35.
        /// </summary>
        private int GetMonthDayCount() => AlwaysDisplaySixWeeks ? 42 : FirstDayIndex + DateTime.DaysInMonth(StartDate.Year, StartDate.Month) > 35 ? 42 : 35;
        protected override void OnParametersSet()
        {
            // ToDictionary throws if two events share a Date, and a null CalendarEvents yields an
            // empty map.
            _eventsDictionary = CalendarEvents?.ToDictionary(x => x.Date) ?? new();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "calendar-month");
            builder.AddAttribute(2, ScopeAttribute);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "calendar-monthnav");
            builder.AddAttribute(5, ScopeAttribute);
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "calendar-monthname");
            builder.AddAttribute(8, ScopeAttribute);
            // "Y" is the current culture's year-month pattern.
            builder.AddContent(9, Date.ToString("Y"));
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(10, "\n    ");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "calendar-weekdaycontainer");
            builder.AddAttribute(13, ScopeAttribute);
            // Names come from the current culture, so they follow its language.
            var dayNames = CultureInfo.CurrentCulture.DateTimeFormat.DayNames;
            // Weeks start on Monday; Sunday (index 0) comes last.
            for (var weekday = 1; weekday <= 7; weekday++)
            {
                if (weekday > 1)
                {
                    builder.AddMarkupContent(14, "\n        ");
                }
                builder.OpenElement(15, "span");
                builder.AddAttribute(16, "class", "calendar-weekday");
                builder.AddAttribute(17, ScopeAttribute);
                // weekday % 7 turns 7 into 0, so Sunday is read last.
                builder.AddContent(18, dayNames[weekday % 7]);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.AddMarkupContent(19, "\n    ");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "calendar-daycontainer");
            builder.AddAttribute(22, ScopeAttribute);
            // Sequence numbers stay constant across loop iterations, as the renderer expects one
            // number per source position.
            for (var dayIndex = 0; dayIndex < GetMonthDayCount(); dayIndex++)
            {
                var date = GetDate(dayIndex);
                // When no event matches, item keeps its default value.
                _eventsDictionary.TryGetValue(date, out var item);
                builder.OpenComponent<CalendarDay>(23);
                builder.AddAttribute(24, nameof(CalendarDay.Date), date);
                builder.AddAttribute(25, nameof(CalendarDay.InCurrentMonth), InCurrentMonth(date));
                builder.AddAttribute(26, nameof(CalendarDay.DayIndex), dayIndex);
                // item is declared inside the loop, so each cell's fragment captures its own
                // event. Nothing is rendered into the cell body when item is null.
                builder.AddAttribute(27, nameof(CalendarDay.DayTemplate), (RenderFragment)(dayBuilder =>
                {
                    if (item != null)
                    {
                        dayBuilder.AddContent(28, DayTemplate(item));
                    }
                }));
                builder.AddAttribute(29, nameof(CalendarDay.DayNumberTemplate), DayNumberTemplate);
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
