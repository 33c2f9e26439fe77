// Stand-in for Blazorise: ListGroup / ListGroupItem as Bootstrap 4 list groups; Selectable mode keeps
// the selected item by name (written from BelriDex's callers only).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

/// <summary>A list group. In Selectable mode clicking an item selects it by its Name.</summary>
public class ListGroup : ElementComponent
{
    private string _selected;
    private string _lastSelectedParameter;
    private event Action SelectionChanged;

    /// <summary>Static or Selectable.</summary>
    [Parameter] public ListGroupMode Mode { get; set; }
    /// <summary>Name of the selected item.</summary>
    [Parameter] public string SelectedItem { get; set; }
    /// <summary>Raised when an item is selected.</summary>
    [Parameter] public EventCallback<string> SelectedItemChanged { get; set; }

    internal bool Selectable => Mode == ListGroupMode.Selectable;
    internal string Selected => _selected;

    internal void Subscribe(Action refresh) => SelectionChanged += refresh;
    internal void Unsubscribe(Action refresh) => SelectionChanged -= refresh;

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        if (SelectedItem != _lastSelectedParameter)
        {
            _lastSelectedParameter = SelectedItem;
            _selected = SelectedItem;
        }
    }

    internal async Task SelectAsync(string name)
    {
        _selected = name;
        SelectionChanged?.Invoke();
        await SelectedItemChanged.InvokeAsync(name);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "div", "list-group");
        Cascade(b, 10, this, ChildContent);
        b.CloseElement();
    }
}

/// <summary>An item of a list group.</summary>
public class ListGroupItem : ElementComponent, IDisposable
{
    private ListGroup _subscribed;

    [CascadingParameter] private ListGroup ParentGroup { get; set; }

    /// <summary>Name used for selection.</summary>
    [Parameter] public string Name { get; set; }
    /// <summary>Not selectable, greyed out.</summary>
    [Parameter] public bool Disabled { get; set; }
    /// <summary>Colour (<c>list-group-item-{color}</c>).</summary>
    [Parameter] public Color Color { get; set; }
    /// <summary>Flex utilities.</summary>
    [Parameter] public IFluentFlex Flex { get; set; }

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        if (!ReferenceEquals(ParentGroup, _subscribed))
        {
            _subscribed?.Unsubscribe(Refresh);
            _subscribed = ParentGroup;
            _subscribed?.Subscribe(Refresh);
        }
    }

    /// <inheritdoc />
    public void Dispose() => _subscribed?.Unsubscribe(Refresh);

    private bool Selectable => ParentGroup?.Selectable == true;

    /// <inheritdoc />
    protected override string ClassNames => Css("list-group-item", Selectable ? "list-group-item-action" : null,
        Bs.Name(Color) is { } c ? "list-group-item-" + c : null,
        Selectable && Name != null && ParentGroup.Selected == Name ? "active" : null, Disabled ? "disabled" : null, Flex?.Css);

    /// <inheritdoc />
    protected override void AddRootAttributes(RenderTreeBuilder b)
    {
        if (Selectable && !Disabled)
        {
            b.AddAttribute(10, "role", "button");
            b.AddAttribute(11, "style", Styles("cursor: pointer", Attr("style")));
            b.AddAttribute(12, "onclick", EventCallback.Factory.Create(this, () => ParentGroup.SelectAsync(Name)));
        }
    }
}
