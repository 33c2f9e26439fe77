/*
 * Renders one calendar cell as a div that shows the day of the month, either through the caller's
 * DayNumberTemplate or a default number div, followed by the DayTemplate content when one is
 * given. Calendar supplies all parameters for each cell.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Shared.Components.Calendar
{
    public class CalendarDay : ComponentBase
    {
        /// <summary>
        /// Valueless attribute added to each element this component emits.
        /// </summary>
        private const string ScopeAttribute = "b-iaexbc3ii9";

        [Parameter]
        public DateTime Date { get; set; }

        [Parameter]
        public bool InCurrentMonth { get; set; }

        [Parameter]
        public RenderFragment<int> DayNumberTemplate { get; set; }

        [Parameter]
        public RenderFragment DayTemplate { get; set; }

        [Parameter]
        public int DayIndex { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "calendar-day");
            builder.AddAttribute(2, ScopeAttribute);
            // The template receives only Date.Day, from 1 to 31, not the full date.
            if (DayNumberTemplate != null)
            {
                builder.AddContent(3, DayNumberTemplate(Date.Day));
            }
            else
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "calendar-day-number");
                builder.AddAttribute(6, ScopeAttribute);
                builder.AddContent(7, Date.Day);
                builder.CloseElement();
            }
            // Without a DayTemplate the cell shows just the number.
            if (DayTemplate != null)
            {
                builder.AddContent(8, DayTemplate);
            }
            builder.CloseElement();
        }
    }
}
