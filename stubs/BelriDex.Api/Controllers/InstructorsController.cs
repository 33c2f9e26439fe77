// Stand-in for the missing BelriDex backend: instructors (users with role Instructor and ghosts),
// their skills and pay grade periods (api-server.md #83-#90, #97).
using BelriDex.Api.Data;
using BelriDex.Shared;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>Instructor accounts.</summary>
[Route("api/instructors")]
public class InstructorsController : ApiControllerBase
{
    /// <summary>#83: creates an instructor login (invitation mail with a first password when none is given).</summary>
    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreateInstructorRequest request)
    {
        if (!IsAdmin) return Forbidden();
        if (request == null || string.IsNullOrWhiteSpace(request.Email))
            return Fail(400, "E_VALIDATION", "Sähköpostiosoite on pakollinen");
        if (request.Roles == null || request.Roles.Count == 0) request.Roles = new() { Constants.Roles.Instructor };
        request.UserAccountType = UserAccountType.Instructor;
        request.Active = true; // the client does not send it (guess: new instructors are active)
        return await UserAccounts.CreateAsync(this, Db, request);
    }

    /// <summary>#84: all instructors and ghosts, inactive ones too.</summary>
    [HttpGet]
    public IActionResult GetAll()
    {
        lock (Db.Sync)
            return Ok(Db.Users.Where(UserAccounts.IsInstructor).Select(Db.ToInstructorModel).ToList());
    }

    /// <summary>#85: instructor by e-mail.</summary>
    [HttpGet("by-email")]
    public IActionResult GetByEmail([FromQuery] string email)
    {
        lock (Db.Sync)
        {
            var user = Db.Users.FirstOrDefault(u => UserAccounts.IsInstructor(u) &&
                string.Equals(u.Profile.Email, email, StringComparison.OrdinalIgnoreCase));
            return user == null ? Fail(404, "E_NOT_FOUND", $"Entity InstructorModel not found with email: {email}") : Ok(Db.ToInstructorModel(user));
        }
    }

    /// <summary>#86: updates the profile (admin or self); Active and Group only by an admin.</summary>
    [HttpPut("{userId:int}")]
    public IActionResult Update(int userId, [FromBody] UpdateInstructorRequest request)
    {
        if (!IsAdmin && userId != UserId) return Forbidden();
        if (request == null) return Fail(400, "E_VALIDATION", "Tiedot puuttuvat");
        lock (Db.Sync)
        {
            var user = Db.FindUser(userId);
            if (user == null) return NotFoundError("InstructorModel", userId);
            var p = user.Profile;
            p.Name = request.Name ?? p.Name;
            p.ShortName = request.ShortName ?? p.ShortName;
            p.StreetAddress = request.StreetAddress;
            p.PostalCode = request.PostalCode;
            p.City = request.City;
            p.Phone = request.Phone;
            p.PhoneOther = request.PhoneOther;
            p.Memo = request.Memo;
            p.Courses = request.Courses;
            p.EnableEmailNotifications = request.EnableEmailNotifications;
            p.Languages = request.Languages ?? new();
            if (IsAdmin)
            {
                p.Active = request.Active;
                p.Group = request.Group;
            }
            return Ok(Db.ToInstructorModel(user));
        }
    }

    /// <summary>#87: one user as InstructorModel.</summary>
    [HttpGet("{id:int}")]
    public IActionResult Get(int id)
    {
        lock (Db.Sync)
        {
            var user = Db.FindUser(id);
            return user == null ? NotFoundError("InstructorModel", id) : Ok(Db.ToInstructorModel(user));
        }
    }

    /// <summary>#88: deactivates the instructor (kept, since shifts and events refer to it).</summary>
    [HttpDelete("{id:int}")]
    public IActionResult Remove(int id)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var user = Db.FindUser(id);
            if (user == null) return NotFoundError("InstructorModel", id);
            user.Profile.Active = false;
            return Ok();
        }
    }

    /// <summary>#89: upserts skills, one per discipline (Id 0 creates, Deleted removes); returns all.</summary>
    [HttpPut("{userId:int}/skills")]
    public IActionResult UpsertSkills(int userId, [FromBody] List<SkillModel> skills)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var user = Db.FindUser(userId);
            if (user == null) return NotFoundError("InstructorModel", userId);
            var stored = user.Profile.Skils;
            foreach (var skill in skills ?? new())
            {
                var existing = stored.FirstOrDefault(s => skill.Id != 0 && s.Id == skill.Id)
                               ?? stored.FirstOrDefault(s => s.Discipline == skill.Discipline);
                if (skill.Deleted)
                {
                    if (existing != null) stored.Remove(existing);
                    continue;
                }
                if (existing == null)
                {
                    existing = new SkillModel { Id = Db.NextId() };
                    stored.Add(existing);
                }
                existing.Discipline = skill.Discipline;
                existing.Level = skill.Level;
                existing.Comment = skill.Comment;
            }
            // One row per discipline: a discipline moved onto another row's leaves the later one out.
            user.Profile.Skils = stored.GroupBy(s => s.Discipline).Select(g => g.First()).ToList();
            return Ok(Db.Copy<List<SkillModel>>(user.Profile.Skils));
        }
    }

    /// <summary>#90: skills of the instructor.</summary>
    [HttpGet("{id:int}/skills")]
    public IActionResult GetSkills(int id)
    {
        lock (Db.Sync)
        {
            var user = Db.FindUser(id);
            return user == null ? NotFoundError("InstructorModel", id) : Ok(Db.Copy<List<SkillModel>>(user.Profile.Skils));
        }
    }

    /// <summary>
    /// #97: adds a pay grade period; the open period is closed at the new Start, and a Start not after
    /// an existing period's Start is a conflict (guess), so periods never overlap.
    /// </summary>
    [HttpPost("pay-grades")]
    public IActionResult AddPayGrade([FromBody] InstructorPayGradeModel model)
    {
        if (!IsAdmin) return Forbidden();
        if (model == null) return Fail(400, "E_VALIDATION", "Tiedot puuttuvat");
        lock (Db.Sync)
        {
            var user = Db.FindUser(model.InstructorId);
            if (user == null) return NotFoundError("InstructorModel", model.InstructorId);
            if (!Db.PayGrades.Any(p => p.Id == model.PayGradeId)) return NotFoundError("PayGradeModel", model.PayGradeId);
            var periods = user.Profile.PayGrades;
            if (periods.Any(p => p.Start >= model.Start))
                return Fail(409, Constants.ErrorCodes.InstructorPayGradeConflict, "Palkkataso alkaa ennen olemassa olevaa jaksoa");
            foreach (var open in periods.Where(p => p.End == null || p.End > model.Start))
                open.End = model.Start;
            var stored = new InstructorPayGradeModel
            {
                Id = Db.NextId(),
                InstructorId = user.Id,
                PayGradeId = model.PayGradeId,
                Start = model.Start,
                End = model.End,
            };
            periods.Add(stored);
            var result = Db.Copy<InstructorPayGradeModel>(stored);
            result.PayGrade = Db.Copy<BelriDex.Shared.Models.Settings.PayGradeModel>(Db.PayGrades.First(p => p.Id == stored.PayGradeId));
            return Ok(result);
        }
    }
}
