// Stand-in for Blazorise: shared base of the stand-in components (written from BelriDex's callers only).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

/// <summary>
/// Base of every stand-in component: captures unmatched attributes and splats them on the root
/// element, merging a caller's <c>class</c>/<c>style</c> with the component's own.
/// </summary>
public abstract class BaseComponent : ComponentBase
{
    /// <summary>Attributes the component does not declare; rendered on its root element.</summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object> Attributes { get; set; }

    /// <summary>Joins the non-empty class names with spaces.</summary>
    internal static string Css(params string[] parts) => string.Join(" ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));

    /// <summary>Joins the non-empty style declarations with "; ".</summary>
    internal static string Styles(params string[] parts) => string.Join("; ", parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim().TrimEnd(';')));

    /// <summary>Reads an unmatched attribute by name, ignoring case.</summary>
    internal string Attr(string name)
    {
        if (Attributes == null) return null;
        foreach (var pair in Attributes)
        {
            if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase)) return pair.Value?.ToString();
        }
        return null;
    }

    /// <summary>
    /// Opens the root element with the unmatched attributes and the merged class and style.
    /// Uses the sequence numbers <paramref name="seq"/> to <paramref name="seq"/>+3.
    /// </summary>
    internal void OpenRoot(RenderTreeBuilder b, int seq, string tag, string cls, string style = null)
    {
        b.OpenElement(seq, tag);
        b.AddMultipleAttributes(seq + 1, Attributes);
        var c = Css(cls, Attr("class"));
        if (c.Length > 0) b.AddAttribute(seq + 2, "class", c);
        var s = Styles(style, Attr("style"));
        if (s.Length > 0) b.AddAttribute(seq + 3, "style", s);
    }

    /// <summary>Renders <paramref name="content"/> inside a fixed cascading value of <paramref name="value"/>.</summary>
    internal static void Cascade<T>(RenderTreeBuilder b, int seq, T value, RenderFragment content)
    {
        b.OpenComponent<CascadingValue<T>>(seq);
        b.AddAttribute(seq + 1, "Value", value);
        b.AddAttribute(seq + 2, "IsFixed", true);
        b.AddAttribute(seq + 3, "ChildContent", content);
        b.CloseComponent();
    }

    /// <summary>Re-renders from outside the render cycle (after awaits, from other components).</summary>
    internal void Refresh() => _ = InvokeAsync(StateHasChanged);
}

/// <summary>
/// A component that renders one element with its own classes around <see cref="ChildContent"/>.
/// </summary>
public abstract class ElementComponent : BaseComponent
{
    /// <summary>Content of the element.</summary>
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>Element name.</summary>
    protected virtual string Tag => "div";

    /// <summary>Own class names.</summary>
    protected virtual string ClassNames => null;

    /// <summary>Own inline style.</summary>
    protected virtual string StyleNames => null;

    /// <summary>Adds extra attributes or event handlers to the root element (use sequence numbers 10 to 19).</summary>
    protected virtual void AddRootAttributes(RenderTreeBuilder b) { }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, Tag, ClassNames, StyleNames);
        AddRootAttributes(b);
        b.AddContent(20, ChildContent);
        b.CloseElement();
    }
}
