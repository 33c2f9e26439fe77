using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

using Sotsera.Blazor.Toaster;

using BelriDex.Shared;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.ShiftPlan;

namespace BelriDex.Client.Services;

/// <summary>
/// Shifts, season shift plans and instructors' shift wishes over the API. Failures are shown as
/// toasts by BaseService; reads then give an empty list and writes give false.
/// </summary>
public class ShiftService : BaseService, IShiftService
{
	public ShiftService(NavigationManager navigationManager,
	IBelriDexApiClient api,
	ILogger<ShiftService> logger,
	IToaster toaster,
	IStringLocalizer<Global> localizer)
		: base(navigationManager, api, logger, toaster, localizer)
	{
	}

	/// <summary>
	/// Every instructor's shifts, planned or not, between start and end.
	/// </summary>
	public async Task<ICollection<ShiftModel>> GetShiftsAsync(DateTime start, DateTime end)
	{
		return await TryExecuteApiMethod<ShiftModel>(() => Api.GetShiftsAsync(null, null, start, end), "Error while fetching shifts", "Vuorojen haku ei onnistunut") ?? new List<ShiftModel>();
	}

	/// <summary>
	/// One instructor's shifts, planned or not, between start and end.
	/// </summary>
	public async Task<ICollection<ShiftModel>> GetInstructorShiftsAsync(DateTime start, DateTime end, int instructorId)
	{
		return await TryExecuteApiMethod<ShiftModel>(() => Api.GetShiftsAsync(instructorId, null, start, end), "Error while fetching instructor shifts", "Opettajan vuorojen haku ei onnistunut") ?? new List<ShiftModel>();
	}

	public async Task<ICollection<ShiftPlanModel>> GetShiftPlansAsync(int seasonId)
	{
		return await TryExecuteApiMethod<ShiftPlanModel>(() => Api.GetShiftPlansAsync(seasonId), "Error while fetching shift plans", "Vuorosuunnitelman haku ei onnistunut") ?? new List<ShiftPlanModel>();
	}

	/// <summary>
	/// Sends the season's plans (Deleted ones included, so the API removes them) and returns the
	/// plans as stored.
	/// </summary>
	public async Task<ICollection<ShiftPlanModel>> UpdateShiftPlansAsync(UpdateShiftPlansRequest request)
	{
		return await TryExecuteApiMethod<ShiftPlanModel>(() => Api.UpdateSeasonPlansAsync(request), "Error while updating shift plans", "Vuorosuunnitelman tallennus ei onnistunut", "Vuorosuunnitelma tallennettu") ?? new List<ShiftPlanModel>();
	}

	/// <summary>
	/// The API takes the instructor first and the season second; this method takes them the other
	/// way round.
	/// </summary>
	public async Task<ICollection<ShiftWishModel>> GetShiftWishesAsync(int seasonId, int instructorId)
	{
		return await TryExecuteApiMethod<ShiftWishModel>(() => Api.GetInstructorWishesAsync(instructorId, seasonId), "Error while fetching shift wishes", "Vuorotoiveiden haku ei onnistunut") ?? new List<ShiftWishModel>();
	}

	public async Task<ICollection<ShiftWishModel>> UpdateShiftWishesAsync(int seasonId, int instructorId, List<int> shiftPlanIds)
	{
		var request = new ShiftWishRequest
		{
			SeasonId = seasonId,
			InstructorId = instructorId,
			ShiftPlanIds = shiftPlanIds
		};
		return await TryExecuteApiMethod<ShiftWishModel>(() => Api.UpdateInstructorWishesAsync(request), "Error while updating shift wishes", "Vuorotoiveiden tallennus ei onnistunut", "Vuorotoiveet tallennettu") ?? new List<ShiftWishModel>();
	}

	/// <summary>
	/// Returns how many shifts the API created from the plans; 0 when the call failed.
	/// </summary>
	public async Task<int> ConfirmSeasonShiftsAsync(int seasonId, List<ShiftPlanModel> shiftPlans)
	{
		var model = new CreateSeasonShiftsModel
		{
			SeasonId = seasonId,
			Shifts = shiftPlans
		};
		var result = await TryExecuteApiMethod<ConfirmShiftResult>(() => Api.ConfirmSeasonShiftsAsync(model), "Error while confirming season shifts", "Vuorojen vahvistus ei onnistunut");
		return result?.Count ?? 0;
	}

	public async ValueTask<bool> UpdateShiftAsync(ShiftModel model)
	{
		var request = new UpdateShiftRequest
		{
			InstructorId = model.InstructorId,
			IsPlanned = model.IsPlanned,
			Start = model.Start,
			End = model.End
		};
		return await TryExecuteApiMethod<ShiftModel>(() => Api.UpdateShiftAsync(model.Id, request), "Error while updating shift", "Vuoron tallennus ei onnistunut") is not null;
	}

	public async ValueTask<bool> DeleteShiftAsync(int shiftId)
	{
		return await TryExecuteApiMethod(() => Api.DeleteShiftAsync(shiftId), "Error while deleting shift", "Vuoron poisto ei onnistunut");
	}

	public async ValueTask<bool> AddShiftAsync(ShiftModel model)
	{
		var request = new CreateShiftRequest
		{
			InstructorId = model.InstructorId,
			IsPlanned = model.IsPlanned,
			Start = model.Start,
			End = model.End
		};
		return await TryExecuteApiMethod<ShiftModel>(() => Api.AddShiftAsync(request), "Error while adding shift", "Vuoron lisäys ei onnistunut") is not null;
	}

	/// <summary>
	/// A new list in start order without nulls, without shifts that end before they start and
	/// with each saved shift (Id other than 0) only once; a null input gives an empty list.
	/// </summary>
	public List<ShiftModel> SanitizeShifts(IEnumerable<ShiftModel> shifts)
	{
		if (shifts is null)
		{
			return new List<ShiftModel>();
		}

		var seenIds = new HashSet<int>();
		return shifts
			.Where(x => x is not null && x.End >= x.Start)
			.Where(x => x.Id == 0 || seenIds.Add(x.Id))
			.OrderBy(x => x.Start)
			.ThenBy(x => x.End)
			.ToList();
	}
}
