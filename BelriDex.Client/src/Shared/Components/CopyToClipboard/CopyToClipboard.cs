/*
 * Renders a read-only box holding Text with a copy button. Clicking it writes Text to the
 * clipboard through JS interop and turns the button green with a check mark. The mark stays
 * through re-renders with the same text and clears only when a different Text arrives.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace BelriDex.Client.Shared.Components.CopyToClipboard;

/// <summary>
/// Read-only text box with a copy button that puts Text on the system clipboard through the
/// browser's navigator.clipboard.writeText. Nothing is shown until Text has a value.
/// </summary>
public class CopyToClipboard : ComponentBase
{
    /// <summary>
    /// Chooses the button's style and label; it is set only after a copy succeeds.
    /// </summary>
    private bool _copied;
    /// <summary>
    /// The last Text seen, so that a parent re-render passing the same string keeps the mark.
    /// </summary>
    private string? _shownText;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Parameter]
    public string? Text { get; set; }

    /// <summary>
    /// This runs on every parameter update from the parent, not just when Text changes, hence the
    /// comparison.
    /// </summary>
    protected override void OnParametersSet()
    {
        // A new text clears the "copied" mark of the previous one.
        if (_shownText != Text)
        {
            _shownText = Text;
            _copied = false;
        }
    }

    private async Task CopyAsync()
    {
        if (string.IsNullOrEmpty(Text))
        {
            return;
        }
        // If the browser rejects the write, for example for lack of permission, the call throws
        // and _copied stays false.
        await JS.InvokeVoidAsync("navigator.clipboard.writeText", Text);
        // The click callback was created with this component as its receiver, so the component
        // renders again after this method finishes and shows the new button state.
        _copied = true;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Null or empty Text renders no markup at all.
        if (string.IsNullOrEmpty(Text))
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "input-group mt-2");

        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "type", "text");
        builder.AddAttribute(4, "class", "form-control");
        builder.AddAttribute(5, "readonly", true);
        builder.AddAttribute(6, "value", Text);
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "input-group-append");
        builder.OpenElement(9, "button");
        builder.AddAttribute(10, "type", "button");
        builder.AddAttribute(11, "class", _copied ? "btn btn-success" : "btn btn-outline-secondary");
        // Binds the click to CopyAsync.
        builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CopyAsync));
        builder.AddMarkupContent(13, _copied ? "<i class=\"fas fa-check pr-1\"></i>Kopioitu" : "<i class=\"fas fa-copy pr-1\"></i>Kopioi");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
