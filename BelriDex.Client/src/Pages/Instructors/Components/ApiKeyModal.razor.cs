/*
 * Shows a dialog that asks the instructor service for a new key for one instructor and turns that
 * key into two calendar links the user can copy. GenerateApiKeys runs from the dialog's button and
 * stores the links in two fields. The render tree passes those fields to two copy-to-clipboard
 * components, and _loading drives a loading overlay while the request runs. The Modal is captured
 * as a reference during rendering, so OpenAsync and CloseAsync need the component to have rendered
 * first.
 */
namespace BelriDex.Client.Pages.Instructors.Components;

using Blazorise;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

public class ApiKeyModal : ComponentBase
{
    private Modal _modalRef;
    /// <summary>
    /// Both links are null until a key has been generated, so the copy components start with no
    /// text.
    /// </summary>
    private string _eventsLink;
    private string _shiftsLink;
    private bool _loading = false;

    /// <summary>
    /// The instructor whose key is generated. It is read only when the button is pressed, so a
    /// changed value takes effect on the next press.
    /// </summary>
    [Parameter]
    public int InstructorId { get; set; }

    [Inject]
    private IInstructorService InstructorService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Only shows the dialog. Links from an earlier generation stay in the fields and are shown
    /// again.
    /// </summary>
    public async Task OpenAsync()
    {
        await _modalRef.Show();
    }

    public async Task CloseAsync()
    {
        await _modalRef.Hide();
    }

    /// <summary>
    /// Setting _loading before the await shows the overlay, because Blazor re-renders an async
    /// handler's component when the handler first yields and again when it finishes.
    /// </summary>
    private async Task GenerateApiKeys()
    {
        _loading = true;
        // A failed call gives null; the service has shown the error and the links stay as they were.
        var result = await InstructorService.GenerateApiKeyAsync(InstructorId);
        if (result != null)
        {
            // BaseUri ends with a slash, so the relative path is appended directly after it.
            _shiftsLink = $"{NavigationManager.BaseUri}api/Calendar/shifts?key={result.Key}";
            // Built from the same key as the shifts link; both links are shown in the dialog.
            _eventsLink = $"{NavigationManager.BaseUri}api/Calendar/events?key={result.Key}";
        }

        // Cleared whether or not a key came back, so the final re-render hides the overlay.
        _loading = false;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Modal>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<ModalContent>(0);
            content.AddAttribute(1, "ChildContent", (RenderFragment)(modal =>
            {
                modal.OpenComponent<ModalHeader>(0);
                modal.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<ModalTitle>(0);
                    header.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "iCal synkronointi")));
                    header.CloseComponent();
                    header.AddMarkupContent(2, " ");
                    header.OpenComponent<CloseButton>(3);
                    header.CloseComponent();
                }));
                modal.CloseComponent();

                modal.OpenComponent<ModalBody>(2);
                modal.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(0, "div");
                    body.AddAttribute(1, "class", "overlay-container");
                    body.OpenComponent<SubLoading>(2);
                    // SubLoading gets the current _loading value on every render, so it appears
                    // and disappears with the re-renders around the key request.
                    body.AddAttribute(3, "Visible", _loading);
                    body.CloseComponent();
                    body.OpenElement(4, "div");
                    body.AddAttribute(5, "class", "mb-1");
                    body.AddMarkupContent(6, "<p>Voit luoda tässä omaa google-kalenteria varten linkin vuorojen synkronointia varten.</p>\n");
                    body.AddMarkupContent(7, "<p>Linkki sisältää vain yhden kerran näytettävän henkilökohtaisen avaimen. Kopioi linkki luonnin jälkeen talteen, koska avainta ei tallenneta mihinkään. Voit luoda linkin myös uudestaan, mutta samaa linkkiä ei HiihtääVaan:n kautta saa luotua uudestaan.</p>\n");
                    body.OpenElement(8, "button");
                    // A plain HTML button. The EventCallback has this component as receiver, so
                    // the dialog re-renders after GenerateApiKeys and the new links appear.
                    body.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GenerateApiKeys));
                    body.AddMarkupContent(10, "<i class=\"fas fa-key pr-1\"></i>Luo linkki");
                    body.CloseElement();
                    body.AddMarkupContent(11, "\n");
                    body.OpenComponent<BelriDex.Client.Shared.Components.CopyToClipboard.CopyToClipboard>(12);
                    body.AddAttribute(13, "Text", _shiftsLink);
                    body.CloseComponent();
                    body.OpenComponent<BelriDex.Client.Shared.Components.CopyToClipboard.CopyToClipboard>(14);
                    body.AddAttribute(15, "Text", _eventsLink);
                    body.CloseComponent();
                    body.CloseElement();
                    body.CloseElement();
                }));
                modal.CloseComponent();

                modal.OpenComponent<ModalFooter>(4);
                modal.AddAttribute(5, "ChildContent", (RenderFragment)(footer =>
                {
                    footer.OpenComponent<Button>(0);
                    footer.AddAttribute(1, "Color", Color.Secondary);
                    footer.AddAttribute(2, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
                    footer.AddAttribute(3, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Sulje")));
                    footer.CloseComponent();
                }));
                modal.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(2, value => _modalRef = (Modal)value);
        builder.CloseComponent();
    }
}
