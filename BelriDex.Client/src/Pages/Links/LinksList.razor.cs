/*
 * Blazor page at /links that lists document links and lets users add, edit and delete them through
 * ILinkService and two modal dialogs. Initialization reads the authentication state to set an
 * administrator flag, then loads the list. The add and edit dialogs share one selected model, and
 * its Id decides whether a save creates (0) or updates. Deleting uses the model chosen by the
 * delete dialog and reloads the list afterwards.
 */
using BelriDex.Client.Services;
using BelriDex.Shared.Models.Link;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using System.Security.Claims;
using BelriDex.Client.Shared.Components;

namespace BelriDex.Client.Pages.Links;

[Route("/links")]
public partial class LinksList : ComponentBase
{
    #region PrivateFields
    /// <summary>
    /// Replaced as a whole on each reload rather than edited in place.
    /// </summary>
    private ICollection<DocumentLinkModel> _links = new List<DocumentLinkModel>();

    /// <summary>
    /// Shared by the link dialog and the delete confirmation, so whichever opener ran last decides
    /// its contents.
    /// </summary>
    private DocumentLinkModel _selectedLinkModel = new();

    private bool _isAdmin;
    private bool _loading;

    private ModalWrapper? _linkModalRef;
    private ModalWrapper? _confirmDeleteLinkModalRef;

    /// <summary>
    /// Held so SaveLinkAsync can run validation on the form's EditContext before saving.
    /// </summary>
    private EditForm? _linkEditForm;
    #endregion PrivateFields


    #region CascadeParams
    [CascadingParameter] private Task<AuthenticationState>? _authenticationStateTask { get; set; }
    #endregion CascadeParams

    #region Injections
    [Inject] private ILinkService _linkService { get; set; }
    #endregion Injections

    #region LifecycleMethods
    protected override async Task OnInitializedAsync()
    {
        _loading = true;

        var authState = await _authenticationStateTask;
        _isAdmin = authState.User.IsInRole("Administrator");

        await RefreshLinksAsync();

        _loading = false;
    }

    #endregion LifecycleMethods

    #region PrivateMethods

    private async Task RefreshLinksAsync() => _links = await _linkService.GetLinks();

    /// <summary>
    /// Returns the normalized absolute URI only for http or https and null otherwise, so any other
    /// scheme gets no href.
    /// </summary>
    private static string? GetLinkHref(string? url) =>
        Uri.TryCreate(url, UriKind.Absolute, out var uri)
        && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            ? uri.AbsoluteUri
            : null;

    private async Task OpenAddLinkModalAsync()
    {
        // A fresh model has Id 0, which SaveLinkAsync treats as a create.
        _selectedLinkModel = new DocumentLinkModel();
        await _linkModalRef.OpenAsync();
    }

    private async Task DeleteLinkAsync()
    {
        _loading = true;

        // Deletes by the Id chosen in OpenDeleteLinkDialogAsync.
        await _linkService.DeleteLinkAsync(_selectedLinkModel.Id);
        _links = await _linkService.GetLinks();

        await _confirmDeleteLinkModalRef.CloseAsync();

        _loading = false;
    }

    private async Task OpenDeleteLinkDialogAsync(DocumentLinkModel item)
    {
        _selectedLinkModel = item;
        await _confirmDeleteLinkModalRef.OpenAsync();
    }

    private async Task OpenEditLinkModalAsync(DocumentLinkModel item)
    {
        // The dialog edits a copy, so the row changes only through a saved reload.
        _selectedLinkModel = new DocumentLinkModel { Id = item.Id, Name = item.Name, Url = item.Url, Created = item.Created, CreatedBy = item.CreatedBy, Modified = item.Modified, ModifiedBy = item.ModifiedBy };
        await _linkModalRef.OpenAsync();
    }

    private async Task SaveLinkAsync()
    {
        // When validation fails nothing is saved and _loading stays false.
        if (_linkEditForm.EditContext.Validate())
        {
            _loading = true;

            bool success;

            if (_selectedLinkModel.Id == 0)
            {
                success = await _linkService.CreateLinkAsync(_selectedLinkModel);
            }
            else
            {
                success = await _linkService.UpdateLinkAsync(_selectedLinkModel);
            }

            // A failed save keeps the dialog open with the user's input; the service shows the error.
            if (success)
            {
                await _linkModalRef.CloseAsync();
                await RefreshLinksAsync();
            }

            _loading = false;
        }
    }
    #endregion PrivateMethods

}
