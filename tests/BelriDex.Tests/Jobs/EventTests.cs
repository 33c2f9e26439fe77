/*
 * Drives the bookings calendar page (the List component) against a live test API as the
 * administrator. Each test seeds a shift and bookings through the API client, renders the page,
 * acts on it through slot menus, the booking modal and its buttons, and then checks the result
 * twice: in the markup, and again through the API. Helpers build every time from today's midnight,
 * so slot indexes and assertions agree on the same clock. Every wait polls the rendered markup for
 * up to Wait, because the page loads data and closes modals asynchronously.
 */
using AngleSharp.Dom;
using BelriDex.Client.Pages.Event;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.Shift;
using Microsoft.AspNetCore.Components.Web;
using Sotsera.Blazor.Toaster;

namespace BelriDex.Tests.Jobs;

/// <summary>Bookings calendar jobs A1-A10 on /event, then the rules they rest on.</summary>
public class EventTests : JobTest
{
    /// <summary>
    /// Upper limit for each WaitForAssertion and SpinUntil poll. Long enough for the page's
    /// asynchronous loads against the in-process server.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Cache for the seeded instructor's id. It is filled on first use by Olli.
    /// </summary>
    private int? _olli;

    public EventTests() => SignIn(Admin);

    /// <summary>
    /// Resolves the id once with a blocking call. Single throws unless exactly one instructor
    /// carries that name, so seed data with a duplicate or a missing name fails the test here.
    /// </summary>
    private int Olli => _olli ??= Api.GetInstructorsAsync().Result.Single(i => i.Name == "Olli Opettaja").Id;

    /// <summary>
    /// Today's midnight plus whole days and fractional hours. For example, At(13.5) is 13:30 today
    /// and At(10, 2) is 10:00 two days ahead.
    /// </summary>
    private static DateTime At(double hours, int days = 0) => DateTime.Today.AddDays(days).AddHours(hours);

    /// <summary>
    /// Adds a shift for the seeded instructor, 10:00–16:00 today by default. Most tests need it
    /// because the calendar only gives an instructor a lane once they have a shift.
    /// </summary>
    private ShiftModel Shift(double from = 10, double to = 16, int days = 0) =>
        Api.AddShiftAsync(new CreateShiftRequest { InstructorId = Olli, Start = At(from, days), End = At(to, days) }).Result;

    /// <summary>
    /// Creates a one-hour lesson starting at the given hour. Unless a pricing id is passed, it uses
    /// the pricing flagged IsDefault; Single requires exactly one such pricing. Participants are
    /// generated as numbered pupils, so pax 2 yields two rows.
    /// </summary>
    private EventModel Lesson(double hour, DisciplineType discipline = DisciplineType.Ski, bool paid = false, int pax = 1, int? pricing = null) =>
        Api.CreateEventAsync(new CreateEventModel
        {
            InstructorId = Olli, Type = EventType.Lesson, Discipline = discipline, Start = At(hour), End = At(hour + 1), IsPaid = paid,
            LessonPricingId = pricing ?? Api.GetLessonPricingsAsync().Result.Single(p => p.IsDefault).Id, CustomerName = "Maija",
            Participants = Enumerable.Range(1, pax).Select(i => new ParticipantModel { Name = $"Oppilas {i}" }).ToList(),
        }).Result;

    /// <summary>
    /// Reads back the events from today through seven days ahead, so assertions check what the
    /// server stored rather than what the page shows.
    /// </summary>
    private List<EventModel> Events() => Api.GetEventsAsync(null, true, DateTime.Today, DateTime.Today.AddDays(7)).Result.ToList();

    private IRenderedComponent<List> RenderCalendar(int events = 0)
    {
        // The page must be rendered after the API setup, because it loads shifts and events only
        // when it first renders.
        var cut = Render<List>();
        cut.WaitForAssertion(() =>
        {
            Assert.NotEmpty(cut.FindAll(".event-slot"));
            Assert.Equal(events, cut.FindAll(".calendar-event").Count);
            // The booking modal has loaded its pricings (its form is replaced when they arrive).
            Assert.NotEqual("0", cut.Find(".modal-xl select").GetAttribute("value"));
        }, Wait);
        // When it returns, the grid has slots, shows the expected number of events and the modal
        // has its pricings. Callers can therefore act without racing the initial load.
        return cut;
    }

    /// <summary>
    /// Matches on the trimmed button text. By default it searches only the open modal; an empty
    /// scope searches the whole page.
    /// </summary>
    private static IElement Button(IRenderedComponent<List> cut, string text, string scope = ".modal.show") =>
        cut.FindAll(scope + " button").First(b => b.TextContent.Trim() == text);

    /// <summary>Hovers the slot at the time (lane 0; by default the day view of a 10-16 shift: window from 9:00 in 15-minute steps); returns its finder once the menu shows.</summary>
    private static Func<IElement> Hover(IRenderedComponent<List> cut, DateTime time, int firstHour = 9, int step = 15)
    {
        // The slot index counts steps from firstHour. For example, At(11) with firstHour 9 and
        // step 15 gives 120/15 = 8; At(13) in the week view with step 60 gives 240/60 = 4.
        var index = (int)(time - time.Date.AddHours(firstHour)).TotalMinutes / step;
        // A function rather than an element, so each call finds the slot again after a re-render
        // instead of holding a node that has been replaced.
        IElement Slot() => cut.FindAll($"#time-container-{time:yyyyMMdd} .flex-column")[index].QuerySelector(".event-slot")!;
        Act(cut, () => Slot().TriggerEvent("onmouseenter", new MouseEventArgs()));
        // The dropdown is only rendered while hovered. Waiting for it ensures the menu items exist
        // before SlotMenu clicks one.
        cut.WaitForAssertion(() => Assert.NotNull(Slot().QuerySelector(".dropdown-menu")), Wait);
        return Slot;
    }

    private static void SlotMenu(IRenderedComponent<List> cut, DateTime time, string item, int firstHour = 9, int step = 15)
    {
        var slot = Hover(cut, time, firstHour, step);
        // Picks the menu item by its visible text. The slot menu offers disciplines, paste and
        // other entry types.
        Act(cut, () => slot().QuerySelectorAll(".dropdown-item").First(b => b.TextContent.Trim() == item).Click());
    }

    private static void OpenEvent(IRenderedComponent<List> cut, string text)
    {
        // Opens the first event whose text contains the fragment, for example a start time such as
        // "11.00", which lets tests tell bookings apart.
        Act(cut, () => cut.FindAll(".calendar-event").First(e => e.TextContent.Contains(text)).Click());
        cut.WaitForAssertion(() => cut.Find(".modal.show"), Wait);
    }

    /// <summary>Chooses "Viikko" and waits for the seven days.</summary>
    private static void Week(IRenderedComponent<List> cut)
    {
        // The view toggle is a radio inside a label, so the input's change event switches the
        // view, not a click on the label.
        Act(cut, () => cut.FindAll("label.btn").Single(l => l.TextContent.Trim() == "Viikko").QuerySelector("input")!.Change(true));
        // Seven day containers confirm that the week view has replaced the single-day grid before
        // slot indexes are computed against it.
        cut.WaitForAssertion(() => Assert.Equal(7, cut.FindAll("[id^=time-container-]").Count), Wait);
    }

    /// <summary>
    /// Succeeds once no modal is shown. Tests use this to know that a save or delete round trip has
    /// finished.
    /// </summary>
    private static void WaitClosed(IRenderedComponent<List> cut) => cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal.show")), Wait);

    /// <summary>Fills the customer of a new lesson and copies them as its participant.</summary>
    private static void Customer(IRenderedComponent<List> cut, string name)
    {
        // Waits for the customer field first, because the modal form is only rendered after the
        // slot menu's choice has been handled.
        cut.WaitForAssertion(() => cut.Find(".modal.show input[name='_editEventForm.CustomerName']"), Wait);
        Act(cut, () => cut.Find(".modal.show input[name='_editEventForm.CustomerName']").Change(name));
        Act(cut, () => Button(cut, "Kopioi oppilaaksi").Click());
        // The copy is confirmed by the first participant input taking the customer's name.
        cut.WaitForAssertion(() => Assert.Equal(name, cut.Find(".modal.show input[name='participant.Name']").GetAttribute("value")), Wait);
    }

    /// <summary>Adds an empty participant row and names it.</summary>
    private static void Participant(IRenderedComponent<List> cut, string name)
    {
        Act(cut, () => Button(cut, "Lisää").Click());
        // Expects exactly two rows, so it assumes one participant already exists, as Customer or a
        // seeded lesson leaves it.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".modal.show input[name='participant.Name']").Count), Wait);
        Act(cut, () => cut.FindAll(".modal.show input[name='participant.Name']")[1].Change(name));
    }

    [Fact]
    public void A1_day_grid_has_a_lane_per_instructor_with_a_shift_and_coloured_events_and_a_week_steps_by_seven()
    {
        // The ten-to-four shift gives the instructor a lane; the eleven o'clock lesson then lies
        // inside it.
        var shift = Shift();
        Lesson(11);
        var cut = RenderCalendar(1);
        Assert.StartsWith("OO", cut.Find("#event-lane-container").TextContent.Trim());
        // The shift's left offset and width are percentages of the day window. Only the exact
        // strings are asserted here.
        Assert.Contains("left:12.5%;width:75%", cut.Find($"#free-busy-shift-{shift.Id}").GetAttribute("style"));
        Assert.Contains("background-color:#4F81BD", cut.Find(".calendar-event").GetAttribute("style"));
        Assert.Contains("left:25.1%", cut.Find(".calendar-event").GetAttribute("style"));

        // Switches to the week view first; the next-period button then moves the date by seven
        // days.
        Week(cut);
        Act(cut, () => cut.Find("button[title=Seuraava]").Click());
        cut.WaitForAssertion(() => Assert.Equal($"{DateTime.Today.AddDays(7):yyyy-MM-dd}", cut.Find("input[type=date]").GetAttribute("value")), Wait);
        // The week seven days ahead has no shifts, so no instructor lane and no empty slots are
        // drawn.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".event-slot")), Wait);
    }

    [Fact]
    public void A1_phone_lists_the_day_per_instructor_with_free_half_hours()
    {
        // Makes the page take its phone layout, which lists cards per instructor instead of the
        // grid.
        JSInterop.Setup<bool>("mobileDetectInterop.isMobile").SetResult(true);
        Shift();
        Lesson(11);
        var cut = Render<List>();
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("10:00–16:00", cut.Find(".card-header").TextContent);
            // The ten-to-four shift holds twelve half-hours; the one-hour lesson at 11 takes two,
            // which leaves the ten free slots asserted.
            Assert.Equal(10, cut.FindAll(".card .event-slot").Count);
            Assert.Contains("Maija", cut.Find(".card .calendar-event").TextContent);
        }, Wait);
    }

    [Fact]
    public void Rule_a_booking_with_a_pricing_added_after_the_first_load_is_listed()
    {
        // Uses the phone layout, where each booking is a card event that can be counted directly.
        JSInterop.Setup<bool>("mobileDetectInterop.isMobile").SetResult(true);
        Shift();
        Lesson(11);
        var cut = Render<List>();
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".card .calendar-event")), Wait);
        // A pricing created after the first render. The second render must pick it up for a lesson
        // that uses it to be listed.
        var pricing = Api.CreateLessonPricingAsync(new CreateLessonPricing
            { Name = "Tuplatunti", BasePrice = 120m, Duration = 120, PayDuration = 120, MinPax = 1, MaxPax = 4, Active = true }).Result;
        Lesson(13, pricing: pricing.Id);
        // Renders a fresh page so that it loads again, this time with the new pricing and both
        // bookings present.
        cut = Render<List>();
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".card .calendar-event").Count), Wait);
    }

    [Fact]
    public void A2_new_lesson_from_a_slot_gets_the_default_pricing_and_is_saved()
    {
        Shift();
        var cut = RenderCalendar();
        // Choosing a discipline in the 11:00 slot's menu opens a new lesson modal for that
        // discipline.
        SlotMenu(cut, At(11), "Suksi");
        cut.WaitForAssertion(() => Assert.Contains("UUSI", cut.Find(".modal.show .modal-title").TextContent), Wait);
        // The read-only end time is derived from the start plus the default pricing's length:
        // 11:00 plus one hour gives 12:00.
        Assert.Contains(cut.FindAll(".modal.show input[readonly]"), i => i.GetAttribute("value") == "12:00");
        // The form preselects the pricing flagged IsDefault.
        Assert.Equal(Api.GetLessonPricingsAsync().Result.Single(p => p.IsDefault).Id.ToString(), cut.Find(".modal.show select").GetAttribute("value"));
        Customer(cut, "Maija Asiakas");
        Participant(cut, "Pekka");
        Act(cut, () => Button(cut, "Tallenna").Click());
        WaitClosed(cut);

        var saved = Assert.Single(Events());
        // Checks start, end, price and the discipline chosen in the menu, all as stored by the
        // server.
        Assert.Equal((At(11), At(12), 75m, DisciplineType.Ski), (saved.Start, saved.End, saved.Price, saved.Discipline));
        // Participant order follows the form: the copied customer first, then the added row.
        Assert.Equal(new[] { "Maija Asiakas", "Pekka" }, saved.Participants.Select(p => p.Name));
        cut.WaitForAssertion(() => Assert.Contains("Maija Asiakas", cut.Find(".calendar-event").TextContent), Wait);
    }

    [Fact]
    public void A3_editing_a_booking_moves_it_and_keeps_its_length()
    {
        Shift();
        var lesson = Lesson(11);
        var cut = RenderCalendar(1);
        OpenEvent(cut, "Maija");
        // Only the start time is edited. The end follows it so that the one-hour length is kept:
        // 13:30 gives 14:30.
        Act(cut, () => cut.Find(".modal.show input[type=time]").Change("13:30"));
        Act(cut, () => Button(cut, "Tallenna").Click());
        WaitClosed(cut);
        var saved = Assert.Single(Events());
        // Same id, so the booking was updated in place rather than created again.
        Assert.Equal((lesson.Id, At(13.5), At(14.5)), (saved.Id, saved.Start, saved.End));
        cut.WaitForAssertion(() => Assert.Contains("13.30–14.30", cut.Find(".calendar-event").TextContent), Wait);
    }

    [Fact]
    public void A4_deleting_a_booking_asks_first()
    {
        Shift();
        Lesson(11);
        Lesson(14);
        var cut = RenderCalendar(2);
        // Picks the 11:00 lesson, which will be kept, to check that backing out never deletes.
        OpenEvent(cut, "11.00");
        Act(cut, () => Button(cut, "Poista", ".modal.show .modal-footer").Click());
        // The first Poista press only asks for confirmation. Confirming reports that the
        // confirmation is showing.
        cut.WaitForAssertion(() => Assert.True(Confirming(cut)), Wait);
        Act(cut, () => Button(cut, "Ei").Click());
        // Editing the form after declining must leave no confirmation pending.
        Participant(cut, "Ville");
        Assert.False(Confirming(cut));
        Act(cut, () => Button(cut, "Poista", ".modal.show .modal-footer").Click());
        // Closes the modal without deleting, although the delete button was pressed again.
        Act(cut, () => Button(cut, "Peruuta").Click());
        WaitClosed(cut);

        OpenEvent(cut, "14.00");
        // A newly opened booking starts without a pending confirmation.
        Assert.False(Confirming(cut));
        Act(cut, () => Button(cut, "Poista", ".modal.show .modal-footer").Click());
        cut.WaitForAssertion(() => Assert.True(Confirming(cut)), Wait);
        // Nothing is deleted while the confirmation is only showing.
        Assert.Equal(2, Events().Count);
        Act(cut, () => Button(cut, "Kyllä").Click());
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".calendar-event")), Wait);
        // Only the 14:00 lesson was removed.
        Assert.Equal(At(11), Events().Single().Start);
    }

    [Fact]
    public void A5_copy_pastes_a_new_booking_and_cut_moves_the_original()
    {
        Shift();
        var lesson = Lesson(11);
        var cut = RenderCalendar(1);
        OpenEvent(cut, "Maija");
        // Copy keeps the booking on a clipboard; pasting into another slot creates a new booking
        // there.
        Act(cut, () => Button(cut, "Kopioi").Click());
        SlotMenu(cut, At(14), "Liitä");
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".calendar-event").Count), Wait);
        var copy = Events().Single(e => e.Id != lesson.Id);
        // The copy keeps the one-hour length and the customer, moved to the pasted slot's start.
        Assert.Equal((At(14), At(15), "Maija"), (copy.Start, copy.End, copy.CustomerName));

        OpenEvent(cut, "11.00");
        // Cut followed by paste moves the original instead of creating a new booking.
        Act(cut, () => Button(cut, "Leikkaa").Click());
        SlotMenu(cut, At(10), "Liitä");
        cut.WaitForAssertion(() => Assert.Contains("10.00–11.00", cut.FindAll(".calendar-event")[0].TextContent), Wait);
        // The first tuple's id is the original lesson's id at its new time. The comparison also
        // expects the server to return the 10:00 event before the 14:00 one.
        Assert.Equal(new[] { (lesson.Id, At(10)), (copy.Id, At(14)) }, Events().Select(e => (e.Id, e.Start)));
    }

    [Fact]
    public void A6_paid_booking_prints_its_receipt_with_the_vat_share()
    {
        Shift();
        // Paid with two participants, so the receipt line names the pupil count.
        var lesson = Lesson(11, paid: true, pax: 2);
        var cut = RenderCalendar(1);
        OpenEvent(cut, "Maija");
        Act(cut, () => Button(cut, "Kuitti").Click());
        // Printing goes through JS interop, so the test checks the invocation and its target
        // element rather than any printed output.
        cut.WaitForAssertion(() => Assert.Single(JSInterop.Invocations, i => i.Identifier == "printComponent"), Wait);
        var print = JSInterop.Invocations.Single(i => i.Identifier == "printComponent");
        Assert.Equal($"#event-receipt-{lesson.Id}", print.Arguments[0]);
        var receipt = cut.Find($"#event-receipt-{lesson.Id}").TextContent;
        Assert.Contains("Yksityistunti 60 min, 2 oppilasta", receipt);
        Assert.Contains("75,00 €", receipt);
        // 14,52 € is the VAT share contained in the 75,00 € total.
        Assert.Contains("14,52 €", receipt);
        Assert.Contains("Demo Hiihtokoulu", receipt);
    }

    [Fact]
    public void A7_lunch_snaps_to_the_shift_of_its_own_day_in_the_week_view_and_can_be_deleted()
    {
        Shift();
        // A second, longer shift on another day. The lunch must take its end from today's shift,
        // not from this one.
        Shift(9, 18, days: 2);
        var cut = RenderCalendar();
        Week(cut);
        // Both days' shifts are drawn in the week view before a slot is chosen.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("[id^=free-busy-shift-]").Count), Wait);
        // The week view uses hourly slots, so step 60 maps 13:00 to index 4 from 9:00.
        SlotMenu(cut, At(13), "Tauko", step: 60);
        cut.WaitForAssertion(() => cut.Find(".modal.show"), Wait);
        // The second radio switches the entry to a lunch.
        Act(cut, () => cut.FindAll(".modal.show input[type=radio]")[1].Change(EventType.Lunch.ToString()));
        // The button beside the end time sets the end. The assertion that follows expects 16:00,
        // the end of today's shift.
        Act(cut, () => cut.Find(".modal.show .input-group-on-right").Click());
        Act(cut, () => Button(cut, "Tallenna").Click());
        WaitClosed(cut);
        var lunch = Assert.Single(Events());
        // 13:00 to 16:00: the end came from today's 10–16 shift, not the 9–18 shift two days
        // ahead.
        Assert.Equal((EventType.Lunch, At(13), At(16)), (lunch.Type, lunch.Start, lunch.End));

        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(".calendar-event"), e => e.TextContent.Contains("13.00")), Wait);
        OpenEvent(cut, "13.00");
        Act(cut, () => Button(cut, "Poista").Click());
        cut.WaitForAssertion(() => Assert.True(Confirming(cut)), Wait);
        Act(cut, () => Button(cut, "Ei").Click());
        // Changing the type after declining must clear the pending confirmation.
        Act(cut, () => cut.FindAll(".modal.show input[type=radio]")[0].Change(EventType.Pause.ToString()));
        Assert.False(Confirming(cut));
        Act(cut, () => Button(cut, "Poista").Click());
        // Waits for the confirm button itself before clicking it, because the confirmation renders
        // asynchronously.
        cut.WaitForAssertion(() => Button(cut, "Kyllä"), Wait);
        Act(cut, () => Button(cut, "Kyllä").Click());
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".calendar-event")), Wait);
        Assert.Empty(Events());
    }

    [Fact]
    public void A8_administrator_enters_other_work_with_its_pay()
    {
        Shift();
        var cut = RenderCalendar();
        SlotMenu(cut, At(14), "Muut työt");
        // The modal for other work has a numeric pay field, which shows that the right form has
        // opened.
        cut.WaitForAssertion(() => cut.Find(".modal.show input[type=number]"), Wait);
        Act(cut, () => cut.Find(".modal.show input[type=number]").Change("25"));
        // The description is entered with Input rather than Change, so it goes through the field's
        // input event.
        Act(cut, () => cut.Find(".modal.show input[type=text]").Input("Rinnetyöt"));
        Act(cut, () => Button(cut, "Tallenna").Click());
        WaitClosed(cut);
        var work = Assert.Single(Events());
        // The other work takes the slot's start and one hour, and keeps the entered pay and
        // description.
        Assert.Equal((EventType.OtherWork, At(14), At(15), 25m, "Rinnetyöt"), (work.Type, work.Start, work.End, work.Pay, work.Description));
    }

    [Fact]
    public void A9_course_session_attendance_is_saved_and_shown_as_the_server_returns_it()
    {
        Shift();
        var course = Api.CreateCourseAsync(new CourseModel { Name = "Lasten kurssi", MaxPax = 10 }).Result;
        // The course session is 15–16 inside the shift and names the seeded instructor, so it
        // appears as the one calendar event.
        var session = Api.UpdateCourseEventsAsync(course.Id, new[] { new CourseEventModel { Start = At(15), End = At(16), Instructors = new() { Olli } } }).Result.Single();
        var pupils = Api.UpdateCourseParticipantsAsync(course.Id, new[]
        {
            new CourseParticipantModel { Name = "Ville", YearOfBirth = 2016, PaymentOk = true },
            new CourseParticipantModel { Name = "Liisa", YearOfBirth = 2017 },
        }, null).Result;
        var cut = RenderCalendar(1);
        OpenEvent(cut, "Lasten kurssi");
        // Finds the second pupil's row again on every call, because saving re-renders the table.
        IElement Liisa() => cut.FindAll(".modal.show tr").Single(r => r.TextContent.Contains("Liisa"));
        // Waits until her row has rendered with its "Ei" text before acting on the row.
        cut.WaitForAssertion(() => Assert.Contains("Ei", Liisa().TextContent), Wait);
        Act(cut, () => Liisa().QuerySelector("input[type=checkbox]")!.Change(true));
        Act(cut, () => Button(cut, "Tallenna").Click());
        var liisaId = pupils.Single(p => p.Name == "Liisa").Id;
        // Polls the server until the session's participant list is exactly her id. This shows that
        // only the ticked pupil was saved.
        Assert.True(SpinWait.SpinUntil(() => Events().Single(e => e.Id == session.Id).EventParticipants.SequenceEqual(new[] { liisaId }), Wait));
        // After saving, the checkbox is drawn from the server's reply, so a checked attribute
        // shows that the returned state was applied.
        cut.WaitForAssertion(() => Assert.True(Liisa().QuerySelector("input")!.HasAttribute("checked")), Wait);
    }

    [Fact]
    public void A10_administrator_adds_a_shift_and_the_instructor_gets_a_lane()
    {
        var cut = Render<List>();
        // An empty scope searches the whole page, because this button is outside any modal.
        cut.WaitForAssertion(() => Button(cut, "Lisää vuoro", ""), Wait);
        Act(cut, () => Button(cut, "Lisää vuoro", "").Click());
        // A new shift defaults to 10:00–16:00.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "10:00", "16:00" },
            cut.FindAll(".modal.show input[type=time]").Select(i => i.GetAttribute("value"))), Wait);
        // The instructor picker starts on the signed-in user.
        Assert.Equal(UserId.ToString(), cut.Find(".modal.show select").GetAttribute("value"));
        var olli = Olli.ToString();
        Act(cut, () => cut.Find(".modal.show select").Change(olli));
        Act(cut, () => Button(cut, "Tallenna").Click());
        // The new lane begins with the chosen instructor's initials once the shift is saved.
        cut.WaitForAssertion(() => Assert.StartsWith("OO", cut.Find("#event-lane-container").TextContent.Trim()), Wait);
        // The query covers only today, and exactly one shift must exist there.
        var shift = Assert.Single(Api.GetShiftsAsync(null, null, DateTime.Today, DateTime.Today.AddDays(1)).Result);
        Assert.Equal((Olli, At(10), At(16)), (shift.InstructorId, shift.Start, shift.End));
    }

    [Fact]
    public void Rule_server_conflict_shows_the_localized_toast_and_keeps_the_modal_open()
    {
        Shift();
        Lesson(11);
        var cut = RenderCalendar(1);
        // A 11:30 lesson overlaps the existing 11–12 lesson, so the server refuses it.
        SlotMenu(cut, At(11.5), "Suksi");
        Customer(cut, "Toinen");
        Act(cut, () => Button(cut, "Tallenna").Click());
        // The toast combines a localized text with the server's error code.
        cut.WaitForAssertion(() => Assert.Equal("Varauksen tallennus ei onnistunut: Kurssi ajakohdalla on jo olemassa. (E_EVENT_INSTRUCTOR_CONFLICT)",
            Assert.Single(Services.GetRequiredService<IToaster>().Toasts).Message), Wait);
        // The modal stays open so that the user can correct the booking.
        Assert.NotNull(cut.Find(".modal.show"));
        Assert.Single(Events());
    }

    [Fact]
    public void Rule_a_lesson_over_its_pricings_maximum_is_refused_by_the_form()
    {
        Shift();
        // A pricing whose maximum is one pupil, so the form's two participants exceed it.
        var single = Api.CreateLessonPricingAsync(new CreateLessonPricing
        { Name = "Yhden hengen tunti", BasePrice = 50, Duration = 60, MinPax = 1, MaxPax = 1, Active = true }).Result;
        var cut = RenderCalendar();
        SlotMenu(cut, At(11), "Suksi");
        Customer(cut, "Maija");
        Participant(cut, "Pekka");
        Act(cut, () => cut.Find(".modal.show select").Change(single.Id.ToString()));
        // The form shows the limit message as soon as the pricing is switched.
        cut.WaitForAssertion(() => Assert.Contains("Opetusmuotoon mahtuu enintään 1 oppilasta", cut.Find(".modal.show").TextContent), Wait);
        Act(cut, () => Button(cut, "Tallenna").Click());
        // Polls for one second and expects no event to appear, because the form refuses to submit.
        Assert.False(SpinWait.SpinUntil(() => Events().Any(), TimeSpan.FromSeconds(1)));
        Assert.NotNull(cut.Find(".modal.show"));
    }

    [Fact]
    public void Rule_paste_is_refused_for_an_instructor_without_the_skill()
    {
        Shift();
        // A Telemark lesson, so pasting it needs an instructor with that skill.
        Lesson(11, DisciplineType.Telemark);
        var cut = RenderCalendar(1);
        OpenEvent(cut, "Maija");
        Act(cut, () => Button(cut, "Kopioi").Click());
        // The paste item is rendered but disabled, so the test asserts on the attribute instead of
        // clicking.
        var liita = Assert.Single(Hover(cut, At(14))().QuerySelectorAll("button"), b => b.TextContent.Trim() == "Liitä");
        Assert.True(liita.HasAttribute("disabled"));
        Assert.Single(Events());
    }
}
