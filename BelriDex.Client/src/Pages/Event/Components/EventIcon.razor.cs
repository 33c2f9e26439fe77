/*
 * Renders a single Blazorise icon for an event, picking a Font Awesome glyph from the event's
 * discipline and drawing it dimmed black with a small margin. Disciplines with no mapped glyph
 * render nothing at all.
 */
using Blazorise;
using Blazorise.Icons.FontAwesome;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models;
using BelriDex.Shared.Models.Event;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Pages.Event.Components;
public class EventIcon : ComponentBase
{
    [Parameter]
    public EventModel EventModel { get; set; } = null!;

    [Parameter]
    public IconSize Size { get; set; }

    /// <summary>
    /// Returning before OpenComponent means no markup is emitted, so unmapped disciplines leave no
    /// empty icon element behind.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        string? iconName = GetIconName();
        if (iconName == null)
        {
            return;
        }

        builder.OpenComponent<Icon>(0);
        builder.AddAttribute(1, "Name", iconName);
        builder.AddAttribute(2, "TextColor", TextColor.Black50);
        builder.AddAttribute(3, "Margin", Margin.Is1);
        // With no Size given, the enum default is passed.
        builder.AddAttribute(4, "IconSize", Size);
        builder.CloseComponent();
    }

    /// <summary>
    /// Checks run in order and the first match wins, grouping disciplines into five icon families.
    /// Any other value gives null, including enum members added later. EventModel is dereferenced
    /// without a check, so the parameter must be supplied.
    /// </summary>
    private string? GetIconName()
    {
        DisciplineType discipline = EventModel.Discipline;

        if (discipline == DisciplineType.Alpine || discipline == DisciplineType.Telemark || discipline == DisciplineType.Freestyle)
        {
            return FontAwesomeIcons.Skiing;
        }

        if (discipline == DisciplineType.Snowboard || discipline == DisciplineType.SnowboardFreestyle)
        {
            return FontAwesomeIcons.Snowboarding;
        }

        if (discipline == DisciplineType.CrossCountrySkate || discipline == DisciplineType.CrossCountryClassic)
        {
            return FontAwesomeIcons.SkiingNordic;
        }

        if (discipline == DisciplineType.MountainBike || discipline == DisciplineType.RoadBike || discipline == DisciplineType.FatBike)
        {
            return FontAwesomeIcons.Biking;
        }

        if (discipline == DisciplineType.Adaptive)
        {
            return FontAwesomeIcons.Wheelchair;
        }

        return null;
    }
}
