/*
 * Drives the course pages and components through rendered UI actions, then checks the result in
 * the markup and in server state read back through the API client and a test mail endpoint. Most
 * tests sign in, seed courses, participants, invoices or templates through blocking helper calls,
 * render a page, click or fill inputs, and assert. Markup waits use WaitForAssertion and server
 * checks retry through Eventually, both bounded at about ten seconds. The generator test renders
 * its component alone and asserts on what the callback receives.
 */
using AngleSharp.Dom;
using BelriDex.Client.Pages.Course;
using BelriDex.Client.Pages.Course.Components;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components.Forms;
using Newtonsoft.Json.Linq;
using Sotsera.Blazor.Toaster;

namespace BelriDex.Tests.Jobs;

/// <summary>Course jobs D1-D13: the course list, the course page and its parts, payments, invoices and the bank file import.</summary>
public class CourseTests : JobTest
{
    /// <summary>
    /// Shared time limit for WaitForAssertion calls and for Click's wait for a button. It roughly
    /// matches the retry budget of Eventually.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>A course starting <paramref name="days"/> days from today at 18, with the given number of weekly sessions.</summary>
    private CourseModel AddCourse(string name, int sessions = 1, int days = 7, int maxPax = 10)
    {
        // Setting days to a negative value gives a course that has already started. D1 uses -20 so
        // the course counts as ended. The 18:00 start matters to D5, where 17:00 is rejected and
        // 19:00 accepted.
        var start = DateTime.Today.AddDays(days).AddHours(18);
        // Registration runs from yesterday up to the start, and the price and pay are fixed at 100
        // and 30. Blocking on .Result keeps the seeding finished before any page renders.
        var course = Api.CreateCourseAsync(new CourseModel
        {
            Name = name, Start = start, Duration = 60, MinPax = 1, MaxPax = maxPax, Price = 100m, Pay = 30m,
            RegistrationStart = DateTime.Today.AddDays(-1), RegistrationEnd = start,
        }).Result;
        // Session i starts 7·i days after the course start and lasts one hour, so three sessions
        // fall on days 0, 7 and 14. With sessions: 0 an empty list is sent, leaving the course
        // without sessions for the generator tests.
        Api.UpdateCourseEventsAsync(course.Id, Enumerable.Range(0, sessions)
            .Select(i => new CourseEventModel { CourseId = course.Id, Start = start.AddDays(7 * i), End = start.AddDays(7 * i).AddHours(1) }).ToList()).Wait();
        return course;
    }

    /// <summary>
    /// The returned models come from the server, so tests can use their Ids. The guardian e-mail is
    /// the lower-cased name plus a fixed domain, which is what D10 and D12 look for in sent mail.
    /// </summary>
    private List<CourseParticipantModel> AddParticipants(CourseModel course, params string[] names) =>
        Api.UpdateCourseParticipantsAsync(course.Id, names.Select(n => new CourseParticipantModel
        {
            CourseId = course.Id, Name = n, YearOfBirth = 2015, City = "Levi", ParentName = "Huoltaja " + n,
            ParentPhone = "040 1", ParentEmail = n.ToLowerInvariant() + "@example.com",
        }).ToList(), false).Result.ToList();

    /// <summary>Retries a check of the server's state from the test thread until it holds (10 s).</summary>
    private static void Eventually(Action check)
    {
        // Runs at most 51 attempts. While i < 50 the filter swallows the failure and sleeps 200
        // ms, about 10 s in all. At i = 50 the filter is false, so the last failure's exception
        // reaches the test with its assertion message.
        for (var i = 0; ; i++)
        {
            try { check(); return; }
            catch (Exception) when (i < 50) { Thread.Sleep(200); }
        }
    }

    /// <summary>
    /// Opens a fresh client per call and parses the endpoint's JSON array. Tests read each entry's
    /// "subject" and its "to" array.
    /// </summary>
    private JArray Mails() => JArray.Parse(Server.CreateClient().GetStringAsync("/api/test/mails").Result);

    /// <summary>Clicks the button once it shows.</summary>
    private static void Click<T>(IRenderedComponent<T> cut, string text, string scope = "") where T : IComponent
    {
        // The button is looked up again on every call, so a re-render between waiting and clicking
        // does not leave a stale element. A scope such as ".modal.show" limits the search to the
        // open modal when the page has a button with the same text.
        IElement Button() => cut.FindAll(scope + " button").First(b => b.TextContent.Trim() == text);
        // First throws until a matching button exists, so this waits up to Wait for it to appear.
        cut.WaitForAssertion(() => Button(), Wait);
        Act(cut, () => Button().Click());
    }

    /// <summary>Fills the open participant modal's inputs in order: name, phone, city, year, guardian's name, phone and e-mail.</summary>
    private static void FillParticipant<T>(IRenderedComponent<T> cut, params string[] values) where T : IComponent =>
        Fill(cut, ".modal.show input", values);

    /// <summary>
    /// Matches by substring on the whole row text and takes the first hit, so the text must be
    /// unique within the table body.
    /// </summary>
    private static IElement Row<T>(IRenderedComponent<T> cut, string text) where T : IComponent =>
        cut.FindAll("tbody tr").First(r => r.TextContent.Contains(text));

    /// <summary>Renders a page and waits until it has loaded its data.</summary>
    private IRenderedComponent<T> RenderLoaded<T>() where T : IComponent
    {
        var cut = Render<T>();
        Idle(cut);
        return cut;
    }

    /// <summary>
    /// Waiting only for the text is not enough. Both overlay classes must also be gone, so the
    /// page's main load and its sub-loads have finished before the test acts.
    /// </summary>
    private IRenderedComponent<CoursePage> RenderCourse(CourseModel course, string waitFor)
    {
        var cut = Render<CoursePage>(p => p.Add(x => x.Id, course.Id));
        cut.WaitForAssertion(() =>
        {
            Assert.Contains(waitFor, cut.Markup);
            Assert.Empty(cut.FindAll(".loading-overlay, .sub-loading-overlay"));
        }, Wait);
        return cut;
    }

    [Fact]
    public void D1_list_links_upcoming_courses_with_totals_and_shows_ended_ones_on_request()
    {
        SignIn(Admin);
        var upcoming = AddCourse("Tuleva kurssi");
        AddCourse("Mennyt kurssi", days: -20);
        AddParticipants(upcoming, "Aada", "Bea");
        var cut = RenderLoaded<CourseList>();
        // The upcoming course's row links to its page. The ended one stays hidden, so the total
        // counts just one course.
        Assert.Contains($"href=\"/course/{upcoming.Id}\"", cut.Markup);
        Assert.DoesNotContain("Mennyt kurssi", cut.Markup);
        Assert.Contains("Kursseja yhteensä: 1", cut.Markup);
        // Turning the switch on brings in the ended course, and the total rises from 1 to 2 once
        // the list reloads.
        Act(cut, () => cut.Find(".custom-switch input").Change(true));
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Mennyt kurssi", cut.Markup);
            Assert.Contains("Kursseja yhteensä: 2", cut.Markup);
        }, Wait);
    }

    [Fact]
    public void D2_new_course_is_created_with_defaults_and_its_page_opens()
    {
        SignIn(Admin);
        var cut = RenderLoaded<CourseList>();
        // An empty name is submitted first. The input must then be marked invalid, and no
        // navigation happens.
        Act(cut, () => cut.Find("#newCourseModalId input").Change(""));
        Act(cut, () => cut.Find("#newCourseModalId form").Submit());
        cut.WaitForAssertion(() => Assert.Contains("invalid", cut.Find("#newCourseModalId input").ClassList), Wait);
        Act(cut, () => cut.Find("#newCourseModalId input").Change("Aikuisten kurssi"));
        Act(cut, () => cut.Find("#newCourseModalId form").Submit());
        var nav = Services.GetRequiredService<NavigationManager>();
        // A valid name creates the course and navigates to its page. The new Id is read from the
        // last URI segment, and the defaults are then checked on the stored course.
        cut.WaitForAssertion(() => Assert.Matches("/course/[0-9]+$", nav.Uri), Wait);
        var created = Api.GetCourseAsync(int.Parse(nav.Uri.Split('/').Last())).Result;
        Assert.Equal(("Aikuisten kurssi", 100m, 30m), (created.Name, created.Price, created.Pay));
    }

    [Fact]
    public void D3_selected_courses_are_invoiced_with_progress()
    {
        SignIn(Admin);
        var course = AddCourse("Laskutettava");
        AddParticipants(course, "Aada", "Bea");
        var cut = RenderLoaded<CourseList>();
        Act(cut, () => Row(cut, "Laskutettava").QuerySelector("input[type=checkbox]").Change(true));
        Click(cut, "Lähetä laskut");
        // The confirmation modal reports the selection: one course and its two participants.
        cut.WaitForAssertion(() => Assert.Contains("1 kurssille ja 2 osallistujalle", cut.Find(".modal.show").TextContent), Wait);
        Click(cut, "Kyllä", ".modal.show");
        cut.WaitForAssertion(() => Assert.Contains("Laskut lähetetty", cut.Find(".modal.show").TextContent), Wait);
        // Two invoices and two mails with subjects starting "Lasku" must appear, one per
        // participant.
        Eventually(() => Assert.Equal(2, Api.GetInvoicesAsync(null, null).Result.Count));
        Eventually(() => Assert.Equal(2, Mails().Count(m => ((string)m["subject"]).StartsWith("Lasku"))));
    }

    [Fact]
    public void Only_uninvoiced_participants_are_invoiced()
    {
        SignIn(Admin);
        var course = AddCourse("Osin laskutettu");
        var first = AddParticipants(course, "Aada").Single();
        // The first participant is invoiced through the API before the second is added. The list
        // then has to offer just the second.
        Api.CreateInvoicesAsync(course.Id, new[] { first.Id }).Wait();
        AddParticipants(course, "Bea");
        var cut = RenderLoaded<CourseList>();
        Act(cut, () => Row(cut, "Osin laskutettu").QuerySelector("input[type=checkbox]").Change(true));
        Click(cut, "Lähetä laskut");
        cut.WaitForAssertion(() => Assert.Contains("1 kurssille ja 1 osallistujalle", cut.Find(".modal.show").TextContent), Wait);
        Click(cut, "Kyllä", ".modal.show");
        cut.WaitForAssertion(() => Assert.Contains("Laskut lähetetty", cut.Find(".modal.show").TextContent), Wait);
        // Exactly one invoice per participant: the first was not invoiced a second time.
        Assert.Equal(new[] { "Aada", "Bea" }, Api.GetInvoicesAsync(null, null).Result.Select(i => i.ParticipantName).OrderBy(n => n));
    }

    [Fact]
    public void D4_course_fields_are_saved_and_the_course_deleted()
    {
        SignIn(Admin);
        var course = AddCourse("Vanha nimi");
        var cut = RenderCourse(course, "Vanha nimi");
        // The first form-control inside a card body holds the course name here. Submitting the
        // form saves it, and the new name is read back from the server.
        Act(cut, () => cut.Find(".card-body input.form-control").Change("Uusi nimi"));
        Act(cut, () => cut.Find("form").Submit());
        Eventually(() => Assert.Equal("Uusi nimi", Api.GetCourseAsync(course.Id).Result.Name));
        Click(cut, "Poista kurssi");
        Click(cut, "Kyllä", ".modal.show");
        // After deletion the page returns to the list URI and the course is gone from the API.
        cut.WaitForAssertion(() => Assert.EndsWith("/course", Services.GetRequiredService<NavigationManager>().Uri), Wait);
        Assert.DoesNotContain(Api.GetCoursesAsync(null, null).Result, c => c.Id == course.Id);
    }

    [Fact]
    public void D5_sessions_are_generated_and_an_instructor_assigned()
    {
        SignIn(Admin);
        var course = AddCourse("Kerraton", sessions: 0);
        var cut = RenderCourse(course, "Muokkaa");
        Click(cut, "Muokkaa");
        // With no sessions, generating at the course start gives 4 sessions, each with one
        // instructor input.
        Click(cut, "NYT!");
        cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll(".bt-input").Count), Wait);
        Act(cut, () => cut.Find(".bt-input").Input("Aino"));
        cut.WaitForAssertion(() => cut.Find(".bt-result"), Wait);
        Act(cut, () => cut.Find(".bt-result").Click());
        // The page then shows two time inputs per session (8 for 4), so index 1 is the first
        // session's second time. The value 17:00 lies before its 18:00 start.
        Act(cut, () => cut.FindAll(".input-group.mb-1 input[type=time]")[1].Change("17:00"));
        Click(cut, "Tallenna kurssikerrat");
        // The save button is disabled while saving. Once it is enabled again the attempt has
        // finished, which here means it was rejected with an error toast and nothing was stored.
        cut.WaitForAssertion(() => Assert.False(cut.FindAll("button").Single(b => b.TextContent.Trim() == "Tallenna kurssikerrat").HasAttribute("disabled")), Wait);
        Assert.Contains(Services.GetRequiredService<IToaster>().Toasts, t => t.Type == ToastType.Error);
        Assert.Equal(8, cut.FindAll(".input-group.mb-1 input[type=time]").Count);
        Assert.Empty(Api.GetCourseEventsAsync(course.Id).Result);
        // Changing the time to 19:00 makes the same sessions valid, so the second save stores all
        // 4.
        Act(cut, () => cut.FindAll(".input-group.mb-1 input[type=time]")[1].Change("19:00"));
        Click(cut, "Tallenna kurssikerrat");
        Eventually(() => Assert.Equal(4, Api.GetCourseEventsAsync(course.Id).Result.Count));
        var events = Api.GetCourseEventsAsync(course.Id).Result.OrderBy(e => e.Start).ToList();
        // Weekly steps from the start put the fourth session 21 days after it. Only the first
        // session got the signed-in user as instructor.
        Assert.Equal(course.Start.AddDays(21), events[3].Start);
        Assert.Equal(new[] { UserId }, events[0].Instructors);
        Assert.Empty(events[1].Instructors);
    }

    [Fact]
    public void Generator_steps_by_the_chosen_period_from_the_start_or_after_the_last_session()
    {
        var start = new DateTime(2027, 1, 4, 18, 0, 0);
        var course = new CourseModel { Id = 1, Start = start, Duration = 90 };
        List<CourseEventModel> generated = null;
        var cut = Render<CourseEventGenerator>(p => p.Add(x => x.CourseModel, course)
            .Add(x => x.OnEventsGeneratedCallback, (List<CourseEventModel> list) => generated = list));
        // The first input is the count (3) and the second the step (2), and the period is days.
        // Sessions land on days 0, 2 and 4, each ending after the course's 90-minute duration.
        cut.FindAll("input")[0].Change("3");
        cut.FindAll("input")[1].Change("2");
        cut.Find("select").Change(GeneratorPeriodType.Day.ToString());
        cut.Find("button").Click();
        Assert.Equal(new[] { start, start.AddDays(2), start.AddDays(4) }, generated.Select(e => e.Start));
        Assert.All(generated, e => Assert.Equal(e.Start.AddMinutes(90), e.End));

        // With two sessions already given, seven days apart, the form at its defaults continues
        // after the last one. It yields a single session 14 days after the start, numbered 3.
        cut = Render<CourseEventGenerator>(p => p.Add(x => x.CourseModel, course)
            .Add(x => x.Events, new List<CourseEventModel> { new() { Start = start }, new() { Start = start.AddDays(7) } })
            .Add(x => x.OnEventsGeneratedCallback, (List<CourseEventModel> list) => generated = list));
        cut.Find("button").Click();
        Assert.Equal(new[] { start.AddDays(14) }, generated.Select(e => e.Start));
        Assert.Equal(3, generated.Single().Sequence);
    }

    [Fact]
    public void Session_time_and_date_edits_reach_the_course_page()
    {
        SignIn(Admin);
        var course = AddCourse("Päiväkurssi", sessions: 0);
        var day = DateTime.Today.AddDays(7);
        Api.UpdateCourseEventsAsync(course.Id, new[] { 10, 12 }.Select(h => new CourseEventModel
            { CourseId = course.Id, Start = day.AddHours(h), End = day.AddHours(h + 1) }).ToList()).Wait();
        var cut = RenderCourse(course, "Muokkaa");
        Click(cut, "Muokkaa");
        // The sessions are found by their "# n" label, not by position, because the page reorders
        // them. These local functions shadow the class-level Row helper inside this test.
        IElement Row(string sequence) => cut.FindAll(".input-group.mb-1").Single(r => r.QuerySelector(".input-group-text")!.TextContent.Trim() == sequence);
        string[] Order() => cut.FindAll(".input-group.mb-1 > .input-group-prepend:first-child > .input-group-text").Select(t => t.TextContent.Trim()).ToArray();
        cut.WaitForAssertion(() => Assert.Equal(new[] { "# 1", "# 2" }, Order()), Wait);
        // The page lists the sessions by start, so it reorders them once it hears of an edit.
        Act(cut, () => Row("# 1").QuerySelector("input[type=time]")!.Change("14:00"));
        // Session 1 moved from 10:00 to 14:00, past session 2 at 12:00, so it now lists second.
        Assert.Equal(new[] { "# 2", "# 1" }, Order());
        // Moving session 1 to the previous day puts it first again, even though its time is later.
        Act(cut, () => Row("# 1").QuerySelector("input[type=date]")!.Change(day.AddDays(-1).ToString("yyyy-MM-dd")));
        Assert.Equal(new[] { "# 1", "# 2" }, Order());
    }

    [Fact]
    public void D6_a_catalogue_extra_is_switched_on_for_the_course()
    {
        SignIn(Admin);
        var extra = Api.CreateCourseExtraAsync(new CourseExtraModel { Name = "Välinevuokra", Price = 25m }).Result;
        var course = AddCourse("Extrallinen");
        var cut = RenderCourse(course, "Välinevuokra");
        // The last card whose header mentions "Extrat" is used. Its header button opens editing
        // before the switch is turned on and saved.
        IElement Card() => cut.FindAll(".card").Last(c => c.QuerySelector(".card-header")?.TextContent.Contains("Extrat") == true);
        Act(cut, () => Card().QuerySelector(".card-header button").Click());
        Act(cut, () => cut.Find(".custom-switch input").Change(true));
        Act(cut, () => Card().QuerySelectorAll("button").First(b => b.TextContent.Trim() == "Tallenna").Click());
        // The server's list of extras for the course must hold just the catalogue extra.
        Eventually(() => Assert.Equal(new[] { extra.Id }, Api.GetCoursesExtrasAsync(course.Id).Result));
    }

    [Fact]
    public void D7_attendance_is_marked_per_session()
    {
        SignIn(Admin);
        var course = AddCourse("Läsnäolot", sessions: 2);
        var aada = AddParticipants(course, "Aada").Single();
        var cut = RenderCourse(course, "Aada");
        // With two sessions, the row's button at index 1 marks attendance for the later one. The
        // server must then list the participant on the session that starts last.
        Act(cut, () => Row(cut, "Aada").QuerySelectorAll("button")[1].Click());
        Eventually(() => Assert.Equal(new[] { aada.Id },
            Api.GetCourseEventsAsync(course.Id).Result.OrderBy(e => e.Start).Last().Participants));
        // The button turns btn-primary once the mark shows on the page.
        cut.WaitForAssertion(() => Assert.Contains("btn-primary", Row(cut, "Aada").QuerySelectorAll("button")[1].ClassName), Wait);
    }

    [Fact]
    public void D8_a_participant_is_added_and_edited()
    {
        SignIn(Admin);
        var course = AddCourse("Osallistujat");
        var cut = RenderCourse(course, "Osallistujat");
        Click(cut, "Lisää osallistuja");
        // Saving an empty modal must show the required-field messages for name and guardian
        // e-mail. The modal stays open.
        Click(cut, "Tallenna", ".modal.show");
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Nimi on pakollinen tieto", cut.Find(".modal.show").TextContent);
            Assert.Contains("Huoltajan sähköposti on pakollinen tieto", cut.Find(".modal.show").TextContent);
        }, Wait);
        FillParticipant(cut, "Cecilia", "040 2", "Levi", "2016", "Huoltaja C", "050 3", "c@example.com");
        Click(cut, "Tallenna", ".modal.show");
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("c@example.com", Row(cut, "Cecilia").TextContent);
            Assert.Empty(cut.FindAll(".modal.show"));
        }, Wait);
        // Clicking the name link opens the same modal for editing. Only the first input, the name,
        // is refilled before saving.
        Act(cut, () => cut.FindAll("tbody a").Single(a => a.TextContent == "Cecilia").Click());
        FillParticipant(cut, "Cecilia K");
        Click(cut, "Tallenna", ".modal.show");
        Eventually(() => Assert.Equal("Cecilia K", Api.GetCourseParticipantsAsync(course.Id).Result.Single().Name));
    }

    [Fact]
    public void Full_course_refuses_a_participant()
    {
        SignIn(Admin);
        var course = AddCourse("Täysi", maxPax: 1);
        AddParticipants(course, "Aada");
        var cut = RenderCourse(course, "Aada");
        Click(cut, "Lisää osallistuja");
        FillParticipant(cut, "Bea", "040 2", "Levi", "2016", "Huoltaja B", "050 3", "b@example.com");
        Click(cut, "Tallenna", ".modal.show");
        // With MaxPax 1 and one participant, the modal closes, yet the second participant is
        // neither stored nor listed.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal.show")), Wait);
        Assert.Equal(new[] { "Aada" }, Api.GetCourseParticipantsAsync(course.Id).Result.Select(p => p.Name));
        Assert.DoesNotContain("Bea", cut.Find("tbody").TextContent);
    }

    [Fact]
    public void D9_selected_participants_are_deleted()
    {
        SignIn(Admin);
        var course = AddCourse("Poistot");
        AddParticipants(course, "Aada", "Bea");
        var cut = RenderCourse(course, "Bea");
        Act(cut, () => Row(cut, "Bea").QuerySelector("input[type=checkbox]").Change(true));
        Click(cut, "Poista osallistuja(t)");
        Click(cut, "Kyllä", ".modal.show");
        cut.WaitForAssertion(() => Assert.DoesNotContain("Bea", cut.Find("tbody").TextContent), Wait);
        Assert.Equal(new[] { "Aada" }, Api.GetCourseParticipantsAsync(course.Id).Result.Select(p => p.Name));
    }

    [Fact]
    public void D10_selected_guardians_are_mailed_from_a_template()
    {
        SignIn(Admin);
        // A template has to exist before the mail modal can send. Its own subject is replaced in
        // the modal before sending.
        Api.CreateEmailTemplatesAsync(new EmailTemplateModel { Name = "Info", Subject = "Tervetuloa", Body = "Kurssi alkaa.", TemplateType = EmailTemplateType.CombinedReminder }).Wait();
        var course = AddCourse("Postitus");
        AddParticipants(course, "Aada", "Bea");
        var cut = RenderCourse(course, "Bea");
        Act(cut, () => Row(cut, "Aada").QuerySelector("input[type=checkbox]").Change(true));
        Click(cut, "Lähetä sähköpostia");
        cut.WaitForAssertion(() => Assert.Contains("aada@example.com", cut.Find(".modal.show").TextContent), Wait);
        Act(cut, () => cut.Find(".modal.show input.form-control").Input("Tervetuloa kurssille"));
        Click(cut, "Lähetä", ".modal.show");
        Eventually(() => Assert.Single(Mails()));
        // Column 7 of the row shows the date of the last mail in dd.MM.yyyy form. It fills in only
        // for the selected participant, and the other stays empty.
        cut.WaitForAssertion(() => Assert.Equal(DateTime.Today.ToString("dd.MM.yyyy"), Row(cut, "Aada").Children[7].TextContent.Trim()), Wait);
        Assert.Equal("", Row(cut, "Bea").Children[7].TextContent.Trim());
        var mail = Assert.Single(Mails());
        Assert.Equal(("aada@example.com", "Tervetuloa kurssille"), ((string)mail["to"][0], (string)mail["subject"]));
    }

    [Fact]
    public void D11_payments_are_marked_by_hand()
    {
        SignIn(Admin);
        var course = AddCourse("Maksut");
        AddParticipants(course, "Aada", "Bea");
        var cut = RenderLoaded<CoursePayments>();
        // The row's first input is its payment checkbox. After saving, only that participant has
        // PaymentOk.
        Act(cut, () => Row(cut, "Bea").QuerySelector("input").Change(true));
        Click(cut, "Tallenna");
        Eventually(() => Assert.Equal(new[] { "Bea" },
            Api.GetCourseParticipantsAsync(course.Id).Result.Where(p => p.PaymentOk).Select(p => p.Name)));
    }

    [Fact]
    public void D12_invoices_are_resent_and_reminders_sent_for_unpaid_ones()
    {
        SignIn(Admin);
        var course = AddCourse("Laskut");
        var ids = AddParticipants(course, "Aada", "Bea").Select(p => p.Id).ToList();
        // Invoicing sends one mail per participant, and one invoice is then marked paid through
        // the API.
        Api.CreateInvoicesAsync(course.Id, ids).Wait();
        var paid = Api.GetInvoicesAsync(null, null).Result.Single(i => i.ParticipantName == "Bea").ReferenceNumber;
        Api.ChangeInvoiceStatusAsync(new[] { paid }, InvoiceStatusType.Paid).Wait();
        var invoices = RenderLoaded<CourseInvoices>();
        Assert.Contains("Maksettu", Row(invoices, "Bea").TextContent);
        Act(invoices, () => invoices.Find("thead input").Change(true));
        Click(invoices, "Lähetä valitut uudelleen");
        // The header checkbox selects both invoices, paid or not. Resending adds two mails to the
        // two sent at invoicing, making 4.
        invoices.WaitForAssertion(() => Assert.Contains("Laskuja lähetetty 2 / 2", invoices.Markup), Wait);
        Assert.Equal(4, Mails().Count);
        Idle(invoices);
        Act(invoices, () => invoices.Find("thead input").Change(true));
        // With both selected again, a reminder goes only to the unpaid invoice, so the count is 1
        // / 1 and the newest mail is addressed to that guardian.
        Click(invoices, "Lähetä maksumuistutus");
        invoices.WaitForAssertion(() => Assert.Contains("Maksumuistutuksia lähetetty 1 / 1", invoices.Markup), Wait);
        Assert.Equal("aada@example.com", (string)Mails().Last["to"][0]);
    }

    [Fact]
    public void D13_a_finanssiala_reference_file_marks_the_invoices_paid()
    {
        SignIn(Admin);
        var course = AddCourse("Viitteet");
        var ids = AddParticipants(course, "Aada", "Bea").Select(p => p.Id).ToList();
        Api.CreateInvoicesAsync(course.Id, ids).Wait();
        var reference = Api.GetInvoicesAsync(null, null).Result.Single(i => i.ParticipantName == "Aada").ReferenceNumber;
        // A fixed-width record line: fixed digit groups, then the first invoice's reference
        // left-padded with zeros to 20 characters, then a payer name right-padded to 27.
        var record = "3" + "12345678901234" + "240101" + "240101" + "1234567890123456" + reference.PadLeft(20, '0') + "MAKSAJA".PadRight(27);
        var cut = RenderLoaded<CoursePayments>();
        Assert.Contains("Bea", cut.Markup);
        Click(cut, "Tuo maksut tiedostosta");
        // The uploaded file wraps the record between a line starting with 0 and one starting with
        // 9. The modal must report one reference processed.
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText($"0240101123456\n{record}\n9000001", "viite.txt"));
        cut.WaitForAssertion(() => Assert.Contains("käsiteltiin 1 viitenumeroa", cut.Find(".modal.show").TextContent), Wait);
        Click(cut, "Tallenna", ".modal.show");
        cut.WaitForAssertion(() => Assert.Contains("Maksettu", Row(cut, "Aada").TextContent), Wait);
        // Only the referenced invoice turns Paid. The other stays Invoiced.
        Assert.Equal(new[] { ("Aada", InvoiceStatusType.Paid), ("Bea", InvoiceStatusType.Invoiced) },
            Api.GetInvoicesAsync(null, null).Result.OrderBy(i => i.ParticipantName).Select(i => (i.ParticipantName, i.Status)));
    }
}
