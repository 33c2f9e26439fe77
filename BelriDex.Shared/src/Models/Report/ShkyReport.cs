using BelriDex.Shared.Enums;

namespace BelriDex.Shared.Models.Report;

    /// <summary>
    /// Flags for classifying one participant into the counts of ShkyReport.
    /// </summary>
    public class ReportParticipant
    {
        public DisciplineType Discipline { get; set; }
        public bool IsWerneri { get; set; }
        public bool IsDomestic { get; set; }
        public bool IsCourse { get; set; }
    }

    /// <summary>
    /// Counts are set by the caller. The Total and Sum properties below are computed on each read,
    /// so they always match the fields.
    /// </summary>
    public class ShkyReport
    {
        public decimal TotalSales { get; set; }
        /// <summary>
        /// Courses given by Werneri to foreign and domestic
        /// </summary>
        public int WerneriCourseAlpineCount { get; set; }
        /// <summary>
        /// Courses given by Werneri to foreign and domestic
        /// </summary>
        public int WerneriCourseSnowboardCount { get; set; }
        /// <summary>
        /// Courses given by Werneri to foreign and domestic
        /// </summary>
        public int WerneriCourseTelemarkCount { get; set; }
        /// <summary>
        /// Courses given by Werneri to foreign and domestic
        /// </summary>
        public int WerneriCourseCrossCountryCount { get; set; }
        /// <summary>
        /// Courses given by Werneri to foreign and domestic
        /// </summary>
        public int WerneriCourseAdaptativeCount { get; set; }

        /// <summary>
        /// Courses by others to Finnish customers
        /// </summary>
        public int OtherCourseAlpineCount { get; set; }
        /// <summary>
        /// Courses by others to Finnish customers
        /// </summary>
        public int OtherCourseSnowboardCount { get; set; }
        /// <summary>
        /// Courses by others to Finnish customers
        /// </summary>
        public int OtherCourseTelemarkCount { get; set; }
        /// <summary>
        /// Courses by others to Finnish customers
        /// </summary>
        public int OtherCourseCrossCountryCount { get; set; }
        /// <summary>
        /// Courses by others to Finnish customers
        /// </summary>
        public int OtherCourseAdaptativeCount { get; set; }

        /// <summary>
        /// Foreign courses
        /// </summary>
        public int ForeignLanguageCourseAlpineCount { get; set; }
        /// <summary>
        /// Foreign courses
        /// </summary>
        public int ForeignLanguageCourseSnowboardCount { get; set; }
        /// <summary>
        /// Foreign courses
        /// </summary>
        public int ForeignLanguageCourseTelemarkCount { get; set; }
        /// <summary>
        /// Foreign courses
        /// </summary>
        public int ForeignLanguageCourseCrossCountryCount { get; set; }
        /// <summary>
        /// Foreign courses
        /// </summary>
        public int ForeignLanguageCourseAdaptativeCount { get; set; }

        /// <summary>
        /// Alpine, snowboard, telemark, cross-country and adaptive only; the freestyle, skate and
        /// bike disciplines have no bucket in this report.
        /// </summary>
        public int PrivateAlpineCount { get; set; }
        public int PrivateSnowboardCount { get; set; }
        public int PrivateTelemarkCount { get; set; }
        public int PrivateCrossCountryCount { get; set; }
        public int PrivateAdaptativeCount { get; set; }

        public int PrivateForeignLanguageAlpineCount { get; set; }
        public int PrivateForeignLanguageSnowboardCount { get; set; }
        public int PrivateForeignLanguageTelemarkCount { get; set; }
        public int PrivateForeignLanguageCrossCountryCount { get; set; }
        public int PrivateForeignLanguageAdaptativeCount { get; set; }

        public int TotalWerneriCourseCount => WerneriCourseAlpineCount 
            + WerneriCourseAdaptativeCount 
            + WerneriCourseTelemarkCount
            + WerneriCourseCrossCountryCount
            + WerneriCourseSnowboardCount;

        public int TotalOtherCourseCount => OtherCourseAlpineCount
            + OtherCourseAdaptativeCount
            + OtherCourseTelemarkCount
            + OtherCourseCrossCountryCount
            + OtherCourseSnowboardCount;

        public int TotalForeignLanguageCourseCount => ForeignLanguageCourseAlpineCount
           + ForeignLanguageCourseAdaptativeCount
           + ForeignLanguageCourseTelemarkCount
           + ForeignLanguageCourseCrossCountryCount
           + ForeignLanguageCourseSnowboardCount;

        /// <summary>
        /// Adds the three course groups. A course that was counted in more than one group is
        /// counted again here.
        /// </summary>
        public int SumCourseCount => TotalWerneriCourseCount + TotalOtherCourseCount + TotalForeignLanguageCourseCount;

        public int TotalPrivateCount => PrivateAlpineCount
            + PrivateSnowboardCount
            + PrivateTelemarkCount
            + PrivateCrossCountryCount
            + PrivateAdaptativeCount;

        public int TotalPrivateForeignLanguageCount => PrivateForeignLanguageAlpineCount
            + PrivateForeignLanguageSnowboardCount
            + PrivateForeignLanguageTelemarkCount
            + PrivateForeignLanguageCrossCountryCount
            + PrivateForeignLanguageAdaptativeCount;

        /// <summary>
        /// For example, 4 domestic and 3 foreign-language private lessons give 7.
        /// </summary>
        public int SumPrivateCount => TotalPrivateCount + TotalPrivateForeignLanguageCount;
    }
