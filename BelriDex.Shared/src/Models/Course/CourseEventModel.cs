using System.Globalization;

namespace BelriDex.Shared.Models.Course;

/// <summary>
/// One session of a course. Date, StartTime and EndTime are views of Start and End for editing.
/// </summary>
public class CourseEventModel
{
    public int Id { get; set; }
    public int CourseId { get; set; }
    /// <summary>Running number of the session within its course.</summary>
    public int Sequence { get; set; }
    public DateTime Start { get; set; }
    public DateTime End { get; set; }
    /// <summary>Ids of the instructors of the session.</summary>
    public List<int> Instructors { get; set; } = new();
    /// <summary>Ids of the course participants who attended.</summary>
    public List<int> Participants { get; set; } = new();
    /// <summary>Set to have the session removed on update.</summary>
    public bool Deleted { get; set; }
    /// <summary>Set when the session could not be stored as given.</summary>
    public bool HasError { get; set; }

    /// <summary>
    /// Day of the session; setting it moves Start and End onto the new day, keeping their times.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
    public DateTime Date
    {
        get => Start.Date;
        set
        {
            Start = value.Date + Start.TimeOfDay;
            End = value.Date + End.TimeOfDay;
        }
    }

    /// <summary>
    /// Start time as "HH:mm"; text that does not parse as h:mm sets Start to midnight of its day.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
    public string StartTime
    {
        get => Start.ToString(@"HH\:mm");
        set => Start = ParseTime(Start.Date, value);
    }

    /// <summary>
    /// End time as "HH:mm", on the day of Start; text that does not parse as h:mm sets End to
    /// midnight of that day.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
    public string EndTime
    {
        get => End.ToString(@"HH\:mm");
        set => End = ParseTime(Start.Date, value);
    }

    private static DateTime ParseTime(DateTime date, string? value)
    {
        return TimeSpan.TryParseExact(value, @"h\:mm", CultureInfo.InvariantCulture, out var time) ? date.Add(time) : date;
    }
}
