/*
 * Groups shared string constants for identity setup, error codes, validation messages, role names
 * and claim types. Most are compile-time consts, but the two identity secrets and the error codes
 * are static members instead.
 */
using BelriDex.Shared.Extensions;

namespace BelriDex.Shared
{
    public class Constants
    {
        public class Identity
        {
            public const string BelriDexScope = "belridex";
            public const string BelriDexApiResource = "belridexresource";
            /// <summary>
            /// This is a static field, not a const, because the GetSha256 result is computed at run
            /// time when the Identity class is first used. BelriDexPublicSecret below works the
            /// same way.
            /// </summary>
            public static string BelriDexApiSecret = "<api-secret>".GetSha256();
            public const string BelriDexClientId = "belridex";

            public const string BelriDexMobileClientId = "belridex_mobile";
            public const string BelriDexPublicClientId = "belridex_public";
            public static string BelriDexPublicSecret = "<public-secret>".GetSha256();
            public const string BelriDexMobileRedirect = "belridex://";
        }


        public class ErrorCodes
        {
            /// <summary>
            /// Each code is a get-only property returning a fixed literal, so it cannot appear in
            /// attribute arguments or switch case labels, which need constants.
            /// </summary>
            public static string Forbidden { get { return "E_FORBIDDEN"; } }
            public static string NotFound { get { return "E_NOT_FOUND"; } }
            public static string EventInstructorConflict { get { return "E_EVENT_INSTRUCTOR_CONFLICT"; } }
            public static string EventInstructorNotInShift { get { return "E_EVENT_INSTRUCTOR_NOT_IN_SHIFT"; } }
            public static string ShiftInstructorConflict { get { return "E_SHIFT_INSTRUCTOR_CONFLICT"; } }
            public static string InstructorConflict { get { return "E_INSTRUCTOR_CONFLICT"; } }
            public static string Exception { get { return "Exception"; } }
            public static string SeasonConflict { get { return "E_SEASON_CONFLICT"; } }
            public static string ShiftEventsRemoveConflict { get { return "E_SHIFT_EVENTS_REMOVE_CONFLICT"; } }
            public static string InstructorPayGradeConflict { get { return "E_INSTRUCTOR_PAY_GRADE_CONFLICT"; } }
            public static string ParticipantAlreadyInEvent { get { return "E_PARTICIPANT_ALREADY_IN_EVENT"; } }
            public static string ParticipantNotInEvent { get { return "E_PARTICIPANT_NOT_IN_EVENT"; } }
            public static string CourseFull { get { return "E_COURSE_FULL"; } }
        }

        public class ErrorMessages
        {
            /// <summary>
            /// {0} is a format placeholder for the field name; the three password entries are plain
            /// keys with no placeholder.
            /// </summary>
            public const string Required = "The {0} field is required.";
            public const string EmailAddress = "The {0} field is not a valid e-mail address.";
            public const string PasswordIsMandatory = "PasswordIsMandatory";
            public const string PasswordRepeatedIsMandatory = "PasswordRepeatedIsMandatory";
            public const string PasswordsDontMatch = "PasswordsDontMatch";
        }

        public class Roles
        {
            public const string Instructor = "Instructor";
            public const string Administrator = "Administrator";
            public const string Employee = "Employee";
            /// <summary>
            /// These combinations are comma-separated lists built from the single role names at
            /// compile time, so renaming a role updates them. Office, SuperAdmin, ClubMember and
            /// SupportMember are in neither list.
            /// </summary>
            public const string InstructorOrAdmin = Instructor + "," + Administrator;
            public const string InstructorOrAdminOrEmployee = Instructor + "," + Administrator + "," + Employee;
            public const string Office = "Office";
            public const string SuperAdmin = "SuperAdmin";
            public const string ClubMember = "ClubMember";
            public const string SupportMember = "SupportMember";
        }

        public class Claims
        {
            /// <summary>
            /// Claim type names under which the instructor and tenant ids are stored.
            /// </summary>
            public const string InstructorId = "instructorId";
            public const string TenantId = "tenantid";
        }

    }
}
