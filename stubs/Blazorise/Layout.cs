// Stand-in for Blazorise: layout and text components rendered as Bootstrap 4 markup
// (written from BelriDex's callers only).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Blazorise;

/// <summary>A <c>div</c> with utility classes.</summary>
public class Div : ElementComponent
{
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }
    /// <summary>Inline style.</summary>
    [Parameter] public string Style { get; set; }
    /// <summary>Flex container utilities.</summary>
    [Parameter] public IFluentFlex Flex { get; set; }
    /// <summary>Margin utilities.</summary>
    [Parameter] public IFluentSpacing Margin { get; set; }
    /// <summary>Padding utilities.</summary>
    [Parameter] public IFluentSpacing Padding { get; set; }
    /// <summary>CSS position.</summary>
    [Parameter] public Position Position { get; set; }
    /// <summary>Width utility.</summary>
    [Parameter] public IFluentSizing Width { get; set; }
    /// <summary>Display utility.</summary>
    [Parameter] public Display Display { get; set; }
    /// <summary>Text alignment.</summary>
    [Parameter] public TextAlignment TextAlignment { get; set; }
    /// <summary>Visible/Invisible (invisible keeps its space).</summary>
    [Parameter] public Visibility Visibility { get; set; }

    /// <inheritdoc />
    protected override string ClassNames => Css(Class, Flex?.Css, Margin?.Css, Padding?.Css, Bs.Pos(Position), Width?.Css,
        Display?.Css, Bs.Align(TextAlignment), Bs.Visible(Visibility));
    /// <inheritdoc />
    protected override string StyleNames => Style;
}

/// <summary>A <c>span</c>.</summary>
public class Span : ElementComponent
{
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }
    /// <summary>Margin utilities.</summary>
    [Parameter] public IFluentSpacing Margin { get; set; }
    /// <summary>Text colour.</summary>
    [Parameter] public TextColor TextColor { get; set; }

    /// <inheritdoc />
    protected override string Tag => "span";
    /// <inheritdoc />
    protected override string ClassNames => Css(Class, Margin?.Css, Bs.Text(TextColor));
}

/// <summary>A paragraph.</summary>
public class Paragraph : ElementComponent
{
    /// <summary>Margin utilities.</summary>
    [Parameter] public IFluentSpacing Margin { get; set; }

    /// <inheritdoc />
    protected override string Tag => "p";
    /// <inheritdoc />
    protected override string ClassNames => Margin?.Css;
}

/// <summary>Bold text.</summary>
public class Strong : ElementComponent
{
    /// <inheritdoc />
    protected override string Tag => "strong";
}

/// <summary>Small text.</summary>
public class Small : ElementComponent
{
    /// <inheritdoc />
    protected override string Tag => "small";
}

/// <summary>A Bootstrap container.</summary>
public class Container : ElementComponent
{
    /// <inheritdoc />
    protected override string ClassNames => "container";
}

/// <summary>A grid row.</summary>
public class Row : ElementComponent
{
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }

    /// <inheritdoc />
    protected override string ClassNames => Css("row", Class);
}

/// <summary>A grid column; without ColumnSize an equal-width <c>col</c>.</summary>
public class Column : ElementComponent
{
    /// <summary>Column sizes.</summary>
    [Parameter] public IFluentColumn ColumnSize { get; set; }

    /// <inheritdoc />
    protected override string ClassNames => string.IsNullOrEmpty(ColumnSize?.Css) ? "col" : ColumnSize.Css;
}

/// <summary>A jumbotron.</summary>
public class Jumbotron : ElementComponent
{
    /// <summary>Background colour.</summary>
    [Parameter] public Background Background { get; set; }
    /// <summary>Padding utilities.</summary>
    [Parameter] public IFluentSpacing Padding { get; set; }

    /// <inheritdoc />
    protected override string ClassNames => Css("jumbotron", Bs.Bg(Background), Padding?.Css);
}

/// <summary>An image.</summary>
public class Image : BaseComponent
{
    /// <summary>URL or data URI.</summary>
    [Parameter] public string Source { get; set; }
    /// <summary>Scales with its parent (<c>img-fluid</c>).</summary>
    [Parameter] public bool Fluid { get; set; }
    /// <summary>Inline style.</summary>
    [Parameter] public string Style { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "img", Fluid ? "img-fluid" : null, Style);
        b.AddAttribute(5, "src", Source);
        b.CloseElement();
    }
}

/// <summary>
/// A link. With a Clicked handler and no real target (<c>To="#"</c>) it only runs the handler and
/// does not navigate.
/// </summary>
public class Link : ElementComponent
{
    /// <summary>Target URL.</summary>
    [Parameter] public string To { get; set; }
    /// <summary>Click handler.</summary>
    [Parameter] public EventCallback<MouseEventArgs> Clicked { get; set; }

    /// <inheritdoc />
    protected override string Tag => "a";

    /// <inheritdoc />
    protected override void AddRootAttributes(RenderTreeBuilder b)
    {
        b.AddAttribute(10, "href", string.IsNullOrEmpty(To) ? "#" : To);
        if (Clicked.HasDelegate)
        {
            b.AddAttribute(11, "onclick", Clicked);
            b.AddEventPreventDefaultAttribute(12, "onclick", string.IsNullOrEmpty(To) || To == "#");
        }
    }
}

/// <summary>A horizontal rule.</summary>
public class Divider : BaseComponent
{
    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "hr", null);
        b.CloseElement();
    }
}

/// <summary>A badge (<c>badge badge-{color}</c>).</summary>
public class Badge : ElementComponent
{
    /// <summary>Colour.</summary>
    [Parameter] public Color Color { get; set; }
    /// <summary>Rounded pill shape.</summary>
    [Parameter] public bool Pill { get; set; }
    /// <summary>Padding utilities.</summary>
    [Parameter] public IFluentSpacing Padding { get; set; }
    /// <summary>Margin utilities.</summary>
    [Parameter] public IFluentSpacing Margin { get; set; }
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }

    /// <inheritdoc />
    protected override string Tag => "span";
    /// <inheritdoc />
    protected override string ClassNames => Css("badge", Bs.Name(Color) is { } c ? "badge-" + c : null, Pill ? "badge-pill" : null,
        Padding?.Css, Margin?.Css, Class);
}

/// <summary>A progress bar; the width is (Value − Min) / (Max − Min), 0 when the range is empty.</summary>
public class Progress : BaseComponent
{
    /// <summary>Lower bound.</summary>
    [Parameter] public int Min { get; set; }
    /// <summary>Upper bound.</summary>
    [Parameter] public int Max { get; set; } = 100;
    /// <summary>Current value.</summary>
    [Parameter] public int? Value { get; set; }
    /// <summary>Animated stripes.</summary>
    [Parameter] public bool Animated { get; set; }
    /// <summary>Striped bar.</summary>
    [Parameter] public bool Striped { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var range = Max - Min;
        var percent = range <= 0 ? 0 : Math.Clamp(((Value ?? Min) - Min) * 100.0 / range, 0, 100);
        OpenRoot(b, 0, "div", "progress");
        b.OpenElement(5, "div");
        b.AddAttribute(6, "class", Css("progress-bar", Striped || Animated ? "progress-bar-striped" : null, Animated ? "progress-bar-animated" : null));
        b.AddAttribute(7, "role", "progressbar");
        b.AddAttribute(8, "style", $"width: {percent.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)}%");
        b.AddAttribute(9, "aria-valuenow", Value?.ToString());
        b.AddAttribute(10, "aria-valuemin", Min.ToString());
        b.AddAttribute(11, "aria-valuemax", Max.ToString());
        b.CloseElement();
        b.CloseElement();
    }
}

/// <summary>A card.</summary>
public class Card : ElementComponent
{
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }

    /// <inheritdoc />
    protected override string ClassNames => Css("card", Class);
}

/// <summary>A card header.</summary>
public class CardHeader : ElementComponent
{
    /// <summary>Flex utilities.</summary>
    [Parameter] public IFluentFlex Flex { get; set; }

    /// <inheritdoc />
    protected override string ClassNames => Css("card-header", Flex?.Css);
}

/// <summary>A card title.</summary>
public class CardTitle : ElementComponent
{
    /// <inheritdoc />
    protected override string Tag => "h5";
    /// <inheritdoc />
    protected override string ClassNames => "card-title mb-0";
}

/// <summary>A card body.</summary>
public class CardBody : ElementComponent
{
    /// <inheritdoc />
    protected override string ClassNames => "card-body";
}

/// <summary>The actions row of a card.</summary>
public class CardActions : ElementComponent
{
    /// <inheritdoc />
    protected override string ClassNames => "card-actions mt-2";
}

/// <summary>
/// A button: <c>type="button"</c> unless Type is Submit; Link gives the link look. Loading shows a
/// spinner and disables it.
/// </summary>
public class Button : ElementComponent
{
    /// <summary>Colour.</summary>
    [Parameter] public Color Color { get; set; }
    /// <summary>Click handler.</summary>
    [Parameter] public EventCallback<MouseEventArgs> Clicked { get; set; }
    /// <summary>Disabled.</summary>
    [Parameter] public bool Disabled { get; set; }
    /// <summary>Shows a spinner.</summary>
    [Parameter] public bool Loading { get; set; }
    /// <summary>Outline style.</summary>
    [Parameter] public bool Outline { get; set; }
    /// <summary>Pressed look.</summary>
    [Parameter] public bool Active { get; set; }
    /// <summary>Size.</summary>
    [Parameter] public Size? Size { get; set; }
    /// <summary>Button, Submit or Link.</summary>
    [Parameter] public ButtonType Type { get; set; }
    /// <summary>Margin utilities.</summary>
    [Parameter] public IFluentSpacing Margin { get; set; }
    /// <summary>Padding utilities.</summary>
    [Parameter] public IFluentSpacing Padding { get; set; }

    /// <inheritdoc />
    protected override string Tag => "button";

    /// <inheritdoc />
    protected override string ClassNames
    {
        get
        {
            var color = Bs.Name(Color);
            var look = Type == ButtonType.Link ? "btn-link" : color == null ? null : (Outline ? "btn-outline-" : "btn-") + color;
            return Css("btn", look, Bs.Sm(Size) != null ? "btn-sm" : null, Active ? "active" : null, Margin?.Css, Padding?.Css);
        }
    }

    /// <inheritdoc />
    protected override void AddRootAttributes(RenderTreeBuilder b)
    {
        b.AddAttribute(10, "type", Type == ButtonType.Submit ? "submit" : "button");
        b.AddAttribute(11, "disabled", Disabled || Loading);
        b.AddAttribute(12, "onclick", Clicked);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, Tag, ClassNames, StyleNames);
        AddRootAttributes(b);
        if (Loading) b.AddMarkupContent(19, "<span class=\"spinner-border spinner-border-sm mr-1\" role=\"status\" aria-hidden=\"true\"></span>");
        b.AddContent(20, ChildContent);
        b.CloseElement();
    }
}
