// Stand-in for the missing BelriDex backend and sign-in service: the in-memory user accounts
// (instructors, ghosts, staff logins, supporting members) with their passwords, roles and API keys,
// and the supporting members' family members.
using BelriDex.Shared.Models.Club;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;

namespace BelriDex.Api.Data;

public partial class Db
{
    /// <summary>The one tenant of the stand-in.</summary>
    public const int TenantId = 1;

    /// <summary>Every user account; the profile of each is kept as an <see cref="InstructorModel"/>.</summary>
    public List<UserAccount> Users { get; } = new();

    /// <summary>Family members of the supporting members.</summary>
    public List<StoredMember> Members { get; } = new();

    /// <summary>Last running member number of the tenant.</summary>
    public int LastMemberNumber { get; set; }

    /// <summary>The account with the id, or null.</summary>
    public UserAccount? FindUser(int id) => Users.FirstOrDefault(u => u.Id == id);

    /// <summary>The account whose user name or e-mail is the given name (case-insensitive), or null.</summary>
    public UserAccount? FindUserByName(string? name) =>
        string.IsNullOrWhiteSpace(name) ? null : Users.FirstOrDefault(u =>
            string.Equals(u.Profile.UserName, name.Trim(), StringComparison.OrdinalIgnoreCase) ||
            string.Equals(u.Profile.Email, name.Trim(), StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Copy of the user's profile as the API returns it: pay grades with their <c>PayGrade</c> filled
    /// from <see cref="PayGrades"/>, collections never null.
    /// </summary>
    public InstructorModel ToInstructorModel(UserAccount user)
    {
        var model = Copy<InstructorModel>(user.Profile);
        model.Skils ??= new();
        model.PayGrades ??= new();
        model.Languages ??= new();
        foreach (var grade in model.PayGrades)
        {
            grade.PayGrade = Copy<PayGradeModel>(PayGrades.FirstOrDefault(p => p.Id == grade.PayGradeId));
        }
        return model;
    }
}

/// <summary>A user account: profile, sign-in data and roles.</summary>
public class UserAccount
{
    /// <summary>User id (the profile's id).</summary>
    public int Id => Profile.Id;

    /// <summary>Profile: name, e-mail, user name, active, account type, skills, pay grades, languages.</summary>
    public InstructorModel Profile { get; set; } = new();

    /// <summary>Supporting member's own data (address etc.); null for staff accounts.</summary>
    public SupportMemberModel? SupportMember { get; set; }

    /// <summary>Password checked by the sign-in page; null means the account cannot sign in.</summary>
    public string? Password { get; set; }

    /// <summary>Role names (<c>Constants.Roles</c>).</summary>
    public List<string> Roles { get; set; } = new();

    /// <summary>Key of the anonymous calendar feeds, or null.</summary>
    public string? ApiKey { get; set; }

    /// <summary>Tenant of the account.</summary>
    public int TenantId { get; set; } = Db.TenantId;

    /// <summary>Whether the account has the role.</summary>
    public bool IsInRole(string role) => Roles.Contains(role);
}

/// <summary>A family member with the supporting member's account that owns it.</summary>
public class StoredMember
{
    /// <summary>Owning account id.</summary>
    public int UserId { get; set; }

    /// <summary>The member.</summary>
    public MemberModel Member { get; set; } = new();
}
