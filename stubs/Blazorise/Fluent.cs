// Stand-in for Blazorise: fluent utility builders (Margin, Padding, Flex, ColumnSize, Width, Display)
// producing Bootstrap 4 class names (written from BelriDex's callers only).
namespace Blazorise;

/// <summary>Spacing utility classes (margin/padding).</summary>
public interface IFluentSpacing { /// <summary>The class names.</summary>
    string Css { get; } }

/// <summary>Grid column classes.</summary>
public interface IFluentColumn { /// <summary>The class names.</summary>
    string Css { get; } }

/// <summary>Flex utility classes.</summary>
public interface IFluentFlex { /// <summary>The class names.</summary>
    string Css { get; } }

/// <summary>Sizing utility classes.</summary>
public interface IFluentSizing { /// <summary>The class names.</summary>
    string Css { get; } }

/// <summary>Breakpoint infixes: OnMobile = none (xs), OnTablet = md, OnDesktop = lg, OnWidescreen = xl.</summary>
internal static class Bp
{
    internal const string Mobile = "", Tablet = "md", Desktop = "lg", Widescreen = "xl";
    internal static string Infix(string bp) => string.IsNullOrEmpty(bp) ? "" : "-" + bp;
}

/// <summary>
/// Chain of spacing rules, e.g. <c>Margin.Is2.FromStart.IsAuto.FromEnd</c> gives <c>ml-2 mr-auto</c>.
/// Each IsN starts a rule; sides and breakpoints apply to the last rule.
/// </summary>
public sealed class FluentSpacing : IFluentSpacing
{
    private sealed class Rule { public string Size; public string Side = ""; public string Bp = ""; }
    private readonly string _kind;
    private readonly List<Rule> _rules = new();

    internal FluentSpacing(string kind) { _kind = kind; }

    private FluentSpacing Add(string size) { _rules.Add(new Rule { Size = size }); return this; }
    private FluentSpacing Side(string side) { if (_rules.Count > 0) _rules[^1].Side = side; return this; }
    private FluentSpacing At(string bp) { if (_rules.Count > 0) _rules[^1].Bp = bp; return this; }

    /// <summary>Size 0.</summary>
    public FluentSpacing Is0 => Add("0");
    /// <summary>Size 1.</summary>
    public FluentSpacing Is1 => Add("1");
    /// <summary>Size 2.</summary>
    public FluentSpacing Is2 => Add("2");
    /// <summary>Size 3.</summary>
    public FluentSpacing Is3 => Add("3");
    /// <summary>Size 4.</summary>
    public FluentSpacing Is4 => Add("4");
    /// <summary>Size 5.</summary>
    public FluentSpacing Is5 => Add("5");
    /// <summary>Auto.</summary>
    public FluentSpacing IsAuto => Add("auto");
    /// <summary>Top side.</summary>
    public FluentSpacing FromTop => Side("t");
    /// <summary>Bottom side.</summary>
    public FluentSpacing FromBottom => Side("b");
    /// <summary>Left side.</summary>
    public FluentSpacing FromStart => Side("l");
    /// <summary>Right side.</summary>
    public FluentSpacing FromEnd => Side("r");
    /// <summary>Left and right.</summary>
    public FluentSpacing OnX => Side("x");
    /// <summary>Top and bottom.</summary>
    public FluentSpacing OnY => Side("y");
    /// <summary>All sides.</summary>
    public FluentSpacing OnAll => Side("");
    /// <summary>From the smallest screens up.</summary>
    public FluentSpacing OnMobile => At(Bp.Mobile);
    /// <summary>From md up.</summary>
    public FluentSpacing OnTablet => At(Bp.Tablet);
    /// <summary>From lg up.</summary>
    public FluentSpacing OnDesktop => At(Bp.Desktop);
    /// <summary>From xl up.</summary>
    public FluentSpacing OnWidescreen => At(Bp.Widescreen);

    /// <inheritdoc />
    public string Css => string.Join(" ", _rules.Select(r => $"{_kind}{r.Side}{Bp.Infix(r.Bp)}-{r.Size}"));

    /// <inheritdoc />
    public override string ToString() => Css;
}

/// <summary>Margin builder (<c>m-*</c>).</summary>
public static class Margin
{
    /// <summary>m-1.</summary>
    public static FluentSpacing Is1 => new FluentSpacing("m").Is1;
    /// <summary>m-2.</summary>
    public static FluentSpacing Is2 => new FluentSpacing("m").Is2;
    /// <summary>m-3.</summary>
    public static FluentSpacing Is3 => new FluentSpacing("m").Is3;
    /// <summary>m-4.</summary>
    public static FluentSpacing Is4 => new FluentSpacing("m").Is4;
    /// <summary>m-auto.</summary>
    public static FluentSpacing IsAuto => new FluentSpacing("m").IsAuto;
}

/// <summary>Padding builder (<c>p-*</c>).</summary>
public static class Padding
{
    /// <summary>p-1.</summary>
    public static FluentSpacing Is1 => new FluentSpacing("p").Is1;
    /// <summary>p-2.</summary>
    public static FluentSpacing Is2 => new FluentSpacing("p").Is2;
    /// <summary>p-3.</summary>
    public static FluentSpacing Is3 => new FluentSpacing("p").Is3;
}

/// <summary>
/// Chain of grid column sizes, e.g. <c>ColumnSize.Is10.OnWidescreen.Is9.OnDesktop</c> gives
/// <c>col-xl-10 col-lg-9</c>. Breakpoints apply to the last size.
/// </summary>
public sealed class FluentColumn : IFluentColumn
{
    private sealed class Rule { public string Size; public string Bp = ""; }
    private readonly List<Rule> _rules = new();

    internal FluentColumn() { }

    private FluentColumn Add(string size) { _rules.Add(new Rule { Size = size }); return this; }
    private FluentColumn At(string bp) { if (_rules.Count > 0) _rules[^1].Bp = bp; return this; }

    /// <summary>1/12.</summary>
    public FluentColumn Is1 => Add("1");
    /// <summary>2/12.</summary>
    public FluentColumn Is2 => Add("2");
    /// <summary>3/12.</summary>
    public FluentColumn Is3 => Add("3");
    /// <summary>4/12.</summary>
    public FluentColumn Is4 => Add("4");
    /// <summary>5/12.</summary>
    public FluentColumn Is5 => Add("5");
    /// <summary>6/12.</summary>
    public FluentColumn Is6 => Add("6");
    /// <summary>7/12.</summary>
    public FluentColumn Is7 => Add("7");
    /// <summary>8/12.</summary>
    public FluentColumn Is8 => Add("8");
    /// <summary>9/12.</summary>
    public FluentColumn Is9 => Add("9");
    /// <summary>10/12.</summary>
    public FluentColumn Is10 => Add("10");
    /// <summary>11/12.</summary>
    public FluentColumn Is11 => Add("11");
    /// <summary>12/12.</summary>
    public FluentColumn Is12 => Add("12");
    /// <summary>Full width (12/12).</summary>
    public FluentColumn IsFull => Add("12");
    /// <summary>From the smallest screens up.</summary>
    public FluentColumn OnMobile => At(Bp.Mobile);
    /// <summary>From md up.</summary>
    public FluentColumn OnTablet => At(Bp.Tablet);
    /// <summary>From lg up.</summary>
    public FluentColumn OnDesktop => At(Bp.Desktop);
    /// <summary>From xl up.</summary>
    public FluentColumn OnWidescreen => At(Bp.Widescreen);

    /// <inheritdoc />
    public string Css => string.Join(" ", _rules.Select(r => $"col{Bp.Infix(r.Bp)}-{r.Size}"));

    /// <inheritdoc />
    public override string ToString() => Css;
}

/// <summary>Column size builder (<c>col-*</c>).</summary>
public static class ColumnSize
{
    /// <summary>col-1.</summary>
    public static FluentColumn Is1 => new FluentColumn().Is1;
    /// <summary>col-2.</summary>
    public static FluentColumn Is2 => new FluentColumn().Is2;
    /// <summary>col-3.</summary>
    public static FluentColumn Is3 => new FluentColumn().Is3;
    /// <summary>col-4.</summary>
    public static FluentColumn Is4 => new FluentColumn().Is4;
    /// <summary>col-6.</summary>
    public static FluentColumn Is6 => new FluentColumn().Is6;
    /// <summary>col-8.</summary>
    public static FluentColumn Is8 => new FluentColumn().Is8;
    /// <summary>col-9.</summary>
    public static FluentColumn Is9 => new FluentColumn().Is9;
    /// <summary>col-10.</summary>
    public static FluentColumn Is10 => new FluentColumn().Is10;
    /// <summary>col-11.</summary>
    public static FluentColumn Is11 => new FluentColumn().Is11;
    /// <summary>col-12.</summary>
    public static FluentColumn Is12 => new FluentColumn().Is12;
}

/// <summary>
/// Chain of flex utilities, e.g. <c>Flex.Column.OnMobile.Row.OnDesktop.Wrap.Grow.Is1</c> gives
/// <c>d-flex flex-column flex-lg-row flex-wrap flex-grow-1</c>. JustifyContent, AlignItems,
/// AlignSelf and Grow choose the group of the next value; breakpoints apply to the last rule.
/// A chain of AlignSelf rules only (a flex item) emits no <c>d-flex</c>.
/// </summary>
public sealed class FluentFlex : IFluentFlex
{
    private sealed class Rule { public string Prefix; public string Value; public string Bp = ""; }
    private readonly List<Rule> _rules = new();
    private string _pending;

    internal FluentFlex() { }

    private FluentFlex Add(string prefix, string value) { _rules.Add(new Rule { Prefix = prefix, Value = value }); return this; }
    private FluentFlex Pend(string prefix) { _pending = prefix; return this; }
    private FluentFlex Value(string value) => Add(_pending ?? "justify-content", value);
    private FluentFlex At(string bp) { if (_rules.Count > 0) _rules[^1].Bp = bp; return this; }

    /// <summary>flex-row.</summary>
    public FluentFlex Row => Add("flex", "row");
    /// <summary>flex-column.</summary>
    public FluentFlex Column => Add("flex", "column");
    /// <summary>flex-wrap.</summary>
    public FluentFlex Wrap => Add("flex", "wrap");
    /// <summary>Starts a flex-grow value (<c>.Is1</c>).</summary>
    public FluentFlex Grow => Pend("flex-grow");
    /// <summary>Starts a justify-content value.</summary>
    public FluentFlex JustifyContent => Pend("justify-content");
    /// <summary>Starts an align-items value.</summary>
    public FluentFlex AlignItems => Pend("align-items");
    /// <summary>Starts an align-self value.</summary>
    public FluentFlex AlignSelf => Pend("align-self");
    /// <summary>Value 1 (flex-grow-1).</summary>
    public FluentFlex Is1 => Value("1");
    /// <summary>Value start.</summary>
    public FluentFlex Start => Value("start");
    /// <summary>Value center.</summary>
    public FluentFlex Center => Value("center");
    /// <summary>Value between.</summary>
    public FluentFlex Between => Value("between");
    /// <summary>Value stretch.</summary>
    public FluentFlex Stretch => Value("stretch");
    /// <summary>From the smallest screens up.</summary>
    public FluentFlex OnMobile => At(Bp.Mobile);
    /// <summary>From md up.</summary>
    public FluentFlex OnTablet => At(Bp.Tablet);
    /// <summary>From lg up.</summary>
    public FluentFlex OnDesktop => At(Bp.Desktop);
    /// <summary>From xl up.</summary>
    public FluentFlex OnWidescreen => At(Bp.Widescreen);

    /// <inheritdoc />
    public string Css
    {
        get
        {
            var classes = _rules.Select(r => $"{r.Prefix}{Bp.Infix(r.Bp)}-{r.Value}");
            return _rules.All(r => r.Prefix == "align-self") ? string.Join(" ", classes) : string.Join(" ", classes.Prepend("d-flex"));
        }
    }

    /// <inheritdoc />
    public override string ToString() => Css;
}

/// <summary>Flex builder.</summary>
public static class Flex
{
    /// <summary>d-flex flex-row.</summary>
    public static FluentFlex Row => new FluentFlex().Row;
    /// <summary>d-flex flex-column.</summary>
    public static FluentFlex Column => new FluentFlex().Column;
    /// <summary>d-flex flex-wrap.</summary>
    public static FluentFlex Wrap => new FluentFlex().Wrap;
    /// <summary>justify-content-*.</summary>
    public static FluentFlex JustifyContent => new FluentFlex().JustifyContent;
    /// <summary>align-items-*.</summary>
    public static FluentFlex AlignItems => new FluentFlex().AlignItems;
    /// <summary>align-self-* (a flex item; no d-flex).</summary>
    public static FluentFlex AlignSelf => new FluentFlex().AlignSelf;
}

/// <summary>Width utility (<c>w-25</c>, <c>w-50</c>, <c>w-100</c>).</summary>
public sealed class Width : IFluentSizing
{
    private Width(string css) { Css = css; }

    /// <inheritdoc />
    public string Css { get; }

    /// <summary>w-25.</summary>
    public static Width Is25 => new("w-25");
    /// <summary>w-50.</summary>
    public static Width Is50 => new("w-50");
    /// <summary>w-100.</summary>
    public static Width Is100 => new("w-100");

    /// <inheritdoc />
    public override string ToString() => Css;
}

/// <summary>Display utility: None gives <c>d-none</c>, InlineBlock <c>d-inline-block</c>, Always nothing.</summary>
public sealed class Display
{
    private Display(string css) { Css = css; }

    /// <summary>The class name (empty for Always).</summary>
    public string Css { get; }

    /// <summary>Always shown (no class).</summary>
    public static Display Always => new("");
    /// <summary>d-none.</summary>
    public static Display None => new("d-none");
    /// <summary>d-inline-block.</summary>
    public static Display InlineBlock => new("d-inline-block");

    /// <inheritdoc />
    public override string ToString() => Css;
}
