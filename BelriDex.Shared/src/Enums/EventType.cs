using System.ComponentModel.DataAnnotations;

namespace BelriDex.Shared.Enums;

/// <summary>
/// Kind of a calendar event. Callers use several names for the same kind; those names are
/// aliases of one value, and the first declared name of a value carries its label.
/// </summary>
public enum EventType
{
    /// <summary>A single (private) lesson booking; the default type.</summary>
    Single = 0,
    /// <summary>Alias of <see cref="Single"/>.</summary>
    None = Single,
    /// <summary>Alias of <see cref="Single"/>.</summary>
    Lesson = Single,
    /// <summary>Alias of <see cref="Single"/>.</summary>
    Reservation = Single,
    /// <summary>Alias of <see cref="Single"/>.</summary>
    LessonBooking = Single,
    /// <summary>Alias of <see cref="Single"/>.</summary>
    Run = Single,

    /// <summary>A group lesson booking.</summary>
    Group = 1,
    /// <summary>Alias of <see cref="Group"/>.</summary>
    CompetitionLesson = Group,
    /// <summary>Alias of <see cref="Group"/>.</summary>
    ProductBooking = Group,
    /// <summary>Alias of <see cref="Group"/>.</summary>
    Test = Group,

    /// <summary>A course session.</summary>
    Course = 2,

    /// <summary>Other paid work.</summary>
    Other = 3,
    /// <summary>Alias of <see cref="Other"/>.</summary>
    OtherWork = Other,
    /// <summary>Alias of <see cref="Other"/>.</summary>
    InstructorAvailable = Other,

    /// <summary>A pause.</summary>
    [Display(Name = "Tauko")]
    Pause = 4,
    /// <summary>Alias of <see cref="Pause"/>.</summary>
    Temporal = Pause,

    /// <summary>Away from work.</summary>
    [Display(Name = "Poissa")]
    Away = 5,
    /// <summary>Alias of <see cref="Away"/>.</summary>
    Absence = Away,
    /// <summary>Alias of <see cref="Away"/>.</summary>
    Sickness = Away,
    /// <summary>Alias of <see cref="Away"/>.</summary>
    TaskPause = Away,
    /// <summary>Alias of <see cref="Away"/>.</summary>
    Workshop = Away,

    /// <summary>A lunch break.</summary>
    [Display(Name = "Lounas")]
    Lunch = 6,
    /// <summary>Alias of <see cref="Lunch"/>.</summary>
    BreakShift = Lunch,
    /// <summary>Alias of <see cref="Lunch"/>.</summary>
    RestDay = Lunch,
    /// <summary>Alias of <see cref="Lunch"/>.</summary>
    Competition = Lunch,
}
