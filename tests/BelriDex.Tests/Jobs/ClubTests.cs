/*
 * Tests the club pages rendered with bUnit against the server hosted by each test. The pages are
 * the member's SelfService, the staff SupportMember page and the SupportMembers list. Data is
 * seeded first through AdminApi, a separate administrator client with its own tokens, and only
 * then does SignIn pick the user whose session the rendered page uses. The order is therefore
 * setup, then SignIn, then Render. Text reads a page without its dialogs, and RenderSelfService
 * waits for both content and the end of loading before any click. The last tests call
 * MemberModelValidator directly.
 */
using AngleSharp.Dom;
using BelriDex.Client.Pages.Club;
using BelriDex.Client.Pages.Club.Admin;
using BelriDex.Client.Pages.Club.Components;
using SupportMember = BelriDex.Client.Pages.Club.Admin.SupportMember;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Models.Club;
using BelriDex.Shared.Models.Course;

namespace BelriDex.Tests.Jobs;

/// <summary>Club jobs E1-E7: the supporting member's self-service, the staff member page and the club admin list.</summary>
public class ClubTests : JobTest
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Cached by AdminApi, so one test signs the administrator in at most once, independently of
    /// whoever SignIn later chooses.
    /// </summary>
    private BelriDexApiClient _admin;

    /// <summary>The administrator's API client, for setting up courses and the tenant.</summary>
    private BelriDexApiClient AdminApi => _admin ??= new BelriDexApiClient(Server.CreateClient())
    { BearerToken = (string)GetTokens(Admin.User, Admin.Password).GetAwaiter().GetResult()["access_token"] };

    /// <summary>An open public course a week ahead with two sessions and the given extras (price 100).</summary>
    private CourseModel AddCourse(string name, int maxPax = 5, int registrationDays = 6, string group1 = null, string group2 = null, params decimal[] extras)
    {
        // Seven days ahead at 10:00. The first session starts here and the second starts at the
        // same hour on the next day, each lasting one hour.
        var day = DateTime.Today.AddDays(7).AddHours(10);
        // Registration opened yesterday and closes registrationDays from today. A value of -1
        // makes it close yesterday, which gives the closed course used in
        // Wizard_offers_no_full_or_closed_course.
        var course = AdminApi.CreateCourseAsync(new CourseModel
        {
            Name = name, Start = day, Duration = 60, MinPax = 1, MaxPax = maxPax, Price = 100m, Group1 = group1, Group2 = group2,
            RegistrationStart = DateTime.Today.AddDays(-1), RegistrationEnd = DateTime.Today.AddDays(registrationDays),
            ShowInPublicRegistration = true,
        }).Result;
        AdminApi.UpdateCourseEventsAsync(course.Id, new[]
        {
            new CourseEventModel { Start = day, End = day.AddHours(1) }, new CourseEventModel { Start = day.AddDays(1), End = day.AddDays(1).AddHours(1) },
        }).Wait();
        // Extras are named by position: extras 20 and 15 give Lisä1 at 20 and Lisä2 at 15.
        var ids = extras.Select((p, i) => AdminApi.CreateCourseExtraAsync(new CourseExtraModel { Name = $"Lisä{i + 1}", Price = p }).Result.Id).ToList();
        AdminApi.UpsertCoursesExtrasAsync(course.Id, ids).Wait();
        return course;
    }

    /// <summary>The seeded supporting member's id (Kalle Kannattaja).</summary>
    private int MemberUserId => AdminApi.GetUsersAsync().Result.Single(u => u.Name == "Kalle Kannattaja").Id;

    /// <summary>
    /// Created by the administrator under the supporting member's account. The postal code and
    /// birth year pass the rules checked at the end of this class.
    /// </summary>
    private MemberModel AddChild(string name = "Lilli Lapsi") => AdminApi.AddMemberAsync(
        new MemberModel { Name = name, Address = "Rinnetie 1", PostalCode = "99130", City = "Levi", YearOfBirth = 2016 }, MemberUserId).Result;

    /// <summary>
    /// Seeds one participant directly, bypassing the wizard, and expects exactly one participant
    /// back.
    /// </summary>
    private CourseParticipantModel Enrol(CourseModel course, MemberModel child, params int[] extras) =>
        AdminApi.UpdateCourseParticipantsAsync(course.Id, new[] { new CourseParticipantModel
            { CourseId = course.Id, MemberId = child.Id, Name = child.Name, YearOfBirth = child.YearOfBirth, Extras = extras.ToList() } }, false).Result.Single();

    /// <summary>
    /// scope is a CSS prefix such as ".modal.show". With the default empty prefix, " button" still
    /// matches every button on the page.
    /// </summary>
    private static IElement Button<T>(IRenderedComponent<T> cut, string text, string scope = "") where T : IComponent =>
        cut.FindAll(scope + " button").First(b => b.TextContent.Trim() == text);

    /// <summary>The page's text outside its dialogs (form input values are not text).</summary>
    private static string Text<T>(IRenderedComponent<T> cut) where T : IComponent =>
        string.Concat(cut.Nodes.Where(n => n is not IElement e || !e.ClassList.Contains("modal")).Select(n => n.TextContent));

    /// <summary>
    /// Waiting for Idle as well keeps the first click from landing while the page's loads are still
    /// running.
    /// </summary>
    private IRenderedComponent<SelfService> RenderSelfService(string waitFor)
    {
        var cut = Render<SelfService>();
        cut.WaitForAssertion(() => Assert.Contains(waitFor, Text(cut)), Wait);
        Idle(cut);
        return cut;
    }

    [Fact]
    public void E1_staff_see_a_supporting_members_account_members_and_season_courses()
    {
        var course = AddCourse("Lasten laskettelukurssi", extras: 20m);
        var child = AddChild();
        // The course has one extra, so Single gives its id, and the child is enrolled with it.
        Enrol(course, child, AdminApi.GetCoursesExtrasAsync(course.Id).Result.Single());
        SignIn(Admin);
        var cut = Render<SupportMember>(p => p.Add(x => x.Id, MemberUserId));
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Lasten laskettelukurssi", Text(cut));
            Assert.Contains("jasen@belridex.example", Text(cut));
            Assert.Contains("Lilli Lapsi", Text(cut));
            // One participant of the course's maximum of five.
            Assert.Contains("1 / 5", Text(cut));
            Assert.Contains("Lisä1", Text(cut));
            // The check is limited to buttons outside any dialog, so it only passes when the
            // cancel button appears in the page itself.
            Assert.Contains(cut.FindAll("button"), b => b.TextContent == "Peruuta" && b.Closest(".modal") == null);
        }, Wait);
    }

    [Fact]
    public void E2_member_home_shows_info_text_own_data_members_and_their_courses()
    {
        var settings = AdminApi.GetTenantSettingAsync().Result;
        settings.PublicInfoText = "Tervetuloa **jäsensivuille**";
        AdminApi.UpdateTenantSettingAsync(settings).Wait();
        Enrol(AddCourse("Lasten laskettelukurssi"), AddChild());
        SignIn(Member);
        var cut = RenderSelfService("Lasten laskettelukurssi");
        cut.WaitForAssertion(() =>
        {
            // The double asterisks must come out as a strong element. This is checked in Markup
            // because Text drops the tags.
            Assert.Contains("<strong>jäsensivuille</strong>", cut.Markup);
            Assert.Contains("Kalle Kannattaja", Text(cut));
            Assert.Contains("Lilli Lapsi", Text(cut));
        }, Wait);
    }

    [Fact]
    public void E3_member_adds_a_child_and_edits_it()
    {
        SignIn(Member);
        var cut = RenderSelfService("Kalle Kannattaja");
        Act(cut, () => Button(cut, "Lisää jäsen").Click());
        // The five inputs are filled in order: name, address, postal code, city and year of birth.
        Fill(cut, ".modal.show input", "Lilli Lapsi", "Rinnetie 1", "99130", "Levi", "2016");
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        cut.WaitForAssertion(() => Assert.Contains("Lilli Lapsi", Text(cut)), Wait);
        // The member's own client must see exactly one member, with the year that was typed.
        Assert.Equal(2016, Api.GetMembersAsync(UserId).Result.Single().YearOfBirth);

        Idle(cut);
        // The member link shown as 00001 opens the dialog, and the next Fill changes only its
        // first input, the name.
        Act(cut, () => cut.FindAll("a").First(a => a.TextContent == "00001").Click());
        Fill(cut, ".modal.show input", "Leo Lapsi");
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        cut.WaitForAssertion(() => Assert.Contains("Leo Lapsi", Text(cut)), Wait);
        Assert.Equal("Leo Lapsi", Api.GetMembersAsync(UserId).Result.Single().Name);
    }

    [Fact]
    public void E4_member_enrols_a_child_with_the_wizard_through_the_group_step()
    {
        var settings = AdminApi.GetTenantSettingAsync().Result;
        settings.CourseGroup1Enabled = true;
        settings.CourseGroup1Name = "Laji";
        AdminApi.UpdateTenantSettingAsync(settings).Wait();
        // The two courses differ in group1, so picking Laskettelu in the group step must leave
        // Lautakurssi out of the course list.
        var course = AddCourse("Lasten laskettelukurssi", group1: "Laskettelu", extras: new[] { 20m, 15m });
        AddCourse("Lautakurssi", group1: "Lumilauta");
        var child = AddChild();
        SignIn(Member);
        var cut = RenderSelfService("Lilli Lapsi");
        Act(cut, () => Button(cut, "Ilmoita kurssille").Click());
        cut.WaitForAssertion(() => Assert.Contains("Laskettelu", cut.Find(".modal.show select").TextContent), Wait);
        Act(cut, () => cut.Find(".modal.show select").Change("Laskettelu"));
        Act(cut, () => Button(cut, "Seuraava", ".modal.show").Click());
        cut.WaitForAssertion(() => Assert.Contains("Lasten laskettelukurssi", cut.Find(".modal.show .list-group").TextContent), Wait);
        Assert.DoesNotContain("Lautakurssi", cut.Find(".modal.show .list-group").TextContent);
        Act(cut, () => cut.Find(".modal.show .list-group-item").Click());
        Act(cut, () => Button(cut, "Seuraava", ".modal.show").Click());
        // Only the first extra is checked, so the saved participant has a single extra.
        Act(cut, () => cut.FindAll(".modal.show input[type=checkbox]")[0].Change(true));
        Act(cut, () => Button(cut, "Vahvista ilmoittautuminen", ".modal.show").Click());

        cut.WaitForAssertion(() => Assert.Contains("1 / 5", Text(cut)), Wait);
        var participant = AdminApi.GetCourseParticipantsAsync(course.Id).Result.Single();
        Assert.Equal(child.Id, participant.MemberId);
        // The parent email is taken from the signed-in member's account, not from the child.
        Assert.Equal("jasen@belridex.example", participant.ParentEmail);
        Assert.Single(participant.Extras);
    }

    [Fact]
    public void Wizard_starts_at_a_later_grouping_when_the_earlier_is_off()
    {
        var settings = AdminApi.GetTenantSettingAsync().Result;
        settings.CourseGroup2Enabled = true;
        settings.CourseGroup2Name = "Taso";
        AdminApi.UpdateTenantSettingAsync(settings).Wait();
        AddCourse("Alkeiskurssi", group2: "Alku");
        AddChild();
        SignIn(Member);
        var cut = RenderSelfService("Lilli Lapsi");
        Act(cut, () => Button(cut, "Ilmoita kurssille").Click());
        // With only group2 enabled, the wizard opens on the Taso step.
        cut.WaitForAssertion(() => Assert.Contains("Taso", cut.Find(".modal.show .nav-link.active").TextContent), Wait);
        Act(cut, () => Button(cut, "Seuraava", ".modal.show").Click());
        // Pressing Seuraava without a choice keeps the wizard on the same step.
        Assert.Contains("Taso", cut.Find(".modal.show .nav-link.active").TextContent);
        Act(cut, () => cut.Find(".modal.show select").Change("Alku"));
        Act(cut, () => Button(cut, "Seuraava", ".modal.show").Click());
        Assert.Contains("Kurssivalinta", cut.Find(".modal.show .nav-link.active").TextContent);
        Act(cut, () => Button(cut, "Seuraava", ".modal.show").Click());
        // Likewise, the course step does not advance until a course is clicked.
        Assert.Contains("Kurssivalinta", cut.Find(".modal.show .nav-link.active").TextContent);
        Act(cut, () => cut.Find(".modal.show .list-group-item").Click());
        Act(cut, () => Button(cut, "Seuraava", ".modal.show").Click());
        Assert.Contains("Vahvistus", cut.Find(".modal.show .nav-link.active").TextContent);
    }

    [Fact]
    public void E5_member_cancels_an_enrolment_and_frees_the_seat()
    {
        var course = AddCourse("Lasten laskettelukurssi");
        Enrol(course, AddChild());
        SignIn(Member);
        var cut = RenderSelfService("Lasten laskettelukurssi");
        Act(cut, () => Button(cut, "Peruuta").Click());
        // The cancel asks for confirmation, and only Kyllä in the dialog removes the enrolment.
        Act(cut, () => Button(cut, "Kyllä", ".modal.show").Click());
        cut.WaitForAssertion(() => Assert.DoesNotContain("Lasten laskettelukurssi", Text(cut)), Wait);
        Assert.Empty(AdminApi.GetCourseParticipantsAsync(course.Id).Result);
    }

    [Fact]
    public void E6_staff_edit_an_enrolments_extras()
    {
        var course = AddCourse("Lasten laskettelukurssi", extras: new[] { 20m, 15m });
        // Ids are sorted so that indexes 0 and 1 name the same extras on every run.
        var extras = AdminApi.GetCoursesExtrasAsync(course.Id).Result.OrderBy(x => x).ToList();
        Enrol(course, AddChild(), extras[0]);
        SignIn(Admin);
        var cut = Render<SupportMember>(p => p.Add(x => x.Id, MemberUserId));
        cut.WaitForAssertion(() => Assert.Contains("Muokkaa", Text(cut)), Wait);
        Idle(cut);
        Act(cut, () => cut.FindAll("a").First(a => a.TextContent == "Muokkaa").Click());
        // The first box is unchecked and the second checked, so the saved extras must be just
        // extras[1], and the list shows Lisä2.
        Act(cut, () => cut.FindAll(".modal.show input[type=checkbox]")[0].Change(false));
        Act(cut, () => cut.FindAll(".modal.show input[type=checkbox]")[1].Change(true));
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        cut.WaitForAssertion(() => Assert.Contains("Lisä2", cut.Find("ul").TextContent), Wait);
        Assert.Equal(new[] { extras[1] }, AdminApi.GetCourseParticipantsAsync(course.Id).Result.Single().Extras);
    }

    [Fact]
    public void E7_administrator_adds_edits_and_deletes_a_supporting_member()
    {
        SignIn(Admin);
        var cut = Render<SupportMembers>();
        cut.WaitForAssertion(() => Assert.Contains("Kalle Kannattaja", Text(cut)), Wait);
        Idle(cut);
        Act(cut, () => cut.FindAll("button").First(b => b.TextContent.Trim() == "Lisää").Click());
        // Six inputs: name, email, phone, address, postal code and city.
        Fill(cut, ".modal.show input", "Maija Mäki", "maija@example.com", "0401234567", "Mäkitie 3", "96100", "Rovaniemi");
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        cut.WaitForAssertion(() => Assert.Contains("Maija Mäki", Text(cut)), Wait);
        var id = Api.GetUsersAsync().Result.Single(u => u.Name == "Maija Mäki").Id;
        // The new name links to that member's staff page, built from the id the server gave it.
        Assert.Equal($"/club/admin/member/{id}", cut.FindAll("a").Single(a => a.TextContent == "Maija Mäki").GetAttribute("href"));

        Idle(cut);
        Act(cut, () => Row(cut).QuerySelectorAll("button").First(b => b.TextContent == "Muokkaa").Click());
        // Null leaves the first five inputs untouched, so only the city changes to Kemi.
        Fill(cut, ".modal.show input", null, null, null, null, null, "Kemi");
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        cut.WaitForAssertion(() => Assert.Contains("Kemi", Row(cut).TextContent), Wait);
        Idle(cut);

        Act(cut, () => Row(cut).QuerySelectorAll("button").First(b => b.TextContent == "Poista").Click());
        // The confirmation names the member before asking.
        cut.WaitForAssertion(() => Assert.Contains("Maija Mäki?", cut.Find(".modal.show").TextContent), Wait);
        Act(cut, () => Button(cut, "Kyllä", ".modal.show").Click());
        cut.WaitForAssertion(() => Assert.DoesNotContain("Maija Mäki", Text(cut)), Wait);
        Assert.DoesNotContain(Api.GetUsersAsync().Result, u => u.Id == id);

        // Looked up again on every use, because each redraw replaces the row's elements.
        static IElement Row(IRenderedComponent<SupportMembers> c) => c.FindAll("tr").First(r => r.TextContent.Contains("Maija Mäki"));
    }

    [Fact]
    public void Wizard_offers_no_full_or_closed_course()
    {
        // With MaxPax 1, the one enrolment of another child fills the course.
        var full = AddCourse("Täysi kurssi", maxPax: 1);
        Enrol(full, AddChild("Toinen Lapsi"));
        // A closing date of yesterday makes this course closed; it must not be listed at all.
        AddCourse("Suljettu kurssi", registrationDays: -1);
        AddCourse("Avoin kurssi");
        SignIn(Member);
        var cut = RenderSelfService("Toinen Lapsi");
        Act(cut, () => Button(cut, "Ilmoita kurssille").Click());
        cut.WaitForAssertion(() => Assert.Contains("Avoin kurssi", cut.Find(".modal.show .list-group").TextContent), Wait);
        Assert.DoesNotContain("Suljettu kurssi", cut.Find(".modal.show .list-group").TextContent);
        var fullItem = cut.FindAll(".modal.show .list-group-item").Single(i => i.TextContent.Contains("Täysi kurssi"));
        Assert.Contains("KURSSI ON TÄYNNÄ!", fullItem.TextContent);
        // The full course is still listed but marked disabled, and it has no role attribute.
        Assert.Contains("disabled", fullItem.ClassList);
        Assert.Null(fullItem.GetAttribute("role"));
    }

    [Fact]
    public void Wizard_price_is_the_course_price_plus_the_checked_extras()
    {
        AddCourse("Lasten laskettelukurssi", extras: new[] { 20m, 15m });
        AddChild();
        SignIn(Member);
        var cut = RenderSelfService("Lilli Lapsi");
        Act(cut, () => Button(cut, "Ilmoita kurssille").Click());
        cut.WaitForAssertion(() => cut.Find(".modal.show .list-group-item"), Wait);
        Act(cut, () => cut.Find(".modal.show .list-group-item").Click());
        Act(cut, () => Button(cut, "Seuraava", ".modal.show").Click());
        // Read afresh after each change, because the price row is redrawn. Amounts use the fi-FI
        // culture that JobTest sets, hence the decimal comma.
        string Price() => cut.FindAll(".modal.show .row").First(r => r.TextContent.StartsWith("Hinta")).TextContent;
        Assert.Contains("100,00", Price());
        Act(cut, () => cut.FindAll(".modal.show input[type=checkbox]")[0].Change(true));
        Act(cut, () => cut.FindAll(".modal.show input[type=checkbox]")[1].Change(true));
        // 100 plus 20 plus 15 is 135.
        Assert.Contains("135,00", Price());
        Act(cut, () => cut.FindAll(".modal.show input[type=checkbox]")[0].Change(false));
        // Unchecking the first extra, 20, gives 135 minus 20, which is 115.
        Assert.Contains("115,00", Price());
    }

    /// <summary>
    /// The postal code must be exactly five digits, so a four-character code and one containing a
    /// letter both fail. The year 1900 fails while 1901 passes.
    /// </summary>
    [Theory]
    [InlineData("99130", 2016, true)]
    [InlineData("9913", 2016, false)]
    [InlineData("9913a", 2016, false)]
    [InlineData("99130", 1900, false)]
    [InlineData("99130", 1901, true)]
    public void Member_needs_a_five_digit_postal_code_and_a_birth_year_after_1900(string postalCode, int year, bool valid)
    {
        var model = new MemberModel { Name = "L", Address = "A", City = "C", PostalCode = postalCode, YearOfBirth = year };
        Assert.Equal(valid, new MemberModelValidator().Validate(model).IsValid);
    }

    [Fact]
    public void Member_must_be_born_before_three_years_ago()
    {
        // With current year Y, a child born in Y-3 fails, and after the decrement Y-4 passes.
        var model = new MemberModel { Name = "L", Address = "A", City = "C", PostalCode = "99130", YearOfBirth = DateTime.Now.Year - 3 };
        Assert.False(new MemberModelValidator().Validate(model).IsValid);
        model.YearOfBirth--;
        Assert.True(new MemberModelValidator().Validate(model).IsValid);
    }
}
