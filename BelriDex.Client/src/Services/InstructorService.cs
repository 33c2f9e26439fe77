/*
 * Fronts the instructor and user endpoints of the API client for the Blazor client. Instructors
 * are cached in two forms, a list sorted by name and a dictionary by Id, which are only ever
 * refilled together by GetInstructorsAsync. GetInstructorDict and GetInstructorAsync load through
 * GetInstructorsAsync when needed. The other methods call the API directly and leave the cache
 * alone, so their changes appear in cached reads only after a forced or triggered reload.
 */
using BelriDex.Shared;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Sotsera.Blazor.Toaster;

namespace BelriDex.Client.Services
{
    public class InstructorService : BaseService, IInstructorService
    {
        /// <summary>
        /// Null until the first successful load; entries are ordered by Name.
        /// </summary>
        private List<InstructorModel>? _instructors;
        /// <summary>
        /// Built from _instructors in the same step and keyed by Id; ToDictionary throws if two
        /// instructors share an Id, and by then _instructors has already been replaced.
        /// </summary>
        private Dictionary<int, InstructorModel>? _instrDict;
        public InstructorService(NavigationManager navigationManager, IToaster toaster, IBelriDexApiClient api, ILogger<InstructorService> logger, IStringLocalizer<Global> localizer) : base(navigationManager, api, logger, toaster, localizer)
        {
        }
        /// <summary>
        /// Without force, later calls return the cached list with no request. With force and a
        /// failed fetch, null is returned while the older cache stays in place for other readers.
        /// </summary>
        public async Task<ICollection<InstructorModel>?> GetInstructorsAsync(bool force = false)
        {
            if (_instructors == null || force)
            {
                var tmp = await TryExecuteApiMethod(() => Api.GetInstructorsAsync(), "Error while fetching Instructors", "Opettajien haku ei onnistunut");
                // A failed fetch that gives null is handed on, and nothing is cached.
                if (tmp == null) return null;
                _instructors = new List<InstructorModel>(tmp.OrderBy(x => x.Name));
                _instrDict = _instructors.ToDictionary(x => x.Id);
            }
            return _instructors;
        }
        public async Task<Dictionary<int, InstructorModel>?> GetInstructorDict()
        {
            // Checks the list rather than the dictionary, as both are set together; if the load
            // fails, the dictionary stays null and null is returned.
            if(_instructors == null)
            {
                await GetInstructorsAsync(true);
            }
            return _instrDict;
        }
        /// <summary>
        /// The new instructor is not added to the cache; GetInstructorAsync reloads when it is
        /// asked for an id it lacks.
        /// </summary>
        public async Task<InstructorModel?> CreateInstructorAsync(CreateInstructorRequest request)
        {
            return await TryExecuteApiMethod(() => Api.CreateInstructorAsync(request), "Error while creating instructor", "Opettajan luonti ei onnistunut");
        }
        /// <summary>
        /// Success means only that the API result is non-null; the result's content is not
        /// inspected.
        /// </summary>
        public async ValueTask<bool> CreateUserAsync(CreateInstructorRequest request)
        {
            return (await TryExecuteApiMethod(() => Api.CreateUserAsync(request), "Error while creating user", "Käyttäjän luonti ei onnistunut")) is not null;
        }

        /// <summary>
        /// The cached InstructorModel for this id is not replaced, so cached reads show the old
        /// values until a reload with force.
        /// </summary>
        public async Task<InstructorModel?> UpdateInstructorAsync(int id, UpdateInstructorRequest request)
        {
            return await TryExecuteApiMethod(() => Api.UpdateInstructorAsync(id, request), "Error while updating user", "Käyttäjän päivitys ei onnistunut");
        }

        public async Task<ICollection<SkillModel>?> GetInstructorSkillsAsync(int id)
        {
            return await TryExecuteApiMethod(() => Api.GetInstructorSkillsAsync(id), "Error while getting instructor skills", "Opetustasojen haku ei onnistunut:");
        }
        /// <summary>
        /// The full skill list is sent and the stored list is returned; skills held on cached
        /// instructors are not refreshed.
        /// </summary>
        public async Task<ICollection<SkillModel>?> UpdateInstructorSkillsAsync(int id, List<SkillModel> skills)
        {
            return await TryExecuteApiMethod(() => Api.UpsertInstructorSkillsAsync(id, skills), "Error while updating instructor skills", "Opetustasojen tallennus ei onnistunut");
        }

        /// <summary>
        /// Fetched on every call and never cached.
        /// </summary>
        public async Task<ICollection<InstructorModel>?> GetBasicUsersAsync()
        {
            return await TryExecuteApiMethod(() => Api.GetBasicUsersAsync(), "Error while fetching basic users", "Käyttäjien haku ei onnistunut");
        }

        public async Task<ApiKeyModel?> GenerateApiKeyAsync(int id)
        {
            return await TryExecuteApiMethod(() => Api.GenerateApiKeyAsync(id), $"Error while generating ApiKeys for {id}", "Api-avainten luonti ei onnistunut");
        }

        public async Task<InstructorPayGradeModel?> AddInstructorPayGradeAsync(InstructorPayGradeModel model)
        {
            return await TryExecuteApiMethod(() => Api.AddInstructorPayGradeAsync(model), $"Error while adding PayGrade for {model.InstructorId}", "Palkkatason lisääminen ei onnistunut!");
        }

        public async ValueTask<bool> UpdateBasicUserAsync(UpdateBasicUserRequest request)
        {
            return await TryExecuteApiMethod(() => Api.UpdateBasicUserAsync(request), $"Error while adding PayGrade for {request.Id}", "Palkkatason lisääminen ei onnistunut!");
        }

        /// <summary>
        /// The name goes only into the fourth argument, appended to a fixed text; it is not sent to
        /// the API.
        /// </summary>
        public async ValueTask<bool> ChangePasswordAsync(ChangePasswordRequest request, string name)
        {
            return await TryExecuteApiMethod(() => Api.ChangePasswordAsync(request), $"Error while adding PayGrade for {request.Id}", "Palkkatason lisääminen ei onnistunut!", "Salasana vaihdettu käyttäjälle: "+name);
        }

        public async Task<InstructorModel?> GetInstructorAsync(int id, bool force = false)
        {
            // Reloads the whole instructor list when either cache is empty or lacks the id (an
            // instructor created after the load), so one lookup can cost a full fetch.
            if (_instructors == null || _instrDict == null || force || !_instrDict.ContainsKey(id))
            {
                await GetInstructorsAsync(true);
            }
            // An id that is still not in the loaded set gives null.
            return _instrDict?.GetValueOrDefault(id);
        }

        public async ValueTask<bool> CreateBasicUserAsync(CreateInstructorRequest request)
        {
            return (await TryExecuteApiMethod(() => Api.CreateBasicUserAsync(request), "Error while creating user", "Käyttäjän luonti ei onnistunut")) is not null;
        }

        /// <summary>
        /// Goes to the API by id on every call, bypassing the cache that GetInstructorAsync uses.
        /// </summary>
        public async Task<InstructorModel?> GetUserAsync(int id)
        {
            return await TryExecuteApiMethod(() => Api.GetInstructorAsync(id), $"Error while fecthing member user with id {id}", "Käyttäjän haku ei onnistunut");
        }

        /// <summary>
        /// Takes no input; the API creates the ghost and returns it, and it is not added to the
        /// cache.
        /// </summary>
        public async Task<InstructorModel?> AddGhostAsync()
        {
            return await TryExecuteApiMethod(() => Api.AddGhostAsync(), "Error while adding a ghost", "Haamun lisäys ei onnistunut");
        }

        /// <summary>
        /// Returns the API's bool as it is; a cached entry for this id is not removed.
        /// </summary>
        public async ValueTask<bool> DeleteGhostAsync(int id)
        {
            return await TryExecuteApiMethod(() => Api.DeleteGhostAsync(id), "Error while deleting a ghost", "Haamun poisto ei onnistunut");
        }
    }
}
