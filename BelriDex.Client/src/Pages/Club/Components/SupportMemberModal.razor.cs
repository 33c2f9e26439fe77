using Blazorise;
using BelriDex.Client.Services;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace BelriDex.Client.Pages.Club.Components;

/// <summary>
/// Dialog for adding a supporting member (Id 0) or editing one. It edits a copy, so closing
/// without saving leaves the caller's model as it was.
/// </summary>
public partial class SupportMemberModal : ComponentBase
{
	private Modal _modalRef = null!;
	private EditForm _editForm = null!;

	[Inject] private IClubService ClubService { get; set; } = null!;

	/// <summary>
	/// Receives the stored member after a successful save.
	/// </summary>
	[Parameter]
	public EventCallback<SupportMemberModel> OnSupportMemberChangedCallback { get; set; }

	private bool _loading;
	private SupportMemberModel _user = new();

	/// <summary>
	/// Opens the dialog on a copy of the given member; a new model adds one.
	/// </summary>
	public async Task OpenAsync(SupportMemberModel model)
	{
		_user = new SupportMemberModel
		{
			Id = model.Id,
			Name = model.Name,
			Email = model.Email,
			UserName = model.UserName,
			Phone = model.Phone,
			StreetAddress = model.StreetAddress,
			PostalCode = model.PostalCode,
			City = model.City,
			TenantId = model.TenantId,
			LastLogin = model.LastLogin
		};
		await _modalRef.Show();
	}

	private async Task CloseAsync()
	{
		await _modalRef.Hide();
	}

	private async Task SubmitAsync()
	{
		if (_editForm.EditContext!.Validate())
		{
			_loading = true;
			var result = _user.Id == 0
				? await ClubService.AddSupportMemberAsync(_user)
				: await ClubService.UpdateSupportMemberAsync(_user.Id, _user);
			// A null result means the save failed (the service has shown why); the dialog stays
			// open with the input intact.
			if (result != null)
			{
				await CloseAsync();
				await OnSupportMemberChangedCallback.InvokeAsync(result);
			}
			_loading = false;
		}
	}
}
