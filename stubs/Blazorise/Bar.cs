// Stand-in for Blazorise: Bar (navbar) family as Bootstrap 4 navbar markup; the collapse and the
// dropdowns open and close by C# state, no JavaScript (written from BelriDex's callers only).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace Blazorise;

/// <summary>
/// A navbar. Below its breakpoint the BarMenu is collapsed or open by the Bar's own state:
/// BarToggler flips it, <see cref="Visible"/> sets it only when the value passed changes.
/// </summary>
public class Bar : ElementComponent
{
    private bool _open = true;
    private bool? _lastVisibleParameter;

    /// <summary>Desktop gives <c>navbar-expand-lg</c>.</summary>
    [Parameter] public Breakpoint Breakpoint { get; set; }
    /// <summary>Light gives <c>navbar-light</c>.</summary>
    [Parameter] public ThemeContrast ThemeContrast { get; set; }
    /// <summary>Background colour.</summary>
    [Parameter] public Background Background { get; set; }
    /// <summary>Whether the collapsible menu starts open.</summary>
    [Parameter] public bool Visible { get; set; } = true;

    internal bool MenuOpen => _open;

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        if (Visible != _lastVisibleParameter)
        {
            _lastVisibleParameter = Visible;
            _open = Visible;
        }
    }

    internal void ToggleMenu()
    {
        _open = !_open;
        StateHasChanged();
    }

    internal void CloseMenu()
    {
        if (!_open || _lastVisibleParameter == true) return;
        _open = false;
        StateHasChanged();
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var expand = Breakpoint == Breakpoint.Desktop ? "navbar-expand-lg" : "navbar-expand";
        OpenRoot(b, 0, "nav", Css("navbar", expand, ThemeContrast == ThemeContrast.Light ? "navbar-light" : null, Bs.Bg(Background)));
        Cascade(b, 10, this, ChildContent);
        b.CloseElement();
    }
}

/// <summary>The brand area.</summary>
public class BarBrand : ElementComponent
{
    /// <inheritdoc />
    protected override string ClassNames => "navbar-brand";
}

/// <summary>The hamburger button that opens and closes the BarMenu.</summary>
public class BarToggler : BaseComponent
{
    [CascadingParameter] private Bar ParentBar { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "button", "navbar-toggler");
        b.AddAttribute(10, "type", "button");
        b.AddAttribute(11, "aria-label", "Toggle navigation");
        b.AddAttribute(12, "aria-expanded", ParentBar?.MenuOpen == true ? "true" : "false");
        b.AddAttribute(13, "onclick", EventCallback.Factory.Create(this, () => ParentBar?.ToggleMenu()));
        b.AddMarkupContent(14, "<span class=\"navbar-toggler-icon\"></span>");
        b.CloseElement();
    }
}

/// <summary>The collapsible part of the bar.</summary>
public class BarMenu : ElementComponent
{
    [CascadingParameter] private Bar ParentBar { get; set; }

    /// <inheritdoc />
    protected override string ClassNames => Css("collapse navbar-collapse", ParentBar?.MenuOpen != false ? "show" : null);
}

/// <summary>Items on the left.</summary>
public class BarStart : ElementComponent
{
    /// <inheritdoc />
    protected override string Tag => "ul";
    /// <inheritdoc />
    protected override string ClassNames => "navbar-nav mr-auto";
}

/// <summary>Items on the right.</summary>
public class BarEnd : ElementComponent
{
    /// <inheritdoc />
    protected override string Tag => "ul";
    /// <inheritdoc />
    protected override string ClassNames => "navbar-nav ml-auto";
}

/// <summary>An item of BarStart/BarEnd.</summary>
public class BarItem : ElementComponent
{
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }

    /// <inheritdoc />
    protected override string Tag => "li";
    /// <inheritdoc />
    protected override string ClassNames => Css("nav-item", Class);
}

/// <summary>
/// A bar link. With <see cref="To"/> it navigates and is <c>active</c> on a matching URL (Match.All:
/// exact, else prefix); with only <see cref="Clicked"/> it runs the handler without navigating.
/// A click closes an open dropdown and the collapsed menu.
/// </summary>
public class BarLink : ElementComponent
{
    [CascadingParameter] private Bar ParentBar { get; set; }
    [CascadingParameter] private BarDropdown ParentDropdown { get; set; }
    [CascadingParameter] private BarDropdownItem ParentItem { get; set; }

    /// <summary>Target URL.</summary>
    [Parameter] public string To { get; set; }
    /// <summary>How the active state is matched.</summary>
    [Parameter] public Match Match { get; set; }
    /// <summary>Click handler.</summary>
    [Parameter] public EventCallback<MouseEventArgs> Clicked { get; set; }

    private async Task OnClick(MouseEventArgs e)
    {
        ParentDropdown?.Close();
        ParentBar?.CloseMenu();
        await Clicked.InvokeAsync(e);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var cls = Css(ParentItem != null ? "dropdown-item" : "nav-link", Attr("class"));
        var onclick = EventCallback.Factory.Create<MouseEventArgs>(this, OnClick);
        if (!string.IsNullOrEmpty(To))
        {
            b.OpenComponent<NavLink>(0);
            b.AddMultipleAttributes(1, Attributes?.Where(a => !string.Equals(a.Key, "class", StringComparison.OrdinalIgnoreCase)));
            b.AddAttribute(2, "class", cls);
            b.AddAttribute(3, "href", To);
            b.AddAttribute(4, "Match", Match == Match.All ? NavLinkMatch.All : NavLinkMatch.Prefix);
            b.AddAttribute(5, "onclick", onclick);
            b.AddAttribute(6, "ChildContent", ChildContent);
            b.CloseComponent();
            return;
        }
        OpenRoot(b, 10, "a", ParentItem != null ? "dropdown-item" : "nav-link");
        b.AddAttribute(20, "href", "#");
        b.AddAttribute(21, "role", "button");
        b.AddAttribute(22, "onclick", onclick);
        b.AddEventPreventDefaultAttribute(23, "onclick", true);
        b.AddContent(24, ChildContent);
        b.CloseElement();
    }
}

/// <summary>An icon in a bar link.</summary>
public class BarIcon : BaseComponent
{
    /// <summary>A FontAwesomeIcons class string or an <see cref="IconName"/>.</summary>
    [Parameter] public object IconName { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var icon = IconClass.Of(IconName);
        if (icon == null) return;
        OpenRoot(b, 0, "i", Css(icon, "mr-1"));
        b.AddAttribute(10, "aria-hidden", "true");
        b.CloseElement();
    }
}

/// <summary>
/// A dropdown in the bar, opened and closed by its toggle. While open, a transparent layer behind
/// the menu closes it on an outside click.
/// </summary>
public class BarDropdown : ElementComponent
{
    private bool _open;

    /// <summary>Aligns the menu to the right edge.</summary>
    [Parameter] public bool RightAligned { get; set; }

    internal bool IsOpen => _open;

    internal void Toggle()
    {
        _open = !_open;
        StateHasChanged();
    }

    internal void Close()
    {
        if (!_open) return;
        _open = false;
        StateHasChanged();
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "div", Css("dropdown", _open ? "show" : null));
        if (_open)
        {
            b.OpenElement(10, "div");
            b.AddAttribute(11, "style", "position: fixed; top: 0; right: 0; bottom: 0; left: 0; z-index: 999");
            b.AddAttribute(12, "onclick", EventCallback.Factory.Create(this, Close));
            b.CloseElement();
        }
        Cascade(b, 20, this, ChildContent);
        b.CloseElement();
    }
}

/// <summary>The link that opens and closes its BarDropdown.</summary>
public class BarDropdownToggle : ElementComponent
{
    [CascadingParameter] private BarDropdown ParentDropdown { get; set; }

    /// <inheritdoc />
    protected override string Tag => "a";
    /// <inheritdoc />
    protected override string ClassNames => "nav-link dropdown-toggle";

    /// <inheritdoc />
    protected override void AddRootAttributes(RenderTreeBuilder b)
    {
        b.AddAttribute(10, "href", "#");
        b.AddAttribute(11, "role", "button");
        b.AddAttribute(12, "aria-expanded", ParentDropdown?.IsOpen == true ? "true" : "false");
        b.AddAttribute(13, "onclick", EventCallback.Factory.Create(this, () => ParentDropdown?.Toggle()));
        b.AddEventPreventDefaultAttribute(14, "onclick", true);
    }
}

/// <summary>The dropdown's menu, shown while the dropdown is open.</summary>
public class BarDropdownMenu : ElementComponent
{
    [CascadingParameter] private BarDropdown ParentDropdown { get; set; }

    /// <inheritdoc />
    protected override string ClassNames =>
        Css("dropdown-menu", ParentDropdown?.RightAligned == true ? "dropdown-menu-right" : null, ParentDropdown?.IsOpen == true ? "show" : null);
}

/// <summary>An item of the dropdown menu; a BarLink inside renders as a <c>dropdown-item</c>.</summary>
public class BarDropdownItem : ElementComponent
{
    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "div", null);
        Cascade(b, 10, this, ChildContent);
        b.CloseElement();
    }
}

/// <summary>A divider line in the dropdown menu.</summary>
public class BarDropdownDivider : BaseComponent
{
    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "div", "dropdown-divider");
        b.CloseElement();
    }
}
