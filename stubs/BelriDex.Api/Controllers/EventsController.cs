// Stand-in for the missing BelriDex backend: event and booking routes, course sessions shown as events,
// and the free-time (zero-hour) compensation.
using BelriDex.Api.Data;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Event;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>The <c>/api/events</c> routes.</summary>
[Route("api/events")]
public class EventsController : ApiControllerBase
{
    /// <summary>
    /// Events overlapping [start, end), hidden ones only with includeHidden, of one instructor when given;
    /// course sessions are added as Type=Course events per instructor.
    /// </summary>
    [HttpGet]
    public IActionResult GetEvents([FromQuery] int? instructorId, [FromQuery] bool? includeHidden, [FromQuery] DateTime? start, [FromQuery] DateTime? end)
    {
        lock (Db.Sync)
        {
            var events = Db.Events
                .Where(e => (instructorId is null || e.InstructorId == instructorId)
                    && (includeHidden == true || !e.HideFromCalendar)
                    && (start is null || e.End > start || e.Start >= start)
                    && (end is null || e.Start < end))
                .Select(Db.ToEventView)
                .Concat(Db.SessionEvents(instructorId, start, end))
                .OrderBy(e => e.Start).ThenBy(e => e.InstructorId)
                .ToList();
            return Ok(events);
        }
    }

    /// <summary>
    /// New event with its participants; price and pay are computed (see <see cref="Prepare"/>). (guess) No
    /// instructor (0, as the all-events grid's new row sends) means the caller.
    /// </summary>
    [HttpPost]
    public IActionResult CreateEvent([FromBody] CreateEventModel request)
    {
        if (request is null) return Fail(400, "E_VALIDATION", "Varaus puuttuu");
        var model = Db.Copy<EventModel>(request);
        if (model.InstructorId == 0) model.InstructorId = UserId;
        lock (Db.Sync)
        {
            var invalid = Prepare(model, 0);
            if (invalid is not null) return invalid;
            model.Id = Db.NextId();
            StoreParticipants(model);
            Db.Events.Add(model);
            return Ok(Db.ToEventView(model));
        }
    }

    /// <summary>Changes an event with the same rules (also the cut-and-paste move to another instructor or time).</summary>
    [HttpPut("{id:int}")]
    public IActionResult UpdateEvent(int id, [FromBody] EventModel request)
    {
        if (request is null) return Fail(400, "E_VALIDATION", "Varaus puuttuu");
        var model = Db.Copy<EventModel>(request);
        lock (Db.Sync)
        {
            var index = Db.Events.FindIndex(e => e.Id == id);
            if (index < 0) return NotFoundError(nameof(EventModel), id);
            model.Id = id;
            var invalid = Prepare(model, id);
            if (invalid is not null) return invalid;
            StoreParticipants(model);
            Db.Events[index] = model;
            return Ok(Db.ToEventView(model));
        }
    }

    /// <summary>Removes an event and its participants.</summary>
    [HttpDelete("{id:int}")]
    public IActionResult DeleteEvent(int id)
    {
        lock (Db.Sync)
        {
            if (Db.Events.RemoveAll(e => e.Id == id) == 0) return NotFoundError(nameof(EventModel), id);
            Db.CompensationEventIds.Remove(id);
            return Ok();
        }
    }

    /// <summary>
    /// When FreeTimeCompensationEnabled: for every shift starting in [Start, End), counts the whole hours in
    /// [FreeTimeCompensationStart, FreeTimeCompensationEnd) inside the shift with no lesson or course session of
    /// that instructor, and makes one hidden OtherWork event per shift with Pay = hours × FreeTimeCompensationPerHour.
    /// (guess) Grouping is one event per shift, spanning the first to the last counted hour; a re-run replaces the
    /// compensation events it made before in the range, so it is idempotent. Returns the events made.
    /// </summary>
    [HttpPost("zero-compensation")]
    public IActionResult CalculateZeroCompensation([FromBody] ZeroCompensationRequest request)
    {
        if (request is null) return Fail(400, "E_VALIDATION", "Aikaväli puuttuu");
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var settings = Db.Settings;
            var created = new List<EventModel>();
            if (!settings.FreeTimeCompensationEnabled) return Ok(created);
            var shifts = Db.Shifts.Where(s => s.Start >= request.Start && s.Start < request.End).OrderBy(s => s.Start).ToList();
            var old = Db.Events.Where(e => Db.CompensationEventIds.Contains(e.Id) && shifts.Any(s => s.InstructorId == e.InstructorId && s.Start.Date == e.Start.Date)).ToList();
            foreach (var e in old)
            {
                Db.Events.Remove(e);
                Db.CompensationEventIds.Remove(e.Id);
            }
            var sessions = Db.SessionEvents(null, request.Start, request.End.AddDays(1));
            foreach (var shift in shifts)
            {
                var work = Db.Events.Where(e => e.InstructorId == shift.InstructorId && (Db.IsLessonType(e.Type) || e.Type == EventType.Course))
                    .Concat(sessions.Where(e => e.InstructorId == shift.InstructorId)).ToList();
                var hours = new List<DateTime>();
                for (var hour = settings.FreeTimeCompensationStart; hour < settings.FreeTimeCompensationEnd; hour++)
                {
                    var from = shift.Start.Date.AddHours(hour);
                    var to = from.AddHours(1);
                    if (shift.Start <= from && to <= shift.End && !work.Any(e => Db.Overlaps(e.Start, e.End, from, to)))
                        hours.Add(from);
                }
                if (hours.Count == 0) continue;
                var compensation = new EventModel
                {
                    Id = Db.NextId(),
                    InstructorId = shift.InstructorId,
                    Type = EventType.OtherWork,
                    Start = hours.First(),
                    End = hours.Last().AddHours(1),
                    Pay = hours.Count * settings.FreeTimeCompensationPerHour,
                    Description = $"Nollatuntikorvaus {hours.Count} h",
                    HideFromCalendar = true
                };
                Db.Events.Add(compensation);
                Db.CompensationEventIds.Add(compensation.Id);
                created.Add(Db.ToEventView(compensation));
            }
            return Ok(created);
        }
    }

    /// <summary>
    /// Checks and fills an event before it is stored: Start ≤ End; a non-hidden event overlapping another
    /// non-hidden event or course session of the same instructor is <c>E_EVENT_INSTRUCTOR_CONFLICT</c>.
    /// (guess) For lessons with a pricing: an End not after Start becomes Start + Duration; more participants
    /// than the pricing's MaxPax is refused; Price = BasePrice + AdditionalCost × (participants − 1) unless
    /// OverridePrice; Pay = the grade in effect: PayPerHour × PayDuration / 60 (the event's length without a
    /// pricing) + Bonus if HasBonus + LanguageBonus if HasLanguageBonus + AdditionalStudentExtra × (participants − 1),
    /// 0 without a grade. Other work keeps its Pay, pauses get 0. PaymentMethod only when IsPaid and payment methods
    /// are enabled.
    /// </summary>
    private IActionResult? Prepare(EventModel model, int ownId)
    {
        model.Participants = (model.Participants ?? new()).Where(p => !p.Deleted).ToList();
        model.EventParticipants ??= new();
        var pricing = model.LessonPricingId is null ? null : Db.LessonPricings.FirstOrDefault(p => p.Id == model.LessonPricingId);
        if (model.LessonPricingId is not null && pricing is null) return NotFoundError("LessonPricingModel", model.LessonPricingId.Value);
        var isLesson = Db.IsLessonType(model.Type);
        if (isLesson && pricing is not null && model.End <= model.Start && pricing.Duration > 0)
            model.End = model.Start.AddMinutes(pricing.Duration);
        if (model.Start > model.End) return Fail(400, "E_VALIDATION", "Alku ei voi olla lopun jälkeen");
        if (Db.FindUser(model.InstructorId) is null) return NotFoundError("InstructorModel", model.InstructorId);

        if (!model.HideFromCalendar &&
            (Db.Events.Any(e => e.Id != ownId && e.InstructorId == model.InstructorId && !e.HideFromCalendar && Db.Overlaps(e.Start, e.End, model.Start, model.End))
             || Db.SessionEvents(model.InstructorId, model.Start, model.End).Any(e => Db.Overlaps(e.Start, e.End, model.Start, model.End))))
            return Fail(409, "E_EVENT_INSTRUCTOR_CONFLICT", "Opettajalla on jo tapahtuma samaan aikaan");

        var count = Math.Max(1, model.Participants.Count);
        if (isLesson && pricing is not null && pricing.MaxPax > 0 && model.Participants.Count > pricing.MaxPax)
            return Fail(400, "E_VALIDATION", $"Osallistujia voi olla enintään {pricing.MaxPax}");

        model.IsPause = Db.IsPauseType(model.Type);
        if (model.IsPause)
        {
            model.Pay = 0;
        }
        else if (isLesson)
        {
            if (pricing is not null && !model.OverridePrice)
                model.Price = pricing.BasePrice + pricing.AdditionalCost * (count - 1);
            var grade = Db.PayGradeAt(model.InstructorId, model.Start);
            var minutes = pricing is not null && pricing.PayDuration > 0 ? pricing.PayDuration : (decimal)(model.End - model.Start).TotalMinutes;
            model.Pay = grade is null ? 0 :
                grade.PayPerHour * minutes / 60
                + (model.HasBonus ? grade.Bonus : 0)
                + (model.HasLanguageBonus ? grade.LanguageBonus : 0)
                + grade.AdditionalStudentExtra * (count - 1);
        }
        if (!(model.IsPaid && Db.Settings.PaymentMethodsEnabled)) model.PaymentMethod = null;
        model.LessonPricing = null;
        return null;
    }

    /// <summary>Gives new participants ids and ties every participant to the event.</summary>
    private void StoreParticipants(EventModel model)
    {
        foreach (var participant in model.Participants)
        {
            if (participant.Id == 0) participant.Id = Db.NextId();
            participant.EventId = model.Id;
        }
    }
}
