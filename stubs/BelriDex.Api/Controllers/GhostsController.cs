// Stand-in for the missing BelriDex backend: ghosts, placeholder instructors without a login
// (api-server.md #98-#100).
using BelriDex.Api.Data;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>Ghost instructors.</summary>
[Route("api/ghosts")]
public class GhostsController : ApiControllerBase
{
    /// <summary>#98: a new ghost "Haamu n" with skills in the enabled disciplines, so lessons can be booked for it.</summary>
    [HttpPost]
    public IActionResult Add()
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var used = Db.Users.Where(u => u.Profile.UserAccountType == UserAccountType.Ghost).Select(u => u.Profile.ShortName).ToHashSet();
            int n = 1;
            while (used.Contains($"H{n}")) n++;
            var ghost = new UserAccount
            {
                Profile = new InstructorModel
                {
                    Id = Db.NextId(),
                    Name = $"Haamu {n}",
                    ShortName = $"H{n}",
                    UserName = $"haamu{n}",
                    Active = true,
                    UserAccountType = UserAccountType.Ghost,
                    Languages = new() { LanguageType.Finnish },
                    Skils = Db.Settings.GetEnabledDisciplineTypes()
                        .Select(d => new SkillModel { Id = Db.NextId(), Discipline = d, Level = SkillLevelType.Beginner }).ToList(),
                },
            };
            Db.Users.Add(ghost);
            return Ok(Db.ToInstructorModel(ghost));
        }
    }

    /// <summary>#99: updates the ghost's name, short name, active and languages.</summary>
    [HttpPut("{id:int}")]
    public IActionResult Update(int id, [FromBody] UpdateInstructorRequest request)
    {
        if (!IsAdmin) return Forbidden();
        if (request == null) return Fail(400, "E_VALIDATION", "Tiedot puuttuvat");
        lock (Db.Sync)
        {
            var ghost = FindGhost(id);
            if (ghost == null) return NotFoundError("InstructorModel", id);
            ghost.Profile.Name = request.Name ?? ghost.Profile.Name;
            ghost.Profile.ShortName = request.ShortName ?? ghost.Profile.ShortName;
            ghost.Profile.Active = request.Active;
            ghost.Profile.Group = request.Group;
            ghost.Profile.Languages = request.Languages ?? new();
            return Ok();
        }
    }

    /// <summary>#100: removes the ghost with all its bookings, shifts, wishes and course session assignments.</summary>
    [HttpDelete("{id:int}")]
    public IActionResult Delete(int id)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var ghost = FindGhost(id);
            if (ghost == null) return NotFoundError("InstructorModel", id);
            Db.Users.Remove(ghost);
            Db.Events.RemoveAll(e => e.InstructorId == id);
            Db.Shifts.RemoveAll(s => s.InstructorId == id);
            Db.ShiftWishes.RemoveAll(w => w.InstructorId == id);
            foreach (var plan in Db.ShiftPlans) plan.Plan.ConfirmedInstructorIds?.Remove(id);
            foreach (var session in Db.CourseEvents) session.Instructors.Remove(id);
            return Ok();
        }
    }

    private UserAccount? FindGhost(int id) =>
        Db.Users.FirstOrDefault(u => u.Id == id && u.Profile.UserAccountType == UserAccountType.Ghost);
}
