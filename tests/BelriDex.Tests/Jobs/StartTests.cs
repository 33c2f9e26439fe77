/*
 * Renders the whole app for an administrator, a member and a signed-out visitor, then checks where
 * routing lands and which menus the layout shows.
 */
using BelriDex.Client;
using Bunit;
using Xunit;

namespace BelriDex.Tests.Jobs;

/// <summary>The start job: router, layout and home page as App.razor joins them.</summary>
public class StartTests : JobTest
{
    [Fact]
    public void Administrator_lands_on_the_bookings_calendar_with_the_staff_and_admin_menus()
    {
        SignIn(Admin);
        var app = Render<App>();
        app.WaitForAssertion(() =>
        {
            // The move to /event happens after the first render, so the URI is checked inside the
            // retried assertion.
            Assert.EndsWith("/event", Services.GetRequiredService<NavigationManager>().Uri);
            Assert.Contains("Varaukset", app.Markup);
            Assert.Contains("Ylläpito", app.Markup);
            Assert.Contains("Lisää vuoro", app.Markup);
        }, TimeSpan.FromSeconds(10));
    }

    [Fact]
    public void Supporting_member_sees_the_self_service_page()
    {
        SignIn(Member);
        var app = Render<App>();
        app.WaitForAssertion(() => Assert.Contains("Kalle Kannattaja", app.Markup), TimeSpan.FromSeconds(10));
        Assert.DoesNotContain("Ylläpito", app.Markup);
    }

    [Fact]
    public void Signed_out_visit_goes_to_sign_in()
    {
        AddAuthorization();
        // The authenticator view is stubbed, so the redirect to the login route shows in the URI
        // without running the real sign-in component.
        ComponentFactories.AddStub<Microsoft.AspNetCore.Components.WebAssembly.Authentication.RemoteAuthenticatorView>();
        var app = Render<App>();
        app.WaitForAssertion(() => Assert.Contains("authentication/login", Services.GetRequiredService<NavigationManager>().Uri), TimeSpan.FromSeconds(10));
    }
}
