// Stand-in for Blazorise: Tabs (Tab, TabPanel) and Steps (Step, StepPanel) as Bootstrap 4 navs whose
// selection is kept in C# (written from BelriDex's callers only).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Blazorise;

/// <summary>
/// Tabs with their panels. The component keeps its own selection: a Tab click selects it, and
/// <see cref="SelectedTab"/> is adopted only when the value passed changes.
/// </summary>
public class Tabs : BaseComponent
{
    private string _selected;
    private string _lastSelectedParameter;

    /// <summary>Name of the selected tab.</summary>
    [Parameter] public string SelectedTab { get; set; }
    /// <summary>Raised when a tab is clicked.</summary>
    [Parameter] public EventCallback<string> SelectedTabChanged { get; set; }
    /// <summary>The Tab headers.</summary>
    [Parameter] public RenderFragment Items { get; set; }
    /// <summary>The TabPanels.</summary>
    [Parameter] public RenderFragment Content { get; set; }

    internal string Selected => _selected;

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        if (SelectedTab != _lastSelectedParameter)
        {
            _lastSelectedParameter = SelectedTab;
            _selected = SelectedTab;
        }
    }

    /// <summary>Makes the first tab selected when nothing is.</summary>
    internal void Register(string name)
    {
        if (_selected == null && name != null)
        {
            _selected = name;
            Refresh();
        }
    }

    internal async Task SelectAsync(string name)
    {
        _selected = name;
        StateHasChanged();
        await SelectedTabChanged.InvokeAsync(name);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "div", null);
        Cascade(b, 10, this, (RenderFragment)(inner =>
        {
            inner.OpenElement(0, "ul");
            inner.AddAttribute(1, "class", "nav nav-tabs");
            inner.AddAttribute(2, "role", "tablist");
            inner.AddContent(3, Items);
            inner.CloseElement();
            inner.OpenElement(4, "div");
            inner.AddAttribute(5, "class", "tab-content");
            inner.AddContent(6, Content);
            inner.CloseElement();
        }));
        b.CloseElement();
    }
}

/// <summary>A tab header.</summary>
public class Tab : ElementComponent
{
    [CascadingParameter] private Tabs ParentTabs { get; set; }

    /// <summary>Name matching a TabPanel.</summary>
    [Parameter] public string Name { get; set; }

    /// <inheritdoc />
    protected override void OnInitialized() => ParentTabs?.Register(Name);

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var active = ParentTabs?.Selected == Name;
        OpenRoot(b, 0, "li", "nav-item");
        b.OpenElement(10, "a");
        b.AddAttribute(11, "class", Css("nav-link", active ? "active" : null));
        b.AddAttribute(12, "href", "#");
        b.AddAttribute(13, "role", "tab");
        b.AddAttribute(14, "onclick", EventCallback.Factory.Create(this, () => ParentTabs?.SelectAsync(Name) ?? Task.CompletedTask));
        b.AddEventPreventDefaultAttribute(15, "onclick", true);
        b.AddContent(16, ChildContent);
        b.CloseElement();
        b.CloseElement();
    }
}

/// <summary>A tab's content; shown only while its tab is selected (kept rendered otherwise).</summary>
public class TabPanel : ElementComponent
{
    [CascadingParameter] private Tabs ParentTabs { get; set; }

    /// <summary>Name matching a Tab.</summary>
    [Parameter] public string Name { get; set; }
    /// <summary>Padding utilities.</summary>
    [Parameter] public IFluentSpacing Padding { get; set; }

    /// <inheritdoc />
    protected override string ClassNames => Css("tab-pane", ParentTabs?.Selected == Name ? "active show" : null, Padding?.Css);
}

/// <summary>
/// A wizard of steps. Steps register in order; <see cref="NextStep"/>, <see cref="PreviousStep"/>
/// and clicks on a step header ask <see cref="NavigationAllowed"/> (with 1-based positions) first.
/// <see cref="SelectStep"/> selects directly. A selected name that no step has falls back to the
/// first step.
/// </summary>
public class Steps : BaseComponent
{
    private readonly List<string> _names = new();
    private string _selected;
    private string _lastSelectedParameter;

    /// <summary>Name of the selected step.</summary>
    [Parameter] public string SelectedStep { get; set; }
    /// <summary>Raised when the selected step changes.</summary>
    [Parameter] public EventCallback<string> SelectedStepChanged { get; set; }
    /// <summary>Asked before moving from one step to another.</summary>
    [Parameter] public Func<StepNavigationContext, bool> NavigationAllowed { get; set; }
    /// <summary>The Step headers.</summary>
    [Parameter] public RenderFragment Items { get; set; }
    /// <summary>The StepPanels.</summary>
    [Parameter] public RenderFragment Content { get; set; }

    /// <summary>The shown step.</summary>
    internal string Current => _selected != null && _names.Contains(_selected) ? _selected : _names.FirstOrDefault();

    /// <summary>1-based position of a step, 0 if unknown.</summary>
    internal int PositionOf(string name) => _names.IndexOf(name) + 1;

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        if (SelectedStep != _lastSelectedParameter)
        {
            _lastSelectedParameter = SelectedStep;
            _selected = SelectedStep;
        }
    }

    internal void Register(string oldName, string name)
    {
        var index = oldName == null ? -1 : _names.IndexOf(oldName);
        if (index >= 0) _names[index] = name;
        else if (!_names.Contains(name)) _names.Add(name);
        Refresh();
    }

    internal void Unregister(string name)
    {
        _names.Remove(name);
        Refresh();
    }

    /// <summary>Selects a step by name without asking NavigationAllowed.</summary>
    public async Task SelectStep(string name)
    {
        _selected = name;
        await InvokeAsync(StateHasChanged);
        await SelectedStepChanged.InvokeAsync(name);
    }

    /// <summary>Moves to the next step if NavigationAllowed agrees.</summary>
    public Task NextStep() => MoveAsync(PositionOf(Current) + 1);

    /// <summary>Moves to the previous step if NavigationAllowed agrees.</summary>
    public Task PreviousStep() => MoveAsync(PositionOf(Current) - 1);

    /// <summary>Moves to the step at a 1-based position if NavigationAllowed agrees.</summary>
    internal async Task MoveAsync(int position)
    {
        var current = PositionOf(Current);
        if (position < 1 || position > _names.Count || position == current) return;
        var context = new StepNavigationContext { CurrentStepIndex = current, NextStepIndex = position };
        if (NavigationAllowed != null && !NavigationAllowed(context)) return;
        await SelectStep(_names[position - 1]);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "div", "steps");
        Cascade(b, 10, this, (RenderFragment)(inner =>
        {
            inner.OpenElement(0, "ul");
            inner.AddAttribute(1, "class", "nav nav-pills nav-justified mb-3");
            inner.AddContent(2, Items);
            inner.CloseElement();
            inner.OpenElement(3, "div");
            inner.AddAttribute(4, "class", "steps-content");
            inner.AddContent(5, Content);
            inner.CloseElement();
        }));
        b.CloseElement();
    }
}

/// <summary>A step header showing its position and title; clicking it asks to move there.</summary>
public class Step : ElementComponent, IDisposable
{
    private string _registered;

    [CascadingParameter] private Steps ParentSteps { get; set; }

    /// <summary>Name matching a StepPanel.</summary>
    [Parameter] public string Name { get; set; }

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        if (Name != _registered)
        {
            ParentSteps?.Register(_registered, Name);
            _registered = Name;
        }
    }

    /// <inheritdoc />
    public void Dispose() => ParentSteps?.Unregister(_registered);

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var active = ParentSteps?.Current == Name;
        var position = ParentSteps?.PositionOf(Name) ?? 0;
        OpenRoot(b, 0, "li", "nav-item");
        b.OpenElement(10, "a");
        b.AddAttribute(11, "class", Css("nav-link", active ? "active" : null));
        b.AddAttribute(12, "href", "#");
        b.AddAttribute(13, "onclick", EventCallback.Factory.Create(this, () => ParentSteps?.MoveAsync(position) ?? Task.CompletedTask));
        b.AddEventPreventDefaultAttribute(14, "onclick", true);
        b.OpenElement(15, "span");
        b.AddAttribute(16, "class", Css("badge badge-pill mr-1", active ? "badge-light" : "badge-secondary"));
        b.AddContent(17, position);
        b.CloseElement();
        b.AddContent(18, ChildContent);
        b.CloseElement();
        b.CloseElement();
    }
}

/// <summary>A step's content; shown only while its step is selected (kept rendered otherwise).</summary>
public class StepPanel : ElementComponent
{
    [CascadingParameter] private Steps ParentSteps { get; set; }

    /// <summary>Name matching a Step.</summary>
    [Parameter] public string Name { get; set; }

    /// <inheritdoc />
    protected override string ClassNames => ParentSteps?.Current == Name ? null : "d-none";
}
