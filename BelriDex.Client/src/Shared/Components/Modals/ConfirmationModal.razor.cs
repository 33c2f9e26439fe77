/*
 * Builds a Blazorise yes/no dialog in code: a centred modal with a header, the caller's body
 * fragment and a footer with two buttons. The parent holds a reference to this component and calls
 * ShowAsync to open it. Each button first awaits the matching parent callback and only then hides
 * the modal. The modal reference is filled in by a reference capture during rendering, so
 * ShowAsync only works once the component has rendered.
 */
using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Shared.Components.Modals
{
    public class ConfirmationModal : ComponentBase
    {
        /// <summary>
        /// Set by the reference capture in BuildRenderTree and null until the first render, which
        /// ShowAsync and both button handlers depend on having happened.
        /// </summary>
        Blazorise.Modal _confirmModalRef = default!;

        [Parameter]
        public EventCallback OnCancelCallback { get; set; }

        [Parameter]
        public EventCallback OnConfirmCallback { get; set; }

        [Parameter]
        public RenderFragment BodyContent { get; set; } = default!;
        
        [Parameter]
        public RenderFragment TitleContent { get; set; } = default!;

        /// <summary>
        /// The parent callback runs before the hide, so if it throws, the hide is skipped and the
        /// dialog stays open. An EventCallback the parent never bound just completes without doing
        /// anything.
        /// </summary>
        private async Task CancelAsync()
        {
            await OnCancelCallback.InvokeAsync();
            await _confirmModalRef.Hide();
        }

        private async Task ConfirmAsync()
        {
            await OnConfirmCallback.InvokeAsync();
            await _confirmModalRef.Hide();
        }

        public async Task ShowAsync()
        {  
            await _confirmModalRef.Show();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals, one per source position. Blazor's diff uses
            // them to match frames between renders, so they must stay constant and unique within
            // each builder, even though they are spread across the nested fragments and helper
            // methods.
            builder.OpenComponent<Blazorise.Modal>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(modal =>
            {
                modal.OpenComponent<ModalContent>(2);
                modal.AddAttribute(3, "Centered", true);
                modal.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<ModalHeader>(5);
                    content.AddAttribute(6, "ChildContent", (RenderFragment)RenderHeader);
                    content.CloseComponent();

                    content.OpenComponent<ModalBody>(18);
                    content.AddAttribute(19, "ChildContent", (RenderFragment)(body =>
                    {
                        body.AddContent(20, BodyContent);
                    }));
                    content.CloseComponent();

                    content.OpenComponent<ModalFooter>(22);
                    content.AddAttribute(23, "ChildContent", (RenderFragment)RenderFooter);
                    content.CloseComponent();
                }));
                modal.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(36, value => _confirmModalRef = (Blazorise.Modal)value);
            builder.CloseComponent();
        }

        private void RenderHeader(RenderTreeBuilder header)
        {
            header.OpenComponent<ModalTitle>(7);
            header.AddAttribute(8, "ChildContent", (RenderFragment)(title =>
            {
                // Without a TitleContent, the header falls back to the fixed caption "Vahvistus"
                // followed by a question-mark icon.
                if (TitleContent == null)
                {
                    title.OpenComponent<Span>(9);
                    title.AddAttribute(10, "ChildContent", (RenderFragment)(span =>
                    {
                        span.AddContent(11, "Vahvistus ");
                        span.OpenComponent<Icon>(12);
                        span.AddAttribute(13, "Name", IconName.QuestionCircle);
                        span.CloseComponent();
                    }));
                    title.CloseComponent();
                }
                else
                {
                    title.AddContent(14, TitleContent);
                }
            }));
            header.CloseComponent();

            // The header's close button dismisses the modal without invoking either callback.
            header.OpenComponent<CloseButton>(16);
            header.CloseComponent();
        }

        private void RenderFooter(RenderTreeBuilder footer)
        {
            footer.OpenComponent<Blazorise.Button>(24);
            footer.AddAttribute(25, "Padding", Padding.Is3.OnX);
            footer.AddAttribute(26, "Color", Color.Secondary);
            // "Ei" runs CancelAsync and "Kyllä" runs ConfirmAsync. "Kyllä" is added as markup, so
            // its text is inserted as raw HTML rather than escaped.
            footer.AddAttribute(27, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAsync));
            footer.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddContent(29, "Ei")));
            footer.CloseComponent();

            footer.OpenComponent<Blazorise.Button>(31);
            footer.AddAttribute(32, "Color", Color.Primary);
            footer.AddAttribute(33, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmAsync));
            footer.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(35, "Kyllä")));
            footer.CloseComponent();
        }
    }
}
