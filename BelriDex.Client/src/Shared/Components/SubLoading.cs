using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Shared.Components;

/// <summary>
/// Spinner overlay over one part of a page, shown while Visible is true. It fills the nearest
/// positioned parent, so it is placed inside an element with the overlay-container class (a card
/// or a container with position: relative).
/// </summary>
public class SubLoading : ComponentBase
{
    [Parameter]
    public bool Visible { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Visible)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sub-loading-overlay d-flex justify-content-center align-items-center");
        builder.AddAttribute(2, "style", "position: absolute; top: 0; left: 0; width: 100%; height: 100%; min-height: 3rem; z-index: 1000; background-color: rgba(255,255,255,0.6)");
        builder.AddMarkupContent(3, "<div class=\"spinner-border text-primary\" role=\"status\"><span class=\"sr-only\">Ladataan...</span></div>");
        builder.CloseElement();
    }
}
