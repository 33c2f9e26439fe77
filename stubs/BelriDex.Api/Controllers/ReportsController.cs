// Stand-in for the missing BelriDex backend: report routes (instructor sums, monthly sums, season sums and the
// association report), computed from the stored events, course sessions, courses, invoices and shifts.
using BelriDex.Api.Data;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Extensions;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Report;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>The <c>/api/reports</c> routes. Ranges are on the start time, from start through the whole end day
/// (the client passes dates, e.g. a season's last day).</summary>
[Route("api/reports")]
public class ReportsController : ApiControllerBase
{
    /// <summary>
    /// Pay sums of one instructor: Lessons = lesson events, Courses = course sessions (and stored Course events),
    /// Other = other work incl. compensation, Shifts = number of shifts. (guess) No instructorId means the caller;
    /// any signed-in user may read any instructor's, as the instructor page shows it (and the events with their pay) to all.
    /// </summary>
    [HttpGet("instructor-sum")]
    public IActionResult GetInstructorSumReport([FromQuery] int? instructorId, [FromQuery] DateTime? start, [FromQuery] DateTime? end)
    {
        var id = instructorId ?? UserId;
        lock (Db.Sync)
        {
            if (Db.FindUser(id) is null) return NotFoundError("InstructorModel", id);
            return Ok(SumOf(id, start, end));
        }
    }

    /// <summary>One <see cref="MonthSumReport"/> per month of the range, sorted by Date (1st of month).</summary>
    /// <remarks>
    /// Lessons: lesson events by discipline (count, participants, adults, children, Σ Price). Courses: courses
    /// starting in the month by discipline; (guess) LessonCount = their sessions, participants' age at the course
    /// start decides adult (18+), Euros = Σ of their invoices. Both lists hold the same disciplines: the enabled
    /// ones and any used in the month, labelled with the discipline's display name.
    /// </remarks>
    [HttpGet("monthly-sum")]
    public IActionResult GetMonthlySumReport([FromQuery] DateTime? start, [FromQuery] DateTime? end)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var lessons = Db.Events.Where(e => Db.IsLessonType(e.Type) && InRange(e.Start, start, end)).Select(Db.ToEventView).ToList();
            var courses = Db.Courses.Where(c => InRange(c.Start, start, end)).ToList();
            var first = start ?? lessons.Select(e => e.Start).Concat(courses.Select(c => c.Start)).DefaultIfEmpty(DateTime.Today).Min();
            var last = end ?? lessons.Select(e => e.Start).Concat(courses.Select(c => c.Start)).DefaultIfEmpty(DateTime.Today).Max();
            var reports = new List<MonthSumReport>();
            for (var month = new DateTime(first.Year, first.Month, 1); month <= last; month = month.AddMonths(1))
            {
                var next = month.AddMonths(1);
                var monthLessons = lessons.Where(e => e.Start >= month && e.Start < next).ToList();
                var monthCourses = courses.Where(c => c.Start >= month && c.Start < next).ToList();
                var disciplines = Db.Settings.GetEnabledDisciplineTypes()
                    .Concat(monthLessons.Select(e => e.Discipline)).Concat(monthCourses.Select(c => c.Discipline))
                    .Distinct().OrderBy(d => d).ToList();
                reports.Add(new MonthSumReport
                {
                    Date = month,
                    Lessons = disciplines.Select(d =>
                    {
                        var items = monthLessons.Where(e => e.Discipline == d).ToList();
                        return new DisciplineReport
                        {
                            Type = d.GetDisplayName(),
                            LessonCount = items.Count,
                            ParticipantCount = items.Sum(e => e.Participants.Count),
                            Adults = items.Sum(e => e.Participants.Count(p => p.Adult)),
                            Children = items.Sum(e => e.Participants.Count(p => !p.Adult)),
                            Euros = items.Sum(e => e.Price)
                        };
                    }).ToList(),
                    Courses = disciplines.Select(d =>
                    {
                        var items = monthCourses.Where(c => c.Discipline == d).ToList();
                        var participants = items.SelectMany(c => Db.ParticipantsOf(c.Id).Select(p => c.Start.Year - p.YearOfBirth)).ToList();
                        return new DisciplineReport
                        {
                            Type = d.GetDisplayName(),
                            LessonCount = items.Sum(c => Db.SessionsOf(c.Id).Count),
                            ParticipantCount = participants.Count,
                            Adults = participants.Count(age => age >= 18),
                            Children = participants.Count(age => age < 18),
                            Euros = Db.Invoices.Where(i => items.Any(c => c.Id == i.CourseId)).Sum(i => i.Amount)
                        };
                    }).ToList()
                });
            }
            return Ok(reports);
        }
    }

    /// <summary>The instructor sums of every instructor with events, course sessions or shifts in the range.</summary>
    [HttpGet("season-sum")]
    public IActionResult GetSeasonSumReport([FromQuery] DateTime? start, [FromQuery] DateTime? end)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var ids = Db.Events.Where(e => InRange(e.Start, start, end)).Select(e => e.InstructorId)
                .Concat(Db.SessionEvents(null, start, end?.Date.AddDays(1)).Where(e => InRange(e.Start, start, end)).Select(e => e.InstructorId))
                .Concat(Db.Shifts.Where(s => InRange(s.Start, start, end)).Select(s => s.InstructorId))
                .Distinct().Where(id => Db.FindUser(id) is not null).OrderBy(id => id);
            return Ok(ids.Select(id => SumOf(id, start, end)).ToList());
        }
    }

    /// <summary>
    /// Association report. TotalSales = Σ Price of lesson events. Course students: participants of actualised
    /// courses (participants ≥ MinPax) starting in the range. Private lessons: participants of lesson events,
    /// foreign language when the event's Language is not Finnish. Buckets: Alpine = Ski and Ski-FS, Snowboard =
    /// Snowboard and Snowboard-FS, Telemark, CrossCountry = classic and skate, Adaptative; (guess) bike and other
    /// disciplines are in no bucket. (guess) A course is "Werneri" when its name contains "Werneri"; courses have
    /// no language, so the foreign-language course counts stay 0.
    /// </summary>
    [HttpGet("shky")]
    public IActionResult GetShkyReport([FromQuery] DateTime? start, [FromQuery] DateTime? end)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var report = new ShkyReport();
            var lessons = Db.Events.Where(e => Db.IsLessonType(e.Type) && InRange(e.Start, start, end)).Select(Db.ToEventView).ToList();
            report.TotalSales = lessons.Sum(e => e.Price);
            foreach (var lesson in lessons)
            {
                var count = lesson.Participants.Count;
                var foreign = lesson.Language != LanguageType.Finnish;
                switch (Bucket(lesson.Discipline))
                {
                    case "Alpine": if (foreign) report.PrivateForeignLanguageAlpineCount += count; else report.PrivateAlpineCount += count; break;
                    case "Snowboard": if (foreign) report.PrivateForeignLanguageSnowboardCount += count; else report.PrivateSnowboardCount += count; break;
                    case "Telemark": if (foreign) report.PrivateForeignLanguageTelemarkCount += count; else report.PrivateTelemarkCount += count; break;
                    case "CrossCountry": if (foreign) report.PrivateForeignLanguageCrossCountryCount += count; else report.PrivateCrossCountryCount += count; break;
                    case "Adaptative": if (foreign) report.PrivateForeignLanguageAdaptativeCount += count; else report.PrivateAdaptativeCount += count; break;
                }
            }
            foreach (var course in Db.Courses.Where(c => InRange(c.Start, start, end)))
            {
                var count = Db.ParticipantsOf(course.Id).Count;
                if (count < course.MinPax) continue;
                var werneri = course.Name?.Contains("Werneri", StringComparison.OrdinalIgnoreCase) == true;
                switch (Bucket(course.Discipline))
                {
                    case "Alpine": if (werneri) report.WerneriCourseAlpineCount += count; else report.OtherCourseAlpineCount += count; break;
                    case "Snowboard": if (werneri) report.WerneriCourseSnowboardCount += count; else report.OtherCourseSnowboardCount += count; break;
                    case "Telemark": if (werneri) report.WerneriCourseTelemarkCount += count; else report.OtherCourseTelemarkCount += count; break;
                    case "CrossCountry": if (werneri) report.WerneriCourseCrossCountryCount += count; else report.OtherCourseCrossCountryCount += count; break;
                    case "Adaptative": if (werneri) report.WerneriCourseAdaptativeCount += count; else report.OtherCourseAdaptativeCount += count; break;
                }
            }
            return Ok(report);
        }
    }

    private InstructorSumReport SumOf(int instructorId, DateTime? start, DateTime? end)
    {
        var events = Db.Events.Where(e => e.InstructorId == instructorId && InRange(e.Start, start, end)).ToList();
        var sessions = Db.SessionEvents(instructorId, start, end?.Date.AddDays(1)).Where(e => InRange(e.Start, start, end));
        return new InstructorSumReport
        {
            InstructorId = instructorId,
            Lessons = events.Where(e => Db.IsLessonType(e.Type)).Sum(e => e.Pay),
            Courses = events.Where(e => e.Type == EventType.Course).Sum(e => e.Pay) + sessions.Sum(e => e.Pay),
            Other = events.Where(e => Db.IsOtherWorkType(e.Type)).Sum(e => e.Pay),
            Shifts = Db.Shifts.Count(s => s.InstructorId == instructorId && InRange(s.Start, start, end))
        };
    }

    private static string? Bucket(DisciplineType discipline) => discipline switch
    {
        DisciplineType.Ski or DisciplineType.SkiFS => "Alpine",
        DisciplineType.Snowboard or DisciplineType.SnowboardFS => "Snowboard",
        DisciplineType.Telemark => "Telemark",
        DisciplineType.CrossCountry or DisciplineType.CrossCountrySkate => "CrossCountry",
        DisciplineType.Adaptative => "Adaptative",
        _ => null
    };

    private static bool InRange(DateTime value, DateTime? start, DateTime? end) =>
        (start is null || value >= start) && (end is null || value < end.Value.Date.AddDays(1));
}
