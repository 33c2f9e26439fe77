/*
 * Checks computed members of the shared models against small hand-built instances. It covers event
 * validation and time zones, tenant discipline lists, colour slots and newline lists, instructor
 * flags and pay grades, season dates, the default lesson pricing, VAT splitting and report totals.
 * Several inputs are built so a wrong mapping shows up, such as one skill per discipline in turn
 * or one power of two per report field.
 */
using System.ComponentModel.DataAnnotations;
using BelriDex.Shared;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Invoice;
using BelriDex.Shared.Models.Report;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;
using Xunit;

namespace BelriDex.Tests.Shared;

/// <summary>Computed members of the shared models.</summary>
public class ModelTests
{
    [Fact]
    public void CalendarEvent_Validate_RejectsEndBeforeStart_AllowsEqual()
    {
        var t = new DateTime(2024, 1, 15, 10, 0, 0);
        var bad = new EventModel { Start = t, End = t.AddMinutes(-1) };
        var same = new EventModel { Start = t, End = t };
        // An end one minute before the start yields one validation result, while equal start and
        // end yield none.
        Assert.Single(bad.Validate(new ValidationContext(bad)));
        Assert.Empty(same.Validate(new ValidationContext(same)));
    }

    [Fact]
    public void CalendarEvent_AdjustTimeZone_ConvertsUtcToHelsinkiOnce()
    {
        var ev = new EventModel
        {
            Start = new DateTime(2024, 1, 15, 10, 0, 0, DateTimeKind.Utc),   // winter: +2
            End = new DateTime(2024, 7, 15, 10, 0, 0, DateTimeKind.Utc),     // summer: +3
        };
        // Called twice, yet the expected values show the offset applied once. 10:00 UTC in January
        // becomes 12:00, and 10:00 UTC in July becomes 13:00.
        ev.AdjustTimeZone();
        ev.AdjustTimeZone();
        Assert.Equal(new DateTime(2024, 1, 15, 12, 0, 0), ev.Start);
        Assert.Equal(new DateTime(2024, 7, 15, 13, 0, 0), ev.End);
    }

    [Fact]
    public void TenantSetting_EnabledDisciplines_InFixedOrder()
    {
        var s = new TenantSettingModel { EnableBikeparkFR = true, EnableApplied = true, EnableSki = true };
        // The result follows a fixed order, not the order the flags were set, and EnableApplied
        // appears as Adaptative. With no flags set the list is empty.
        Assert.Equal(new[] { DisciplineType.Ski, DisciplineType.Adaptative, DisciplineType.BikeparkFR }, s.GetEnabledDisciplineTypes());
        Assert.Empty(new TenantSettingModel().GetEnabledDisciplineTypes());
    }

    [Fact]
    public void TenantSetting_EventColor_ReadsTheSlotSetEventColorWrote()
    {
        var s = new TenantSettingModel();
        // Distinct keeps one entry per enum value, so each discipline slot is written once.
        var disciplines = EnumUtil.GetValues<DisciplineType>().Distinct().ToList();
        var others = new[] { EventType.Other, EventType.Pause, EventType.Away, EventType.Lunch };
        // Lesson-like types share one slot per discipline; other types one slot each, whatever the discipline.
        foreach (var d in disciplines) s.SetEventColor($"#d{(int)d}", EventType.Group, d);
        foreach (var e in others) s.SetEventColor($"#e{(int)e}", e, DisciplineType.Ski);

        // Writing with Group and reading with Course reach the same slot for each discipline. The
        // other types read back their own colour even under a different discipline. An unknown
        // type falls back to white.
        foreach (var d in disciplines)
            Assert.Equal($"#d{(int)d}", s.EventColor(EventType.Course, d));
        foreach (var e in others)
            Assert.Equal($"#e{(int)e}", s.EventColor(e, DisciplineType.Snowboard));
        Assert.Equal("#FFFFFF", s.EventColor((EventType)99, DisciplineType.Ski));
    }

    [Fact]
    public void TenantSetting_Items_SplitEachListOnNewline()
    {
        // L("a") is "a1" and "a2" joined by Environment.NewLine, which each Items property splits
        // back into two entries. An unset value gives no items.
        string L(string p) => $"{p}1{Environment.NewLine}{p}2";
        var s = new TenantSettingModel
        {
            CourseGroup1Values = L("a"), CourseGroup2Values = L("b"), CourseGroup3Values = L("c"),
            PaymentMethodsValues = L("p"), InstructorGroupValues = L("i"),
        };
        Assert.Equal(new[] { "a1", "a2" }, s.CourseGroup1Items);
        Assert.Equal(new[] { "b1", "b2" }, s.CourseGroup2Items);
        Assert.Equal(new[] { "c1", "c2" }, s.CourseGroup3Items);
        Assert.Equal(new[] { "p1", "p2" }, s.PaymentMethodsItems);
        Assert.Equal(new[] { "i1", "i2" }, s.InstructorGroupItems);
        Assert.Empty(new TenantSettingModel().CourseGroup1Items);
    }

    [Fact]
    public void Instructor_DisciplineFlags_FollowSkillsAboveNone()
    {
        var flags = new Dictionary<DisciplineType, Func<InstructorModel, bool>>
        {
            [DisciplineType.Ski] = m => m.IsSkier, [DisciplineType.Snowboard] = m => m.IsBoarder,
            [DisciplineType.Telemark] = m => m.IsTelemarker, [DisciplineType.SkiFS] = m => m.IsFreestyler,
            [DisciplineType.SnowboardFS] = m => m.IsLordOfTheBoards, [DisciplineType.Adaptative] = m => m.IsAdaptative,
            [DisciplineType.CrossCountry] = m => m.IsClassicXC, [DisciplineType.CrossCountrySkate] = m => m.IsSkateXC,
            [DisciplineType.Fatbike] = m => m.IsFatbiker, [DisciplineType.Bikepark] = m => m.IsBikeParker,
            [DisciplineType.BikeparkFR] = m => m.IsBikeParkerFR,
        };
        // Each discipline in turn gets one Beginner skill, and every flag must be true only for
        // that discipline. A skill at level None sets no flag.
        foreach (var d in flags.Keys)
        {
            var m = new InstructorModel { Skils = { new SkillModel { Discipline = d, Level = SkillLevelType.Beginner } } };
            Assert.All(flags, f => Assert.Equal(f.Key == d, f.Value(m)));
        }
        var none = new InstructorModel { Skils = { new SkillModel { Discipline = DisciplineType.Ski, Level = SkillLevelType.None } } };
        Assert.False(none.IsSkier);
    }

    [Fact]
    public void Instructor_CurrentPayGrade_IsTheOneInEffectNow()
    {
        var now = DateTime.Now;
        // Grade 1 ended ten days ago and grade 3 starts in ten days, so only grade 2 is in effect.
        // With no grades at all the result is null.
        var current = new InstructorPayGradeModel { Id = 2, Start = now.AddDays(-10) };
        var m = new InstructorModel
        {
            PayGrades =
            {
                new InstructorPayGradeModel { Id = 1, Start = now.AddYears(-1), End = now.AddDays(-10) },
                current,
                new InstructorPayGradeModel { Id = 3, Start = now.AddDays(10) },
            }
        };
        Assert.Same(current, m.CurrentPayGrade);
        Assert.Null(new InstructorModel().CurrentPayGrade);

        // Grade 4 also covers now, so two grades are in effect and reading the property throws
        // InvalidOperationException.
        m.PayGrades.Add(new InstructorPayGradeModel { Id = 4, Start = now.AddDays(-1), End = now.AddDays(1) });
        Assert.Throws<InvalidOperationException>(() => m.CurrentPayGrade);   // overlapping grades
    }

    [Fact]
    public void Season_IsCurrent_IncludesTheEndDay()
    {
        var today = DateTime.Today;
        // A season ending today still counts as current. One that ended yesterday or starts
        // tomorrow does not.
        Assert.True(new SeasonModel { Start = today.AddDays(-30), End = today }.IsCurrent);
        Assert.False(new SeasonModel { Start = today.AddDays(-30), End = today.AddDays(-1) }.IsCurrent);
        Assert.False(new SeasonModel { Start = today.AddDays(1), End = today.AddDays(30) }.IsCurrent);
    }

    [Fact]
    public void LessonPricing_Default_IsAFreshActiveSingleDefault()
    {
        var d = LessonPricingModel.Default;
        Assert.Equal(("Oletus", EventType.Single, true, true), (d.Name, d.EventType, d.Active, d.IsDefault));
        // Changing the returned object leaves the next read of Default unchanged, so each read
        // gives a separate instance.
        d.Name = "muutettu";
        Assert.Equal("Oletus", LessonPricingModel.Default.Name);
    }

    [Fact]
    public void InvoiceLine_Totals_SplitVatOutOfGrossPrice()
    {
        // Price is gross: 2 × 12.40 = 24.80, the net is 24.80 / 1.24 = 20.00, and VAT is the 4.80
        // between them. The last two are compared to 10 decimal places.
        var line = new InvoiceLineModel { Quantity = 2, Price = 12.40M, VatPercent = 0.24M };
        Assert.Equal(24.80M, line.Total);
        Assert.Equal(20.00M, line.TotalExlVat, 10);
        Assert.Equal(4.80M, line.VatTotal, 10);
    }

    [Fact]
    public void Reports_TotalsSumTheirFields()
    {
        // Distinct powers of two make any missing, doubled or misplaced field visible in a sum.
        var r = new ShkyReport();
        // Only writable int properties are counted, so the computed totals are left out.
        // Twenty-five fields fit in an int because the largest value is 1 << 24.
        var fields = typeof(ShkyReport).GetProperties().Where(p => p.CanWrite && p.PropertyType == typeof(int)).ToList();
        for (int i = 0; i < fields.Count; i++) fields[i].SetValue(r, 1 << i);
        int Sum(Func<string, bool> pick) => fields.Where(p => pick(p.Name)).Sum(p => (int)p.GetValue(r)!);

        Assert.Equal(25, fields.Count);
        Assert.Equal(Sum(n => n.StartsWith("WerneriCourse")), r.TotalWerneriCourseCount);
        Assert.Equal(Sum(n => n.StartsWith("OtherCourse")), r.TotalOtherCourseCount);
        Assert.Equal(Sum(n => n.StartsWith("ForeignLanguageCourse")), r.TotalForeignLanguageCourseCount);
        // Each total must equal the sum of exactly the fields its name picks: by course prefix,
        // and by private fields with or without Foreign.
        Assert.Equal(Sum(n => n.Contains("Course")), r.SumCourseCount);
        Assert.Equal(Sum(n => n.StartsWith("Private") && !n.Contains("Foreign")), r.TotalPrivateCount);
        Assert.Equal(Sum(n => n.StartsWith("PrivateForeignLanguage")), r.TotalPrivateForeignLanguageCount);
        Assert.Equal(Sum(n => n.StartsWith("Private")), r.SumPrivateCount);

        // 120 + 80 + 5 = 205, so Shifts does not add to Total.
        Assert.Equal(205M, new InstructorSumReport { Lessons = 120, Courses = 80, Other = 5, Shifts = 3 }.Total);
    }
}
