/*
 * A modal dialog for adding or editing a club member. OpenAsync copies the given member and
 * remembers the user id, then SubmitAsync validates the form, saves through the club service and
 * reports the saved member to the parent.
 */
using Blazorise;
using BelriDex.Client.Services;
using BelriDex.Shared.Models.Club;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace BelriDex.Client.Pages.Club.Components;

public partial class MemberModal : ComponentBase
{
	private Modal _modalRef = null!;
	private EditForm _editForm = null!;
	
	[Inject] private IClubService ClubService { get; set; } = null!;
	
	[Parameter]
	public EventCallback<MemberModel> OnMemberChangedCallback { get; set; }
	
	private bool _loading;
	private MemberModel _member = new();
	private int _userId;

	public async Task OpenAsync(MemberModel model, int userId)
	{
		// The form edits a copy, so the caller's instance changes only through a saved reload.
		_member = new MemberModel { Id = model.Id, MemberNumber = model.MemberNumber, Name = model.Name, Address = model.Address, PostalCode = model.PostalCode, City = model.City, YearOfBirth = model.YearOfBirth };
		_userId = userId;
		await _modalRef.Show();
	}
	
	private async Task CloseAsync()
	{
		await _modalRef.Hide();
	}

	public async Task SubmitAsync()
	{
		if (_editForm.EditContext.Validate())
		{
			_loading = true;
			MemberModel? result;
			// An Id of 0 marks a member not yet stored, so it is added; any other Id updates that
			// record.
			if(_member.Id == 0)
				result = await ClubService.AddMemberAsync(_userId, _member);
			else
				result = await ClubService.UpdateMemberAsync(_userId, _member.Id, _member);
			// A null result leaves the dialog open with the entered values, so the user can retry.
			if (result != null)
			{
				await CloseAsync();
				// The parent receives the member returned by the service, not the edited copy.
				await OnMemberChangedCallback.InvokeAsync(result);
			}
			_loading = false;
		}
	}
	
}
