// Stand-in for the missing BelriDex backend: course routes (courses, sessions and attendance, participants,
// course e-mails, linked extras).
using BelriDex.Api.Data;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Services;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>The <c>/api/courses</c> routes.</summary>
[Route("api/courses")]
public class CoursesController : ApiControllerBase
{
    private readonly IEmailService _emailService;

    /// <summary>Takes the mail service used for course e-mails.</summary>
    public CoursesController(IEmailService emailService)
    {
        _emailService = emailService;
    }

    /// <summary>Courses with Start in [start, end], with their computed fields.</summary>
    [HttpGet]
    public IActionResult GetCourses([FromQuery] DateTime? start, [FromQuery] DateTime? end)
    {
        lock (Db.Sync)
        {
            return Ok(Db.Courses.Where(c => InRange(c.Start, start, end)).OrderBy(c => c.Start)
                .Select(Db.ToCourseListModel).ToList());
        }
    }

    /// <summary>New course.</summary>
    [HttpPost]
    public IActionResult CreateCourse([FromBody] CourseModel course)
    {
        if (course is null) return Fail(400, "E_VALIDATION", "Kurssi puuttuu");
        lock (Db.Sync)
        {
            course.Id = Db.NextId();
            Db.Courses.Add(course);
            return Ok(course);
        }
    }

    /// <summary>Updates the course with the body's Id.</summary>
    [HttpPut]
    public IActionResult UpdateCourse([FromBody] CourseModel course)
    {
        if (course is null) return Fail(400, "E_VALIDATION", "Kurssi puuttuu");
        lock (Db.Sync)
        {
            var index = Db.Courses.FindIndex(c => c.Id == course.Id);
            if (index < 0) return NotFoundError(nameof(CourseModel), course.Id);
            Db.Courses[index] = course;
            return Ok(course);
        }
    }

    /// <summary>One course.</summary>
    [HttpGet("{id:int}")]
    public IActionResult GetCourse(int id)
    {
        lock (Db.Sync)
        {
            var course = Db.FindCourse(id);
            return course is null ? NotFoundError(nameof(CourseModel), id) : Ok(course);
        }
    }

    /// <summary>
    /// Removes a course with its sessions, participants and extra links. (guess) A course with invoices is
    /// not removed (409 E_CONFLICT), so that invoices keep their course.
    /// </summary>
    [HttpDelete("{courseId:int}")]
    public IActionResult DeleteCourse(int courseId)
    {
        lock (Db.Sync)
        {
            var course = Db.FindCourse(courseId);
            if (course is null) return NotFoundError(nameof(CourseModel), courseId);
            if (Db.Invoices.Any(i => i.CourseId == courseId)) return Fail(409, "E_CONFLICT", "Laskutettua kurssia ei voi poistaa");
            Db.CourseEvents.RemoveAll(e => e.CourseId == courseId);
            Db.CourseParticipants.RemoveAll(p => p.CourseId == courseId);
            Db.CourseExtraLinks.Remove(courseId);
            Db.Courses.Remove(course);
            return Ok();
        }
    }

    /// <summary>The course's sessions ordered by Start, numbered 1..n.</summary>
    [HttpGet("{courseId:int}/events")]
    public IActionResult GetCourseEvents(int courseId)
    {
        lock (Db.Sync)
        {
            if (Db.FindCourse(courseId) is null) return NotFoundError(nameof(CourseModel), courseId);
            return Ok(Db.SessionsOf(courseId));
        }
    }

    /// <summary>
    /// Upserts the sessions: Id 0 creates, Deleted removes, others are updated. An assigned instructor with an
    /// overlapping course session or non-hidden event is <c>E_INSTRUCTOR_CONFLICT</c>. (guess) A missing
    /// covering shift does not refuse the save; the session comes back with HasError. Sequence is renumbered
    /// by Start (guess).
    /// </summary>
    [HttpPut("{courseId:int}/events")]
    public IActionResult UpdateCourseEvents(int courseId, [FromBody] List<CourseEventModel> events)
    {
        events ??= new();
        lock (Db.Sync)
        {
            if (Db.FindCourse(courseId) is null) return NotFoundError(nameof(CourseModel), courseId);
            foreach (var item in events.Where(e => e.Id != 0 && !Db.CourseEvents.Any(s => s.Id == e.Id && s.CourseId == courseId)))
                return NotFoundError(nameof(CourseEventModel), item.Id);
            var kept = events.Where(e => !e.Deleted).ToList();
            if (kept.Any(e => e.Start > e.End)) return Fail(400, "E_VALIDATION", "Alku ei voi olla lopun jälkeen");

            // The sessions after the save: the untouched stored ones and the kept incoming ones.
            var touched = events.Where(e => e.Id != 0).Select(e => e.Id).ToHashSet();
            var others = Db.CourseEvents.Where(s => !touched.Contains(s.Id)).ToList();
            for (var i = 0; i < kept.Count; i++)
            {
                var session = kept[i];
                foreach (var instructorId in session.Instructors ?? new List<int>())
                {
                    var clash = others.Concat(kept.Where((_, j) => j != i))
                        .Any(s => s.Instructors?.Contains(instructorId) == true && Db.Overlaps(s.Start, s.End, session.Start, session.End))
                        || Db.Events.Any(e => e.InstructorId == instructorId && !e.HideFromCalendar && Db.Overlaps(e.Start, e.End, session.Start, session.End));
                    if (clash) return Fail(409, "E_INSTRUCTOR_CONFLICT", $"Opettaja {instructorId} on varattu {session.Start:dd.MM.yyyy HH:mm}");
                }
            }

            foreach (var item in events.Where(e => e.Deleted && e.Id != 0))
                Db.CourseEvents.RemoveAll(s => s.Id == item.Id);
            foreach (var item in kept)
            {
                var stored = Db.Copy<CourseEventModel>(item);
                stored.CourseId = courseId;
                stored.Instructors ??= new();
                stored.Participants ??= new();
                stored.HasError = false;
                if (item.Id == 0)
                {
                    stored.Id = Db.NextId();
                    Db.CourseEvents.Add(stored);
                }
                else
                {
                    var index = Db.CourseEvents.FindIndex(s => s.Id == item.Id);
                    Db.CourseEvents[index] = stored;
                }
            }
            var sessions = Db.SessionsOf(courseId);
            foreach (var session in sessions) Db.CourseEvents.First(s => s.Id == session.Id).Sequence = session.Sequence;
            return Ok(sessions);
        }
    }

    /// <summary>Replaces the attendance of a session; every id must be a participant of the course.</summary>
    [HttpPut("events/{eventId:int}/participants")]
    public IActionResult UpdateEventParticipants(int eventId, [FromBody] List<int> participants)
    {
        participants ??= new();
        lock (Db.Sync)
        {
            var session = Db.CourseEvents.FirstOrDefault(s => s.Id == eventId);
            if (session is null) return NotFoundError(nameof(CourseEventModel), eventId);
            var courseParticipants = Db.CourseParticipants.Where(p => p.CourseId == session.CourseId && !p.Deleted).Select(p => p.Id).ToHashSet();
            var stranger = participants.FirstOrDefault(id => !courseParticipants.Contains(id));
            if (participants.Any(id => !courseParticipants.Contains(id)))
                return Fail(400, "E_PARTICIPANT_NOT_IN_EVENT", $"Osallistuja {stranger} ei ole kurssilla");
            session.Participants = participants.Distinct().ToList();
            return Ok(session.Participants.ToList());
        }
    }

    /// <summary>
    /// Upserts participants: Id 0 creates (a full course is <c>E_COURSE_FULL</c>; with notifyAdded the guardian
    /// gets a confirmation mail), Deleted removes, others are updated (also moved to another course).
    /// Returns the course's participants.
    /// </summary>
    [HttpPut("{courseId:int}/participants")]
    public async Task<IActionResult> UpdateCourseParticipants(int courseId, [FromBody] List<CourseParticipantModel> participants, [FromQuery] bool? notifyAdded)
    {
        participants ??= new();
        var added = new List<CourseParticipantModel>();
        lock (Db.Sync)
        {
            if (Db.FindCourse(courseId) is null) return NotFoundError(nameof(CourseModel), courseId);
            foreach (var item in participants)
            {
                if (item.Deleted)
                {
                    Db.CourseParticipants.RemoveAll(p => p.Id == item.Id);
                    foreach (var session in Db.CourseEvents) session.Participants?.Remove(item.Id);
                    continue;
                }
                var targetId = item.CourseId != 0 ? item.CourseId : courseId;
                var target = Db.FindCourse(targetId);
                if (target is null) return NotFoundError(nameof(CourseModel), targetId);
                var stored = item.Id == 0 ? null : Db.CourseParticipants.FirstOrDefault(p => p.Id == item.Id);
                if (item.Id != 0 && stored is null) return NotFoundError(nameof(CourseParticipantModel), item.Id);
                var joins = stored is null || stored.CourseId != targetId;
                // (guess) MaxPax 0 means no limit.
                if (joins && target.MaxPax > 0 && Db.CourseParticipants.Count(p => p.CourseId == targetId && !p.Deleted) >= target.MaxPax)
                    return Fail(400, "E_COURSE_FULL", $"Kurssi {target.Name} on täynnä");
                var copy = Db.Copy<CourseParticipantModel>(item);
                copy.CourseId = targetId;
                copy.Extras ??= new();
                if (stored is null)
                {
                    copy.Id = Db.NextId();
                    copy.Created = DateTime.Now;
                    copy.InvoiceStatus = InvoiceStatusType.NotInvoiced;
                    copy.CourseInformationSent = null;
                    copy.InvoiceInformationSent = null;
                    Db.CourseParticipants.Add(copy);
                    added.Add(copy);
                }
                else
                {
                    // Server-kept fields stay: creation time, invoicing and mail stamps.
                    copy.Created = stored.Created;
                    copy.InvoiceStatus = stored.InvoiceStatus;
                    copy.CourseInformationSent = stored.CourseInformationSent;
                    copy.InvoiceInformationSent = stored.InvoiceInformationSent;
                    Db.CourseParticipants[Db.CourseParticipants.IndexOf(stored)] = copy;
                    if (stored.CourseId != targetId)
                        foreach (var session in Db.CourseEvents.Where(s => s.CourseId == stored.CourseId)) session.Participants?.Remove(stored.Id);
                }
            }
        }

        if (notifyAdded == true)
        {
            foreach (var participant in added.Where(p => !string.IsNullOrWhiteSpace(p.ParentEmail)))
            {
                var (subject, body, fromName, replyTo) = ConfirmationMail(participant);
                if (await _emailService.SendMailAsync(body, participant.ParentEmail, subject, null, null, fromName, replyTo))
                {
                    lock (Db.Sync)
                    {
                        var stored = Db.CourseParticipants.FirstOrDefault(p => p.Id == participant.Id);
                        if (stored is not null) stored.CourseInformationSent = DateTime.Now;
                    }
                }
            }
        }
        lock (Db.Sync) return Ok(Db.ParticipantsOf(courseId));
    }

    /// <summary>
    /// The enrolment confirmation. (guess) No template type is meant for it, so it is a plain Finnish message
    /// with the placeholders merged.
    /// </summary>
    private (string Subject, string Body, string? FromName, string? ReplyTo) ConfirmationMail(CourseParticipantModel participant)
    {
        lock (Db.Sync)
        {
            var course = Db.FindCourse(participant.CourseId);
            const string subject = "Ilmoittautuminen vastaanotettu: #COURSENAME#";
            const string body = "Hei #CUSTOMERNAME#,\n\n#PARTICIPANTNAME# on ilmoitettu kurssille #COURSENAME#, joka alkaa #COURSESTART#.\n\nKurssikerrat:\n#COURSEEVENTS#";
            return (Db.MergeCourseText(subject, course, participant, false), Db.MergeCourseText(body, course, participant, false),
                Db.Settings.EmailFrom, Db.Settings.EmailReplyTo);
        }
    }

    /// <summary>Non-deleted participants of the course.</summary>
    [HttpGet("{courseId:int}/participants")]
    public IActionResult GetCourseParticipants(int courseId)
    {
        lock (Db.Sync)
        {
            if (Db.FindCourse(courseId) is null) return NotFoundError(nameof(CourseModel), courseId);
            return Ok(Db.ParticipantsOf(courseId));
        }
    }

    /// <summary>Participants of all courses with Start in [start, end].</summary>
    [HttpGet("participants")]
    public IActionResult GetMultipleCourseParticipants([FromQuery] DateTime? start, [FromQuery] DateTime? end)
    {
        lock (Db.Sync)
        {
            return Ok(Db.Courses.Where(c => InRange(c.Start, start, end)).OrderBy(c => c.Start)
                .SelectMany(c => Db.ParticipantsOf(c.Id)).ToList());
        }
    }

    /// <summary>Bulk update of existing participants of any course (e.g. PaymentOk); returns them.</summary>
    [HttpPut("participants")]
    public IActionResult UpdateParticipants([FromBody] List<CourseParticipantModel> participantModels)
    {
        participantModels ??= new();
        lock (Db.Sync)
        {
            var missing = participantModels.FirstOrDefault(m => !Db.CourseParticipants.Any(p => p.Id == m.Id));
            if (missing is not null) return NotFoundError(nameof(CourseParticipantModel), missing.Id);
            var result = new List<CourseParticipantModel>();
            foreach (var model in participantModels)
            {
                var index = Db.CourseParticipants.FindIndex(p => p.Id == model.Id);
                var stored = Db.CourseParticipants[index];
                var copy = Db.Copy<CourseParticipantModel>(model);
                copy.CourseId = stored.CourseId;
                copy.Created = stored.Created;
                copy.Extras ??= stored.Extras ?? new();
                copy.CourseInformationSent = stored.CourseInformationSent;
                copy.InvoiceInformationSent = stored.InvoiceInformationSent;
                Db.CourseParticipants[index] = copy;
                result.Add(Db.ToParticipant(copy));
            }
            return Ok(result);
        }
    }

    /// <summary>
    /// Merges the placeholders for each recipient participant and mails the guardian (from name EmailFrom,
    /// reply-to EmailReplyTo). (guess) Every template type stamps CourseInformationSent. Returns the
    /// participants mailed; a failed send is a 500 after the others are sent.
    /// </summary>
    [HttpPost("{courseId:int}/email")]
    public async Task<IActionResult> SendEmail([FromBody] CourseEmailModel model, int courseId)
    {
        if (model is null) return Fail(400, "E_VALIDATION", "Viesti puuttuu");
        var mails = new List<(CourseParticipantModel Participant, string Subject, string Body)>();
        string? fromName, replyTo;
        lock (Db.Sync)
        {
            var course = Db.FindCourse(courseId);
            if (course is null) return NotFoundError(nameof(CourseModel), courseId);
            fromName = Db.Settings.EmailFrom;
            replyTo = Db.Settings.EmailReplyTo;
            foreach (var id in model.Recipients ?? new List<int>())
            {
                var participant = Db.CourseParticipants.FirstOrDefault(p => p.Id == id && p.CourseId == courseId && !p.Deleted);
                if (participant is null) return Fail(400, "E_PARTICIPANT_NOT_IN_EVENT", $"Osallistuja {id} ei ole kurssilla");
                mails.Add((participant, Db.MergeCourseText(model.Subject, course, participant, false) ?? "",
                    Db.MergeCourseText(model.Body, course, participant, false) ?? ""));
            }
        }

        var sent = new List<CourseParticipantModel>();
        var failed = 0;
        foreach (var mail in mails)
        {
            if (string.IsNullOrWhiteSpace(mail.Participant.ParentEmail) ||
                !await _emailService.SendMailAsync(mail.Body, mail.Participant.ParentEmail, mail.Subject, null, null, fromName, replyTo))
            {
                failed++;
                continue;
            }
            lock (Db.Sync)
            {
                mail.Participant.CourseInformationSent = DateTime.Now;
                sent.Add(Db.ToParticipant(mail.Participant));
            }
        }
        if (failed > 0) return Fail(500, "Exception", $"{failed} viestin lähetys epäonnistui");
        return Ok(sent);
    }

    /// <summary>Ids of the catalogue extras linked to the course.</summary>
    [HttpGet("{courseId:int}/extras")]
    public IActionResult GetCoursesExtras(int courseId)
    {
        lock (Db.Sync)
        {
            if (Db.FindCourse(courseId) is null) return NotFoundError(nameof(CourseModel), courseId);
            return Ok(Db.CourseExtraLinks.TryGetValue(courseId, out var ids) ? ids.ToList() : new List<int>());
        }
    }

    /// <summary>Replaces the course's extra links; returns the ids.</summary>
    [HttpPut("{courseId:int}/extras")]
    public IActionResult UpsertCoursesExtras(int courseId, [FromBody] List<int> extras)
    {
        extras ??= new();
        lock (Db.Sync)
        {
            if (Db.FindCourse(courseId) is null) return NotFoundError(nameof(CourseModel), courseId);
            var unknown = extras.FirstOrDefault(id => !Db.CourseExtras.Any(e => e.Id == id));
            if (extras.Any(id => !Db.CourseExtras.Any(e => e.Id == id))) return NotFoundError(nameof(CourseExtraModel), unknown);
            Db.CourseExtraLinks[courseId] = extras.Distinct().ToList();
            return Ok(Db.CourseExtraLinks[courseId].ToList());
        }
    }

    private static bool InRange(DateTime value, DateTime? start, DateTime? end) =>
        (start is null || value >= start) && (end is null || value <= end);
}
