/*
 * Forwards member, support-member and course requests to the API client through the BaseService
 * helpers, which log failures, show toasts and return null, false or an empty list instead of
 * throwing. Support members are also cached in a dictionary keyed by Id. The cache stays null
 * until GetSupportMembersAsync first runs. After that, the add, update and delete methods patch it
 * in place; before it, they leave it alone.
 */
using BelriDex.Shared;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Models.Club;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Sotsera.Blazor.Toaster;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriDex.Client.Services;

public class ClubService : BaseService, IClubService
{
    /// <summary>
    /// Null means not yet loaded, so each write to it is guarded and never creates a partial cache.
    /// </summary>
    private Dictionary<int, SupportMemberModel>? _supportMemberDict = null;

    public ClubService(NavigationManager navigationManager, IBelriDexApiClient api,
        ILogger<ClubService> logger, IToaster toaster, IStringLocalizer<Global> localizer)
        : base(navigationManager, api, logger, toaster, localizer)
    {
    }

    public async Task<MemberModel?> AddMemberAsync(int userId, MemberModel model)
    {
        // Passing both success text and title makes the helper show an Info toast with that title
        // after the call returns.
        return await TryExecuteApiMethod(() =>
            Api.AddMemberAsync(model, userId), "Error while adding member",
            "Jäsenen lisäys ei onnistunut", "Jäsen lisätty", "OK");
    }

    public async Task<SupportMemberModel?> AddSupportMemberAsync(SupportMemberModel model)
    {
        var addedModel = await TryExecuteApiMethod(() =>
            Api.AddUserAsync(model), "Error while adding User",
            "Käyttäjän lisääminen ei onnistunut");
        // The helper returns null on any caught failure, so only a model the API returned reaches
        // the cache; Dictionary.Add throws if that Id is already cached.
        if (addedModel != null)
        {
            _supportMemberDict?.Add(addedModel.Id, addedModel);
        }
        return addedModel;
    }

    public async Task DeleteMemberAsync(int userId, int memberId)
    {
        // The helper's bool result is discarded, so callers cannot tell whether the delete
        // succeeded.
        await TryExecuteApiMethod(() =>
            Api.DeleteMemberAsync(memberId, userId), "Error while deleting member",
            "Jäsenen poisto ei onnistunut", "Jäsen poistettu!", "OK");
    }

    public async Task DeleteSupportMemberAsync(int userId)
    {
        // The cached entry is dropped only when the delete succeeded, and only if the cache was
        // loaded.
        if (await TryExecuteApiMethod(() =>
            Api.DeleteUserAsync(userId), "Error while deleting SupportMember",
            "Käyttäjän poisto ei onnistunut", "Käyttäjä poistettu", "OK"))
        {
            _supportMemberDict?.Remove(userId);
        }
    }

    public async Task<ICollection<MemberCourseModel>?> GetMemberCoursesAsync(int userId, DateTime start, DateTime end)
    {
        return await TryExecuteApiMethod(() =>
            Api.GetMemberCoursesAsync(userId, start, end), "Error while fetching member courses",
            "Kurssitietojen haku ei onnistunut");
    }

    public async Task<ICollection<MemberModel>?> GetMembersAsync(int userId)
    {
        return await TryExecuteApiMethod(() =>
            Api.GetMembersAsync(userId), $"Error while fetching members for user {userId}",
            "Jäsentietojen haku ei onnistunut");
    }

    public async Task<ICollection<SupportMemberModel>?> GetSupportMembersAsync(bool force = false)
    {
        // Passing force = true reloads even when a cache exists and replaces it wholesale.
        if (_supportMemberDict == null || force)
        {
            var tmp = await TryExecuteApiMethod(() =>
                Api.GetUsersAsync(), "Error while fetching users",
                "Käyttäjien haku ei onnistunut");
            // On an API error the collection helper yields an empty list, so the cache becomes
            // empty rather than keeping its older entries.
            _supportMemberDict = tmp!.ToDictionary(k => k.Id);
        }
        return _supportMemberDict.Values;
    }

    public async Task<SupportMemberModel?> GetUserAsync(int userId)
    {
        return await TryExecuteApiMethod(() =>
            Api.GetUserAsync(userId), "Error while fetching user",
            "Käyttäjän haku ei onnistunut");
    }

    public async Task<MemberModel?> UpdateMemberAsync(int userId, int memberId, MemberModel model)
    {
        return await TryExecuteApiMethod(() =>
            Api.UpdateMemberAsync(model, userId, memberId), "Error while updating member",
            "Jäsenen tietojen päivitys ei onnistunu", "Jäsenen tiedot päivitetty!", "OK");
    }

    public async Task<SupportMemberModel?> UpdateSupportMemberAsync(int userId, SupportMemberModel model)
    {
        var updatedModel = await TryExecuteApiMethod(() =>
            Api.UpdateUserAsync(userId, model), "Error while updating user",
            "Käyttäjän tietojen päivitys ei onnistunu", "Käyttäjän tiedot päivitetty!", "OK");
        if (updatedModel != null && _supportMemberDict != null)
        {
            // The key is the userId argument, not updatedModel.Id; the indexer adds the entry if
            // it is absent and replaces it otherwise.
            _supportMemberDict[userId] = updatedModel;
        }
        return updatedModel;
    }
}
