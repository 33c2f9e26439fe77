/*
 * Splits the view model's shifts and events into one DayContent per displayed day, keyed by date,
 * and sizes the container to hold a lane for every instructor plus the header. The dates run
 * consecutively from BaseTime for ViewModel.Days days.
 */
using Blazorise;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Shift;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriDex.Client.Pages.Event.Components.FlexGrid
{
    public partial class DaysContainer
    {
        [CascadingParameter]
        public FlexViewModel ViewModel { get; set; }

        [Parameter]
        public int InstructorPaneWidth { get; set; } = 150;

        private List<DateTime> _dates = new List<DateTime>();
        private Dictionary<DateTime, DayContent> _items = new Dictionary<DateTime, DayContent>();

        private int _height;

        private string DaysContainerStyle
        {
            get
            {
                var styleBuilder = new BlazorComponentUtilities.StyleBuilder();

                styleBuilder.AddStyle("margin-left", $"{InstructorPaneWidth}px");
                styleBuilder.AddStyle("height", $"{_height}px");
                styleBuilder.AddStyle($"position: relative");

                return styleBuilder.Build();
            }
        }

        private double DayContainerWidth
        {
            get
            {
                // Each day takes an equal share of the row; with 4 days each gets 25%.
                return (100.0 / this.ViewModel.Days);
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            // Both collections are rebuilt from scratch on every parameter update.
            _dates.Clear();
            _items.Clear();

            // all the dates involved
            for (int i = 0; i < ViewModel.Days; i++)
            {
                _dates.Add(ViewModel.BaseTime.AddDays(i));
            }

            // bucket the shifts by date, as multi-day shifts will sometimes cross date boundaries
            var shifts = ViewModel.InstructorShifts
                .SelectMany(x => x.Shifts)
                .GroupBy(x => x.Start.Date)
                .ToDictionary(k => k.Key, v => v.ToList());

            // bucket events by date, like order
            var events = ViewModel.Events
                .GroupBy(x => x.Start.Date)
                .ToDictionary(k => k.Key, v => v.ToList());

            // for each date, slot the shifts and events for rendering
            foreach (var date in _dates)
            {
                // Days with no shifts or events keep the empty sequences that DayContent starts
                // with.
                var item = new DayContent();

                // Keys are dates at midnight, so a lookup only matches when BaseTime has no time
                // of day; a shift is filed under the day it starts.
                if (shifts.TryGetValue(date, out List<ShiftModel> dayShifts))
                {
                    item.Shifts = dayShifts;
                }

                if (events.TryGetValue(date, out List<EventModel> dayEvents))
                {
                    item.Events = dayEvents;
                }

                _items.Add(date, item);
            }

            // For example, 5 instructors with 30px lanes and a 40px header give 190px.
            _height = (ViewModel.EventLaneHeight * ViewModel.InstructorDict.Count) + ViewModel.HeaderOffSet;
            this.StateHasChanged();
        }
    }
}
