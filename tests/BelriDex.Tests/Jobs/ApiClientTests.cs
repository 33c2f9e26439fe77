/*
 * Checks how BelriDexApiClient's failures reach callers and what its requests look like. The first
 * two tests sign in to the server hosted by the test and use the client's own services from DI,
 * which JobTest wires to Api. Through them a conflict becomes a false result plus a toast, and a
 * 401 becomes a navigation. The third test builds its own client over a Recorder handler, with no
 * server. It compares each request written out as method, unescaped path and query, and body.
 */
using System.Net;
using BelriDex.Client.Pages.Links;
using BelriDex.Client.Services;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Shift;
using Sotsera.Blazor.Toaster;

namespace BelriDex.Tests.Jobs;

/// <summary>BelriDexApiClient's error mapping as BaseService meets it, and its query and body forms.</summary>
public class ApiClientTests : JobTest
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    [Fact]
    public void Conflict_answer_is_an_error_object_and_the_service_shows_its_localized_text()
    {
        SignIn(Admin);
        // One six-hour shift tomorrow, reused unchanged so that the second add overlaps the first
        // exactly.
        var shift = new CreateShiftRequest { Start = DateTime.Today.AddDays(1).AddHours(9), End = DateTime.Today.AddDays(1).AddHours(15) };
        Api.AddShiftAsync(shift).Wait();
        // A JSON error answer surfaces as the generic ApiException carrying the parsed Error.
        var ex = Assert.ThrowsAsync<ApiException<Error>>(() => Api.AddShiftAsync(shift)).Result;
        Assert.Equal((409, "E_SHIFT_INSTRUCTOR_CONFLICT"), (ex.StatusCode, ex.Result.Code));

        // The same times again, now through IShiftService. The service catches the 409, returns
        // false and leaves exactly one toast: the localized text followed by the code in
        // parentheses.
        var saved = Services.GetRequiredService<IShiftService>().AddShiftAsync(new ShiftModel { InstructorId = UserId, Start = shift.Start, End = shift.End }).Result;
        Assert.False(saved);
        var toast = Assert.Single(Services.GetRequiredService<IToaster>().Toasts);
        Assert.Equal("Vuoron lisäys ei onnistunut: Ohjaajalla on vuoro samaan aikaan. (E_SHIFT_INSTRUCTOR_CONFLICT)", toast.Message);
    }

    [Fact]
    public void Unauthorized_answer_sends_the_user_to_sign_out_and_back_to_the_page()
    {
        SignIn(Admin);
        // A token the server does not accept makes the page's first call answer 401.
        Api.BearerToken = "vanhentunut";
        var nav = Services.GetRequiredService<NavigationManager>();
        // Navigating first makes /links the current address, which is the returnUrl expected in
        // the logout navigation's history state.
        nav.NavigateTo("links");
        var cut = Render<LinksList>();
        cut.WaitForAssertion(() => Assert.EndsWith("/authentication/logout", nav.Uri), Wait);
        Assert.Contains("\"returnUrl\":\"http://localhost/links\"", nav.HistoryEntryState);
        Assert.Empty(Services.GetRequiredService<IToaster>().Toasts);
    }

    [Fact]
    public void Query_and_body_forms_and_plain_errors()
    {
        var handler = new Recorder();
        IBelriDexApiClient api = new BelriDexApiClient(new HttpClient(handler) { BaseAddress = new Uri("http://api.test/") }) { BearerToken = "t" };

        // The null end is left out of the query, and start is written in ISO form without an
        // offset.
        api.GetEventsAsync(includeHidden: true, start: new DateTime(2026, 1, 2, 3, 4, 5), end: null).Wait();
        Assert.Equal("GET /api/events?includeHidden=true&start=2026-01-02T03:04:05", handler.Last);
        Assert.Equal("Bearer t", handler.Authorization);

        // The id goes into the path, and the participant ids become the JSON array body.
        api.UpdateEventParticipantsAsync(5, new[] { 1, 2 }).Wait();
        Assert.Equal("PUT /api/courses/events/5/participants [1,2]", handler.Last);

        api.CreateEventAsync(new CreateEventModel { Type = EventType.Group }).Wait();
        // The enum goes out as its number. The following comma or brace stops a longer number with
        // the same leading digits from matching.
        Assert.Matches($"(?i)\"type\":{(int)EventType.Group}[,}}]", handler.Last);

        // A plain-text 500 body is not read as an Error, so the non-generic ApiException carries
        // the raw text in Response.
        handler.Answer = (HttpStatusCode.InternalServerError, "Palvelin kaatui");
        var ex = Assert.ThrowsAsync<ApiException>(() => api.GetLinksAsync()).Result;
        Assert.Equal((500, "Palvelin kaatui"), (ex.StatusCode, ex.Response));
    }

    private sealed class Recorder : HttpMessageHandler
    {
        public string Last { get; private set; } = "";
        public string? Authorization { get; private set; }
        public (HttpStatusCode Status, string Text) Answer { get; set; } = (HttpStatusCode.OK, "");

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The space is added only when there is content, so a GET records no trailing space.
            var body = request.Content == null ? "" : " " + await request.Content.ReadAsStringAsync(cancellationToken);
            Last = $"{request.Method} {Uri.UnescapeDataString(request.RequestUri!.PathAndQuery)}{body}";
            Authorization = request.Headers.Authorization?.ToString();
            // Every request gets the same Answer, which is 200 with an empty body until a test
            // sets another.
            return new HttpResponseMessage(Answer.Status) { Content = new StringContent(Answer.Text) };
        }
    }
}
