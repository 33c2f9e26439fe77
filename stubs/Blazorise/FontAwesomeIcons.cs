// Stand-in for Blazorise.Icons.FontAwesome: the Font Awesome 5 icon names BelriDex uses (written from its callers only).
namespace Blazorise.Icons.FontAwesome;

/// <summary>Font Awesome 5 solid icon classes, passed as an Icon's Name.</summary>
public static class FontAwesomeIcons
{
    /// <summary>fa-arrow-right.</summary>
    public const string ArrowRight = "fas fa-arrow-right";
    /// <summary>fa-ban.</summary>
    public const string Ban = "fas fa-ban";
    /// <summary>fa-biking.</summary>
    public const string Biking = "fas fa-biking";
    /// <summary>fa-business-time.</summary>
    public const string BusinessTime = "fas fa-business-time";
    /// <summary>fa-calendar.</summary>
    public const string Calendar = "fas fa-calendar";
    /// <summary>fa-calendar-check.</summary>
    public const string CalendarCheck = "fas fa-calendar-check";
    /// <summary>fa-calendar-day.</summary>
    public const string CalendarDay = "fas fa-calendar-day";
    /// <summary>fa-calendar-plus.</summary>
    public const string CalendarPlus = "fas fa-calendar-plus";
    /// <summary>fa-calendar-times.</summary>
    public const string CalendarTimes = "fas fa-calendar-times";
    /// <summary>fa-caret-right.</summary>
    public const string CaretRight = "fas fa-caret-right";
    /// <summary>fa-check.</summary>
    public const string Check = "fas fa-check";
    /// <summary>fa-clock.</summary>
    public const string Clock = "fas fa-clock";
    /// <summary>fa-coffee.</summary>
    public const string Coffee = "fas fa-coffee";
    /// <summary>fa-cog.</summary>
    public const string Cog = "fas fa-cog";
    /// <summary>fa-copy.</summary>
    public const string Copy = "fas fa-copy";
    /// <summary>fa-cut.</summary>
    public const string Cut = "fas fa-cut";
    /// <summary>fa-dollar-sign.</summary>
    public const string DollarSign = "fas fa-dollar-sign";
    /// <summary>fa-edit.</summary>
    public const string Edit = "fas fa-edit";
    /// <summary>fa-envelope.</summary>
    public const string Envelope = "fas fa-envelope";
    /// <summary>fa-euro-sign.</summary>
    public const string EuroSign = "fas fa-euro-sign";
    /// <summary>fa-exclamation-circle.</summary>
    public const string ExclamationCircle = "fas fa-exclamation-circle";
    /// <summary>fa-file.</summary>
    public const string File = "fas fa-file";
    /// <summary>fa-file-invoice.</summary>
    public const string FileInvoice = "fas fa-file-invoice";
    /// <summary>fa-file-invoice-dollar.</summary>
    public const string FileInvoiceDollar = "fas fa-file-invoice-dollar";
    /// <summary>fa-ghost.</summary>
    public const string Ghost = "fas fa-ghost";
    /// <summary>fa-hand-holding.</summary>
    public const string HandHolding = "fas fa-hand-holding";
    /// <summary>fa-home.</summary>
    public const string Home = "fas fa-home";
    /// <summary>fa-magic.</summary>
    public const string Magic = "fas fa-magic";
    /// <summary>fa-palette.</summary>
    public const string Palette = "fas fa-palette";
    /// <summary>fa-print.</summary>
    public const string Print = "fas fa-print";
    /// <summary>fa-school.</summary>
    public const string School = "fas fa-school";
    /// <summary>fa-sign-out-alt.</summary>
    public const string SignOutAlt = "fas fa-sign-out-alt";
    /// <summary>fa-skiing.</summary>
    public const string Skiing = "fas fa-skiing";
    /// <summary>fa-skiing-nordic.</summary>
    public const string SkiingNordic = "fas fa-skiing-nordic";
    /// <summary>fa-snowboarding.</summary>
    public const string Snowboarding = "fas fa-snowboarding";
    /// <summary>fa-star.</summary>
    public const string Star = "fas fa-star";
    /// <summary>fa-times.</summary>
    public const string Times = "fas fa-times";
    /// <summary>fa-tools.</summary>
    public const string Tools = "fas fa-tools";
    /// <summary>fa-user-clock.</summary>
    public const string UserClock = "fas fa-user-clock";
    /// <summary>fa-user-friends.</summary>
    public const string UserFriends = "fas fa-user-friends";
    /// <summary>fa-users.</summary>
    public const string Users = "fas fa-users";
    /// <summary>fa-utensils.</summary>
    public const string Utensils = "fas fa-utensils";
    /// <summary>fa-wheelchair.</summary>
    public const string Wheelchair = "fas fa-wheelchair";
}
