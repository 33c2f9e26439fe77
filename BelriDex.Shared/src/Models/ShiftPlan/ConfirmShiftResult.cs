/*
 * Wraps a single integer Count as a result object.
 */
namespace BelriDex.Shared.Models.ShiftPlan
{
    public class ConfirmShiftResult
    {
        public int Count { get; set; }
    }
}
