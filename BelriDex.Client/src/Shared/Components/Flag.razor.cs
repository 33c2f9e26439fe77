/*
 * Renders a div with the caller's CssClass, and inside it a span carrying flag CSS classes chosen
 * from Language plus the caller's inline style. A language with no mapping leaves the div empty.
 */
using BelriDex.Shared.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Shared.Components;

public class Flag : ComponentBase
{
    [Parameter]
    public LanguageType Language { get; set; }

    [Parameter]
    public string CssClass { get; set; } = null!;

    [Parameter]
    public string CssStyle { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", CssClass);

        string? flagClass = GetFlagClass();
        if (flagClass != null)
        {
            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "class", flagClass);
            builder.AddAttribute(4, "style", CssStyle);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Each mapped language returns the base class "fi" plus a country class; English, for example,
    /// gives "fi fi-gb". Any other value gives null, so no span is rendered.
    /// </summary>
    private string? GetFlagClass()
    {
        return Language switch
        {
            LanguageType.Finnish => "fi fi-fi",
            LanguageType.English => "fi fi-gb",
            LanguageType.Swedish => "fi fi-se",
            LanguageType.German => "fi fi-de",
            LanguageType.Estonian => "fi fi-ee",
            _ => null
        };
    }
}
