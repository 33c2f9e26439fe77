/*
 * Backs a settings page that lists ghost-account instructors and lets the user add or delete them.
 * On load it reads tenant settings, then RefreshDataAsync fetches instructors and keeps only those
 * of type Ghost. Adding and deleting both reload that list. Deletion takes two steps:
 * ConfirmDeleteGhostAsync stores the ghost in _selectedModel and shows the modal, then
 * ConfirmDeleteAsync deletes by that Id, or CancelDeleteAsync resets it.
 */
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Setting
{
	[Route("/settings/ghosts")]
	public partial class Ghosts
	{
		[Inject]
		private IInstructorService InstructorService { get; set; } = null!;
		[Inject]
		private IAppDataService _appDataService { get; set; } = null!;

		private bool _loading = false;

		private ICollection<InstructorModel> _ghosts = new List<InstructorModel>();
		private Blazorise.Modal? _confirmModalRef;

		InstructorModel _selectedModel = new();

		TenantSettingModel _tenantSettingsModel = new();
		private async Task AddGhostAsync()
		{
			_loading = true;

			// The list is reloaded only when the service returns a non-null result.
			if (await InstructorService.AddGhostAsync() != null)
			{
				await RefreshDataAsync();
			}

			_loading = false;
		}

		protected async override Task OnInitializedAsync()
		{
			_loading = true;

			_tenantSettingsModel = await _appDataService.GetTenantSettingAsync(false);

			await RefreshDataAsync();

			_loading = false;
		}

		private async Task RefreshDataAsync()
		{
			var instructors = await InstructorService.GetInstructorsAsync(true);
			_ghosts = instructors.Where(x => x.UserAccountType == UserAccountType.Ghost).ToList();
		}

		private async Task ConfirmDeleteGhostAsync(InstructorModel ghost)
		{
			_selectedModel = ghost;

			await _confirmModalRef!.Show();
		}

		private async Task CancelDeleteAsync()
		{
			_selectedModel = new InstructorModel();

			await _confirmModalRef!.Hide();
		}

		private async Task ConfirmDeleteAsync()
		{
			_loading = true;
			// The modal closes before the delete request starts, so it is not shown while the
			// request runs.
			await _confirmModalRef!.Hide();

			await InstructorService.DeleteGhostAsync(_selectedModel.Id);
			await RefreshDataAsync();

			_loading = false;
		}
	}
}
