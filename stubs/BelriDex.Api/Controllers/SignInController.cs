// Stand-in for the missing BelriDex sign-in service: a minimal OpenID Connect provider (discovery,
// sign-in page, authorization code with PKCE, token, userinfo, end session) for the client's
// AddOidcAuthentication. Users and passwords are the ones the API stores.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using BelriDex.Api.Auth;
using BelriDex.Api.Data;
using BelriDex.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>The OpenID Connect endpoints.</summary>
[AllowAnonymous]
public class SignInController : ControllerBase
{
    private const string SessionCookie = "belridex.session";
    private static readonly string[] AuthorizeParameters =
        { "client_id", "redirect_uri", "response_type", "scope", "state", "nonce", "code_challenge", "code_challenge_method", "response_mode", "prompt" };

    private readonly SignInStore _store;
    private readonly Db _db;

    /// <summary>Creates the controller.</summary>
    public SignInController(SignInStore store, Db db)
    {
        _store = store;
        _db = db;
    }

    private string Issuer => $"{Request.Scheme}://{Request.Host}{Request.PathBase}";

    /// <summary>Discovery document.</summary>
    [HttpGet("/.well-known/openid-configuration")]
    public IActionResult Discovery() => Ok(new Dictionary<string, object>
    {
        ["issuer"] = Issuer,
        ["authorization_endpoint"] = Issuer + "/connect/authorize",
        ["token_endpoint"] = Issuer + "/connect/token",
        ["userinfo_endpoint"] = Issuer + "/connect/userinfo",
        ["end_session_endpoint"] = Issuer + "/connect/endsession",
        ["jwks_uri"] = Issuer + "/.well-known/jwks",
        ["scopes_supported"] = new[] { "openid", "profile", Constants.Identity.BelriDexScope },
        ["response_types_supported"] = new[] { "code" },
        ["response_modes_supported"] = new[] { "query", "fragment" },
        ["grant_types_supported"] = new[] { "authorization_code" },
        ["subject_types_supported"] = new[] { "public" },
        ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
        ["code_challenge_methods_supported"] = new[] { "S256" },
        ["token_endpoint_auth_methods_supported"] = new[] { "none" },
        ["claims_supported"] = new[] { "sub", "name", "preferred_username", "role", Constants.Claims.InstructorId, Constants.Claims.TenantId },
    });

    /// <summary>Public signing key.</summary>
    [HttpGet("/.well-known/jwks")]
    public IActionResult Jwks() => Ok(_store.Jwks());

    /// <summary>Start of the sign-in: signs in through an existing session or shows the sign-in page.</summary>
    [HttpGet("/connect/authorize")]
    public IActionResult Authorize()
    {
        var p = AuthorizeParameters.ToDictionary(k => k, k => (string?)Request.Query[k].FirstOrDefault());
        var invalid = CheckRequest(p);
        if (invalid != null) return invalid;

        int? sessionUser = ActiveSessionUser();
        if (p["prompt"] != "login" && sessionUser != null)
            return RedirectWithCode(p, sessionUser.Value, Request.Cookies[SessionCookie]);
        if (p["prompt"] == "none")
            return Redirect(AppendToRedirect(p, new() { ["error"] = "login_required", ["state"] = p["state"] }));
        return SignInPage(p, null, null);
    }

    /// <summary>The sign-in form's post: checks user name and password against the stored users.</summary>
    [HttpPost("/connect/authorize")]
    public IActionResult AuthorizePost()
    {
        var form = Request.Form;
        var p = AuthorizeParameters.ToDictionary(k => k, k => (string?)form[k].FirstOrDefault());
        var invalid = CheckRequest(p);
        if (invalid != null) return invalid;

        string? userName = form["username"].FirstOrDefault();
        string? password = form["password"].FirstOrDefault();
        int? userId = null;
        lock (_db.Sync)
        {
            var user = _db.FindUserByName(userName);
            if (user != null && user.Profile.Active && user.Password != null && user.Password == password)
            {
                userId = user.Id;
                user.Profile.LastLogin = DateTime.Now;
                if (user.SupportMember != null) user.SupportMember.LastLogin = user.Profile.LastLogin;
            }
        }
        if (userId == null)
            return SignInPage(p, userName, "Väärä käyttäjätunnus tai salasana.");

        var sessionId = _store.StartSession(userId.Value);
        Response.Cookies.Append(SessionCookie, sessionId, new CookieOptions
        {
            HttpOnly = true,
            SameSite = SameSiteMode.Lax,
            Secure = Request.IsHttps,
            Path = "/",
        });
        return RedirectWithCode(p, userId.Value, sessionId);
    }

    /// <summary>Exchanges an authorization code (with its PKCE verifier) for the tokens.</summary>
    [HttpPost("/connect/token")]
    public IActionResult Token()
    {
        var form = Request.Form;
        Response.Headers.CacheControl = "no-store";
        if (form["grant_type"] != "authorization_code")
            return TokenError("unsupported_grant_type");

        var code = _store.RedeemCode(form["code"].FirstOrDefault());
        if (code == null || code.RedirectUri != form["redirect_uri"] ||
            (!string.IsNullOrEmpty(form["client_id"]) && code.ClientId != form["client_id"]))
            return TokenError("invalid_grant");

        string verifier = form["code_verifier"].FirstOrDefault() ?? "";
        string challenge = SignInStore.Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(verifier)));
        if (verifier.Length == 0 || challenge != code.CodeChallenge)
            return TokenError("invalid_grant", "PKCE verification failed");

        Dictionary<string, object> payload;
        lock (_db.Sync)
        {
            var user = _db.FindUser(code.UserId);
            if (user == null || !user.Profile.Active) return TokenError("invalid_grant");
            payload = SignInStore.UserClaimsJson(user);
        }
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        payload["iss"] = Issuer;
        payload["aud"] = code.ClientId;
        payload["iat"] = now;
        payload["auth_time"] = now;
        payload["exp"] = now + (long)SignInStore.TokenLifetime.TotalSeconds;
        if (!string.IsNullOrEmpty(code.Nonce)) payload["nonce"] = code.Nonce;

        return Ok(new
        {
            id_token = _store.SignJwt(payload),
            access_token = _store.IssueAccessToken(code.UserId, code.SessionId),
            token_type = "Bearer",
            expires_in = (int)SignInStore.TokenLifetime.TotalSeconds,
            scope = code.Scope,
        });
    }

    /// <summary>Claims of the access token's user.</summary>
    [HttpGet("/connect/userinfo"), HttpPost("/connect/userinfo")]
    public IActionResult UserInfo()
    {
        // The API's access-token check has already run (default scheme); without a valid token: 401.
        if (User.FindFirst("sub") == null) return Unauthorized();
        lock (_db.Sync)
        {
            var user = _db.FindUser(int.Parse(User.FindFirst("sub")!.Value));
            if (user == null) return Unauthorized();
            return Ok(SignInStore.UserClaimsJson(user));
        }
    }

    /// <summary>Ends the sign-in session and returns to the client.</summary>
    [HttpGet("/connect/endsession")]
    public IActionResult EndSession([FromQuery(Name = "post_logout_redirect_uri")] string? postLogoutRedirectUri, [FromQuery] string? state)
    {
        _store.EndSession(Request.Cookies[SessionCookie]);
        Response.Cookies.Delete(SessionCookie, new CookieOptions { Path = "/" });
        if (Uri.TryCreate(postLogoutRedirectUri, UriKind.Absolute, out _))
        {
            var url = postLogoutRedirectUri!;
            if (!string.IsNullOrEmpty(state))
                url += (url.Contains('?') ? "&" : "?") + "state=" + Uri.EscapeDataString(state);
            return Redirect(url);
        }
        return Content(Page("Uloskirjautuminen", "<p>Olet kirjautunut ulos.</p>"), "text/html; charset=utf-8");
    }

    private int? ActiveSessionUser()
    {
        var userId = _store.SessionUser(Request.Cookies[SessionCookie]);
        if (userId == null) return null;
        lock (_db.Sync)
        {
            var user = _db.FindUser(userId.Value);
            return user != null && user.Profile.Active ? userId : null;
        }
    }

    private IActionResult? CheckRequest(Dictionary<string, string?> p)
    {
        if (p["client_id"] != Constants.Identity.BelriDexClientId)
            return BadRequest("unknown client_id");
        if (!Uri.TryCreate(p["redirect_uri"], UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            return BadRequest("invalid redirect_uri");
        if (p["response_type"] != "code")
            return Redirect(AppendToRedirect(p, new() { ["error"] = "unsupported_response_type", ["state"] = p["state"] }));
        if (string.IsNullOrEmpty(p["code_challenge"]) || p["code_challenge_method"] != "S256")
            return Redirect(AppendToRedirect(p, new() { ["error"] = "invalid_request", ["error_description"] = "PKCE S256 required", ["state"] = p["state"] }));
        return null;
    }

    private IActionResult RedirectWithCode(Dictionary<string, string?> p, int userId, string? sessionId)
    {
        var code = _store.IssueCode(new AuthorizationCode
        {
            UserId = userId,
            ClientId = p["client_id"]!,
            RedirectUri = p["redirect_uri"]!,
            CodeChallenge = p["code_challenge"]!,
            Nonce = p["nonce"],
            Scope = p["scope"] ?? "openid",
            SessionId = sessionId,
        });
        return Redirect(AppendToRedirect(p, new() { ["code"] = code, ["state"] = p["state"] }));
    }

    private static string AppendToRedirect(Dictionary<string, string?> p, Dictionary<string, string?> values)
    {
        var query = string.Join("&", values.Where(v => v.Value != null)
            .Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value!)));
        var uri = p["redirect_uri"]!;
        if (p["response_mode"] == "fragment") return uri + "#" + query;
        return uri + (uri.Contains('?') ? "&" : "?") + query;
    }

    private IActionResult TokenError(string error, string? description = null) =>
        BadRequest(new { error, error_description = description ?? error });

    private ContentResult SignInPage(Dictionary<string, string?> p, string? userName, string? error)
    {
        var hidden = new StringBuilder();
        foreach (var (key, value) in p.Where(x => x.Value != null))
            hidden.Append($"<input type=\"hidden\" name=\"{key}\" value=\"{WebUtility.HtmlEncode(value)}\" />");
        var body = $"""
            <h1>Kirjaudu sisään</h1>
            {(error != null ? $"<p class=\"error\">{WebUtility.HtmlEncode(error)}</p>" : "")}
            <form method="post" action="{Request.PathBase}/connect/authorize">
              {hidden}
              <label for="username">Käyttäjätunnus</label>
              <input id="username" name="username" autocomplete="username" value="{WebUtility.HtmlEncode(userName ?? "")}" autofocus required />
              <label for="password">Salasana</label>
              <input id="password" name="password" type="password" autocomplete="current-password" required />
              <button type="submit">Kirjaudu</button>
            </form>
            """;
        return Content(Page("Kirjautuminen", body), "text/html; charset=utf-8");
    }

    private static string Page(string title, string body) => $$"""
        <!DOCTYPE html>
        <html lang="fi">
        <head>
          <meta charset="utf-8" />
          <meta name="viewport" content="width=device-width, initial-scale=1" />
          <title>{{title}}</title>
          <style>
            body { font-family: sans-serif; background: #f4f6f8; display: flex; justify-content: center; padding-top: 10vh; }
            main { background: #fff; padding: 2rem; border-radius: .5rem; box-shadow: 0 2px 8px rgba(0,0,0,.15); width: 20rem; }
            label, input, button { display: block; width: 100%; box-sizing: border-box; }
            input { margin: .25rem 0 1rem; padding: .5rem; }
            button { padding: .6rem; background: #0d6efd; color: #fff; border: 0; border-radius: .25rem; }
            .error { color: #b00020; }
          </style>
        </head>
        <body><main>{{body}}</main></body>
        </html>
        """;
}
