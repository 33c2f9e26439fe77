using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Shared.Components;

/// <summary>
/// Full-page overlay with a spinner, shown while Visible is true. It covers the whole viewport and
/// catches clicks, so nothing can be pressed while data loads or saves.
/// </summary>
public class Loading : ComponentBase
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
        builder.AddAttribute(1, "class", "loading-overlay d-flex justify-content-center align-items-center");
        builder.AddAttribute(2, "style", "position: fixed; top: 0; left: 0; width: 100%; height: 100%; z-index: 2000; background-color: rgba(255,255,255,0.6)");
        builder.AddMarkupContent(3, "<div class=\"spinner-border text-primary\" role=\"status\"><span class=\"sr-only\">Ladataan...</span></div>");
        builder.CloseElement();
    }
}
