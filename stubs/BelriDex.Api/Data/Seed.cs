// Stand-in for the missing BelriDex backend: what is there at start (all else is entered through the UI).
using BelriDex.Shared;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;

namespace BelriDex.Api.Data;

/// <summary>
/// Seeds the store at start: tenant settings, one current season around today, one default lesson
/// pricing, one active shift config, one pay grade, and three users with known passwords
/// (the README lists them).
/// </summary>
public static class Seed
{
    /// <summary>Seeded administrator (roles Administrator and Instructor).</summary>
    public const string AdminUserName = "admin", AdminPassword = "Admin12345";
    /// <summary>Seeded instructor.</summary>
    public const string InstructorUserName = "opettaja", InstructorPassword = "Opettaja12345";
    /// <summary>Seeded supporting member.</summary>
    public const string MemberUserName = "jasen", MemberPassword = "Jasen12345";

    /// <summary>Fills the empty store.</summary>
    public static void Run(Db db)
    {
        lock (db.Sync)
        {
            db.Settings = new TenantSettingModel
            {
                Id = db.NextId(),
                TenantName = "demo",
                CompanyName = "Demo Hiihtokoulu",
                StreetAddress = "Rinnetie 1",
                PostalCode = "99999",
                City = "Tunturi",
                Phone = "+358 40 000 0000",
                WebSite = "http://127.0.0.1:5080/",
                EmailFrom = "Demo Hiihtokoulu",
                EmailReplyTo = "info@belridex.example",
                EnableSki = true,
                EnableSnowboard = true,
                EnableTelemark = true,
                EnableLanguageSelection = true,
                ClubFeatureEnabled = true,
                CourseInvoicingEnabled = true,
                GhostsEnabled = true,
                PaymentTermDays = 14,
                ReferenceNumberBase = 1,
                InvoiceNumberBase = 1000,
                AccountNumberIBAN = "FI00 0000 0000 0000 00",
                AccountNumberBIC = "NDEAFIHH",
                SkiColor = "#4F81BD",
                SnowboardColor = "#9BBB59",
                TelemarkColor = "#8064A2",
                OtherDisciplineColor = "#F79646",
                OtherEventColor = "#C0C0C0",
                PauseEventColor = "#E0E0E0",
                AwayEventColor = "#D99694",
                LunchEventColor = "#FFD966",
                FreeTimeCompensationStart = 10,
                FreeTimeCompensationEnd = 15,
            };

            var today = DateTime.Today;
            var seasonStart = new DateTime(today.Year, today.Month, 1).AddMonths(-3);
            var seasonEnd = new DateTime(today.Year, today.Month, 1).AddMonths(4).AddDays(-1);
            db.Seasons.Add(new SeasonModel
            {
                Id = db.NextId(),
                Name = $"Kausi {seasonStart.Year}–{seasonEnd.Year}",
                Start = seasonStart,
                End = seasonEnd,
            });

            db.LessonPricings.Add(new LessonPricingModel
            {
                Id = db.NextId(),
                Name = "Yksityistunti 60 min",
                BasePrice = 60m,
                AdditionalCost = 15m,
                Duration = 60,
                PayDuration = 60,
                MinPax = 1,
                MaxPax = 4,
                Active = true,
                EventType = EventType.Single,
                IsDefault = true,
            });

            db.ShiftConfigs.Add(new ShiftConfigModel { Id = db.NextId(), Name = "Päivävuoro", WorkStart = 9, WorkEnd = 17, Active = true });

            var payGrade = new PayGradeModel
            {
                Id = db.NextId(),
                Name = "Perustaso",
                PayPerHour = 15m,
                Bonus = 5m,
                LanguageBonus = 3m,
                AdditionalStudentExtra = 2m,
                Active = true,
            };
            db.PayGrades.Add(payGrade);

            AddStaff(db, AdminUserName, AdminPassword, "Aino Hallinto", "AH", payGrade.Id, seasonStart,
                Constants.Roles.Administrator, Constants.Roles.Instructor);
            AddStaff(db, InstructorUserName, InstructorPassword, "Olli Opettaja", "OO", payGrade.Id, seasonStart,
                Constants.Roles.Instructor);

            var memberId = db.NextId();
            db.Users.Add(new UserAccount
            {
                Profile = new InstructorModel
                {
                    Id = memberId,
                    Name = "Kalle Kannattaja",
                    UserName = MemberUserName,
                    Email = "jasen@belridex.example",
                    Phone = "+358 40 111 1111",
                    StreetAddress = "Kotikatu 2",
                    PostalCode = "00100",
                    City = "Helsinki",
                    Active = true,
                    Languages = new(),
                },
                SupportMember = new SupportMemberModel
                {
                    Id = memberId,
                    Name = "Kalle Kannattaja",
                    UserName = MemberUserName,
                    Email = "jasen@belridex.example",
                    Phone = "+358 40 111 1111",
                    StreetAddress = "Kotikatu 2",
                    PostalCode = "00100",
                    City = "Helsinki",
                    TenantId = Db.TenantId,
                },
                Password = MemberPassword,
                Roles = new() { Constants.Roles.SupportMember },
            });
        }
    }

    private static void AddStaff(Db db, string userName, string password, string name, string shortName, int payGradeId,
        DateTime payFrom, params string[] roles)
    {
        var id = db.NextId();
        db.Users.Add(new UserAccount
        {
            Profile = new InstructorModel
            {
                Id = id,
                Name = name,
                ShortName = shortName,
                UserName = userName,
                Email = $"{userName}@belridex.example",
                Active = true,
                EnableEmailNotifications = true,
                UserAccountType = UserAccountType.Instructor,
                YearOfBirth = 1990,
                Languages = new() { LanguageType.Finnish, LanguageType.English },
                Skils = new()
                {
                    new SkillModel { Id = db.NextId(), Discipline = DisciplineType.Ski, Level = SkillLevelType.Advanced },
                    new SkillModel { Id = db.NextId(), Discipline = DisciplineType.Snowboard, Level = SkillLevelType.Intermediate },
                },
                PayGrades = new()
                {
                    new InstructorPayGradeModel { Id = db.NextId(), InstructorId = id, PayGradeId = payGradeId, Start = payFrom },
                },
            },
            Password = password,
            Roles = roles.ToList(),
        });
    }
}
