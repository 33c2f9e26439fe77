// Stand-in for Blazorise: enums and their Bootstrap 4 class names (written from BelriDex's callers only).
namespace Blazorise;

/// <summary>Theme colour of buttons, badges and list items.</summary>
public enum Color { Default, Primary, Secondary, Success, Danger, Warning, Light }

/// <summary>Text colour (<c>text-*</c>).</summary>
public enum TextColor { Default, Body, Muted, Danger, Warning, Success, Black50 }

/// <summary>Background colour (<c>bg-*</c>).</summary>
public enum Background { Default, Light }

/// <summary>Control size.</summary>
public enum Size { Default, Small, Medium }

/// <summary>Icon size; Default adds no class.</summary>
public enum IconSize { Default, Large }

/// <summary>Named icons (Font Awesome 5).</summary>
public enum IconName { CalendarDay, Check, Times, Delete, DollarSign, ExclamationTriangle, Question, QuestionCircle, Star }

/// <summary>Dialog width.</summary>
public enum ModalSize { Default, Large, ExtraLarge }

/// <summary>Button kind.</summary>
public enum ButtonType { Button, Submit, Link }

/// <summary>Part of an input group.</summary>
public enum AddonType { Start, Body, End }

/// <summary>Width below which a Bar collapses.</summary>
public enum Breakpoint { None, Desktop }

/// <summary>Contrast of the Bar's text.</summary>
public enum ThemeContrast { None, Light }

/// <summary>How a BarLink decides it is active.</summary>
public enum Match { Prefix, All }

/// <summary>Behaviour of a ListGroup.</summary>
public enum ListGroupMode { Static, Selectable }

/// <summary>When Validations validate: Auto validates a field when its input changes.</summary>
public enum ValidationMode { Auto }

/// <summary>CSS visibility (<c>visible</c>/<c>invisible</c>).</summary>
public enum Visibility { Default, Visible, Invisible }

/// <summary>Text alignment.</summary>
public enum TextAlignment { Default, Center }

/// <summary>Font weight.</summary>
public enum TextWeight { Default, Bold, SemiBold }

/// <summary>CSS position.</summary>
public enum Position { Default, Relative, Absolute }

/// <summary>Maps the enums to Bootstrap 4 class names.</summary>
internal static class Bs
{
    internal static string Name(Color c) => c == Color.Default ? null : c.ToString().ToLowerInvariant();

    internal static string Text(TextColor c) => c switch
    {
        TextColor.Default => null,
        TextColor.Black50 => "text-black-50",
        _ => "text-" + c.ToString().ToLowerInvariant(),
    };

    internal static string Bg(Background b) => b == Background.Light ? "bg-light" : null;

    /// <summary>"sm" for Small, else null.</summary>
    internal static string Sm(Size? s) => s == Size.Small ? "sm" : null;

    internal static string Visible(Visibility v) => v switch
    {
        Visibility.Visible => "visible",
        Visibility.Invisible => "invisible",
        _ => null,
    };

    internal static string Align(TextAlignment a) => a == TextAlignment.Center ? "text-center" : null;

    internal static string Weight(TextWeight w) => w == TextWeight.Bold ? "font-weight-bold" : null;

    /// <summary>BS4 has no semibold class, so it is an inline style.</summary>
    internal static string WeightStyle(TextWeight w) => w == TextWeight.SemiBold ? "font-weight: 600" : null;

    internal static string Pos(Position p) => p switch
    {
        Position.Relative => "position-relative",
        Position.Absolute => "position-absolute",
        _ => null,
    };
}
