/*
 * Instructor view model plus its skill and pay grade entries. Discipline flags such as IsSkier are
 * computed on each read from the Skils list rather than stored. CurrentPayGrade picks the grade in
 * force now from PayGrades. Both lists start empty, so the computed members work before any data
 * is loaded.
 */
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Settings;
using System.ComponentModel.DataAnnotations;

namespace BelriDex.Shared.Models.User
{

    public class InstructorModel
    {
        [Required]
        public int Id { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string StreetAddress { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string Phone { get; set; }
        public string PhoneOther { get; set; }
        public string Memo { get; set; }
        public string Courses { get; set; }
        [Required]
        public string ShortName { get; set; }
        [Required]
        public int YearOfBirth { get; set; }
        public bool Active { get; set; }

        public bool EnableEmailNotifications { get; set; }
        /// <summary>
        /// Each entry pairs a discipline with a level. All the Is... flags below scan this list, so
        /// setting it to null makes them throw.
        /// </summary>
        public List<SkillModel> Skils { get; set; } = new();
        public List<InstructorPayGradeModel> PayGrades { get; set; } = new();

        /// <summary>
        /// True when any skill of this discipline has a level above None; an entry at None counts
        /// as not having the skill. The flags that follow repeat this test for their own
        /// disciplines.
        /// </summary>
        public bool IsSkier
        {
            get
            {
                return Skils.Any(x => x.Discipline == DisciplineType.Ski && x.Level > SkillLevelType.None);
            }
        }
        public bool IsBoarder
        {
            get
            {
                return Skils.Any(x => x.Discipline == DisciplineType.Snowboard && x.Level > SkillLevelType.None);
            }
        }
        public bool IsTelemarker
        {
            get
            {
                return Skils.Any(x => x.Discipline == DisciplineType.Telemark && x.Level > SkillLevelType.None);
            }
        }
        public bool IsFreestyler {
            get
            {
                return Skils.Any(x => x.Discipline == DisciplineType.SkiFS && x.Level > SkillLevelType.None);
            }
        }
        public bool IsLordOfTheBoards {
            get
            {
                return Skils.Any(x => x.Discipline == DisciplineType.SnowboardFS && x.Level > SkillLevelType.None);
            }
        }
        public bool IsAdaptative {
            get
            {
                return Skils.Any(x => x.Discipline == DisciplineType.Adaptative && x.Level > SkillLevelType.None);
            }
        }
        public bool IsClassicXC {
            get
            {
                return Skils.Any(x => x.Discipline == DisciplineType.CrossCountry && x.Level > SkillLevelType.None);
            }
        }
        public bool IsSkateXC {
            get
            {
                return Skils.Any(x => x.Discipline == DisciplineType.CrossCountrySkate && x.Level > SkillLevelType.None);
            }
        }
        public bool IsFatbiker {
            get
            {
                return Skils.Any(x => x.Discipline == DisciplineType.Fatbike && x.Level > SkillLevelType.None);
            }
        }
        public bool IsBikeParker {
            get
            {
                return Skils.Any(x => x.Discipline == DisciplineType.Bikepark && x.Level > SkillLevelType.None);
            }
        }
        public bool IsBikeParkerFR {
            get
            {
                return Skils.Any(x => x.Discipline == DisciplineType.BikeparkFR && x.Level > SkillLevelType.None);
            }
        }

        public bool HasPayGrade
        {
            get
            {
                return PayGrades.Any();
            }
        }

        /// <summary>
        /// Returns null for an empty list, or when no grade covers the present moment. Start is
        /// inclusive and End exclusive, and a null End has no end.
        /// </summary>
        public InstructorPayGradeModel CurrentPayGrade
        {
            get
            {
                if (!HasPayGrade) return null;
                // DateTime.Now is local machine time. A grade ending at instant T and its
                // successor starting at T never both match, so SingleOrDefault finds one; grades
                // that truly overlap make it throw InvalidOperationException.
                return PayGrades.SingleOrDefault(x => x.Start <= DateTime.Now && (x.End > DateTime.Now || x.End == null));
            }
        }
        public DateTime LastLogin { get; set; }
        public UserAccountType UserAccountType { get; set; }
        /// <summary>
        /// The instructor's languages; empty until loaded.
        /// </summary>
        public List<LanguageType> Languages { get; set; } = new();
        public string Group { get; set; }
    }


    /// <summary>
    /// One discipline and level entry; a Level of None means the Is... flags treat the discipline
    /// as not held.
    /// </summary>
    public class SkillModel
    {
        public int Id { get; set; }
        public SkillLevelType Level { get; set; }
        public DisciplineType Discipline { get; set; }
        public string? Comment { get; set; }
        public bool Deleted { get; set; }
    }

    /// <summary>
    /// One dated assignment of a pay grade to an instructor; a null End means the assignment has no
    /// end, and CurrentPayGrade treats it as still in force.
    /// </summary>
    public class InstructorPayGradeModel
    {
        public int Id { get; set; }
        public int InstructorId { get; set; }
        public PayGradeModel? PayGrade { get; set; }
        public int PayGradeId { get; set; }
        public DateTime Start { get; set; }
        public DateTime? End { get; set; }
    }
}
