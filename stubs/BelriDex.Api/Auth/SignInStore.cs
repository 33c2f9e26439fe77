// Stand-in for the missing BelriDex sign-in service: signing key, authorization codes, sessions and
// access tokens, kept in memory (gone at restart).
using System.Collections.Concurrent;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using BelriDex.Api.Data;
using BelriDex.Shared;
using Newtonsoft.Json;

namespace BelriDex.Api.Auth;

/// <summary>State of the minimal OpenID Connect provider.</summary>
public class SignInStore : IDisposable
{
    /// <summary>How long an access token and id_token live.</summary>
    public static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(8);

    private readonly ConcurrentDictionary<string, AuthorizationCode> _codes = new();
    private readonly ConcurrentDictionary<string, AccessToken> _tokens = new();
    private readonly ConcurrentDictionary<string, int> _sessions = new();

    /// <summary>RSA key made at start; signs the id_tokens.</summary>
    public RSA Key { get; } = RSA.Create(2048);

    /// <summary>Key id in the JWT header and the JWKS.</summary>
    public string KeyId { get; } = Guid.NewGuid().ToString("N");

    /// <summary>Starts a sign-in session (cookie value) for the user.</summary>
    public string StartSession(int userId)
    {
        var id = NewSecret();
        _sessions[id] = userId;
        return id;
    }

    /// <summary>User id of the session, or null.</summary>
    public int? SessionUser(string? sessionId) =>
        sessionId != null && _sessions.TryGetValue(sessionId, out var userId) ? userId : null;

    /// <summary>Ends the session and drops the access tokens issued through it.</summary>
    public void EndSession(string? sessionId)
    {
        if (sessionId == null) return;
        _sessions.TryRemove(sessionId, out _);
        foreach (var pair in _tokens.Where(t => t.Value.SessionId == sessionId).ToList())
        {
            _tokens.TryRemove(pair.Key, out _);
        }
    }

    /// <summary>Issues a one-time authorization code (valid 5 minutes).</summary>
    public string IssueCode(AuthorizationCode code)
    {
        var value = NewSecret();
        code.Expires = DateTime.UtcNow.AddMinutes(5);
        _codes[value] = code;
        return value;
    }

    /// <summary>Takes the code out of the store; null if unknown or expired.</summary>
    public AuthorizationCode? RedeemCode(string? value)
    {
        if (value == null || !_codes.TryRemove(value, out var code)) return null;
        return code.Expires > DateTime.UtcNow ? code : null;
    }

    /// <summary>Issues an opaque access token for the user.</summary>
    public string IssueAccessToken(int userId, string? sessionId)
    {
        var value = NewSecret();
        _tokens[value] = new AccessToken(userId, sessionId, DateTime.UtcNow + TokenLifetime);
        return value;
    }

    /// <summary>User id of a valid access token, or null.</summary>
    public int? TokenUser(string? value)
    {
        if (value == null || !_tokens.TryGetValue(value, out var token)) return null;
        if (token.Expires > DateTime.UtcNow) return token.UserId;
        _tokens.TryRemove(value, out _);
        return null;
    }

    /// <summary>
    /// The claims of a user: sub, name, role (each role), instructorId, tenantid. Read under the store's lock.
    /// </summary>
    public static List<Claim> UserClaims(UserAccount user) 
    {
        var claims = new List<Claim>
        {
            new("sub", user.Id.ToString()),
            new("name", user.Profile.Name ?? user.Profile.UserName ?? ""),
            new(Constants.Claims.InstructorId, user.Id.ToString()),
            new(Constants.Claims.TenantId, user.TenantId.ToString()),
        };
        claims.AddRange(user.Roles.Select(r => new Claim("role", r)));
        return claims;
    }

    /// <summary>The user's claims as a JSON object (role always an array), for the id_token and userinfo.</summary>
    public static Dictionary<string, object> UserClaimsJson(UserAccount user) => new()
    {
        ["sub"] = user.Id.ToString(),
        ["name"] = user.Profile.Name ?? user.Profile.UserName ?? "",
        ["preferred_username"] = user.Profile.UserName ?? "",
        ["role"] = user.Roles.ToArray(),
        [Constants.Claims.InstructorId] = user.Id.ToString(),
        [Constants.Claims.TenantId] = user.TenantId.ToString(),
    };

    /// <summary>Builds an RS256-signed JWT of the payload.</summary>
    public string SignJwt(Dictionary<string, object> payload)
    {
        var header = new Dictionary<string, object> { ["alg"] = "RS256", ["typ"] = "JWT", ["kid"] = KeyId };
        var input = Base64Url(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(header))) + "." +
                    Base64Url(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(payload)));
        var signature = Key.SignData(Encoding.ASCII.GetBytes(input), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return input + "." + Base64Url(signature);
    }

    /// <summary>The public key as a JSON Web Key Set.</summary>
    public object Jwks()
    {
        var p = Key.ExportParameters(false);
        return new
        {
            keys = new[]
            {
                new { kty = "RSA", use = "sig", alg = "RS256", kid = KeyId, n = Base64Url(p.Modulus!), e = Base64Url(p.Exponent!) }
            }
        };
    }

    /// <summary>Base64url without padding.</summary>
    public static string Base64Url(byte[] bytes) =>
        Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static string NewSecret() => Base64Url(RandomNumberGenerator.GetBytes(32));

    /// <inheritdoc />
    public void Dispose() => Key.Dispose();

    private record AccessToken(int UserId, string? SessionId, DateTime Expires);
}

/// <summary>What an authorization code stands for.</summary>
public class AuthorizationCode
{
    /// <summary>Signed-in user.</summary>
    public int UserId { get; set; }
    /// <summary>Client id of the request.</summary>
    public string ClientId { get; set; } = "";
    /// <summary>redirect_uri of the request; the token request must give the same.</summary>
    public string RedirectUri { get; set; } = "";
    /// <summary>PKCE code_challenge (S256).</summary>
    public string CodeChallenge { get; set; } = "";
    /// <summary>nonce of the request, or null.</summary>
    public string? Nonce { get; set; }
    /// <summary>Granted scopes.</summary>
    public string Scope { get; set; } = "";
    /// <summary>Session the code was issued in.</summary>
    public string? SessionId { get; set; }
    /// <summary>Expiry (UTC).</summary>
    public DateTime Expires { get; set; }
}
