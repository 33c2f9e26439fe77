/*
 * Pairs a season id with the list of shift plans to create for it.
 */
using System.Collections.Generic;

namespace BelriDex.Shared.Models.ShiftPlan
{
    public class CreateSeasonShiftsModel
    {
        public int SeasonId { get; set; }
        public List<ShiftPlanModel> Shifts { get; set; }
    }
}
