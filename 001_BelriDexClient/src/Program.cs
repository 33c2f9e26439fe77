using System.Globalization;
using BelriDex.Client;
using BelriDex.Client.Services;
using BelriDex.Shared;
using BelriDex.Shared.ApiClient;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Sotsera.Blazor.Toaster;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

var baseAddress = builder.HostEnvironment.BaseAddress;
builder.Services.AddScoped<BaseAddressAuthorizationMessageHandler>();
builder.Services.AddScoped<IBelriDexApiClient>(sp =>
{
    var handler = sp.GetRequiredService<BaseAddressAuthorizationMessageHandler>();
    handler.InnerHandler = new HttpClientHandler();
    return new BelriDexApiClient(new HttpClient(handler) { BaseAddress = new Uri(baseAddress) });
});

builder.Services.AddScoped<IAppDataService, AppDataService>();
builder.Services.AddScoped<IInstructorService, InstructorService>();
builder.Services.AddScoped<ICourseService, CourseService>();
builder.Services.AddScoped<IEventService, EventService>();
builder.Services.AddScoped<IShiftService, ShiftService>();
builder.Services.AddScoped<IClubService, ClubService>();
builder.Services.AddScoped<IInvoiceService, InvoiceService>();
builder.Services.AddScoped<IReportService, ReportService>();
builder.Services.AddScoped<ILinkService, LinkService>();
builder.Services.AddScoped<IClipboardService, ClipboardService>();

builder.Services.AddAutoMapper(cfg => { }, typeof(Program).Assembly);
builder.Services.AddLocalization(options => options.ResourcesPath = "Resources");
builder.Services.AddToaster();

builder.Services.AddOidcAuthentication(options =>
{
    builder.Configuration.Bind("Oidc", options.ProviderOptions);
    options.ProviderOptions.ClientId = Constants.Identity.BelriDexClientId;
    options.ProviderOptions.ResponseType = "code";
    options.ProviderOptions.DefaultScopes.Add(Constants.Identity.BelriDexScope);
    options.UserOptions.RoleClaim = "role";
}).AddAccountClaimsPrincipalFactory<ArrayClaimsPrincipalFactory<RemoteUserAccount>>();

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("fi-FI");

await builder.Build().RunAsync();
