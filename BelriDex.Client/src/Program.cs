/*
 * Starts the WebAssembly client: it mounts the root components, registers an API client that sends
 * requests to the app's own base address with the access token handler, adds OIDC sign-in with
 * roles read from the "role" claim, and sets Finnish culture.
 */
using System.Globalization;
using BelriDex.Client;
using BelriDex.Client.Services;
using BelriDex.Shared;
using BelriDex.Shared.ApiClient;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

var baseAddress = builder.HostEnvironment.BaseAddress;
builder.Services.AddScoped<BaseAddressAuthorizationMessageHandler>();
builder.Services.AddScoped<IBelriDexApiClient>(sp =>
{
    // The handler attaches the signed-in user's access token to requests sent under the base
    // address.
    var handler = sp.GetRequiredService<BaseAddressAuthorizationMessageHandler>();
    // It is built outside the HTTP client factory, so it needs its own inner handler before it can
    // send anything.
    handler.InnerHandler = new HttpClientHandler();
    return new BelriDexApiClient(new HttpClient(handler) { BaseAddress = new Uri(baseAddress) });
});

builder.Services.AddClientServices();

builder.Services.AddOidcAuthentication(options =>
{
    // Configuration is bound first, so the lines after it set the client id, add the scope and
    // fill in a missing authority.
    builder.Configuration.Bind("Oidc", options.ProviderOptions);
    // The stand-in serves the sign-in on the app's own origin unless the settings name another.
    options.ProviderOptions.Authority ??= baseAddress;
    options.ProviderOptions.ClientId = Constants.Identity.BelriDexClientId;
    options.ProviderOptions.DefaultScopes.Add(Constants.Identity.BelriDexScope);
    options.UserOptions.RoleClaim = "role";
}).AddAccountClaimsPrincipalFactory<ArrayClaimsPrincipalFactory<RemoteUserAccount>>();

// Dates and numbers on every thread then format as in Finland, for example 1 234,5 rather than
// 1,234.5.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("fi-FI");

await builder.Build().RunAsync();
