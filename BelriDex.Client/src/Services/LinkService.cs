/*
 * Wraps the API's document-link calls, turning each result into what the UI needs: the list of
 * links, or a success flag for a change.
 */
using Blazored.FluentValidation;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

using Sotsera.Blazor.Toaster;

using BelriDex.Shared;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Models.Link;

namespace BelriDex.Client.Services;

public class LinkService : BaseService, ILinkService
{
	public LinkService(NavigationManager navigationManager,
	IBelriDexApiClient api,
	ILogger<LinkService> logger,
	IToaster toaster,
	IStringLocalizer<Global> localizer)
		: base(navigationManager, api, logger, toaster, localizer)
	{
	}

	public async Task<ICollection<DocumentLinkModel>> GetLinks()
	{
		// One call with no paging or filter arguments.
		return await TryExecuteApiMethod<DocumentLinkModel>(() => Api.GetLinksAsync(), "Error while fetching Links", "Linkkien haku ei onnistunut");
	}

	public async Task<bool> UpdateLinkAsync(DocumentLinkModel model)
	{
		// Success means the helper returned a non-null model, and the returned model itself is
		// dropped.
		return await TryExecuteApiMethod<DocumentLinkModel>(() => Api.UpdateLinkAsync(model), "Error while updating Link", "Linkin päivitys ei onnistunut") is not null;
	}

	public async Task<bool> CreateLinkAsync(DocumentLinkModel model)
	{
		return await TryExecuteApiMethod<DocumentLinkModel>(() => Api.CreateLinkAsync(model), "Error while creating Link", "Linkin lisäys ei onnistunut") is not null;
	}

	public async Task<bool> DeleteLinkAsync(int id)
	{
		// Delete uses the helper overload whose result is already a bool.
		return await TryExecuteApiMethod(() => Api.DeleteLinkAsync(id), "Error while deleting Link", "Linkin poisto ei onnistunut");
	}
}
