/*
 * Renders a confirmation dialog by hand as a container div that is hidden with an inline
 * display:none whenever Visible is false. The container holds a title, a body supplied by the
 * caller and two Blazorise buttons. The Ei button hides the dialog and reports false through
 * VisibleChanged, which supports two-way binding of Visible. The Kyllä button hides the dialog and
 * invokes OnConfirmCallback, but it does not raise VisibleChanged. The parent drives visibility
 * through the Visible parameter, while the buttons change only the component's own copy.
 */
using Blazorise;
using BlazorComponentUtilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Shared.Components;

public class ConfirmationOverlay : ComponentBase
    {
        [Parameter]
        public EventCallback OnConfirmCallback { get; set; }

        [Parameter]
        public EventCallback<bool> VisibleChanged { get; set; }

        [Parameter]
        public RenderFragment Body { get; set; }

        /// <summary>
        /// Default title used when the parent passes none: an h3 with class mb-0 holding the text
        /// Varmistus.
        /// </summary>
        [Parameter]
        public RenderFragment Title { get; set; } = builder =>
        {
            builder.OpenElement(0, "h3");
            builder.AddAttribute(1, "class", "mb-0");
            builder.AddContent(2, "Varmistus");
            builder.CloseElement();
        };

        [Parameter]
        public bool Visible { get; set; }

        /// <summary>
        /// Adds the display:none rule only while Visible is false, so a visible dialog gets no
        /// display override from this component.
        /// </summary>
        private string ContainerStyle => new StyleBuilder()
            .AddStyle("display", "none", when: !Visible).Build();

        /// <summary>
        /// Visible is set to false locally before the callback runs, but the parent is not told
        /// through VisibleChanged. A parent that binds Visible must reset its own value, or its
        /// next render passing true will keep the dialog shown.
        /// </summary>
        private async Task YesAsync()
        {
            Visible = false;
            await OnConfirmCallback.InvokeAsync();
        }

        private async Task NoAsync()
        {
            Visible = false;
            await VisibleChanged.InvokeAsync(Visible);
        }

        /// <summary>
        /// Sequence numbers are fixed constants, which Blazor's diffing relies on. The two buttons
        /// sit inside confirmation-buttons after the title and body, with Ei first and Kyllä
        /// second.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "confirmation-container");
            builder.AddAttribute(2, "style", ContainerStyle);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "confirmation-content");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "confirmation-title");
            builder.AddContent(7, Title);
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "confirmation-body");
            builder.AddContent(10, Body);
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "confirmation-buttons");

            builder.OpenComponent<Button>(13);
            builder.AddAttribute(14, "Color", Color.Secondary);
            builder.AddAttribute(15, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, NoAsync));
            builder.AddAttribute(16, "Margin", Margin.Is1.FromEnd);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(18, "Ei")));
            builder.CloseComponent();

            builder.OpenComponent<Button>(19);
            builder.AddAttribute(20, "Color", Color.Primary);
            builder.AddAttribute(21, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, YesAsync));
            builder.AddAttribute(22, "Margin", Margin.Is1.FromStart);
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddMarkupContent(24, "Kyllä")));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
