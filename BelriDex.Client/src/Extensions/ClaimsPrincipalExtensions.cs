using System.Security.Claims;
using BelriDex.Shared;

namespace BelriDex.Client.Extensions;

/// <summary>
/// Reads the application's own claims from the signed-in user.
/// </summary>
public static class ClaimsPrincipalExtensions
{
    /// <summary>
    /// The instructor id from the "instructorId" claim; 0 when the claim is missing or not a number
    /// (a user without an instructor account).
    /// </summary>
    public static int GetInstructorId(this ClaimsPrincipal user)
    {
        var value = user.FindFirst(Constants.Claims.InstructorId)?.Value;
        return int.TryParse(value, out var id) ? id : 0;
    }
}
