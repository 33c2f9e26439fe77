// Stand-in for the missing BelriDex backend: the in-memory lists of settings, events, shifts, courses and invoices.
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Invoice;
using BelriDex.Shared.Models.Link;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.ShiftPlan;
using BelriDex.Shared;
using BelriDex.Shared.Extensions;
using Newtonsoft.Json;
using System.Globalization;

namespace BelriDex.Api.Data;

public partial class Db
{
    /// <summary>The tenant settings (one tenant in the stand-in).</summary>
    public TenantSettingModel Settings { get; set; } = new();

    /// <summary>Seasons; they never overlap.</summary>
    public List<SeasonModel> Seasons { get; } = new();

    /// <summary>Lesson pricings; exactly one is the default.</summary>
    public List<LessonPricingModel> LessonPricings { get; } = new();

    /// <summary>Pay grades.</summary>
    public List<PayGradeModel> PayGrades { get; } = new();

    /// <summary>Shift configurations used by the shift plans.</summary>
    public List<ShiftConfigModel> ShiftConfigs { get; } = new();

    /// <summary>E-mail templates.</summary>
    public List<EmailTemplateModel> EmailTemplates { get; } = new();

    /// <summary>Course extras catalogue.</summary>
    public List<CourseExtraModel> CourseExtras { get; } = new();

    /// <summary>Document links.</summary>
    public List<DocumentLinkModel> Links { get; } = new();

    /// <summary>Bookings and other events, participants kept inside each event.</summary>
    public List<EventModel> Events { get; } = new();

    /// <summary>Work shifts.</summary>
    public List<ShiftModel> Shifts { get; } = new();

    /// <summary>Shift plans, each with the season it belongs to.</summary>
    public List<StoredShiftPlan> ShiftPlans { get; } = new();

    /// <summary>Instructors' wishes for shift plans.</summary>
    public List<ShiftWishModel> ShiftWishes { get; } = new();

    /// <summary>Courses.</summary>
    public List<CourseModel> Courses { get; } = new();

    /// <summary>Course sessions.</summary>
    public List<CourseEventModel> CourseEvents { get; } = new();

    /// <summary>Course participants (removed ones are taken out of the list).</summary>
    public List<CourseParticipantModel> CourseParticipants { get; } = new();

    /// <summary>Extras linked to each course: course id → extra ids.</summary>
    public Dictionary<int, List<int>> CourseExtraLinks { get; } = new();

    /// <summary>Invoices made of course participants.</summary>
    public List<StoredInvoice> Invoices { get; } = new();

    /// <summary>Last running invoice number of the tenant.</summary>
    public int LastInvoiceNumber { get; set; }

    /// <summary>Uploaded public images by file name.</summary>
    public Dictionary<string, (byte[] Data, string ContentType)> PublicImages { get; } = new();

    /// <summary>Ids of the hidden free-time compensation events made by the zero-compensation route.</summary>
    public HashSet<int> CompensationEventIds { get; } = new();

    /// <summary>Deep copy of a model through JSON, also into another model type with the same member names.</summary>
    public static T Copy<T>(object source) =>
        JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));

    // ---------------- computed views shared by the controllers (call inside lock(Sync)) ----------------

    /// <summary>Pause-like event types (pause, absence, lunch and their aliases): no pay, shown as pauses.</summary>
    public static bool IsPauseType(EventType type) => type is EventType.Pause or EventType.Away or EventType.Lunch;

    /// <summary>Other-work event types (Other = OtherWork): their pay is entered by hand.</summary>
    public static bool IsOtherWorkType(EventType type) => type == EventType.Other;

    /// <summary>Lesson-like event types: every type that is not a pause, other work or a course session.</summary>
    public static bool IsLessonType(EventType type) => !IsPauseType(type) && !IsOtherWorkType(type) && type != EventType.Course;

    /// <summary>Whether [start1,end1) and [start2,end2) overlap.</summary>
    public static bool Overlaps(DateTime start1, DateTime end1, DateTime start2, DateTime end2) => start1 < end2 && start2 < end1;

    /// <summary>Course of a session, or null.</summary>
    public CourseModel? FindCourse(int id) => Courses.FirstOrDefault(c => c.Id == id);

    /// <summary>Non-deleted sessions of a course ordered by Start, numbered 1..n, HasError filled.</summary>
    public List<CourseEventModel> SessionsOf(int courseId)
    {
        var list = CourseEvents.Where(e => e.CourseId == courseId && !e.Deleted).OrderBy(e => e.Start).Select(Copy<CourseEventModel>).ToList();
        for (var i = 0; i < list.Count; i++)
        {
            list[i].Sequence = i + 1;
            list[i].Instructors ??= new();
            list[i].Participants ??= new();
            // (guess) A session is flagged HasError when one of its instructors has no shift covering it.
            list[i].HasError = list[i].Instructors.Any(id => !Shifts.Any(s => s.InstructorId == id && s.Start <= list[i].Start && list[i].End <= s.End));
        }
        return list;
    }

    /// <summary>Non-deleted participants of a course, collections filled.</summary>
    public List<CourseParticipantModel> ParticipantsOf(int courseId) =>
        CourseParticipants.Where(p => p.CourseId == courseId && !p.Deleted).OrderBy(p => p.Created).Select(ToParticipant).ToList();

    /// <summary>Copy of a participant as returned, Extras never null.</summary>
    public CourseParticipantModel ToParticipant(CourseParticipantModel p)
    {
        var copy = Copy<CourseParticipantModel>(p);
        copy.Extras ??= new();
        return copy;
    }

    /// <summary>
    /// A course with its computed fields: sessions, next session, participants and counts, linked extras,
    /// invoicing counts. (guess) Actualised = ParticipantCount ≥ MinPax; OverdueCount = invoiced, unpaid,
    /// due date before today; LastCancelDate = RegistrationEnd.
    /// </summary>
    public CourseListModel ToCourseListModel(CourseModel course)
    {
        var model = Copy<CourseListModel>(course);
        var sessions = SessionsOf(course.Id);
        var participants = ParticipantsOf(course.Id);
        var extraIds = CourseExtraLinks.TryGetValue(course.Id, out var ids) ? ids : new List<int>();
        var invoices = Invoices.Where(i => i.CourseId == course.Id).ToList();
        model.Events = sessions;
        model.EventCount = sessions.Count;
        model.NextEvent = sessions.FirstOrDefault(e => e.Start > DateTime.Now);
        model.Participants = participants;
        model.ParticipantCount = participants.Count;
        model.Extras = CourseExtras.Where(e => extraIds.Contains(e.Id)).Select(Copy<CourseExtraModel>).ToList();
        model.Actualised = participants.Count >= course.MinPax;
        model.InvoicedCount = participants.Count(p => p.InvoiceStatus != InvoiceStatusType.NotInvoiced);
        model.PaidCount = participants.Count(p => p.InvoiceStatus == InvoiceStatusType.Paid);
        model.OverdueCount = participants.Count(p => p.InvoiceStatus != InvoiceStatusType.NotInvoiced && p.InvoiceStatus != InvoiceStatusType.Paid
            && invoices.Any(i => i.ParticipantId == p.Id && i.DueDate < DateTime.Today));
        model.LastCancelDate = course.RegistrationEnd;
        return model;
    }

    /// <summary>Copy of a stored event as returned: participants non-deleted, ParticipantCount, IsPause,
    /// LessonPricing filled. (guess) An empty Abbreviation shows the customer name, else the description,
    /// else the discipline's name for lessons and the type's name for others; an empty Title the Abbreviation.</summary>
    public EventModel ToEventView(EventModel stored)
    {
        var model = Copy<EventModel>(stored);
        model.Participants = (model.Participants ?? new()).Where(p => !p.Deleted).ToList();
        model.EventParticipants ??= new();
        model.ParticipantCount = model.Participants.Count;
        model.IsPause = IsPauseType(model.Type);
        model.LessonPricing = model.LessonPricingId is null ? null : Copy<LessonPricingModel>(LessonPricings.FirstOrDefault(p => p.Id == model.LessonPricingId));
        if (string.IsNullOrWhiteSpace(model.Abbreviation))
            model.Abbreviation = !string.IsNullOrWhiteSpace(model.CustomerName) ? model.CustomerName
                : !string.IsNullOrWhiteSpace(model.Description) ? model.Description
                : IsLessonType(model.Type) ? model.Discipline.GetDisplayName() : model.Type.GetDisplayName();
        if (string.IsNullOrWhiteSpace(model.Title)) model.Title = model.Abbreviation;
        return model;
    }

    /// <summary>
    /// Course sessions overlapping [start, end) as Type=Course events, one per assigned instructor: Id = session id,
    /// Title = course name, Participants = the course's participants, EventParticipants = the attendance.
    /// (guess) Pay = the course's Pay for each session and instructor; Price 0 (the course is charged by invoice).
    /// </summary>
    public List<EventModel> SessionEvents(int? instructorId, DateTime? start, DateTime? end)
    {
        var list = new List<EventModel>();
        foreach (var session in CourseEvents.Where(s => !s.Deleted && (start is null || s.End > start) && (end is null || s.Start < end)))
        {
            var course = FindCourse(session.CourseId);
            if (course is null) continue;
            var participants = CourseParticipants.Where(p => p.CourseId == course.Id && !p.Deleted).Select(p => new ParticipantModel
            {
                Id = p.Id,
                EventId = session.Id,
                Name = p.Name,
                Phone = p.Phone,
                Age = session.Start.Year - p.YearOfBirth,
                Adult = session.Start.Year - p.YearOfBirth >= 18,
                CustomerName = p.ParentName,
                CustomerPhone = p.ParentPhone,
                PaymentOk = p.PaymentOk
            }).ToList();
            foreach (var instructor in (session.Instructors ?? new()).Where(i => instructorId is null || i == instructorId))
            {
                list.Add(new EventModel
                {
                    Id = session.Id,
                    Type = EventType.Course,
                    Start = session.Start,
                    End = session.End,
                    InstructorId = instructor,
                    Discipline = course.Discipline,
                    Title = course.Name,
                    Abbreviation = course.Name,
                    Description = course.Description,
                    Participants = participants,
                    EventParticipants = (session.Participants ?? new()).ToList(),
                    ParticipantCount = participants.Count,
                    Pay = course.Pay
                });
            }
        }
        return list;
    }

    /// <summary>The pay grade of the instructor in effect at the time, or null.</summary>
    public PayGradeModel? PayGradeAt(int instructorId, DateTime at)
    {
        var grade = FindUser(instructorId)?.Profile.PayGrades?
            .Where(g => g.Start <= at && (g.End is null || g.End > at)).OrderByDescending(g => g.Start).FirstOrDefault();
        return grade is null ? null : PayGrades.FirstOrDefault(p => p.Id == grade.PayGradeId);
    }

    /// <summary>Money as Finnish text, e.g. "100,00 €".</summary>
    public static string Money(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture).Replace('.', ',') + " €";

    /// <summary>
    /// Merges the course e-mail placeholders. Course placeholders stay as written when course is null,
    /// participant ones when participant is null. The reference number and due date are those of the
    /// participant's invoice; without one the due date is today + PaymentTermDays and the reference number
    /// is that of the next invoice when <paramref name="nextReference"/> (preview), else empty.
    /// (guess) #MEMBERCOURSEPRICE# = course price + the participant's chosen extras.
    /// </summary>
    public string? MergeCourseText(string? text, CourseModel? course, CourseParticipantModel? participant, bool nextReference)
    {
        if (string.IsNullOrEmpty(text)) return text;
        var values = new Dictionary<string, string>();
        if (course is not null)
        {
            values["#COURSENAME#"] = course.Name ?? "";
            values["#COURSESTART#"] = course.Start.ToString("dd.MM.yyyy HH:mm");
            values["#COURSEEVENTS#"] = string.Join(Environment.NewLine, SessionsOf(course.Id).Select(e => $"{e.Sequence}. {e.Start:dd.MM.yyyy HH:mm}-{e.End:HH:mm}"));
            values["#COURSEPRICE#"] = Money(course.Price);
            values["#MINPAX#"] = course.MinPax.ToString();
        }
        if (participant is not null)
        {
            var extras = CourseExtras.Where(e => participant.Extras?.Contains(e.Id) == true).ToList();
            var invoice = Invoices.FirstOrDefault(i => i.ParticipantId == participant.Id);
            values["#CUSTOMERNAME#"] = participant.ParentName ?? "";
            values["#CUSTOMEREMAIL#"] = participant.ParentEmail ?? "";
            values["#CUSTOMERPHONE#"] = participant.ParentPhone ?? "";
            values["#PARTICIPANTNAME#"] = participant.Name ?? "";
            values["#PARTICIPANTYEAR#"] = participant.YearOfBirth.ToString();
            values["#PARTICIPANTCITY#"] = participant.City ?? "";
            values["#EXTRAS#"] = string.Join(", ", extras.Select(e => $"{e.Name} {Money(e.Price)}"));
            if (course is not null) values["#MEMBERCOURSEPRICE#"] = Money(course.Price + extras.Sum(e => e.Price));
            values["#REFERENCENUMBER#"] = invoice?.ReferenceNumber
                ?? (nextReference ? ReferenceNumberCalculator.CreateReferenceNumber(Settings.ReferenceNumberBase, LastInvoiceNumber + 1) : "");
            values["#DUEDATE#"] = (invoice?.DueDate ?? DateTime.Today.AddDays(Settings.PaymentTermDays)).ToString("dd.MM.yyyy");
        }
        else if (nextReference)
        {
            values["#REFERENCENUMBER#"] = ReferenceNumberCalculator.CreateReferenceNumber(Settings.ReferenceNumberBase, LastInvoiceNumber + 1);
            values["#DUEDATE#"] = DateTime.Today.AddDays(Settings.PaymentTermDays).ToString("dd.MM.yyyy");
        }
        foreach (var pair in values) text = text.Replace(pair.Key, pair.Value);
        return text;
    }
}

/// <summary>A shift plan with the season it belongs to.</summary>
public class StoredShiftPlan
{
    /// <summary>Season id.</summary>
    public int SeasonId { get; set; }

    /// <summary>The plan (its WishedInstructors are filled when read).</summary>
    public ShiftPlanModel Plan { get; set; } = new();
}

/// <summary>An invoice of one course participant.</summary>
public class StoredInvoice
{
    /// <summary>Invoice id.</summary>
    public int Id { get; set; }
    /// <summary>Course.</summary>
    public int CourseId { get; set; }
    /// <summary>Participant.</summary>
    public int ParticipantId { get; set; }
    /// <summary>Invoice number: InvoiceNumberBase + running number.</summary>
    public int InvoiceNumber { get; set; }
    /// <summary>Reference number from ReferenceNumberCalculator.</summary>
    public string ReferenceNumber { get; set; } = "";
    /// <summary>Invoice date.</summary>
    public DateTime InvoiceDate { get; set; }
    /// <summary>Due date.</summary>
    public DateTime DueDate { get; set; }
    /// <summary>Sum of the lines.</summary>
    public decimal Amount { get; set; }
    /// <summary>Status.</summary>
    public InvoiceStatusType Status { get; set; }
    /// <summary>Invoice lines.</summary>
    public List<InvoiceLineModel> Lines { get; set; } = new();
    /// <summary>Recipient e-mail.</summary>
    public string? Email { get; set; }
    /// <summary>Mail subject.</summary>
    public string Subject { get; set; } = "";
    /// <summary>Mail text.</summary>
    public string Body { get; set; } = "";
}
