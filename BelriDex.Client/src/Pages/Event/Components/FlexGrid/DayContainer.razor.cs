/*
 * Lays out one day of a multi-day schedule grid by turning shift and event times into CSS
 * percentage offsets and widths, and instructors into pixel lanes. On each parameter update it
 * first narrows the visible hour window to the day's shifts. Shifts are placed within this day's
 * own container, while events are placed across all days using DayIndex and DayCount. Lane height,
 * header offset, grid size and instructor order come from the cascaded view model.
 */
using Blazorise;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Shift;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Linq;
using static System.FormattableString;

namespace BelriDex.Client.Pages.Event.Components.FlexGrid
{
    public partial class DayContainer
    {
        [CascadingParameter]
        public FlexViewModel ViewModel { get; set; }

        [Parameter]
        public DayContent Item { get; set; }

        [Parameter]
        public int StartHour { get; set; } = 10;

        [Parameter]
        public int EndHour { get; set; } = 16;

        [Parameter]
        public DateTime Date { get; set; }

        [Parameter]
        public double DayContainerWidth { get; set; }

        [Parameter]
        public int DayIndex { get; set; }

        [Parameter]
        public int DayCount { get; set; } = 1;

        private int GridCols
        {
            // Number of grid columns in the hour window; StartHour 10, EndHour 16 and GridSize 15
            // give 360 / 15 = 24.
            get { return ((EndHour - StartHour) * 60) / ViewModel.GridSize; }
        }

        protected override void OnParametersSet()
        {
            // Runs on every parameter update, so incoming StartHour and EndHour are replaced
            // whenever the day has shifts.
            AdjustTimeWindow();
            base.OnParametersSet();
        }

        private string DayContainerId
        {
            get { return $"day-container-{Date.ToString("yyyyMMdd")}"; }
        }

        private string FreeBusyContainerId
        {
            get { return $"free-busy-container-{Date.ToString("yyyyMMdd")}"; }
        }

        private string ShiftId(int id) => $"free-busy-shift-{id}";

        private string DayContainerStyle
        {
            get
            {
                var styleBuilder = new BlazorComponentUtilities.StyleBuilder();

                // Invariant keeps a dot as the decimal separator in CSS percentages, whatever the
                // current culture.
                styleBuilder.AddStyle("width", Invariant($"{DayContainerWidth}%"));
                return styleBuilder.Build();
            }
        }

        private string FreeBusyContainerStyle
        {
            get
            {
                var styleBuilder = new BlazorComponentUtilities.StyleBuilder();

                styleBuilder.AddStyle("top", $"{ViewModel.HeaderOffSet}px");
                styleBuilder.AddStyle("height", $"{ViewModel.EventLaneHeight * ViewModel.Instructors.Count}px");
                styleBuilder.AddStyle("width", Invariant($"{DayContainerWidth}%"));
                styleBuilder.AddStyle("background-color", $"rgba(0,0,0,0.2)");
                return styleBuilder.Build();
            }
        }

        private string ShiftStyle(ShiftModel shift)
        {
            var styleBuilder = new BlazorComponentUtilities.StyleBuilder();

            styleBuilder.AddStyle("position", "absolute");
            // One lane per instructor, stacked by position in InstructorIds; the 1px offset and
            // the height one pixel short leave a line between lanes.
            styleBuilder.AddStyle("top", $"{((ViewModel.InstructorIds.IndexOf(shift.InstructorId) * ViewModel.EventLaneHeight) + 1)}px");
            styleBuilder.AddStyle("left", Invariant($"{TimeToPosition(shift.Start, false)}%"));
            styleBuilder.AddStyle("width", Invariant($"{MinutesToWidth(shift.End.Subtract(shift.Start).TotalMinutes, false)}%"));
            styleBuilder.AddStyle("height", $"{ViewModel.EventLaneHeight - 1}px");
            styleBuilder.AddStyle("background-color", $"rgba(255,255,255,0.8)");
            return styleBuilder.Build();
        }

        private string EventStyle(EventModel ev)
        {
            var styleBuilder = new BlazorComponentUtilities.StyleBuilder();

            // Events add HeaderOffSet to the lane top, and the 2px inset, 0.1% left nudge and 0.2%
            // narrower width keep neighbouring events apart.
            styleBuilder.AddStyle("top", $"{((ViewModel.InstructorIds.IndexOf(ev.InstructorId) * ViewModel.EventLaneHeight) + ViewModel.HeaderOffSet + 2)}px");
            styleBuilder.AddStyle("left", Invariant($"{TimeToPosition(ev.Start, true) + 0.1}%"));
            styleBuilder.AddStyle("width", Invariant($"{MinutesToWidth(ev.End.Subtract(ev.Start).TotalMinutes, true) - 0.2}%"));
            styleBuilder.AddStyle("height", $"{ViewModel.EventLaneHeight - 2}px");
            styleBuilder.AddStyle("overflow", "hidden");
            styleBuilder.AddStyle("position", $"absolute");
            styleBuilder.AddStyle("z-index", $"900");

            return styleBuilder.Build();
        }

        private void AdjustTimeWindow()
        {
            if (!Item.Shifts.Any())
                return;

            var earliestShift = Item.Shifts.Min(x => x.Start);
            var latestShift = Item.Shifts.Max(x => x.End);

            // Pads one whole hour each side: shifts from 08:15 to 14:45 give a window of 7 to 15.
            this.StartHour = earliestShift.Hour - 1;
            this.EndHour = latestShift.Hour + 1;

            this.StateHasChanged();
        }

        private double MinutesToWidth(double minutes, bool absolute)
        {
            // Percent per minute, since GridCols * GridSize is the window in minutes: a 10 to 16
            // window at grid size 15 gives 100 / 360, so 90 minutes is 25%, or about 8.33% in
            // absolute mode with DayCount 3.
            var colWidth = 100.0 / (GridCols * ViewModel.GridSize);

            if (absolute)
                colWidth /= DayCount;

            return colWidth * minutes;
        }

        private double TimeToPosition(DateTime time, bool absolute)
        {
            // Minutes from the window start on this day; 11:30 with StartHour 10 is 90.
            var diff = time.Subtract(Date.AddHours(StartHour)).TotalMinutes;

            if (!absolute)
                return MinutesToWidth(diff, absolute);

            // Absolute mode adds this day's offset in the row: DayIndex 1 with DayContainerWidth
            // 33.33 turns 8.33% into 41.67%.
            return MinutesToWidth(diff, absolute) + (DayIndex * DayContainerWidth);
        }

        private void OnEventClick(EventModel ev)
        {
            // Hands the clicked event to the view model's OnExistingEvent callback.
            ViewModel.OnExistingEvent.InvokeAsync(ev);
        }
    }
}
