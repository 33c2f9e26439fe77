/*
 * Shows a modal that asks for confirmation and then tracks a long-running confirm action with a
 * progress bar driven by the parent through Min, Max and Value. Three flags form a small state
 * machine. ShowAsync resets them, and ConfirmAsync marks the work as started and in progress while
 * the parent's confirm callback runs. It marks the work completed only if that callback returns
 * without throwing. Rendering reads the flags to toggle the in-progress and ready fragments and to
 * enable or disable the footer buttons, and the Closing handler refuses to close the modal while
 * work is in progress.
 */
using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Shared.Components.Modals
{
    public class ProgressModal : ComponentBase
    {
        /// <summary>
        /// _inProgress is true only while OnConfirmCallback is awaited. _progressStarted stays true
        /// after the first confirm until the next ShowAsync, and _progressCompleted marks a confirm
        /// that finished without an exception.
        /// </summary>
        private bool _inProgress = false;
        private bool _progressStarted = false;
        private bool _progressCompleted = false;
        Modal _modalRef = default!;

        [Parameter]
        public int Min { get; set; } = 0;

        [Parameter]
        public int Max { get; set; } = 10;

        /// <summary>
        /// Read on every render to fill the bar. For example, Value 5 with the defaults Min 0 and
        /// Max 10 draws half the bar.
        /// </summary>
        [Parameter]
        public int Value { get; set; } = 0;

        [Parameter]
        public EventCallback OnCancelCallback { get; set; }

        [Parameter]
        public EventCallback OnConfirmCallback { get; set; }
        
        [Parameter]
        public RenderFragment BodyContent { get; set; } = default!;

        [Parameter]
        public RenderFragment TitleContent { get; set; } = default!;

        [Parameter]
        public RenderFragment ReadyContent { get; set; } = default!;

        [Parameter]
        public RenderFragment InProgressContent { get; set; } = default!;
        /// <summary>
        /// Both the "Ei" and "Sulje" buttons use this, so the cancel callback also fires when the
        /// dialog is closed after a finished run.
        /// </summary>
        private async Task CancelAsync()
        {
            await OnCancelCallback.InvokeAsync();
            await _modalRef.Hide();
        }

        /// <summary>
        /// The flags are set before the first await so that when the handler yields, Blazor's
        /// re-render already shows the in-progress content and disables the buttons. If the
        /// callback throws, the finally block still clears _inProgress, but the exception skips the
        /// completed flag, leaving the dialog in the started state with only "Sulje" enabled.
        /// </summary>
        private async Task ConfirmAsync()
        {
            _inProgress = true;
            _progressStarted = true;
            try
            {
                await OnConfirmCallback.InvokeAsync();
            }
            finally
            {
                // Cleared even when the task throws, so the dialog can still be closed.
                _inProgress = false;
            }
            _progressCompleted = true;
        }

        /// <summary>
        /// Resets Value and every flag before showing, so a reused instance opens with an empty bar
        /// and enabled "Ei" and "Kyllä" buttons. A later parent render can set Value again.
        /// </summary>
        public async Task ShowAsync()
        {  
            Value = 0;
            _progressStarted = false;
            _progressCompleted = false;
            _inProgress = false;
            await _modalRef.Show();
        }

        /// <summary>
        /// Cancels close requests raised through the modal's Closing event for as long as the
        /// confirm callback is still running.
        /// </summary>
        Task OnModalClosing( ModalClosingEventArgs e )
        {
            e.Cancel = _inProgress;

            return Task.CompletedTask;
        }

        /// <summary>
        /// As in the confirmation dialog, the sequence numbers are constant literals per source
        /// position so the diff can match frames across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Modal>(0);
            builder.AddAttribute(1, "Closing", new Func<ModalClosingEventArgs, Task>(OnModalClosing));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(modal =>
            {
                modal.OpenComponent<ModalContent>(3);
                modal.AddAttribute(4, "Centered", true);
                modal.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<ModalHeader>(6);
                    content.AddAttribute(7, "ChildContent", (RenderFragment)RenderHeader);
                    content.CloseComponent();

                    content.OpenComponent<ModalBody>(19);
                    content.AddAttribute(20, "ChildContent", (RenderFragment)RenderBody);
                    content.CloseComponent();

                    content.OpenComponent<ModalFooter>(42);
                    content.AddAttribute(43, "ChildContent", (RenderFragment)RenderFooter);
                    content.CloseComponent();
                }));
                modal.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(65, value => _modalRef = (Modal)value);
            builder.CloseComponent();
        }

        private void RenderHeader(RenderTreeBuilder header)
        {
            header.OpenComponent<ModalTitle>(8);
            header.AddAttribute(9, "ChildContent", (RenderFragment)(title =>
            {
                if (TitleContent == null)
                {
                    title.OpenComponent<Span>(10);
                    title.AddAttribute(11, "ChildContent", (RenderFragment)(span =>
                    {
                        span.AddContent(12, "Vahvistus ");
                        span.OpenComponent<Icon>(13);
                        span.AddAttribute(14, "Name", IconName.QuestionCircle);
                        span.CloseComponent();
                    }));
                    title.CloseComponent();
                }
                else
                {
                    title.AddContent(15, TitleContent);
                }
            }));
            header.CloseComponent();

            header.OpenComponent<CloseButton>(17);
            header.CloseComponent();
        }

        private void RenderBody(RenderTreeBuilder body)
        {
            body.OpenComponent<Div>(21);
            body.AddAttribute(22, "ChildContent", (RenderFragment)(div => div.AddContent(23, BodyContent)));
            body.CloseComponent();

            body.OpenComponent<Div>(25);
            // Both status blocks stay in the tree and switch only their Visibility, driven by
            // _inProgress and _progressCompleted.
            body.AddAttribute(26, "Visibility", (_inProgress ? Visibility.Visible : Visibility.Invisible));
            body.AddAttribute(27, "ChildContent", (RenderFragment)(div => div.AddContent(28, InProgressContent)));
            body.CloseComponent();

            body.OpenComponent<Progress>(30);
            body.AddAttribute(31, "Min", Min);
            body.AddAttribute(32, "Max", Max);
            body.AddAttribute(33, "Animated", true);
            body.AddAttribute(34, "Value", Value);
            body.AddAttribute(35, "Striped", true);
            body.CloseComponent();

            body.OpenComponent<Div>(37);
            body.AddAttribute(38, "Visibility", (_progressCompleted ? Visibility.Visible : Visibility.Invisible));
            body.AddAttribute(39, "ChildContent", (RenderFragment)(div => div.AddContent(40, ReadyContent)));
            body.CloseComponent();
        }

        private void RenderFooter(RenderTreeBuilder footer)
        {
            footer.OpenComponent<Blazorise.Button>(44);
            // "Ei" and "Kyllä" are disabled from the first confirm onward, so the action cannot
            // start twice per ShowAsync. "Sulje" stays enabled except while the callback runs.
            footer.AddAttribute(45, "Disabled", _progressStarted || _inProgress);
            footer.AddAttribute(46, "Padding", Padding.Is3.OnX);
            footer.AddAttribute(47, "Color", Color.Warning);
            footer.AddAttribute(48, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAsync));
            footer.AddAttribute(49, "ChildContent", (RenderFragment)(text => text.AddContent(50, "Ei")));
            footer.CloseComponent();

            footer.OpenComponent<Blazorise.Button>(52);
            footer.AddAttribute(53, "Disabled", _progressStarted || _inProgress);
            footer.AddAttribute(54, "Color", Color.Primary);
            footer.AddAttribute(55, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmAsync));
            footer.AddAttribute(56, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(57, "Kyllä")));
            footer.CloseComponent();

            footer.OpenComponent<Blazorise.Button>(59);
            footer.AddAttribute(60, "Disabled", _inProgress);
            footer.AddAttribute(61, "Color", Color.Secondary);
            footer.AddAttribute(62, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAsync));
            footer.AddAttribute(63, "ChildContent", (RenderFragment)(text => text.AddContent(64, "Sulje")));
            footer.CloseComponent();
        }
    }
}
