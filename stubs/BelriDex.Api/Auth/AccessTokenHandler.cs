// Stand-in for the missing BelriDex backend's token check: accepts the opaque access tokens that the
// stand-in sign-in service issued.
using System.Security.Claims;
using System.Text.Encodings.Web;
using BelriDex.Api.Data;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;

namespace BelriDex.Api.Auth;

/// <summary>
/// Reads <c>Authorization: Bearer &lt;token&gt;</c>, finds the token's user and builds the principal
/// with the claims sub, name, role, instructorId and tenantid. A missing or unknown token gives 401.
/// </summary>
public class AccessTokenHandler : AuthenticationHandler<AuthenticationSchemeOptions>
{
    /// <summary>Scheme name.</summary>
    public const string SchemeName = "Bearer";

    private readonly SignInStore _store;
    private readonly Db _db;

    /// <summary>Creates the handler.</summary>
    public AccessTokenHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder,
        SignInStore store, Db db) : base(options, logger, encoder)
    {
        _store = store;
        _db = db;
    }

    /// <inheritdoc />
    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        string header = Request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            return Task.FromResult(AuthenticateResult.NoResult());

        var userId = _store.TokenUser(header["Bearer ".Length..].Trim());
        if (userId == null)
            return Task.FromResult(AuthenticateResult.Fail("Unknown or expired access token"));

        List<Claim> claims;
        lock (_db.Sync)
        {
            var user = _db.FindUser(userId.Value);
            if (user == null || !user.Profile.Active)
                return Task.FromResult(AuthenticateResult.Fail("User is gone or inactive"));
            claims = SignInStore.UserClaims(user);
        }
        var identity = new ClaimsIdentity(claims, SchemeName, "name", "role");
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), SchemeName)));
    }
}
