using System.Globalization;
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using BelriDex.Client;
using BelriDex.Shared.ApiClient;
using Bunit;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Newtonsoft.Json.Linq;

namespace BelriDex.Tests;

/// <summary>
/// Base of the job tests: hosts the stand-in server in the test, signs in through its sign-in as a seeded user,
/// and joins the client's own services (as Program.cs does) to a real BelriDexApiClient that calls the server.
/// </summary>
public abstract class JobTest : BunitContext
{
    /// <summary>Seeded users: user name and password, as the README gives them.</summary>
    protected static readonly (string User, string Password) Admin = ("admin", "Admin12345"),
        Instructor = ("opettaja", "Opettaja12345"), Member = ("jasen", "Jasen12345");

    /// <summary>The stand-in server, new for each test.</summary>
    protected WebApplicationFactory<Program> Server { get; } = new();

    /// <summary>The signed-in user's id (claim instructorId).</summary>
    protected int UserId { get; private set; }

    /// <summary>The API client the services use, with the signed-in user's access token.</summary>
    protected BelriDexApiClient Api { get; private set; }

    protected JobTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("fi-FI");
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddClientServices();
        Services.AddSingleton<IWebAssemblyHostEnvironment>(new TestHostEnvironment());
        Services.AddSingleton<IBelriDexApiClient>(_ => Api);
    }

    /// <summary>Signs in through the stand-in's sign-in page and token endpoint, as the app does.</summary>
    protected void SignIn((string User, string Password) who)
    {
        var json = GetTokens(who.User, who.Password).GetAwaiter().GetResult();
        Api = new BelriDexApiClient(Server.CreateClient()) { BearerToken = (string)json["access_token"] };
        var claims = JObject.Parse(Encoding.UTF8.GetString(Base64Url(((string)json["id_token"]).Split('.')[1])));
        UserId = (int)claims["instructorId"];
        var auth = AddAuthorization();
        auth.SetAuthorized((string)claims["name"]);
        auth.SetRoles(claims["role"].Values<string>().ToArray());
        auth.SetClaims(new Claim("instructorId", UserId.ToString()), new Claim("sub", UserId.ToString()));
    }

    /// <summary>Authorization code with PKCE through the sign-in form; returns the token answer.</summary>
    protected async Task<JObject> GetTokens(string user, string password)
    {
        var http = Server.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false, HandleCookies = false });
        var verifier = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        var challenge = Convert.ToBase64String(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        var redirect = "http://localhost/authentication/login-callback";
        var form = new Dictionary<string, string>
        {
            ["client_id"] = "belridex", ["redirect_uri"] = redirect, ["response_type"] = "code", ["scope"] = "openid profile belridex",
            ["state"] = "s", ["nonce"] = "n", ["code_challenge"] = challenge, ["code_challenge_method"] = "S256",
            ["username"] = user, ["password"] = password,
        };
        var answer = await http.PostAsync("/connect/authorize", new FormUrlEncodedContent(form));
        if (answer.StatusCode != HttpStatusCode.Redirect) throw new InvalidOperationException("sign-in refused");
        var code = Regex.Match(answer.Headers.Location!.Query, "code=([^&]+)").Groups[1].Value;
        var tokens = await http.PostAsync("/connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code", ["code"] = Uri.UnescapeDataString(code), ["redirect_uri"] = redirect,
            ["code_verifier"] = verifier, ["client_id"] = "belridex",
        }));
        return JObject.Parse(await tokens.Content.ReadAsStringAsync());
    }

    /// <summary>Finds and fires on the renderer's thread, so no render in between can retire the element's handler;
    /// returns once the event's handler has run up to its first await and the page has redrawn.</summary>
    protected static void Act<T>(IRenderedComponent<T> cut, Action action) where T : IComponent =>
        Assert.True(cut.InvokeAsync(action).Wait(TimeSpan.FromSeconds(10)), "act timed out");

    /// <summary>Fills the fields that <paramref name="fields"/> finds, in order, once there are as many (and at least one), each
    /// through the event it listens to (the library's boxes listen to input, the framework's to change); null leaves one as it is.</summary>
    protected static void Fill<T>(IRenderedComponent<T> cut, string fields, params string[] values) where T : IComponent
    {
        cut.WaitForAssertion(() => Assert.True(cut.FindAll(fields).Count >= Math.Max(1, values.Length)), TimeSpan.FromSeconds(10));
        for (var i = 0; i < values.Length; i++)
        {
            var n = i;
            if (values[n] == null) continue;
            Act(cut, () =>
            {
                var field = cut.FindAll(fields)[n];
                if (field.HasAttribute("blazor:oninput")) field.Input(values[n]);
                else field.Change(values[n]);
            });
        }
    }

    /// <summary>Waits until the page shows no loading overlay, that is until the loads it has started have ended.</summary>
    protected static void Idle<T>(IRenderedComponent<T> cut) where T : IComponent =>
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".loading-overlay, .sub-loading-overlay")), TimeSpan.FromSeconds(10));

    /// <summary>Whether the open modal shows its delete confirmation (the overlay hides itself with display:none).</summary>
    protected static bool Confirming<T>(IRenderedComponent<T> cut) where T : IComponent =>
        cut.FindAll(".modal.show .confirmation-container").Any(c => !(c.GetAttribute("style") ?? "").Contains("none"));

    private static byte[] Base64Url(string s) =>
        Convert.FromBase64String(s.Replace('-', '+').Replace('_', '/').PadRight(s.Length + (4 - s.Length % 4) % 4, '='));

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        if (disposing) Server.Dispose();
    }

    private sealed class TestHostEnvironment : IWebAssemblyHostEnvironment
    {
        public string Environment => "Production";
        public string BaseAddress => "http://localhost/";
    }
}
