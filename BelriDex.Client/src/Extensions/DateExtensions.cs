namespace BelriDex.Client.Extensions;

/// <summary>
/// Client-side DateTime helpers.
/// </summary>
public static class DateExtensions
{
    /// <summary>
    /// Same ticks with DateTimeKind.Unspecified, so the API receives the wall-clock value as
    /// entered: 10:00 Local goes out as 10:00.
    /// </summary>
    public static DateTime SetToUnspecified(this DateTime dateTime)
    {
        return new DateTime(dateTime.Ticks, DateTimeKind.Unspecified);
    }

    /// <summary>
    /// Rounds up to the next full or half hour: 10:05 gives 10:30, 10:45 gives 11:00 and 10:30
    /// stays 10:30. Seconds and smaller parts are dropped; the Kind is kept.
    /// </summary>
    public static DateTime Next30Min(this DateTime dateTime)
    {
        var halfHour = TimeSpan.FromMinutes(30).Ticks;
        var rounded = (dateTime.Ticks + halfHour - 1) / halfHour * halfHour;
        return new DateTime(rounded, dateTime.Kind);
    }
}
