/*
 * Request models for updates. Instructor updates reuse every CreateInstructorRequest member
 * unchanged, while basic user updates extend the password change request with Active and Name.
 */
using System.ComponentModel.DataAnnotations;

namespace BelriDex.Shared.Models.User
{
    public class UpdateInstructorRequest : CreateInstructorRequest
    {
    }

    public class UpdateBasicUserRequest : ChangePasswordRequest
    {
        public bool Active { get; set; }

        public string Name { get; set; }
    }

    public class ChangePasswordRequest
    {
        public int Id { get; set; }
        public bool ChangePassword { get; set; } = false;
        public string NewPassword { get; set; }
    }
}
