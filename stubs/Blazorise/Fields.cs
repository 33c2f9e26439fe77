// Stand-in for Blazorise: form field layout (Field, FieldLabel, FieldBody, FieldHelp, Fields) and
// input groups (Addons, Addon, AddonLabel) as Bootstrap 4 markup (written from BelriDex's callers only).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

/// <summary>A form group; Horizontal makes it a grid row (<c>form-group row</c>).</summary>
public class Field : ElementComponent
{
    /// <summary>Label and body side by side.</summary>
    [Parameter] public bool Horizontal { get; set; }
    /// <summary>Flex utilities.</summary>
    [Parameter] public IFluentFlex Flex { get; set; }
    /// <summary>Display utility (None hides the field).</summary>
    [Parameter] public Display Display { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "div", Css("form-group", Horizontal ? "row" : null, Flex?.Css, Display?.Css));
        Cascade(b, 10, this, ChildContent);
        b.CloseElement();
    }
}

/// <summary>A field label; in a horizontal field a grid column (<c>col-form-label</c>).</summary>
public class FieldLabel : ElementComponent
{
    [CascadingParameter] private Field ParentField { get; set; }

    /// <summary>Column sizes.</summary>
    [Parameter] public IFluentColumn ColumnSize { get; set; }
    /// <summary>Font weight.</summary>
    [Parameter] public TextWeight TextWeight { get; set; }
    /// <summary>Text colour.</summary>
    [Parameter] public TextColor TextColor { get; set; }

    /// <inheritdoc />
    protected override string Tag => "label";
    /// <inheritdoc />
    protected override string ClassNames
    {
        get
        {
            var horizontal = ParentField?.Horizontal == true;
            var cols = string.IsNullOrEmpty(ColumnSize?.Css) ? (horizontal ? "col-auto" : null) : ColumnSize.Css;
            return Css(horizontal ? "col-form-label" : null, cols, Bs.Weight(TextWeight), Bs.Text(TextColor));
        }
    }
    /// <inheritdoc />
    protected override string StyleNames => Bs.WeightStyle(TextWeight);
}

/// <summary>The input part of a field; in a horizontal field a grid column.</summary>
public class FieldBody : ElementComponent
{
    [CascadingParameter] private Field ParentField { get; set; }

    /// <summary>Column sizes.</summary>
    [Parameter] public IFluentColumn ColumnSize { get; set; }
    /// <summary>Margin utilities.</summary>
    [Parameter] public IFluentSpacing Margin { get; set; }

    /// <inheritdoc />
    protected override string ClassNames =>
        Css(string.IsNullOrEmpty(ColumnSize?.Css) ? (ParentField?.Horizontal == true ? "col" : null) : ColumnSize.Css, Margin?.Css);
}

/// <summary>Help text under an input.</summary>
public class FieldHelp : ElementComponent
{
    /// <inheritdoc />
    protected override string Tag => "small";
    /// <inheritdoc />
    protected override string ClassNames => "form-text text-muted";
}

/// <summary>A row of fields (<c>form-row</c>).</summary>
public class Fields : ElementComponent
{
    /// <inheritdoc />
    protected override string ClassNames => "form-row";
}

/// <summary>An input group (<c>input-group</c>).</summary>
public class Addons : ElementComponent
{
    /// <summary>Small gives <c>input-group-sm</c>.</summary>
    [Parameter] public Size? Size { get; set; }
    /// <summary>Margin utilities.</summary>
    [Parameter] public IFluentSpacing Margin { get; set; }

    /// <inheritdoc />
    protected override string ClassNames => Css("input-group", Bs.Sm(Size) != null ? "input-group-sm" : null, Margin?.Css);
}

/// <summary>
/// A part of an input group: Start is <c>input-group-prepend</c>, End <c>input-group-append</c>;
/// Body puts its content straight into the group (so inputs size as group controls).
/// </summary>
public class Addon : ElementComponent
{
    /// <summary>Start, Body or End.</summary>
    [Parameter] public AddonType AddonType { get; set; } = AddonType.Body;

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        if (AddonType == AddonType.Body && (Attributes == null || Attributes.Count == 0))
        {
            b.AddContent(0, ChildContent);
            return;
        }
        var cls = AddonType switch { AddonType.Start => "input-group-prepend", AddonType.End => "input-group-append", _ => null };
        OpenRoot(b, 1, "div", cls);
        b.AddContent(10, ChildContent);
        b.CloseElement();
    }
}

/// <summary>Text in an input group (<c>input-group-text</c>).</summary>
public class AddonLabel : ElementComponent
{
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }

    /// <inheritdoc />
    protected override string Tag => "span";
    /// <inheritdoc />
    protected override string ClassNames => Css("input-group-text", Class);
}
