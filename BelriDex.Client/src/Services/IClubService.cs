/*
 * Declares club operations: per-user member lists with add, update and delete, one user's member
 * courses within a date range, and support members. Member calls are scoped by userId, and updates
 * and deletes of a member also need its memberId.
 */
namespace BelriDex.Client.Services;

using BelriDex.Shared.Models.Club;
using BelriDex.Shared.Models.User;

public interface IClubService
{
    Task<ICollection<MemberModel>> GetMembersAsync(int userId);
    Task<MemberModel> AddMemberAsync(int userId, MemberModel model);
    Task<MemberModel> UpdateMemberAsync(int userId, int memberId, MemberModel model);
    Task DeleteMemberAsync(int userId, int memberId);
    Task<ICollection<MemberCourseModel>> GetMemberCoursesAsync(int userId, DateTime start, DateTime end);
    /// <summary>
    /// Among these members, only the support member list takes a force flag, which defaults to
    /// false.
    /// </summary>
    Task<ICollection<SupportMemberModel>> GetSupportMembersAsync(bool force = false);
    Task<SupportMemberModel> AddSupportMemberAsync(SupportMemberModel model);
    Task<SupportMemberModel> UpdateSupportMemberAsync(int userId, SupportMemberModel model);
    Task DeleteSupportMemberAsync(int userId);
    Task<SupportMemberModel> GetUserAsync(int userId);
}
