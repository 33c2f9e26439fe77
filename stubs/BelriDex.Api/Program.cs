// Stand-in for the missing BelriDex backend and sign-in service: one process with the in-memory API,
// the minimal OpenID Connect provider and the mail sink (start: the README's command).
using BelriDex.Api.Auth;
using BelriDex.Api.Data;
using BelriDex.Api.Mail;
using BelriDex.Shared.Models;
using Microsoft.AspNetCore.Authentication;
using Newtonsoft.Json;

var builder = WebApplication.CreateBuilder(args);
// The built client's files (its wwwroot and _framework) are served from the build output in any environment.
builder.WebHost.UseStaticWebAssets();

builder.Services.AddSingleton<Db>();
builder.Services.AddSingleton<SignInStore>();
builder.Services.AddControllers().AddNewtonsoftJson(options =>
{
    // Wall-clock dates without offset both ways; enums as numbers and public fields are Newtonsoft's defaults.
    options.SerializerSettings.DateTimeZoneHandling = DateTimeZoneHandling.Unspecified;
    options.SerializerSettings.DateParseHandling = DateParseHandling.DateTime;
});
builder.Services.AddAuthentication(AccessTokenHandler.SchemeName)
    .AddScheme<AuthenticationSchemeOptions, AccessTokenHandler>(AccessTokenHandler.SchemeName, null);
builder.Services.AddAuthorization();
MailSink.AddMail(builder.Services, builder.Configuration);

var app = builder.Build();

Seed.Run(app.Services.GetRequiredService<Db>());

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

// Unknown API routes answer 404 with the error body; they must never fall to the client's index.html.
app.Map("/api/{**rest}", (HttpContext context) =>
    Results.Json(new Error { Code = "E_NOT_FOUND", Message = $"No route {context.Request.Method} {context.Request.Path}" },
        statusCode: StatusCodes.Status404NotFound));

app.MapFallbackToFile("index.html");

app.Run();

/// <summary>Entry point; public so that tests can host the stand-in with WebApplicationFactory.</summary>
public partial class Program
{
}
