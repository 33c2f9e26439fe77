// Stand-in for the missing BelriDex backend: season shift plans, instructors' wishes and the confirmation
// of plans into shifts.
using BelriDex.Api.Data;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.ShiftPlan;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>The <c>/api/shift-plans</c> routes.</summary>
[Route("api/shift-plans")]
public class ShiftPlansController : ApiControllerBase
{
    /// <summary>
    /// The season's plans by Date with their wishes and confirmed instructors. (guess) No seasonId means the
    /// current season; without one the list is empty.
    /// </summary>
    [HttpGet]
    public IActionResult GetShiftPlans([FromQuery] int? seasonId)
    {
        lock (Db.Sync)
        {
            var id = seasonId ?? Db.Seasons.FirstOrDefault(s => s.IsCurrent)?.Id;
            if (id is null) return Ok(new List<ShiftPlanModel>());
            if (Db.Seasons.All(s => s.Id != id)) return NotFoundError(nameof(SeasonModel), id.Value);
            return Ok(PlansOf(id.Value));
        }
    }

    /// <summary>
    /// Saves the season's plans: Id 0 creates, Deleted removes (with wishes), others change ShiftConfigId,
    /// Capacity, Comment and Date. One plan per date: (guess) a new plan on a date that has one updates it.
    /// Returns the season's plans.
    /// </summary>
    [HttpPut]
    public IActionResult UpdateSeasonPlans([FromBody] UpdateShiftPlansRequest request)
    {
        if (!IsAdmin) return Forbidden();
        if (request is null) return Fail(400, "E_VALIDATION", "Suunnitelma puuttuu");
        lock (Db.Sync)
        {
            if (Db.Seasons.All(s => s.Id != request.SeasonId)) return NotFoundError(nameof(SeasonModel), request.SeasonId);
            foreach (var plan in request.ShiftPlans ?? new List<ShiftPlanModel>())
            {
                if (!plan.Deleted && Db.ShiftConfigs.All(c => c.Id != plan.ShiftConfigId))
                    return NotFoundError(nameof(ShiftConfigModel), plan.ShiftConfigId);
                var stored = plan.Id != 0
                    ? Db.ShiftPlans.FirstOrDefault(p => p.Plan.Id == plan.Id && p.SeasonId == request.SeasonId)
                    : Db.ShiftPlans.FirstOrDefault(p => p.SeasonId == request.SeasonId && p.Plan.Date == plan.Date.Date);
                if (plan.Id != 0 && stored is null) return NotFoundError(nameof(ShiftPlanModel), plan.Id);
                if (plan.Deleted)
                {
                    if (stored is null) continue;
                    Db.ShiftWishes.RemoveAll(w => w.ShiftPlanId == stored.Plan.Id);
                    Db.ShiftPlans.Remove(stored);
                    continue;
                }
                if (stored is null)
                {
                    stored = new StoredShiftPlan { SeasonId = request.SeasonId, Plan = new ShiftPlanModel { Id = Db.NextId() } };
                    Db.ShiftPlans.Add(stored);
                }
                stored.Plan.Date = plan.Date.Date;
                stored.Plan.ShiftConfigId = plan.ShiftConfigId;
                stored.Plan.Capacity = plan.Capacity;
                stored.Plan.Comment = plan.Comment;
            }
            return Ok(PlansOf(request.SeasonId));
        }
    }

    /// <summary>
    /// Replaces the instructor's wishes in the season with ShiftPlanIds. The instructor or an administrator;
    /// (guess) for instructors only when EnableShiftWishes.
    /// </summary>
    [HttpPut("wishes")]
    public IActionResult UpdateInstructorWishes([FromBody] ShiftWishRequest request)
    {
        if (request is null) return Fail(400, "E_VALIDATION", "Toiveet puuttuvat");
        lock (Db.Sync)
        {
            if (!IsAdmin && (request.InstructorId != UserId || !Db.Settings.EnableShiftWishes)) return Forbidden();
            if (Db.FindUser(request.InstructorId) is null) return NotFoundError("InstructorModel", request.InstructorId);
            if (Db.Seasons.All(s => s.Id != request.SeasonId)) return NotFoundError(nameof(SeasonModel), request.SeasonId);
            var seasonPlans = Db.ShiftPlans.Where(p => p.SeasonId == request.SeasonId).Select(p => p.Plan.Id).ToHashSet();
            var wanted = (request.ShiftPlanIds ?? new List<int>()).Distinct().ToList();
            var unknown = wanted.FirstOrDefault(id => !seasonPlans.Contains(id));
            if (wanted.Any(id => !seasonPlans.Contains(id))) return NotFoundError(nameof(ShiftPlanModel), unknown);
            Db.ShiftWishes.RemoveAll(w => w.InstructorId == request.InstructorId && seasonPlans.Contains(w.ShiftPlanId));
            Db.ShiftWishes.AddRange(wanted.Select(id => new ShiftWishModel { InstructorId = request.InstructorId, ShiftPlanId = id }));
            return Ok(WishesOf(request.InstructorId, request.SeasonId));
        }
    }

    /// <summary>The instructor's wishes in the season.</summary>
    [HttpGet("wishes")]
    public IActionResult GetInstructorWishes([FromQuery] int instructorId, [FromQuery] int seasonId)
    {
        lock (Db.Sync)
        {
            if (Db.Seasons.All(s => s.Id != seasonId)) return NotFoundError(nameof(SeasonModel), seasonId);
            return Ok(WishesOf(instructorId, seasonId));
        }
    }

    /// <summary>
    /// Stores each non-deleted plan's ConfirmedInstructorIds and makes one planned Normal shift per confirmed
    /// instructor from Date + the config's WorkStart to Date + WorkEnd ((guess) whole hours). A shift that already
    /// exists or overlaps one of the instructor's shifts is skipped; Capacity is not enforced. Returns the count made.
    /// </summary>
    [HttpPost("confirm")]
    public IActionResult ConfirmSeasonShifts([FromBody] CreateSeasonShiftsModel model)
    {
        if (!IsAdmin) return Forbidden();
        if (model is null) return Fail(400, "E_VALIDATION", "Suunnitelma puuttuu");
        lock (Db.Sync)
        {
            if (Db.Seasons.All(s => s.Id != model.SeasonId)) return NotFoundError(nameof(SeasonModel), model.SeasonId);
            var count = 0;
            foreach (var plan in (model.Shifts ?? new List<ShiftPlanModel>()).Where(p => !p.Deleted))
            {
                var stored = Db.ShiftPlans.FirstOrDefault(p => p.SeasonId == model.SeasonId && p.Plan.Id == plan.Id);
                if (stored is null) return NotFoundError(nameof(ShiftPlanModel), plan.Id);
                var config = Db.ShiftConfigs.FirstOrDefault(c => c.Id == stored.Plan.ShiftConfigId);
                if (config is null) return NotFoundError(nameof(ShiftConfigModel), stored.Plan.ShiftConfigId);
                stored.Plan.ConfirmedInstructorIds = (plan.ConfirmedInstructorIds ?? new List<int>()).Distinct().ToList();
                foreach (var instructorId in stored.Plan.ConfirmedInstructorIds)
                {
                    if (Db.FindUser(instructorId) is null) continue;
                    var start = stored.Plan.Date.Date.AddHours(config.WorkStart);
                    var end = stored.Plan.Date.Date.AddHours(config.WorkEnd);
                    if (Db.Shifts.Any(s => s.InstructorId == instructorId && Db.Overlaps(s.Start, s.End, start, end))) continue;
                    Db.Shifts.Add(new ShiftModel
                    {
                        Id = Db.NextId(),
                        InstructorId = instructorId,
                        Start = start,
                        End = end,
                        IsPlanned = true,
                        ShiftType = ShiftType.Normal
                    });
                    count++;
                }
            }
            return Ok(new ConfirmShiftResult { Count = count });
        }
    }

    private List<ShiftPlanModel> PlansOf(int seasonId) =>
        Db.ShiftPlans.Where(p => p.SeasonId == seasonId).OrderBy(p => p.Plan.Date).Select(p =>
        {
            var plan = Db.Copy<ShiftPlanModel>(p.Plan);
            plan.ConfirmedInstructorIds ??= new();
            plan.WishedInstructors = Db.ShiftWishes.Where(w => w.ShiftPlanId == plan.Id)
                .Select(w => new InstructorDate { Date = plan.Date, InstructorId = w.InstructorId }).ToList();
            return plan;
        }).ToList();

    private List<ShiftWishModel> WishesOf(int instructorId, int seasonId)
    {
        var seasonPlans = Db.ShiftPlans.Where(p => p.SeasonId == seasonId).Select(p => p.Plan.Id).ToHashSet();
        return Db.ShiftWishes.Where(w => w.InstructorId == instructorId && seasonPlans.Contains(w.ShiftPlanId))
            .Select(w => new ShiftWishModel { InstructorId = w.InstructorId, ShiftPlanId = w.ShiftPlanId }).ToList();
    }
}
