/*
 * Declares instructor and user management: cached-style reads with force flags, an id-keyed
 * dictionary, creation in instructor, basic-user and user forms, updates, skills, API keys, pay
 * grades, password changes and ghost entries.
 */
namespace BelriDex.Client.Services;

using BelriDex.Shared.Models.User;

public interface IInstructorService
{
    Task<ICollection<InstructorModel>> GetInstructorsAsync(bool force = false);
    Task<InstructorModel> GetInstructorAsync(int id, bool force = false);
    /// <summary>
    /// Returns instructors keyed by int, a lookup form of the list from GetInstructorsAsync.
    /// </summary>
    Task<Dictionary<int, InstructorModel>> GetInstructorDict();
    Task<InstructorModel> CreateInstructorAsync(CreateInstructorRequest request);
    /// <summary>
    /// CreateBasicUserAsync and CreateUserAsync take the same request type as CreateInstructorAsync
    /// but return only a success flag instead of a model.
    /// </summary>
    ValueTask<bool> CreateBasicUserAsync(CreateInstructorRequest request);
    ValueTask<bool> CreateUserAsync(CreateInstructorRequest request);
    Task<InstructorModel> UpdateInstructorAsync(int id, UpdateInstructorRequest request);
    Task<ICollection<SkillModel>> GetInstructorSkillsAsync(int id);
    Task<ICollection<SkillModel>> UpdateInstructorSkillsAsync(int id, List<SkillModel> skills);
    Task<ICollection<InstructorModel>> GetBasicUsersAsync();
    Task<ApiKeyModel> GenerateApiKeyAsync(int id);
    Task<InstructorPayGradeModel> AddInstructorPayGradeAsync(InstructorPayGradeModel model);
    ValueTask<bool> UpdateBasicUserAsync(UpdateBasicUserRequest request);
    ValueTask<bool> ChangePasswordAsync(ChangePasswordRequest request, string name);
    Task<InstructorModel> GetUserAsync(int id);
    /// <summary>
    /// Takes no input and returns the created InstructorModel. DeleteGhostAsync removes one again
    /// by its id.
    /// </summary>
    Task<InstructorModel> AddGhostAsync();
    ValueTask<bool> DeleteGhostAsync(int id);
}
