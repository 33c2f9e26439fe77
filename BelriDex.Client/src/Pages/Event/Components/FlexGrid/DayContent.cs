/*
 * Holds one day's events and shifts for rendering; both start empty, so consumers can enumerate
 * them without null checks.
 */
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Shift;
using System.Collections.Generic;
using System.Linq;

namespace BelriDex.Client.Pages.Event.Components.FlexGrid
{
    public class DayContent
    {
        public IEnumerable<EventModel> Events { get; set; } = Enumerable.Empty<EventModel>();

        public IEnumerable<ShiftModel> Shifts { get; set; } = Enumerable.Empty<ShiftModel>();
    }
}
