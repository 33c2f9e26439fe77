/*
 * Wraps the grid content in a gray, rounded, relatively positioned box with id outer-container,
 * which makes it the reference box for absolutely positioned children such as the event lane
 * container.
 */
using BlazorComponentUtilities;
using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Pages.Event.Components.FlexGrid;

public class OuterContainer : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    private string OuterContainerStyle =>
        new StyleBuilder()
            .AddStyle("border", "1px solid gray")
            .AddStyle("border-radius", "4px")
            .Build();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddAttribute(1, "Position", Position.Relative);
        builder.AddAttribute(2, "Style", OuterContainerStyle);
        builder.AddAttribute(3, "id", "outer-container");
        // ChildContent is rendered inside the Blazorise Div; when it is null nothing is added and
        // the box stays empty.
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, ChildContent)));
        builder.CloseComponent();
    }
}
