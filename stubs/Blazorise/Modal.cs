// Stand-in for Blazorise: Modal and its parts as Bootstrap 4 dialog markup shown and hidden by C#
// state, no JavaScript (written from BelriDex's callers only).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

/// <summary>
/// A dialog, hidden until <see cref="Show"/>. Its content stays rendered while hidden
/// (<c>display: none</c>), so references inside it exist before the first Show. Every close
/// request (<see cref="Hide"/>, CloseButton) goes through <see cref="Closing"/>, which can cancel it.
/// </summary>
public class Modal : ElementComponent
{
    private bool _visible;
    private bool _lastVisibleParameter;

    /// <summary>Awaited before every close; set Cancel to keep the dialog open.</summary>
    [Parameter] public Func<ModalClosingEventArgs, Task> Closing { get; set; }

    /// <summary>Shows or hides the dialog when the value passed changes.</summary>
    [Parameter] public bool Visible { get; set; }

    /// <summary>Whether the dialog is shown.</summary>
    internal bool IsVisible => _visible;

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        if (Visible != _lastVisibleParameter)
        {
            _lastVisibleParameter = Visible;
            _visible = Visible;
        }
    }

    /// <summary>Shows the dialog.</summary>
    public async Task Show()
    {
        _visible = true;
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>Hides the dialog unless the Closing handler cancels.</summary>
    public async Task Hide()
    {
        if (Closing != null)
        {
            var args = new ModalClosingEventArgs();
            await Closing(args);
            if (args.Cancel) return;
        }
        _visible = false;
        await InvokeAsync(StateHasChanged);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        // Without JS the dialog itself scrolls (overflow-y) and draws its own backdrop.
        OpenRoot(b, 0, "div", Css("modal", _visible ? "show" : null), _visible ? "display: block; overflow-y: auto" : "display: none");
        b.AddAttribute(10, "tabindex", "-1");
        b.AddAttribute(11, "role", "dialog");
        b.AddAttribute(12, "aria-hidden", _visible ? "false" : "true");
        Cascade(b, 20, this, ChildContent);
        b.CloseElement();
        if (_visible)
        {
            b.AddMarkupContent(30, "<div class=\"modal-backdrop show\"></div>");
        }
    }
}

/// <summary>The dialog box (<c>modal-dialog</c> with <c>modal-content</c>).</summary>
public class ModalContent : ElementComponent
{
    /// <summary>Width: Large gives <c>modal-lg</c>, ExtraLarge <c>modal-xl</c>.</summary>
    [Parameter] public ModalSize Size { get; set; }
    /// <summary>Vertically centred.</summary>
    [Parameter] public bool Centered { get; set; }
    /// <summary>Inline style of the <c>modal-content</c> box.</summary>
    [Parameter] public string Style { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var size = Size switch { ModalSize.Large => "modal-lg", ModalSize.ExtraLarge => "modal-xl", _ => null };
        OpenRoot(b, 0, "div", Css("modal-dialog", size, Centered ? "modal-dialog-centered" : null));
        b.AddAttribute(10, "role", "document");
        b.OpenElement(20, "div");
        b.AddAttribute(21, "class", "modal-content");
        if (!string.IsNullOrEmpty(Style)) b.AddAttribute(22, "style", Style);
        b.AddContent(23, ChildContent);
        b.CloseElement();
        b.CloseElement();
    }
}

/// <summary>The dialog header.</summary>
public class ModalHeader : ElementComponent
{
    /// <inheritdoc />
    protected override string ClassNames => "modal-header";
}

/// <summary>The dialog title.</summary>
public class ModalTitle : ElementComponent
{
    /// <inheritdoc />
    protected override string Tag => "h5";
    /// <inheritdoc />
    protected override string ClassNames => "modal-title";
}

/// <summary>The dialog body.</summary>
public class ModalBody : ElementComponent
{
    /// <inheritdoc />
    protected override string ClassNames => "modal-body";
}

/// <summary>The dialog footer.</summary>
public class ModalFooter : ElementComponent
{
    /// <summary>Flex utilities.</summary>
    [Parameter] public IFluentFlex Flex { get; set; }

    /// <inheritdoc />
    protected override string ClassNames => Css("modal-footer", Flex?.Css);
}

/// <summary>The × button that asks the enclosing Modal to close (through its Closing handler).</summary>
public class CloseButton : BaseComponent
{
    [CascadingParameter] private Modal ParentModal { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "button", "close");
        b.AddAttribute(10, "type", "button");
        b.AddAttribute(11, "aria-label", "Close");
        b.AddAttribute(12, "onclick", EventCallback.Factory.Create(this, () => ParentModal?.Hide() ?? Task.CompletedTask));
        b.AddMarkupContent(20, "<span aria-hidden=\"true\">&times;</span>");
        b.CloseElement();
    }
}
