/*
 * Checks the reporting pages against one fixed data set entered through the API. The checks cover
 * pay per instructor, monthly counts, the SHKY figures, season navigation, the daily VAT split,
 * and the all-events grid with its add and delete. EnterData has to run after signing in as
 * administrator, because it creates events, a shift and a course with the signed-in API client. It
 * also installs the loose chart-script module mock that DrawnCharts later reads. Table rows are
 * compared as trimmed cell texts joined by '|', and money is formatted with the current culture so
 * expected values match the page.
 */
using AngleSharp.Dom;
using BelriDex.Client.Pages.Report;
using BelriDex.Client.Pages.Report.Components;
using BelriDex.Client.Pages.Report.Sales;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.User;

namespace BelriDex.Tests.Jobs;

/// <summary>Report jobs F1-F5: the reports page with its three tabs and charts, daily sales and the all-events grid.</summary>
public class ReportTests : JobTest
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Read once when the class is first used; every event is placed relative to this day.
    /// </summary>
    private static readonly DateTime Today = DateTime.Today;
    /// <summary>
    /// Assigned by EnterData, so every test that reads chart invocations has to call EnterData
    /// first.
    /// </summary>
    private BunitJSModuleInterop _charts;

    /// <summary>
    /// Enters today (as the signed-in administrator): Aino's paid card lesson (2 pax: 75 €, pay 17) and other
    /// work (pay 40), Olli's paid cash lesson in English (60 €, pay 15) and his shift, and tomorrow a Werneri
    /// ski course of 3 with one session taught by Aino (pay 30).
    /// </summary>
    private void EnterData()
    {
        // Loose mode lets chart calls succeed without setting up each one, while each invocation
        // is still recorded.
        _charts = JSInterop.SetupModule("./_content/OtherPackages/chartJsInterop.js");
        _charts.Mode = JSRuntimeMode.Loose;
        // Single throws unless exactly one instructor has this name and exactly one pricing is the
        // default, so the seed data has to keep that.
        var olli = Api.GetInstructorsAsync().Result.Single(i => i.Name == "Olli Opettaja").Id;
        var pricing = Api.GetLessonPricingsAsync().Result.Single(p => p.IsDefault).Id;
        // Builds a one-hour event today at the given hour with the default pricing and one adult,
        // lets set adjust it, then creates it on the server.
        EventModel Add(int instructor, int hour, Action<CreateEventModel> set)
        {
            var e = new CreateEventModel { InstructorId = instructor, LessonPricingId = pricing, Start = Today.AddHours(hour), End = Today.AddHours(hour + 1),
                Participants = new() { new ParticipantModel { Name = "Matti", Adult = true } } };
            set(e);
            return Api.CreateEventAsync(e).Result;
        }
        // The second participant is what sets this lesson apart from the one-participant lesson at
        // 12.
        Add(UserId, 10, e => { e.Abbreviation = "AINO1"; e.IsPaid = true; e.PaymentMethod = "Kortti"; e.Participants.Add(new ParticipantModel { Name = "Liisa" }); });
        // Other work clears the pricing and carries only a fixed pay, so it adds pay but no sales.
        Add(UserId, 14, e => { e.Abbreviation = "MUU"; e.Type = EventType.OtherWork; e.LessonPricingId = null; e.Pay = 40; });
        Add(olli, 12, e => { e.Abbreviation = "OLLI1"; e.Discipline = DisciplineType.Snowboard; e.Language = LanguageType.English; e.IsPaid = true; e.PaymentMethod = "Käteinen"; });
        // The only shift entered; in F1 the last column shows 1 for this instructor and 0 for the
        // administrator.
        Api.AddShiftAsync(new CreateShiftRequest { InstructorId = olli, Start = Today.AddHours(9), End = Today.AddHours(17) }).Wait();
        // The course is tomorrow, so a report range that ends today leaves its pay of 30 out.
        var course = Api.CreateCourseAsync(new CourseModel { Name = "Werneri", Discipline = DisciplineType.Ski, Start = Today.AddDays(1).AddHours(9), MinPax = 2, MaxPax = 8, Pay = 30 }).Result;
        // Three child participants, all added in one update call.
        Api.UpdateCourseParticipantsAsync(course.Id, Enumerable.Range(1, 3).Select(n => new CourseParticipantModel { CourseId = course.Id, Name = $"Lapsi {n}", YearOfBirth = 2015 }), false).Wait();
        Api.UpdateCourseEventsAsync(course.Id, new[] { new CourseEventModel { Start = Today.AddDays(1).AddHours(9), End = Today.AddDays(1).AddHours(10), Instructors = new() { UserId } } }).Wait();
    }

    /// <summary>
    /// Uses the current culture, as the page does, so expected and shown amounts format alike.
    /// </summary>
    private static string C(decimal euros) => euros.ToString("C");

    /// <summary>
    /// Example: a row with cells for a name, two amounts and a count becomes 'name|a|b|1'.
    /// </summary>
    private static string Text(IElement row) => string.Join("|", row.Children.Select(c => c.TextContent.Trim()));

    /// <summary>
    /// Report tabs are .nav-link elements, so they are searched together with buttons.
    /// </summary>
    private static IElement Button<T>(IRenderedComponent<T> cut, string text) where T : IComponent =>
        cut.FindAll("button, .nav-link").First(b => b.TextContent.Trim() == text);

    /// <summary>The JSON of the last draw of each chart canvas, in page order.</summary>
    private List<string> DrawnCharts() => _charts.Invocations.Where(i => i.Identifier is "render" or "update")
        .GroupBy(i => ((ElementReference)i.Arguments[0]!).Id).Select(g => (string)g.Last().Arguments[1]!).ToList();

    private IRenderedComponent<Reports> RenderReports()
    {
        var cut = Render<Reports>();
        // A known instructor showing in the instructors report marks the first data load as done.
        cut.WaitForAssertion(() => Assert.Contains("Olli Opettaja", cut.FindComponent<InstructorsReport>().Markup), Wait);
        return cut;
    }

    [Fact]
    public void F1_instructors_tab_sums_pay_per_instructor_by_total_with_charts()
    {
        SignIn(Admin);
        EnterData();
        var cut = RenderReports();
        var rows = cut.FindComponent<InstructorsReport>().FindAll("tbody tr").Select(Text).ToList();
        // Administrator trace: lesson 17, course 30, other work 40, total 17 + 30 + 40 = 87.
        Assert.Equal($"Aino Hallinto|{C(17)}|{C(30)}|{C(40)}|{C(87)}|0", rows[0]);
        Assert.Equal($"Olli Opettaja|{C(15)}|{C(0)}|{C(0)}|{C(15)}|1", rows[1]);
        // The footer sums both rows: 17 + 15 = 32 for lessons and 87 + 15 = 102 in all.
        Assert.Equal($"|{C(32)}|{C(30)}|{C(40)}|{C(102)}|1", rows[2]);
        cut.WaitForAssertion(() =>
        {
            // The first chart labels both instructors, and the third holds the default pay grade
            // name.
            Assert.Contains("\"labels\":[\"Aino Hallinto\",\"Olli Opettaja\"]", DrawnCharts()[0]);
            Assert.Contains("Perustaso", DrawnCharts()[2]);
        }, Wait);
    }

    [Fact]
    public void F2_monthly_tab_counts_lessons_participants_and_euros_per_month_and_discipline()
    {
        SignIn(Admin);
        EnterData();
        var cut = RenderReports();
        Act(cut, () => Button(cut, "Kuukaudet / lajit").Click());
        // Assigned inside the retried lambda, so the value from the passing attempt is kept.
        string month = null;
        // Format 'Y' gives the year-month text that the current month's row starts with; Single
        // needs exactly one such row.
        cut.WaitForAssertion(() => month = cut.FindComponent<MonthlyReport>().FindAll("tbody tr").Select(Text).Single(r => r.StartsWith(Today.ToString("Y"))), Wait);
        // Two lessons this month with 2 + 1 = 3 participants and 75 + 60 = 135 € in sales.
        Assert.Equal($"{Today:Y}|2|3|{C(135)}|3|{C(0)}", month);
        // The snowboard dataset in the fourth chart has to include the 60 € lesson.
        cut.WaitForAssertion(() => Assert.Matches("\"label\":\"Lauta\",\"data\":\\[[^\\]]*60", DrawnCharts()[3]), Wait);
    }

    [Fact]
    public void F3_shky_tab_gives_total_sales_and_student_counts()
    {
        SignIn(Admin);
        EnterData();
        var cut = RenderReports();
        Act(cut, () => Button(cut, "SHKY").Click());
        cut.WaitForAssertion(() =>
        {
            // The SHKY pane is picked from the tab panes by its heading text.
            var rows = cut.FindAll(".tab-pane").Single(p => p.TextContent.Contains("SHKY tunnusluvut")).QuerySelectorAll("tr").Select(Text).ToList();
            // Total sales including VAT: 75 + 60 = 135.
            Assert.Equal($"Myynti sisältäen alv%|{C(135)}", rows[0]);
            Assert.Contains("Alppi|3|0|0", rows);
            Assert.Contains("Alppi|2|0", rows);
            Assert.Contains("Lauta|0|1", rows);
        }, Wait);
    }

    [Fact]
    public void Season_navigation_picks_the_previous_season_and_own_dates_reach_through_the_end_day()
    {
        SignIn(Admin);
        EnterData();
        // Single works because the seed data holds exactly one season.
        var current = Api.GetSeasonsAsync().Result.Single();
        // The previous season ends the day before the current one starts, so the two do not
        // overlap.
        Api.CreateSeasonAsync(new SeasonModel { Name = "Edellinen", Start = current.Start.AddYears(-1), End = current.Start.AddDays(-1) }).Wait();
        var cut = RenderReports();
        // No later season exists, so the next-season button starts out disabled.
        cut.WaitForAssertion(() => Assert.True(Button(cut, "Seuraava kausi").HasAttribute("disabled")), Wait);
        Idle(cut);

        Act(cut, () => Button(cut, "Edellinen kausi").Click());
        cut.WaitForAssertion(() =>
        {
            // The date inputs take the previous season's bounds, the previous-season button
            // disables because no earlier season exists, and that season has no report data.
            Assert.Equal(new[] { $"{current.Start.AddYears(-1):yyyy-MM-dd}", $"{current.Start.AddDays(-1):yyyy-MM-dd}" }, cut.FindAll("input[type=date]").Select(i => i.GetAttribute("value")));
            Assert.True(Button(cut, "Edellinen kausi").HasAttribute("disabled"));
            Assert.DoesNotContain("Olli Opettaja", cut.FindComponent<InstructorsReport>().Markup);
        }, Wait);
        // The first chart is redrawn without the administrator.
        cut.WaitForAssertion(() => Assert.DoesNotContain("Aino Hallinto", DrawnCharts()[0]), Wait);
        Idle(cut);

        // Moving the end date to today takes in today's data but still leaves tomorrow's course
        // out. The administrator's total becomes 17 + 40 = 57, with 0 in the course column.
        Act(cut, () => cut.FindAll("input[type=date]")[1].Change(Today.ToString("yyyy-MM-dd")));
        cut.WaitForAssertion(() => Assert.Contains($"Aino Hallinto|{C(17)}|{C(0)}|{C(40)}|{C(57)}|0",
            cut.FindComponent<InstructorsReport>().FindAll("tbody tr").Select(Text)), Wait);
    }

    [Fact]
    public void F4_daily_sales_split_vat_and_sum_per_instructor_group_and_payment_method()
    {
        SignIn(Admin);
        var settings = Api.GetTenantSettingAsync().Result;
        // Payment methods and instructor groups are switched on and filled as newline-separated
        // lists before the data is entered.
        settings.PaymentMethodsEnabled = settings.InstructorGroupingEnabled = true;
        settings.PaymentMethodsValues = string.Join(Environment.NewLine, "Käteinen", "Kortti");
        settings.InstructorGroupValues = string.Join(Environment.NewLine, "Ryhmä A", "Ryhmä B");
        Api.UpdateTenantSettingAsync(settings).Wait();
        // Only the administrator joins group A; the other instructor has no group and falls under
        // 'Muu / ei tiedossa'.
        Api.UpdateInstructorAsync(UserId, new UpdateInstructorRequest { Group = "Ryhmä A", Active = true }).Wait();
        EnterData();

        var cut = Render<DailyReport>();
        // 135 € includes 24 % VAT: 135 - 135 / 1.24 = 26.13 €.
        cut.WaitForAssertion(() => Assert.Equal(new[] { $"Hiihtokoulumyynti|{C(135)}", $"Alv 24% osuus|{C(26.13m)}", $"Ryhmä A|{C(75)}",
            $"Muu / ei tiedossa|{C(60)}", $"Kortti|{C(75)}", $"Käteinen|{C(60)}" }, cut.FindAll(".list-group-item").Select(Text)), Wait);
    }

    [Fact]
    public void F5_all_events_grid_adds_in_its_popup_and_deletes_through_the_server()
    {
        SignIn(Admin);
        EnterData();
        var cut = Render<AllEvents>();
        // The grid counts as loaded once a seeded event's abbreviation shows.
        cut.WaitForAssertion(() => Assert.Contains("OLLI1", cut.Markup), Wait);
        Idle(cut);

        Act(cut, () => Button(cut, "Uusi").Click());
        // The popup's date-time inputs take the 'yyyy-MM-ddTHH:mm' format; the new event runs from
        // 10 to 11, two days ahead.
        Act(cut, () => cut.Find("#dg-edit-Start").Change(Today.AddDays(2).AddHours(10).ToString("yyyy-MM-dd'T'HH':'mm")));
        Act(cut, () => cut.Find("#dg-edit-End").Change(Today.AddDays(2).AddHours(11).ToString("yyyy-MM-dd'T'HH':'mm")));
        Act(cut, () => Button(cut, "Tallenna").Click());
        // The end time in general date format shows once the new row is drawn.
        cut.WaitForAssertion(() => Assert.Contains(Today.AddDays(2).AddHours(11).ToString("g"), cut.Markup), Wait);
        // No instructor is picked in the popup, yet the server holds exactly one event that day
        // for the signed-in user.
        Assert.Single(Api.GetEventsAsync(null, true, Today.AddDays(2), Today.AddDays(3)).Result, e => e.InstructorId == UserId);
        Idle(cut);

        // Selecting the row makes Poista act on it, and the confirmation names the event by its
        // abbreviation.
        Act(cut, () => cut.FindAll("tbody tr").First(r => r.TextContent.Contains("OLLI1")).Click());
        Act(cut, () => Button(cut, "Poista").Click());
        cut.WaitForAssertion(() => Assert.Contains("Oletko aivan varma, että haluat poistaa tapahtuman OLLI1", cut.Markup), Wait);
        Act(cut, () => Button(cut, "Kyllä").Click());
        cut.WaitForAssertion(() => Assert.DoesNotContain(cut.FindAll("tbody tr"), r => r.TextContent.Contains("OLLI1")), Wait);
        // The server no longer lists the event among today's events.
        Assert.DoesNotContain(Api.GetEventsAsync(null, true, Today, Today.AddDays(1)).Result, e => e.Abbreviation == "OLLI1");
    }
}
