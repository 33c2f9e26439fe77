/*
 * Keeps the list of supporting members in step with the server by reading it again after every
 * change: on first load, after the member dialog reports a save, and after a delete. A delete
 * takes two steps: ConfirmDeleteAsync keeps the row in _selected and opens the confirmation, and
 * DeleteAsync then removes the member by that kept id.
 */
using BelriDex.Client.Pages.Club.Components;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components.Modals;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Club.Admin;

/// <summary>
/// The club's supporting members, each name leading to the member's own page; administrators add,
/// edit and delete them here.
/// </summary>
[Authorize(Roles = "Administrator")]
[Route("/club/admin")]
public partial class SupportMembers
{
    [Inject] private IClubService ClubService { get; set; } = null!;

    private bool _loading;
    private ICollection<SupportMemberModel> _users = new List<SupportMemberModel>();
    private SupportMemberModel _selected = new();
    private SupportMemberModal _modalRef = null!;
    private ConfirmationModal _confirmModalRef = null!;

    protected override async Task OnInitializedAsync()
    {
        await RefreshAsync();
    }

    private async Task RefreshAsync()
    {
        _loading = true;
        // A null answer becomes an empty list, so _users is never null.
        _users = await ClubService.GetSupportMembersAsync(true) ?? new List<SupportMemberModel>();
        _loading = false;
    }

    /// <summary>
    /// The saved member passed in is not used; the whole list is read again instead.
    /// </summary>
    private async Task OnChangedAsync(SupportMemberModel model)
    {
        await RefreshAsync();
    }

    private async Task ConfirmDeleteAsync(SupportMemberModel user)
    {
        _selected = user;
        await _confirmModalRef.ShowAsync();
    }

    private async Task DeleteAsync()
    {
        // _loading is set before the delete call, and RefreshAsync clears it once the list is
        // back.
        _loading = true;
        await ClubService.DeleteSupportMemberAsync(_selected.Id);
        await RefreshAsync();
    }
}
