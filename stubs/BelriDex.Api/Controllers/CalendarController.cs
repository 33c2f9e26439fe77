// Stand-in for the missing BelriDex backend: the anonymous iCal feeds of a user's shifts and events,
// found by the user's API key (api-server.md #1 and the events feed the client links).
using System.Text;
using BelriDex.Api.Data;
using BelriDex.Shared.Extensions;
using BelriDex.Shared.Models;
using BelriDex.Shared.Models.Shift;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>Calendar feeds (text/calendar), anonymous by key.</summary>
[AllowAnonymous]
[Route("api/Calendar")]
public class CalendarController : ApiControllerBase
{
    private static readonly TimeZoneInfo Helsinki = FindHelsinki();

    /// <summary>#1: one VEVENT per shift of the key's user.</summary>
    [HttpGet("shifts")]
    public IActionResult Shifts([FromQuery] string? key)
    {
        lock (Db.Sync)
        {
            var user = FindByKey(key);
            if (user == null) return Fail(404, "E_NOT_FOUND", "Unknown key");
            var items = Db.Shifts.Where(s => s.InstructorId == user.Id).OrderBy(s => s.Start)
                .Select(s => new Item($"shift-{s.Id}", s.Start, s.End, ShiftTitle(s), null));
            return Calendar($"Työvuorot - {user.Profile.Name}", items);
        }
    }

    /// <summary>One VEVENT per event of the key's user (hidden ones left out) and per course session the user teaches.</summary>
    [HttpGet("events")]
    public IActionResult Events([FromQuery] string? key)
    {
        lock (Db.Sync)
        {
            var user = FindByKey(key);
            if (user == null) return Fail(404, "E_NOT_FOUND", "Unknown key");
            var items = Db.Events.Where(e => e.InstructorId == user.Id && !e.HideFromCalendar).Select(Db.ToEventView)
                .Concat(Db.SessionEvents(user.Id, null, null))
                .OrderBy(e => e.Start)
                .Select(e => new Item($"event-{e.Type}-{e.Id}", e.Start, e.End,
                    string.IsNullOrWhiteSpace(e.Title) ? e.Type.GetDisplayName() : e.Title, e.Description));
            return Calendar($"Tapahtumat - {user.Profile.Name}", items);
        }
    }

    private UserAccount? FindByKey(string? key) =>
        string.IsNullOrWhiteSpace(key) ? null : Db.Users.FirstOrDefault(u => u.ApiKey != null && u.ApiKey == key);

    private static string ShiftTitle(ShiftModel shift) => shift.ShiftType switch
    {
        ShiftType.Course => "Kurssivuoro",
        ShiftType.Substitution => "Sijaisuus",
        _ => "Työvuoro",
    };

    private IActionResult Calendar(string name, IEnumerable<Item> items)
    {
        var sb = new StringBuilder();
        void Line(string text)
        {
            // Lines longer than 75 characters are folded (continuation lines start with a space).
            while (text.Length > 75)
            {
                sb.Append(text, 0, 75).Append("\r\n ");
                text = text[75..];
            }
            sb.Append(text).Append("\r\n");
        }
        Line("BEGIN:VCALENDAR");
        Line("VERSION:2.0");
        Line("PRODID:-//BelriDex//Stand-in//FI");
        Line("CALSCALE:GREGORIAN");
        Line("METHOD:PUBLISH");
        Line("X-WR-CALNAME:" + Escape(name));
        var stamp = DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'");
        foreach (var item in items)
        {
            Line("BEGIN:VEVENT");
            Line($"UID:{item.Uid}@belridex");
            Line("DTSTAMP:" + stamp);
            Line("DTSTART:" + Utc(item.Start));
            Line("DTEND:" + Utc(item.End));
            Line("SUMMARY:" + Escape(item.Summary));
            if (!string.IsNullOrWhiteSpace(item.Description)) Line("DESCRIPTION:" + Escape(item.Description));
            Line("END:VEVENT");
        }
        Line("END:VCALENDAR");
        return File(Encoding.UTF8.GetBytes(sb.ToString()), "text/calendar; charset=utf-8");
    }

    /// <summary>Stored times are Finnish wall-clock times; the feed gives them in UTC.</summary>
    private static string Utc(DateTime wallClock)
    {
        var local = DateTime.SpecifyKind(wallClock, DateTimeKind.Unspecified);
        if (wallClock.Kind != DateTimeKind.Utc && Helsinki.IsInvalidTime(local)) local = local.AddHours(1); // in the spring-forward gap
        var utc = wallClock.Kind == DateTimeKind.Utc ? wallClock : TimeZoneInfo.ConvertTimeToUtc(local, Helsinki);
        return utc.ToString("yyyyMMdd'T'HHmmss'Z'");
    }

    private static string Escape(string? text) => (text ?? "")
        .Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");

    private static TimeZoneInfo FindHelsinki()
    {
        try { return TimeZoneInfo.FindSystemTimeZoneById("Europe/Helsinki"); }
        catch (TimeZoneNotFoundException) { return TimeZoneInfo.FindSystemTimeZoneById("FLE Standard Time"); }
    }

    private record Item(string Uid, DateTime Start, DateTime End, string? Summary, string? Description);
}
