/*
 * Drives the client's Blazor pages with bUnit against the test server. It covers document links
 * listed for an instructor and managed by an administrator, the link URL validator, calendar feeds
 * reached by API key, sign-out navigation, the claims page, a date-time test page, anonymous
 * course registration and the development-only mobile toggle. Each test signs in a role or sets up
 * authorization itself, then renders a page or the whole App and drives it with Act and clicks.
 * Pages fill in only after their server calls return, so checks wait with WaitForAssertion up to
 * the shared limit. Where data changes, the result is also checked through the API client.
 */
using System.Text;
using BelriDex.Client;
using BelriDex.Client.Pages;
using BelriDex.Client.Pages.Links;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Link;
using BelriDex.Shared.Models.Shift;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

namespace BelriDex.Tests.Jobs;

/// <summary>Jobs H1-H2 (document links) and I1-I6 (feeds, sign-out, claims, test pages, mobile toggle).</summary>
public class LinksAndMiscTests : JobTest
{
    /// <summary>
    /// Upper bound for every WaitForAssertion in this class.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Resolved from the test's service container on each use, so tests read the same navigation
    /// state that the rendered App changes.
    /// </summary>
    private NavigationManager Nav => Services.GetRequiredService<NavigationManager>();

    /// <summary>
    /// Takes the first button whose trimmed text equals the label exactly; First throws if none
    /// matches, so the test fails at that step.
    /// </summary>
    private static AngleSharp.Dom.IElement Button<T>(IRenderedComponent<T> cut, string text) where T : IComponent =>
        cut.FindAll("button").First(b => b.TextContent.Trim() == text);

    [Fact]
    public void H1_instructor_sees_the_links_without_edit_buttons()
    {
        // A separate client carries its own bearer token, taken from the administrator's password
        // grant, so the link is created by a different user than the one signed in next.
        var admin = new BelriDexApiClient(Server.CreateClient()) { BearerToken = (string)GetTokens(Admin.User, Admin.Password).Result["access_token"] };
        admin.CreateLinkAsync(new DocumentLinkModel { Name = "Opettajan ohje", Url = "https://example.com/ohje.pdf" }).Wait();
        SignIn(Instructor);
        var cut = Render<LinksList>();
        // The link appears only after the page's data load, so the check is retried until the href
        // shows.
        cut.WaitForAssertion(() => Assert.Equal("https://example.com/ohje.pdf", cut.Find("tbody a").GetAttribute("href")), Wait);
        // The administrator's display name is expected in the table body next to the link.
        Assert.Contains("Aino Hallinto", cut.Find("tbody").TextContent);
        // The instructor gets no buttons in the card, while the administrator in H2 gets two per
        // row.
        Assert.Empty(cut.FindAll(".card button"));
    }

    [Fact]
    public void H2_administrator_adds_edits_and_deletes_a_link()
    {
        SignIn(Admin);
        var cut = Render<LinksList>();
        // The row's buttons come with its administrator part, which may be drawn after the row.
        void Listed(string name) => cut.WaitForAssertion(() =>
        {
            Assert.Contains(name, cut.Find("tbody").TextContent);
            // Two buttons per row: the later steps click index 0 to edit and index 1 to delete.
            Assert.Equal(2, cut.FindAll("tbody button").Count);
            // No open modal and no loading overlay, so the next click lands on the list itself.
            Assert.Empty(cut.FindAll(".modal.show, .sub-loading-overlay"));
        }, Wait);
        Idle(cut);
        Act(cut, () => Button(cut, "Lisää").Click());
        // The first modal input takes the URL and the second takes the name; a javascript: address
        // has to be refused.
        Act(cut, () => cut.FindAll(".modal.show input")[0].Change("javascript:alert(1)"));
        Act(cut, () => cut.FindAll(".modal.show input")[1].Change("Ohje"));
        Act(cut, () => Button(cut, "Tallenna").Click());
        // The Finnish validation text shows, and the next line confirms that the server still
        // holds no links, so the refused save never reached the API.
        cut.WaitForAssertion(() => Assert.Contains("Linkin kohteen on oltava http- tai https-osoite", cut.Markup), Wait);
        Assert.Empty(Api.GetLinksAsync().Result);

        // Only the URL is corrected in the still open modal, and the same save then goes through.
        Act(cut, () => cut.FindAll(".modal.show input")[0].Change("https://example.com/ohje.pdf"));
        Act(cut, () => Button(cut, "Tallenna").Click());
        Listed("Ohje");

        Act(cut, () => cut.FindAll("tbody button")[0].Click());
        Act(cut, () => cut.FindAll(".modal.show input")[1].Change("Ohje 2"));
        Act(cut, () => Button(cut, "Tallenna").Click());
        // The modal closing marks the save as finished; the server then holds exactly one link,
        // renamed.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal.show")), Wait);
        Assert.Equal("Ohje 2", Api.GetLinksAsync().Result.Single().Name);

        // Waits for the row and its two buttons to be back before clicking delete.
        Listed("Ohje 2");
        Act(cut, () => cut.FindAll("tbody button")[1].Click());
        // Kyllä answers the deletion confirmation.
        Act(cut, () => Button(cut, "Kyllä").Click());
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("tbody tr")), Wait);
        Assert.Empty(Api.GetLinksAsync().Result);
    }

    [Fact]
    public void Link_validator_refuses_addresses_other_than_http_or_https()
    {
        var validator = new DocumentLinkModelValidator();
        // An ftp scheme and a relative path both fail, and only the http address passes.
        Assert.False(validator.Validate(new DocumentLinkModel { Name = "a", Url = "ftp://example.com/a.pdf" }).IsValid);
        Assert.False(validator.Validate(new DocumentLinkModel { Name = "a", Url = "/docs/a.pdf" }).IsValid);
        Assert.True(validator.Validate(new DocumentLinkModel { Name = "a", Url = "http://example.com/a.pdf" }).IsValid);
    }

    [Fact]
    public void I1_feeds_give_the_key_owners_shifts_and_events()
    {
        SignIn(Admin);
        var day = DateTime.Today.AddDays(2);
        // The event falls inside the shift's hours on the same day, two days ahead.
        Api.AddShiftAsync(new CreateShiftRequest { Start = day.AddHours(9), End = day.AddHours(15) }).Wait();
        Api.CreateEventAsync(new CreateEventModel { Start = day.AddHours(10), End = day.AddHours(11), Title = "Tunti Virtaselle" }).Wait();
        // The key belongs to the signed-in user, whose shifts and events the feeds are expected to
        // return.
        var key = Api.GenerateApiKeyAsync(UserId).Result.Key;

        // The shifts feed comes back as a stream response that is disposed after reading; its
        // entries carry the fixed shift summary.
        using (var shifts = Api.GetShiftsICalAsync(key).Result)
            Assert.Contains("SUMMARY:Työvuoro", new StreamReader(shifts.Stream).ReadToEnd());
        // The events feed is fetched by URL with a plain HttpClient, which tests the raw route and
        // its key query parameter.
        var http = Server.CreateClient();
        Assert.Contains("SUMMARY:Tunti Virtaselle", http.GetStringAsync($"/api/Calendar/events?key={key}").Result);
        // An unknown key gives 404 rather than an empty calendar.
        Assert.Equal(404, (int)http.GetAsync("/api/Calendar/events?key=tuntematon").Result.StatusCode);
    }

    [Fact]
    public void I2_sign_out_from_the_menu_goes_to_the_logout_route()
    {
        SignIn(Instructor);
        var cut = Render<BlazoriseNavBar>();
        // The sign-out link is found by its icon class, not by its text.
        Act(cut, () => cut.FindAll("a").First(a => a.QuerySelector(".fa-sign-out-alt") != null).Click());
        // Only the end of the address is checked, since the base comes from the test host.
        cut.WaitForAssertion(() => Assert.EndsWith("/authentication/logout", Nav.Uri), Wait);
    }

    [Fact]
    public void I3_claims_page_lists_each_role_as_its_own_claim()
    {
        var idToken = (string)GetTokens(Admin.User, Admin.Password).Result["id_token"];
        // The token's middle part is base64url: '-' and '_' are mapped back to '+' and '/', and
        // the string is padded with '=' to a multiple of four. Example: a 22-character payload
        // gets (4 - 22 % 4) % 4 = 2 pad characters, and a length of 24 gets 0.
        var payload = idToken.Split('.')[1].Replace('-', '+').Replace('_', '/');
        var account = System.Text.Json.JsonSerializer.Deserialize<RemoteUserAccount>(
            Encoding.UTF8.GetString(Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '='))));
        // The factory under test turns the decoded account into claims, with 'role' as the role
        // claim type.
        var user = new ArrayClaimsPrincipalFactory<RemoteUserAccount>(null!).CreateUserAsync(account,
            new RemoteAuthenticationUserOptions { NameClaim = "name", RoleClaim = "role", AuthenticationType = "oidc" }).Result;
        // The test authorization context receives the factory's name and claims, so the page shows
        // what a real sign-in would give.
        var auth = AddAuthorization();
        auth.SetAuthorized(user.Identity!.Name!);
        auth.SetClaims(user.Claims.ToArray());

        var items = Render<Claims>().FindAll("li").Select(li => li.TextContent).ToList();
        // An administrator with two roles has to yield two separate role claims, one per list
        // item.
        Assert.Contains("role: Administrator", items);
        Assert.Contains("role: Instructor", items);
    }

    [Fact]
    public void I4_date_time_test_page_enables_its_pickers_and_changes_the_day_count()
    {
        var cut = Render<DateTimeTest>();
        // At first only day count 1 is checked, and all three date inputs are disabled.
        Assert.Equal(new[] { "1" }, cut.FindAll("input[name=DayCount][checked]").Select(i => i.GetAttribute("value")));
        Assert.Equal(3, cut.FindAll("input[type=date][disabled]").Count);
        // Checking the box in the list enables every date picker.
        cut.Find("li input[type=checkbox]").Change(true);
        Assert.Empty(cut.FindAll("input[type=date][disabled]"));
        // Picking the radio with value 7 has to show in the page's listed state.
        cut.Find("input[value='7']").Change("7");
        Assert.Contains("DayCount: 7", cut.Find("ul").TextContent);
    }

    [Fact]
    public void I5_course_registration_opens_without_signing_in()
    {
        // Authorization is set up with no signed-in user, and the authenticator view is stubbed so
        // no sign-in flow runs.
        AddAuthorization();
        ComponentFactories.AddStub<RemoteAuthenticatorView>();
        // A visitor's calls carry no token.
        Services.AddSingleton<IBelriDexApiClient>(new BelriDexApiClient(Server.CreateClient()));
        // Navigating before App renders makes its router start at the registration route.
        Nav.NavigateTo("kurssi-ilmoittautuminen");
        var app = Render<App>();
        app.WaitForAssertion(() => Assert.Contains("<h3>CourseRegistration</h3>", app.Markup), Wait);
        // The pause gives any later redirect, such as to sign-in, time to happen before the
        // address is checked.
        Thread.Sleep(1000);
        Assert.EndsWith("/kurssi-ilmoittautuminen", Nav.Uri);
    }

    [Fact]
    public void I6_mobile_checkbox_switches_the_bookings_calendar_in_development()
    {
        SignIn(Admin);
        // Reports the Development environment, which the test relies on for the navbar's mobile
        // checkbox.
        Services.AddSingleton<IWebAssemblyHostEnvironment>(new DevelopmentEnvironment());
        Nav.NavigateTo("event");
        var app = Render<App>();
        // The default mobile view shows the day view's empty message and no week label.
        app.WaitForAssertion(() => Assert.Contains("Ei vuoroja tälle päivälle", app.Markup), Wait);
        Assert.DoesNotContain("Viikko", app.Markup);

        // Unchecking turns mobile mode off; going to another route and back creates the bookings
        // page again, so it reads the new mode.
        Act(app, () => app.Find(".navbar input[type=checkbox]").Change(false));
        Nav.NavigateTo("links");
        Nav.NavigateTo("event");
        app.WaitForAssertion(() => Assert.Contains("Viikko", app.Markup), Wait);
        Assert.DoesNotContain("Ei vuoroja tälle päivälle", app.Markup);
    }

    /// <summary>
    /// Minimal host environment that gives Development and the test host's base address.
    /// </summary>
    private sealed class DevelopmentEnvironment : IWebAssemblyHostEnvironment
    {
        public string Environment => "Development";
        public string BaseAddress => "http://localhost/";
    }
}
