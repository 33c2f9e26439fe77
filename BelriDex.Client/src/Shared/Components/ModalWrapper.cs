using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Shared.Components;

/// <summary>
/// A plain dialog: Title in the header (with a close button), Body, and Buttons in the footer.
/// The owner opens and closes it through a component reference; CloseAsync also serves directly
/// as a button's click handler.
/// </summary>
public class ModalWrapper : ComponentBase
{
    private Modal _modalRef = default!;

    [Parameter]
    public RenderFragment? Title { get; set; }

    [Parameter]
    public RenderFragment? Body { get; set; }

    [Parameter]
    public RenderFragment? Buttons { get; set; }

    public async Task OpenAsync()
    {
        await _modalRef.Show();
    }

    public async Task CloseAsync()
    {
        await _modalRef.Hide();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Modal>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(modal =>
        {
            modal.OpenComponent<ModalContent>(2);
            modal.AddAttribute(3, "Centered", true);
            modal.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ModalHeader>(5);
                content.AddAttribute(6, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<ModalTitle>(7);
                    header.AddAttribute(8, "ChildContent", Title);
                    header.CloseComponent();
                    header.OpenComponent<CloseButton>(9);
                    header.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<ModalBody>(10);
                content.AddAttribute(11, "ChildContent", Body);
                content.CloseComponent();

                content.OpenComponent<ModalFooter>(12);
                content.AddAttribute(13, "ChildContent", Buttons);
                content.CloseComponent();
            }));
            modal.CloseComponent();
        }));
        // Set on the first render; OpenAsync and CloseAsync need it.
        builder.AddComponentReferenceCapture(14, value => _modalRef = (Modal)value);
        builder.CloseComponent();
    }
}
