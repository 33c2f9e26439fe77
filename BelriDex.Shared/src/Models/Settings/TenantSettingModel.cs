/*
 * Holds one tenant's configuration: feature flags, per-discipline toggles and colors,
 * course-group, instructor-group and payment-method lists entered as newline-separated text,
 * invoicing details and free-time compensation values. Several read-only properties derive from
 * stored fields, such as the Disabled flags that invert their Enabled counterparts and the Items
 * lists parsed from the Values strings. GetEnabledDisciplineTypes turns the Enable flags into an
 * array, and SetEventColor and EventColor write and read the color fields through the same
 * event-type and discipline mapping, so a color set for a pair is the one later returned for it.
 */
using BelriDex.Shared.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BelriDex.Shared.Models.Settings;

public class TenantSettingModel
{
    public int Id { get; set; }
    public PaymentModelType PaymentModel { get; set; }
    public string? EmailFrom { get; set; }
    public string? EmailReplyTo { get; set; }
    /// <summary>
    /// These four flags start false on a new instance; the discipline Enable flags below have no
    /// initializer and also default to false.
    /// </summary>
    public bool EnableShiftWishes { get; set; } = false;
    public bool EnableRequestBonus { get; set; } = false;
    public bool EnableLanguageBonus { get; set; } = false;
    public bool EnableLanguageSelection { get; set; } = false;
    public bool EnableSki { get; set; }
    public bool EnableSnowboard { get; set; }
    public bool EnableTelemark { get; set; }
    /// <summary>
    /// EnableApplied controls DisciplineType.Adaptative in GetEnabledDisciplineTypes, and
    /// EnableClassicXC controls DisciplineType.CrossCountry.
    /// </summary>
    public bool EnableApplied { get; set; }
    public bool EnableSkiFS { get; set; }
    public bool EnableSnowboardFS { get; set; }
    public bool EnableClassicXC { get; set; }
    public bool EnableSkateXC { get; set; }
    public bool EnableFatbike { get; set; }
    public bool EnableBikepark { get; set; }
    public bool EnableBikeparkFR { get; set; }
    public bool InstructorsCanEditShifts { get; set; }
    public string? PublicHeaderImageUrl { get; set; }
    public string? PublicInfoText { get; set; }
    public string? PublicCssDefinition { get; set; }
    public int SeasonLength { get; set; }
    public string? CourseLevelBeginner { get; set; }
    public string? CourseLevelIntermediate { get; set; }
    public string? CourseLevelAdvanved { get; set; }
    public string? CourseLevelExpert { get; set; }
    public string? PhotoPermissionText { get; set; }
    public bool UsePhotoPermission { get; set; } = false;
    /// <summary>
    /// Always the inverse of UsePhotoPermission; it cannot be set on its own.
    /// </summary>
    public bool PhotoPermissionTextDisabled => !UsePhotoPermission;
    public bool ClubFeatureEnabled { get; set; }
    /// <summary>
    /// Computed from CourseGroup1Enabled; groups 2 and 3 follow the same pattern.
    /// </summary>
    public bool CourseGroup1Disabled => !CourseGroup1Enabled;
    public bool CourseGroup1Enabled { get; set; } = false;
    public string? CourseGroup1Name { get; set; }
    /// <summary>
    /// MaxLength(512) limits the raw newline-separated text under data-annotation validation, not
    /// the number of parsed items.
    /// </summary>
    [MaxLength(512)]
    public string? CourseGroup1Values { get; set; }
    /// <summary>
    /// Returns an empty list when the text is null or empty; otherwise splits on
    /// Environment.NewLine, so the separator depends on the host platform. Items are not trimmed
    /// and empty lines are kept: with a newline of "\n", "A\nB\n" yields "A", "B" and an empty
    /// string.
    /// </summary>
    public IEnumerable<string> CourseGroup1Items => !string.IsNullOrEmpty(CourseGroup1Values) ? CourseGroup1Values.Split(Environment.NewLine) : new List<string>();
    public bool CourseGroup2Disabled => !CourseGroup2Enabled;
    public bool CourseGroup2Enabled { get; set; } = false;
    public string? CourseGroup2Name { get; set; }
    [MaxLength(512)]
    public string? CourseGroup2Values { get; set; }
    /// <summary>
    /// Parsed the same way as CourseGroup1Items.
    /// </summary>
    public IEnumerable<string> CourseGroup2Items => !string.IsNullOrEmpty(CourseGroup2Values) ? CourseGroup2Values.Split(Environment.NewLine) : new List<string>();
    public bool CourseGroup3Disabled => !CourseGroup3Enabled;
    public bool CourseGroup3Enabled { get; set; } = false;
    public string? CourseGroup3Name { get; set; }
    [MaxLength(512)]
    public string? CourseGroup3Values { get; set; }
    public IEnumerable<string> CourseGroup3Items => !string.IsNullOrEmpty(CourseGroup3Values) ? CourseGroup3Values.Split(Environment.NewLine) : new List<string>();
    public bool CourseInvoicingEnabled { get; set; }
    public bool GroupByAdultAndChildren { get; set; } = false;
    public bool GhostsEnabled { get; set; } = false;
    public string? TenantName { get; set; }
    public bool PaymentMethodsEnabled { get; set; } = false;
    public string? PaymentMethodsValues { get; set; }
    /// <summary>
    /// Same parsing as the course-group items; the list is produced whether or not
    /// PaymentMethodsEnabled is set.
    /// </summary>
    public IEnumerable<string> PaymentMethodsItems => !string.IsNullOrEmpty(PaymentMethodsValues) ? PaymentMethodsValues.Split(Environment.NewLine) : new List<string>();

    /// <summary>
    /// Builds the array in a fixed order (Ski, Snowboard, Telemark, SkiFS, SnowboardFS, Adaptative,
    /// CrossCountry, CrossCountrySkate, Fatbike, Bikepark, BikeparkFR), adding one entry per true
    /// flag. For example, with only EnableSki and EnableClassicXC set the result is [Ski,
    /// CrossCountry]; with no flags set it is an empty array. DisciplineType.Other is never
    /// included.
    /// </summary>
    public DisciplineType[] GetEnabledDisciplineTypes()
    {
        var list = new List<DisciplineType>();
        if (EnableSki)
            list.Add(DisciplineType.Ski);
        if (EnableSnowboard)
            list.Add(DisciplineType.Snowboard);
        if (EnableTelemark)
            list.Add(DisciplineType.Telemark);
        if (EnableSkiFS)
            list.Add(DisciplineType.SkiFS);
        if (EnableSnowboardFS)
            list.Add(DisciplineType.SnowboardFS);
        if (EnableApplied)
            list.Add(DisciplineType.Adaptative);
        if (EnableClassicXC)
            list.Add(DisciplineType.CrossCountry);
        if (EnableSkateXC)
            list.Add(DisciplineType.CrossCountrySkate);
        if (EnableFatbike)
            list.Add(DisciplineType.Fatbike);
        if (EnableBikepark)
            list.Add(DisciplineType.Bikepark);
        if (EnableBikeparkFR)
            list.Add(DisciplineType.BikeparkFR);

        return list.ToArray();
    }

    public string? StreetAddress { get; set; }
    public string? CompanyName { get; set; }
    public string? PostalCode { get; set; }
    public string? City { get; set; }
    public string? WebSite { get; set; }
    public string? VatCode { get; set; }
    public string? Phone { get; set; }
    public string? InvoiceLogoBase64 { get; set; }
    public int PaymentTermDays { get; set; }
    public string? AccountNumberIBAN { get; set; }
    public string? AccountNumberBIC { get; set; }
    public string? ReceiptGreeting { get; set; }
    public int ReferenceNumberBase { get; set; }
    public int InvoiceNumberBase { get; set; }
    /// <summary>
    /// These color fields are written by SetEventColor and read by EventColor; each is null until
    /// assigned.
    /// </summary>
    public string? SkiColor { get; set; }
    public string? SnowboardColor { get; set; }
    public string? TelemarkColor { get; set; }
    public string? AppliedColor { get; set; }
    public string? SkiFSColor { get; set; }
    public string? SnowboardFSColor { get; set; }
    public string? ClassicXCColor { get; set; }
    public string? SkateXCColor { get; set; }
    public string? FatbikeColor { get; set; }
    public string? BikeparkColor { get; set; }
    public string? BikeparkFRColor { get; set; }
    public string? OtherDisciplineColor { get; set; }
    public string? OtherEventColor { get; set; }
    public string? PauseEventColor { get; set; }
    public string? AwayEventColor { get; set; }
    public string? LunchEventColor { get; set; }
    /// <summary>
    /// Event types None, Group and Course pick the field by discipline; any other event type picks
    /// by event type and ignores the discipline. An event type or discipline matching none of the
    /// listed cases changes nothing. Keep this mapping in step with EventColor, or a stored color
    /// will not be read back.
    /// </summary>
    public void SetEventColor(string color, EventType eventType, DisciplineType discipline)
    {
        if (eventType == EventType.None || eventType == EventType.Group || eventType == EventType.Course)
        {
            switch (discipline)
            {
                case DisciplineType.Ski: SkiColor = color; break;
                case DisciplineType.Snowboard: SnowboardColor = color; break;
                case DisciplineType.Telemark: TelemarkColor = color; break;
                // Adaptative is stored in AppliedColor, matching the EnableApplied flag.
                case DisciplineType.Adaptative: AppliedColor = color; break;
                case DisciplineType.Other: OtherDisciplineColor = color; break;
                case DisciplineType.SkiFS: SkiFSColor = color; break;
                case DisciplineType.SnowboardFS: SnowboardFSColor = color; break;
                case DisciplineType.CrossCountrySkate: SkateXCColor = color; break;
                case DisciplineType.CrossCountry: ClassicXCColor = color; break;
                case DisciplineType.Fatbike: FatbikeColor = color; break;
                case DisciplineType.Bikepark: BikeparkColor = color; break;
                case DisciplineType.BikeparkFR: BikeparkFRColor = color; break;
            }
        }
        else
        {
            switch (eventType)
            {
                case EventType.Other: OtherEventColor = color; break;
                case EventType.Pause: PauseEventColor = color; break;
                case EventType.Away: AwayEventColor = color; break;
                case EventType.Lunch: LunchEventColor = color; break;
            }
        }
    }
    /// <summary>
    /// Uses the same branching as SetEventColor. "#FFFFFF" is returned only when no case matches;
    /// when one matches, the stored field is returned as is, so an unset field yields null. For
    /// example, Pause with any discipline returns PauseEventColor, while an event type outside
    /// None, Group, Course, Other, Pause, Away and Lunch returns "#FFFFFF".
    /// </summary>
    public string EventColor(EventType eventType, DisciplineType disciplineType)
    {
        var color = "#FFFFFF";
        if (eventType == EventType.None || eventType == EventType.Group || eventType == EventType.Course)
        {
            switch (disciplineType)
            {
                case DisciplineType.Ski: color = SkiColor; break;
                case DisciplineType.Snowboard: color = SnowboardColor; break;
                case DisciplineType.Telemark: color = TelemarkColor; break;
                case DisciplineType.Adaptative: color = AppliedColor; break;
                case DisciplineType.Other: color = OtherDisciplineColor; break;
                case DisciplineType.SkiFS: color = SkiFSColor; break;
                case DisciplineType.SnowboardFS: color = SnowboardFSColor; break;
                case DisciplineType.CrossCountrySkate: color = SkateXCColor; break;
                case DisciplineType.CrossCountry: color = ClassicXCColor; break;
                case DisciplineType.Fatbike: color = FatbikeColor; break;
                case DisciplineType.Bikepark: color = BikeparkColor; break;
                case DisciplineType.BikeparkFR: color = BikeparkFRColor; break;
            }
        }
        else
        {
            switch (eventType)
            {
                case EventType.Other: color = OtherEventColor; break;
                case EventType.Pause: color = PauseEventColor; break;
                case EventType.Away: color = AwayEventColor; break;
                case EventType.Lunch: color = LunchEventColor; break;
            }
        }
        return color;
    }

    public bool InstructorGroupingEnabled { get; set; } = false;
    public string? InstructorGroupValues { get; set; }
    /// <summary>
    /// Parsed like the course-group items, independent of InstructorGroupingEnabled.
    /// </summary>
    public IEnumerable<string> InstructorGroupItems => !string.IsNullOrEmpty(InstructorGroupValues) ? InstructorGroupValues.Split(Environment.NewLine) : new List<string>();

    public decimal FreeTimeCompensationPerHour { get; set; }
    public bool FreeTimeCompensationEnabled { get; set; }
    /// <summary>
    /// Start and end default to 10 and 15 on a new instance, while the per-hour amount and the
    /// enabled flag default to zero and false.
    /// </summary>
    public int FreeTimeCompensationStart { get; set; } = 10;
    public int FreeTimeCompensationEnd { get; set; } = 15;
}
