// Stand-in for Blazorise: Icon (Font Awesome 5 markup; written from BelriDex's callers only).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

/// <summary>Turns an icon name (a class string or an <see cref="IconName"/>) into Font Awesome classes.</summary>
internal static class IconClass
{
    /// <summary>The classes, or null for no or an undefined icon.</summary>
    internal static string Of(object name) => name switch
    {
        string s when !string.IsNullOrWhiteSpace(s) => s,
        IconName n => n switch
        {
            IconName.CalendarDay => "fas fa-calendar-day",
            IconName.Check => "fas fa-check",
            IconName.Times => "fas fa-times",
            IconName.Delete => "fas fa-trash",
            IconName.DollarSign => "fas fa-dollar-sign",
            IconName.ExclamationTriangle => "fas fa-exclamation-triangle",
            IconName.Question => "fas fa-question",
            IconName.QuestionCircle => "fas fa-question-circle",
            IconName.Star => "fas fa-star",
            _ => null,
        },
        _ => null,
    };
}

/// <summary>An icon (<c>&lt;i class="fas fa-…"&gt;</c>). An undefined icon name renders nothing.</summary>
public class Icon : BaseComponent
{
    /// <summary>A FontAwesomeIcons class string or an <see cref="IconName"/>.</summary>
    [Parameter] public object Name { get; set; }
    /// <summary>Margin utilities.</summary>
    [Parameter] public IFluentSpacing Margin { get; set; }
    /// <summary>Text colour.</summary>
    [Parameter] public TextColor TextColor { get; set; }
    /// <summary>Icon size; Large gives <c>fa-lg</c>.</summary>
    [Parameter] public IconSize? IconSize { get; set; }
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }
    /// <summary>Flex utilities (as a flex item).</summary>
    [Parameter] public IFluentFlex Flex { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var icon = IconClass.Of(Name);
        if (icon == null) return;
        var size = IconSize == global::Blazorise.IconSize.Large ? "fa-lg" : null;
        OpenRoot(b, 0, "i", Css(icon, size, Bs.Text(TextColor), Margin?.Css, Flex?.Css, Class));
        b.AddAttribute(5, "aria-hidden", "true");
        b.CloseElement();
    }
}
