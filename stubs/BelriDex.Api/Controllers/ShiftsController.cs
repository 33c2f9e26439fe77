// Stand-in for the missing BelriDex backend: work shift routes.
using BelriDex.Api.Data;
using BelriDex.Shared.Models.Shift;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>The <c>/api/shifts</c> routes.</summary>
[Route("api/shifts")]
public class ShiftsController : ApiControllerBase
{
    /// <summary>Shifts with Start in [start, end), of one instructor and planned or not when given.</summary>
    [HttpGet]
    public IActionResult GetShifts([FromQuery] int? instructorId, [FromQuery] bool? isPlanned, [FromQuery] DateTime? start, [FromQuery] DateTime? end)
    {
        lock (Db.Sync)
        {
            return Ok(Db.Shifts
                .Where(s => (instructorId is null || s.InstructorId == instructorId)
                    && (isPlanned is null || s.IsPlanned == isPlanned)
                    && (start is null || s.Start >= start)
                    && (end is null || s.Start < end))
                .OrderBy(s => s.Start).ThenBy(s => s.InstructorId)
                .Select(Db.Copy<ShiftModel>).ToList());
        }
    }

    /// <summary>New shift (type Normal); InstructorId null means the caller.</summary>
    [HttpPost]
    public IActionResult AddShift([FromBody] CreateShiftRequest request)
    {
        if (request is null) return Fail(400, "E_VALIDATION", "Vuoro puuttuu");
        lock (Db.Sync)
        {
            var shift = new ShiftModel { ShiftType = ShiftType.Normal };
            var invalid = Apply(shift, request, 0);
            if (invalid is not null) return invalid;
            shift.Id = Db.NextId();
            Db.Shifts.Add(shift);
            return Ok(shift);
        }
    }

    /// <summary>
    /// Changes a shift with the same checks. (guess) Events of the instructor inside the old shift that the
    /// changed shift no longer covers are <c>E_SHIFT_EVENTS_REMOVE_CONFLICT</c>.
    /// </summary>
    [HttpPut("{id:int}")]
    public IActionResult UpdateShift(int id, [FromBody] UpdateShiftRequest request)
    {
        if (request is null) return Fail(400, "E_VALIDATION", "Vuoro puuttuu");
        lock (Db.Sync)
        {
            var stored = Db.Shifts.FirstOrDefault(s => s.Id == id);
            if (stored is null) return NotFoundError(nameof(ShiftModel), id);
            if (!IsAdmin && stored.InstructorId != UserId) return Forbidden();
            var shift = Db.Copy<ShiftModel>(stored);
            var invalid = Apply(shift, request, id);
            if (invalid is not null) return invalid;
            var left = EventsIn(stored).Where(e => e.InstructorId != shift.InstructorId || e.Start < shift.Start || e.End > shift.End);
            if (left.Any()) return Fail(409, "E_SHIFT_EVENTS_REMOVE_CONFLICT", "Vuorossa on tapahtumia, jotka jäisivät sen ulkopuolelle");
            Db.Shifts[Db.Shifts.IndexOf(stored)] = shift;
            return Ok(shift);
        }
    }

    /// <summary>Removes a shift; one with events inside is <c>E_SHIFT_EVENTS_REMOVE_CONFLICT</c>.</summary>
    [HttpDelete("{id:int}")]
    public IActionResult DeleteShift(int id)
    {
        lock (Db.Sync)
        {
            var stored = Db.Shifts.FirstOrDefault(s => s.Id == id);
            if (stored is null) return NotFoundError(nameof(ShiftModel), id);
            if (!IsAdmin && (stored.InstructorId != UserId || !Db.Settings.InstructorsCanEditShifts)) return Forbidden();
            if (EventsIn(stored).Any()) return Fail(400, "E_SHIFT_EVENTS_REMOVE_CONFLICT", "Vuorossa on tapahtumia");
            Db.Shifts.Remove(stored);
            return Ok();
        }
    }

    /// <summary>
    /// Sets instructor, times and planned flag from the request: non-admins only for themselves and only when
    /// InstructorsCanEditShifts, and never planned; Start ≤ End; an overlapping shift of the same instructor is
    /// <c>E_SHIFT_INSTRUCTOR_CONFLICT</c>.
    /// </summary>
    private IActionResult? Apply(ShiftModel shift, CreateShiftRequest request, int ownId)
    {
        var instructorId = request.InstructorId ?? UserId;
        if (!IsAdmin && (instructorId != UserId || !Db.Settings.InstructorsCanEditShifts)) return Forbidden();
        if (Db.FindUser(instructorId) is null) return NotFoundError("InstructorModel", instructorId);
        if (request.Start > request.End) return Fail(400, "E_VALIDATION", "Alku ei voi olla lopun jälkeen");
        if (Db.Shifts.Any(s => s.Id != ownId && s.InstructorId == instructorId && Db.Overlaps(s.Start, s.End, request.Start, request.End)))
            return Fail(409, "E_SHIFT_INSTRUCTOR_CONFLICT", "Opettajalla on jo vuoro samaan aikaan");
        shift.InstructorId = instructorId;
        shift.Start = request.Start;
        shift.End = request.End;
        shift.IsPlanned = IsAdmin ? request.IsPlanned ?? shift.IsPlanned : ownId != 0 && shift.IsPlanned;
        return null;
    }

    /// <summary>Non-hidden events and course sessions of the shift's instructor overlapping the shift.</summary>
    private List<BelriDex.Shared.Models.Event.EventModel> EventsIn(ShiftModel shift) =>
        Db.Events.Where(e => e.InstructorId == shift.InstructorId && !e.HideFromCalendar && Db.Overlaps(e.Start, e.End, shift.Start, shift.End))
            .Concat(Db.SessionEvents(shift.InstructorId, shift.Start, shift.End))
            .ToList();
}
