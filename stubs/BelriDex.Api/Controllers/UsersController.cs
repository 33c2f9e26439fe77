// Stand-in for the missing BelriDex backend: generic and basic (staff) user logins, passwords and
// calendar API keys (api-server.md #91-#96), and the account rules shared by the user routes.
using System.Security.Cryptography;
using BelriDex.Api.Data;
using BelriDex.Shared;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models;
using BelriDex.Shared.Models.User;
using BelriDex.Shared.Options;
using BelriDex.Shared.Services;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace BelriDex.Api.Controllers;

/// <summary>User logins.</summary>
[Route("api/users")]
public class UsersController : ApiControllerBase
{
    /// <summary>#91: a user with the given roles, password and account type.</summary>
    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreateInstructorRequest request)
    {
        if (!IsAdmin) return Forbidden();
        if (request == null) return Fail(400, "E_VALIDATION", "Tiedot puuttuvat");
        return await UserAccounts.CreateAsync(this, Db, request);
    }

    /// <summary>#92: staff logins that are not instructors.</summary>
    [HttpGet("basic")]
    public IActionResult GetBasic()
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
            return Ok(Db.Users.Where(UserAccounts.IsBasicUser).Select(Db.ToInstructorModel).ToList());
    }

    /// <summary>#93: name and active of a basic user; password only when ChangePassword is set.</summary>
    [HttpPut("basic")]
    public IActionResult UpdateBasic([FromBody] UpdateBasicUserRequest request)
    {
        if (!IsAdmin) return Forbidden();
        if (request == null) return Fail(400, "E_VALIDATION", "Tiedot puuttuvat");
        if (request.ChangePassword && !UserAccounts.PasswordOk(request.NewPassword))
            return Fail(400, "E_PASSWORD_POLICY", UserAccounts.PasswordPolicyText);
        lock (Db.Sync)
        {
            var user = Db.FindUser(request.Id);
            if (user == null) return NotFoundError("InstructorModel", request.Id);
            user.Profile.Name = request.Name ?? user.Profile.Name;
            user.Profile.Active = request.Active;
            if (request.ChangePassword) user.Password = request.NewPassword;
            return Ok();
        }
    }

    /// <summary>#94: a basic staff login with role Employee (guess) and the given password.</summary>
    [HttpPost("basic")]
    public async Task<IActionResult> CreateBasic([FromBody] CreateInstructorRequest request)
    {
        if (!IsAdmin) return Forbidden();
        if (request == null || string.IsNullOrWhiteSpace(request.UserName))
            return Fail(400, "E_VALIDATION", "Käyttäjätunnus on pakollinen");
        if (!UserAccounts.PasswordOk(request.Password))
            return Fail(400, "E_PASSWORD_POLICY", UserAccounts.PasswordPolicyText);
        request.Roles = new() { Constants.Roles.Employee };
        request.Active = true;
        return await UserAccounts.CreateAsync(this, Db, request);
    }

    /// <summary>#95: sets the password of the user (the client sends ChangePassword=false here, so it is applied regardless).</summary>
    [HttpPut("password")]
    public IActionResult ChangePassword([FromBody] ChangePasswordRequest request)
    {
        if (request == null) return Fail(400, "E_VALIDATION", "Tiedot puuttuvat");
        if (!IsAdmin && request.Id != UserId) return Forbidden();
        if (!UserAccounts.PasswordOk(request.NewPassword))
            return Fail(400, "E_PASSWORD_POLICY", UserAccounts.PasswordPolicyText);
        lock (Db.Sync)
        {
            var user = Db.FindUser(request.Id);
            if (user == null) return NotFoundError("InstructorModel", request.Id);
            user.Password = request.NewPassword;
            return Ok();
        }
    }

    /// <summary>#96: a new calendar feed key replacing the old one (self or admin).</summary>
    [HttpPost("{id:int}/api-key")]
    public IActionResult GenerateApiKey(int id)
    {
        if (!IsAdmin && id != UserId) return Forbidden();
        lock (Db.Sync)
        {
            var user = Db.FindUser(id);
            if (user == null) return NotFoundError("InstructorModel", id);
            user.ApiKey = Guid.NewGuid().ToString();
            return Ok(new ApiKeyModel { Key = user.ApiKey });
        }
    }
}

/// <summary>Rules shared by the user routes.</summary>
public static class UserAccounts
{
    /// <summary>Message of the password rule.</summary>
    public const string PasswordPolicyText = "Salasanassa pitää olla vähintään 10 merkkiä, iso ja pieni kirjain";

    /// <summary>Instructors list: instructor logins and ghosts (not supporting members or other staff).</summary>
    public static bool IsInstructor(UserAccount user) =>
        user.SupportMember == null &&
        (user.Profile.UserAccountType is UserAccountType.Ghost or UserAccountType.Disabled || user.IsInRole(Constants.Roles.Instructor));

    /// <summary>Basic users: staff logins that are neither instructors, ghosts nor supporting members.</summary>
    public static bool IsBasicUser(UserAccount user) => user.SupportMember == null && !IsInstructor(user);

    /// <summary>At least 10 characters with an upper and a lower case letter.</summary>
    public static bool PasswordOk(string? password) =>
        password != null && password.Length >= 10 && password.Any(char.IsUpper) && password.Any(char.IsLower);

    /// <summary>Whether the name is the user name or e-mail of another account.</summary>
    public static bool NameTaken(Db db, string? name, int exceptId = 0) =>
        !string.IsNullOrWhiteSpace(name) && db.Users.Any(u => u.Id != exceptId &&
            (string.Equals(u.Profile.UserName, name.Trim(), StringComparison.OrdinalIgnoreCase) ||
             string.Equals(u.Profile.Email, name.Trim(), StringComparison.OrdinalIgnoreCase)));

    /// <summary>A first password that meets the rule.</summary>
    public static string NewPassword() =>
        "Bd" + Convert.ToHexString(RandomNumberGenerator.GetBytes(5)).ToLowerInvariant() + "X";

    /// <summary>
    /// Creates a staff account from the request (user name = e-mail when none is given). Without a
    /// password one is made and mailed to the user as an invitation (guess).
    /// </summary>
    public static async Task<IActionResult> CreateAsync(ControllerBase controller, Db db, CreateInstructorRequest request)
    {
        var userName = string.IsNullOrWhiteSpace(request.UserName) ? request.Email?.Trim() : request.UserName.Trim();
        if (string.IsNullOrWhiteSpace(userName))
            return Error(400, "E_VALIDATION", "Käyttäjätunnus tai sähköposti on pakollinen");
        bool invite = string.IsNullOrEmpty(request.Password);
        if (!invite && !PasswordOk(request.Password))
            return Error(400, "E_PASSWORD_POLICY", PasswordPolicyText);
        var password = invite ? NewPassword() : request.Password;

        UserAccount user;
        InstructorModel result;
        lock (db.Sync)
        {
            if (NameTaken(db, userName) || NameTaken(db, request.Email))
                return Error(409, "E_USER_EXISTS", "Käyttäjätunnus tai sähköposti on jo käytössä");
            user = new UserAccount
            {
                Profile = new InstructorModel
                {
                    Id = db.NextId(),
                    UserName = userName,
                    Email = request.Email?.Trim(),
                    Name = request.Name ?? userName,
                    ShortName = request.ShortName,
                    StreetAddress = request.StreetAddress,
                    PostalCode = request.PostalCode,
                    City = request.City,
                    Phone = request.Phone,
                    PhoneOther = request.PhoneOther,
                    Memo = request.Memo,
                    Courses = request.Courses,
                    Active = request.Active,
                    EnableEmailNotifications = request.EnableEmailNotifications,
                    UserAccountType = request.UserAccountType,
                    Languages = request.Languages ?? new(),
                    Group = request.Group,
                },
                Password = password,
                Roles = (request.Roles ?? new()).Distinct().ToList(),
            };
            db.Users.Add(user);
            result = db.ToInstructorModel(user);
        }
        if (invite && !string.IsNullOrEmpty(user.Profile.Email))
            await SendInvitationAsync(controller.HttpContext, db, user.Profile.Email, user.Profile.Name, userName, password);
        return controller.Ok(result);
    }

    /// <summary>Mails the user name and first password through the shared EmailService.</summary>
    public static async Task SendInvitationAsync(HttpContext context, Db db, string email, string? name, string userName, string password)
    {
        var services = context.RequestServices;
        var options = services.GetRequiredService<IOptions<EmailOptions>>().Value;
        string? fromName, replyTo;
        lock (db.Sync)
        {
            fromName = db.Settings.EmailFrom;
            replyTo = db.Settings.EmailReplyTo;
        }
        var message = $"Hei {name},\n\nsinulle on luotu käyttäjätunnus.\n\nKäyttäjätunnus: {userName}\nSalasana: {password}\n\n" +
                      $"Kirjaudu sisään osoitteessa {options.PortalRedirectUrl}";
        await services.GetRequiredService<IEmailService>()
            .SendMailAsync(message, email, "Käyttäjätunnuksesi", null, null, fromName, replyTo);
    }

    /// <summary>An error answer with the <c>{code, message}</c> body.</summary>
    public static IActionResult Error(int status, string code, string message) =>
        new ObjectResult(new Error { Code = code, Message = message }) { StatusCode = status };
}
