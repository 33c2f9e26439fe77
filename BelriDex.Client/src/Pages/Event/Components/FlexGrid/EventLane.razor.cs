/*
 * Renders one horizontal lane for a single InstructorShift, sized and tinted through the
 * FlexViewModel that FlexGrid cascades down. BuildRenderTree opens the full-width lane, and its
 * content is a fixed-width pane. RenderInstructorDetails fills that pane with a name row, language
 * flags, a phone link and the skills summary, and RenderNameRow picks one of three name layouts
 * from the shift's flags. Each nested RenderFragment is a method or lambda that Blazor calls
 * later, so it reads the component's state at render time.
 */
using BlazorComponentUtilities;
using Blazorise;
using Blazorise.Icons.FontAwesome;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Pages.Event.Components.FlexGrid;
public class EventLane : ComponentBase
{
    [Parameter]
    public InstructorShift InstructorShift { get; set; } = null!;

    [CascadingParameter]
    public FlexViewModel ViewModel { get; set; } = null!;

    /// <summary>
    /// Height comes from ViewModel.EventLaneHeight (110px unless changed), so every lane shares one
    /// value; the red tint is added only when isGhost is true.
    /// </summary>
    private string EventLaneStyle(bool isGhost)
        => new StyleBuilder()
            .AddStyle("height", $"{ViewModel.EventLaneHeight}px")
            .AddStyle("background-color", "rgba(255,64,64,0.2)", when: isGhost)
            .AddStyle("border-top: 1px solid silver")
            .Build();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Nothing is rendered until the InstructorShift parameter is set, because the nested
        // fragments below dereference it without checks.
        if (InstructorShift == null)
            return;

        builder.OpenComponent<Div>(0);
        builder.AddAttribute(1, "Width", Width.Is100);
        builder.AddAttribute(2, "Style", EventLaneStyle(InstructorShift.IsGhost));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderInstructorPane);
        builder.CloseComponent();
    }

    /// <summary>
    /// A fixed 150px column whose children are spread between top and bottom, aligned to the start,
    /// with small padding on both sides.
    /// </summary>
    private void RenderInstructorPane(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddAttribute(1, "Style", "width: 150px");
        builder.AddAttribute(2, "Flex", Flex.Column.JustifyContent.Between.AlignItems.Start);
        builder.AddAttribute(3, "Padding", Padding.Is1.FromStart.Is1.FromEnd);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderInstructorDetails);
        builder.CloseComponent();
    }

    private void RenderInstructorDetails(RenderTreeBuilder builder)
    {
        var instructor = InstructorShift.Instructor;

        builder.OpenComponent<Div>(0);
        builder.AddAttribute(1, "Flex", Flex.Row.AlignSelf.Stretch);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderNameRow);
        builder.CloseComponent();

        builder.OpenComponent<Div>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(flags =>
        {
            // One Flag is rendered per language, in collection order; an empty Languages
            // collection leaves this div empty.
            foreach (var language in instructor.Languages)
            {
                flags.OpenComponent<Flag>(0);
                flags.AddAttribute(1, "CssStyle", "border: 1px solid silver");
                flags.AddAttribute(2, "CssClass", "d-inline-block mr-1");
                flags.AddAttribute(3, "Language", language);
                flags.CloseComponent();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<Div>(5);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(phone =>
        {
            phone.OpenComponent<Small>(0);
            phone.AddAttribute(1, "ChildContent", (RenderFragment)(link =>
            {
                link.OpenElement(0, "a");
                // The phone text doubles as a tel: link, and the number is inserted exactly as
                // stored, without formatting.
                link.AddAttribute(1, "href", "tel:" + instructor.Phone);
                link.AddContent(2, instructor.Phone);
                link.CloseElement();
            }));
            phone.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Div>(7);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(skills =>
        {
            // Tenant settings come from the cascaded view model's TenantSetting, and ShowAll is
            // fixed to false here.
            skills.OpenComponent<InstructorSkills>(0);
            skills.AddAttribute(1, "TenantSettings", ViewModel.TenantSetting);
            skills.AddAttribute(2, "InstructorModel", instructor);
            skills.AddAttribute(3, "ShowAll", false);
            skills.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderNameRow(RenderTreeBuilder builder)
    {
        var shortName = InstructorShift.Instructor.ShortName;

        // Ghost is checked before planned, so a shift with both flags gets the ghost layout; only
        // the planned branch renders the name in bold.
        if (InstructorShift.IsGhost)
        {
            builder.OpenComponent<Div>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(name => name.AddContent(0, shortName)));
            builder.CloseComponent();
            RenderIcon(builder, 2, FontAwesomeIcons.Ghost);
        }
        else if (InstructorShift.IsPlanned)
        {
            // Each branch uses its own sequence range (0–4, 10–14, 20–21, with RenderIcon taking
            // three numbers from its start), so the diff treats the layouts as distinct; any new
            // sequence numbers must stay outside these ranges.
            builder.OpenComponent<Div>(10);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(name =>
            {
                name.OpenComponent<Strong>(0);
                name.AddAttribute(1, "ChildContent", (RenderFragment)(strong => strong.AddContent(0, shortName)));
                name.CloseComponent();
            }));
            builder.CloseComponent();
            RenderIcon(builder, 12, IconName.Star);
        }
        else
        {
            builder.OpenComponent<Div>(20);
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(name => name.AddContent(0, shortName)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Pushes the icon to the far end of the name row with an automatic start margin; it uses
    /// sequence, sequence+1 and sequence+2, so callers must leave those three numbers free.
    /// </summary>
    private static void RenderIcon(RenderTreeBuilder builder, int sequence, object iconName)
    {
        builder.OpenComponent<Div>(sequence);
        builder.AddAttribute(sequence + 1, "Margin", Margin.IsAuto.FromStart);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(icon =>
        {
            icon.OpenComponent<Icon>(0);
            icon.AddAttribute(1, "Name", iconName);
            icon.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
