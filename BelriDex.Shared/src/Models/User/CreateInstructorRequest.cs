/*
 * Input for creating an instructor account: login details, roles, contact data, discipline flags,
 * languages and tenant.
 */
using BelriDex.Shared.Enums;
using System.Collections.Generic;

namespace BelriDex.Shared.Models.User
{
    public class CreateInstructorRequest
    {

        public string UserName { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Roles and Languages start as empty lists, so a request without them carries no roles or
        /// languages rather than null.
        /// </summary>
        public List<string> Roles = new();
        // Perushenkilötiedot
        public string StreetAddress { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string Phone { get; set; }
        public string PhoneOther { get; set; }
        public string Memo { get; set; }
        public string Courses { get; set; }
        /// <summary>
        /// Here the discipline flags are plain settable booleans, unlike InstructorModel, where
        /// they are derived from skills.
        /// </summary>
        public bool IsTelemarker { get; set; }
        public bool IsSkier { get; set; }
        public bool IsBoarder { get; set; }
        public string ShortName { get; set; }
        public List<LanguageType> Languages { get; set; } = new List<LanguageType>();
        public bool Active { get; set; }
        public bool EnableEmailNotifications { get; set; }
        public int TenantId { get; set; }
        public UserAccountType UserAccountType { get; set; }
        public string Group { get; set; }
    }
}
