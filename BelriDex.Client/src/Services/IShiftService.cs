/*
 * Declares shift reads by date range, shift plans and instructor wishes per season, confirming a
 * season's plans, and single-shift add, update and delete. SanitizeShifts is the only synchronous
 * member: it takes any sequence of shifts and returns a List.
 */
namespace BelriDex.Client.Services;

using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.ShiftPlan;

public interface IShiftService
{
    Task<ICollection<ShiftModel>> GetShiftsAsync(DateTime start, DateTime end);
    Task<ICollection<ShiftModel>> GetInstructorShiftsAsync(DateTime start, DateTime end, int instructorId);
    Task<ICollection<ShiftPlanModel>> GetShiftPlansAsync(int seasonId);
    Task<ICollection<ShiftPlanModel>> UpdateShiftPlansAsync(UpdateShiftPlansRequest request);
    Task<ICollection<ShiftWishModel>> GetShiftWishesAsync(int seasonId, int instructorId);
    Task<ICollection<ShiftWishModel>> UpdateShiftWishesAsync(int seasonId, int instructorId, List<int> shiftPlanIds);
    /// <summary>
    /// Returns a single int rather than models.
    /// </summary>
    Task<int> ConfirmSeasonShiftsAsync(int seasonId, List<ShiftPlanModel> shiftPlans);
    ValueTask<bool> UpdateShiftAsync(ShiftModel model);
    ValueTask<bool> DeleteShiftAsync(int shiftId);
    ValueTask<bool> AddShiftAsync(ShiftModel model);
    List<ShiftModel> SanitizeShifts(IEnumerable<ShiftModel> shifts);
}
