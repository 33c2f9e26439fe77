using BelriDex.Client.Services;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.ShiftPlan;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.ShiftPlan;

/// <summary>
/// The current season's planned shift days with the instructors who wished them. The
/// administrator ticks the confirmed instructors of each day, and confirming creates their
/// shifts; the page then shows how many were created.
/// </summary>
[Authorize(Roles = "Administrator")]
[Route("/shift/plan/confirm")]
public partial class Confirm
{
    [Inject] private IAppDataService AppDataService { get; set; } = null!;
    [Inject] private IShiftService ShiftService { get; set; } = null!;
    [Inject] private IInstructorService InstructorService { get; set; } = null!;

    private bool _loading;
    private SeasonModel? _season;
    private List<ShiftPlanModel> _plans = new();
    private Dictionary<int, InstructorModel> _instructors = new();
    private Dictionary<int, ShiftConfigModel> _shiftConfigs = new();

    /// <summary>
    /// Null until a confirmation has run; then the number of shifts it created.
    /// </summary>
    private int? _createdCount;

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        _season = await AppDataService.GetCurrentSeasonAsync();
        _instructors = await InstructorService.GetInstructorDict();
        _shiftConfigs = await AppDataService.GetShiftConfigDictionaryAsync();
        if (_season != null)
        {
            _plans = (await ShiftService.GetShiftPlansAsync(_season.Id))
                .Where(x => !x.Deleted)
                .OrderBy(x => x.Date)
                .ToList();
        }
        _loading = false;
    }

    /// <summary>
    /// The instructors offered on a day: those who wished it and those already confirmed on it.
    /// </summary>
    private IEnumerable<int> Candidates(ShiftPlanModel plan) => plan.WishedInstructors
        .Select(x => x.InstructorId)
        .Concat(plan.ConfirmedInstructorIds)
        .Distinct()
        .OrderBy(InstructorName);

    private string InstructorName(int id) => _instructors.TryGetValue(id, out var instructor) ? instructor.Name : $"#{id}";

    private string ConfigName(int id) => _shiftConfigs.TryGetValue(id, out var config) ? config.Name : "";

    private void ToggleConfirmed(ShiftPlanModel plan, int instructorId, bool confirmed)
    {
        plan.ConfirmedInstructorIds.Remove(instructorId);
        if (confirmed)
        {
            plan.ConfirmedInstructorIds.Add(instructorId);
        }
    }

    private async Task ConfirmAsync()
    {
        _loading = true;
        _createdCount = await ShiftService.ConfirmSeasonShiftsAsync(_season!.Id, _plans);
        _loading = false;
    }
}
