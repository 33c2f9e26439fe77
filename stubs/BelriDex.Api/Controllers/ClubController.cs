// Stand-in for the missing BelriDex backend: club self-service, supporting-member accounts and their
// family members (api-server.md #2-#11).
using System.ComponentModel.DataAnnotations;
using BelriDex.Api.Data;
using BelriDex.Shared;
using BelriDex.Shared.Models.Club;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>Supporting members and family members.</summary>
[Route("api/club/users")]
public class ClubController : ApiControllerBase
{
    /// <summary>Staff (any role other than SupportMember) may reach every account; a supporting member only its own.</summary>
    private bool CanReach(int userId) =>
        userId == UserId || User.FindAll("role").Any(r => r.Value != Constants.Roles.SupportMember);

    /// <summary>#2: all supporting-member accounts.</summary>
    [HttpGet]
    public IActionResult GetUsers()
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
            return Ok(Db.Users.Where(u => u.SupportMember != null).Select(ToSupportMember).ToList());
    }

    /// <summary>#3: a new supporting member with a SupportMember login; the first password is mailed (guess).</summary>
    [HttpPost]
    public async Task<IActionResult> AddUser([FromBody] SupportMemberModel model)
    {
        if (!IsAdmin) return Forbidden();
        var invalid = Validate(model);
        if (invalid != null) return invalid;
        var password = UserAccounts.NewPassword();
        SupportMemberModel result;
        lock (Db.Sync)
        {
            if (UserAccounts.NameTaken(Db, model.Email))
                return Fail(409, "E_USER_EXISTS", "Sähköpostiosoite on jo käytössä");
            var id = Db.NextId();
            var stored = Db.Copy<SupportMemberModel>(model);
            stored.Id = id;
            stored.TenantId = Db.TenantId;
            stored.UserName = model.Email.Trim();
            stored.Email = model.Email.Trim();
            var user = new UserAccount
            {
                Profile = new InstructorModel { Id = id, Active = true, Languages = new() },
                SupportMember = stored,
                Password = password,
                Roles = new() { Constants.Roles.SupportMember },
            };
            SyncProfile(user);
            Db.Users.Add(user);
            result = ToSupportMember(user);
        }
        await UserAccounts.SendInvitationAsync(HttpContext, Db, result.Email, result.Name, result.UserName!, password);
        return Ok(result);
    }

    /// <summary>#4: one account (a supporting member only its own).</summary>
    [HttpGet("{id:int}")]
    public IActionResult GetUser(int id)
    {
        if (!CanReach(id)) return Forbidden();
        lock (Db.Sync)
        {
            var user = FindMember(id);
            return user == null ? NotFoundError("SupportMemberModel", id) : Ok(ToSupportMember(user));
        }
    }

    /// <summary>#5: updates the account's own data.</summary>
    [HttpPut("{id:int}")]
    public IActionResult UpdateUser(int id, [FromBody] SupportMemberModel model)
    {
        if (!CanReach(id)) return Forbidden();
        var invalid = Validate(model);
        if (invalid != null) return invalid;
        lock (Db.Sync)
        {
            var user = FindMember(id);
            if (user == null) return NotFoundError("SupportMemberModel", id);
            if (UserAccounts.NameTaken(Db, model.Email, id))
                return Fail(409, "E_USER_EXISTS", "Sähköpostiosoite on jo käytössä");
            var m = user.SupportMember!;
            m.Email = model.Email.Trim();
            m.Name = model.Name;
            m.StreetAddress = model.StreetAddress;
            m.PostalCode = model.PostalCode;
            m.City = model.City;
            m.Phone = model.Phone;
            SyncProfile(user);
            return Ok(ToSupportMember(user));
        }
    }

    /// <summary>#6: removes the account with its family members and their course enrolments (guess).</summary>
    [HttpDelete("{id:int}")]
    public IActionResult DeleteUser(int id)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var user = FindMember(id);
            if (user == null) return NotFoundError("SupportMemberModel", id);
            var memberIds = Db.Members.Where(m => m.UserId == id).Select(m => m.Member.Id).ToHashSet();
            Db.CourseParticipants.RemoveAll(p => p.MemberId != 0 && memberIds.Contains(p.MemberId));
            Db.Members.RemoveAll(m => m.UserId == id);
            Db.Users.Remove(user);
            return Ok();
        }
    }

    /// <summary>#7: family members of the account.</summary>
    [HttpGet("{userId:int}/members")]
    public IActionResult GetMembers(int userId)
    {
        if (!CanReach(userId)) return Forbidden();
        lock (Db.Sync)
        {
            if (FindMember(userId) == null) return NotFoundError("SupportMemberModel", userId);
            return Ok(Db.Members.Where(m => m.UserId == userId).Select(m => Db.Copy<MemberModel>(m.Member)).ToList());
        }
    }

    /// <summary>#8: adds a family member with the tenant's next running member number (5 digits, guess).</summary>
    [HttpPost("{userId:int}/members")]
    public IActionResult AddMember(int userId, [FromBody] MemberModel model)
    {
        if (!CanReach(userId)) return Forbidden();
        if (model == null || string.IsNullOrWhiteSpace(model.Name)) return Fail(400, "E_VALIDATION", "Nimi on pakollinen");
        lock (Db.Sync)
        {
            if (FindMember(userId) == null) return NotFoundError("SupportMemberModel", userId);
            var stored = Db.Copy<MemberModel>(model);
            stored.Id = Db.NextId();
            stored.MemberNumber = (++Db.LastMemberNumber).ToString("D5");
            Db.Members.Add(new StoredMember { UserId = userId, Member = stored });
            return Ok(Db.Copy<MemberModel>(stored));
        }
    }

    /// <summary>#9: updates a family member of the account.</summary>
    [HttpPut("{userId:int}/members/{memberId:int}")]
    public IActionResult UpdateMember(int userId, int memberId, [FromBody] MemberModel model)
    {
        if (!CanReach(userId)) return Forbidden();
        if (model == null || string.IsNullOrWhiteSpace(model.Name)) return Fail(400, "E_VALIDATION", "Nimi on pakollinen");
        lock (Db.Sync)
        {
            var stored = Db.Members.FirstOrDefault(m => m.UserId == userId && m.Member.Id == memberId);
            if (stored == null) return NotFoundError("MemberModel", memberId);
            stored.Member.Name = model.Name;
            stored.Member.Address = model.Address;
            stored.Member.PostalCode = model.PostalCode;
            stored.Member.City = model.City;
            stored.Member.YearOfBirth = model.YearOfBirth;
            return Ok(Db.Copy<MemberModel>(stored.Member));
        }
    }

    /// <summary>#10: removes a family member of the account.</summary>
    [HttpDelete("{userId:int}/members/{memberId:int}")]
    public IActionResult DeleteMember(int userId, int memberId)
    {
        if (!CanReach(userId)) return Forbidden();
        lock (Db.Sync)
        {
            var stored = Db.Members.FirstOrDefault(m => m.UserId == userId && m.Member.Id == memberId);
            if (stored == null) return NotFoundError("MemberModel", memberId);
            Db.Members.Remove(stored);
            return Ok();
        }
    }

    /// <summary>
    /// #11: the courses (Start in [start, end]) that the account's family members are enrolled in, each with
    /// the course as in the course list and the member's participant record.
    /// </summary>
    [HttpGet("{userId:int}/courses")]
    public IActionResult GetMemberCourses(int userId, [FromQuery] DateTime? start, [FromQuery] DateTime? end)
    {
        if (!CanReach(userId)) return Forbidden();
        lock (Db.Sync)
        {
            if (FindMember(userId) == null) return NotFoundError("SupportMemberModel", userId);
            var memberIds = Db.Members.Where(m => m.UserId == userId).Select(m => m.Member.Id).ToHashSet();
            var result = new List<MemberCourseModel>();
            foreach (var participant in Db.CourseParticipants.Where(p => !p.Deleted && memberIds.Contains(p.MemberId)))
            {
                var course = Db.FindCourse(participant.CourseId);
                if (course == null || (start != null && course.Start < start) || (end != null && course.Start > end)) continue;
                result.Add(new MemberCourseModel
                {
                    MemberId = participant.MemberId,
                    Course = Db.ToCourseListModel(course),
                    Participant = Db.ToParticipant(participant),
                });
            }
            return Ok(result.OrderBy(r => r.Course.Start).ToList());
        }
    }

    private UserAccount? FindMember(int id) => Db.Users.FirstOrDefault(u => u.Id == id && u.SupportMember != null);

    /// <summary>Keeps the login profile (name, e-mail, user name) in step with the member data.</summary>
    private static void SyncProfile(UserAccount user)
    {
        var m = user.SupportMember!;
        user.Profile.Name = m.Name;
        user.Profile.Email = m.Email;
        user.Profile.UserName = m.UserName ?? m.Email;
        user.Profile.Phone = m.Phone;
        user.Profile.StreetAddress = m.StreetAddress;
        user.Profile.PostalCode = m.PostalCode;
        user.Profile.City = m.City;
    }

    private static SupportMemberModel ToSupportMember(UserAccount user)
    {
        var model = Db.Copy<SupportMemberModel>(user.SupportMember!);
        model.LastLogin = user.Profile.LastLogin;
        return model;
    }

    private IActionResult? Validate(SupportMemberModel model)
    {
        if (model == null) return Fail(400, "E_VALIDATION", "Tiedot puuttuvat");
        var results = new List<ValidationResult>();
        if (Validator.TryValidateObject(model, new ValidationContext(model), results, true)) return null;
        return Fail(400, "E_VALIDATION", string.Join("; ", results.Select(r => $"{string.Join(",", r.MemberNames)}: {r.ErrorMessage}")));
    }
}
