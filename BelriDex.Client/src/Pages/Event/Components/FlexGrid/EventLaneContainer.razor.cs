/*
 * Stacks one EventLane for each entry in the cascaded ViewModel.InstructorShifts, in list order,
 * inside a full-width column that is absolutely positioned HeaderOffSet pixels (50 by default)
 * from the top of its positioned ancestor.
 */
using BlazorComponentUtilities;
using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Pages.Event.Components.FlexGrid;
public class EventLaneContainer : ComponentBase
{
    [CascadingParameter]
    public FlexViewModel ViewModel { get; set; } = null!;

    private string EventLaneContainerStyle => 
        new StyleBuilder()
            .AddStyle("top", $"{ViewModel.HeaderOffSet}px")
            .Build();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddAttribute(1, "Position", Position.Absolute);
        builder.AddAttribute(2, "Flex", Flex.Column);
        builder.AddAttribute(3, "Width", Width.Is100);
        builder.AddAttribute(4, "id", "event-lane-container");
        builder.AddAttribute(5, "Style", EventLaneContainerStyle);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(lanes =>
        {
            foreach (var instructorShift in ViewModel.InstructorShifts)
            {
                // All lanes share sequence 7 and have no key, so on re-render they are matched by
                // position: reordering shifts updates the existing lanes' parameters rather than
                // moving them.
                lanes.OpenComponent<EventLane>(7);
                lanes.AddAttribute(8, "InstructorShift", instructorShift);
                lanes.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
