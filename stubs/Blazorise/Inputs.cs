// Stand-in for Blazorise: input components as native Bootstrap 4 form controls with two-way binding
// and EditForm/Validation participation, no JavaScript (written from BelriDex's callers only).
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

/// <summary>Value formatting and invariant parsing for the inputs.</summary>
internal static class Conv
{
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    private static Type Under<T>() => Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);

    private static bool AllowsEmpty<T>() => !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;

    /// <summary>Option/number text of a value (invariant culture; null is empty).</summary>
    internal static string Key(object value) => value == null ? string.Empty : Convert.ToString(value, Inv);

    internal static bool TryParseNumber<T>(string s, out T value)
    {
        value = default;
        if (string.IsNullOrWhiteSpace(s)) return AllowsEmpty<T>();
        try
        {
            value = (T)Convert.ChangeType(s.Trim().Replace(',', '.'), Under<T>(), Inv);
            return true;
        }
        catch (Exception e) when (e is FormatException or OverflowException or InvalidCastException)
        {
            return false;
        }
    }

    internal static string FormatDate(object value) => value switch
    {
        DateTime d => d.ToString("yyyy-MM-dd", Inv),
        DateTimeOffset o => o.ToString("yyyy-MM-dd", Inv),
        DateOnly d => d.ToString("yyyy-MM-dd", Inv),
        _ => string.Empty,
    };

    internal static bool TryParseDate<T>(string s, out T value)
    {
        value = default;
        if (string.IsNullOrWhiteSpace(s)) return AllowsEmpty<T>();
        if (!DateTime.TryParseExact(s, "yyyy-MM-dd", Inv, DateTimeStyles.None, out var date)) return false;
        var type = Under<T>();
        object result = type == typeof(DateTimeOffset) ? new DateTimeOffset(date)
            : type == typeof(DateOnly) ? DateOnly.FromDateTime(date)
            : date;
        value = (T)result;
        return true;
    }

    internal static string FormatTime(object value) => value switch
    {
        TimeSpan t => t.ToString(@"hh\:mm", Inv),
        TimeOnly t => t.ToString("HH:mm", Inv),
        _ => string.Empty,
    };

    internal static bool TryParseTime<T>(string s, out T value)
    {
        value = default;
        if (string.IsNullOrWhiteSpace(s)) return AllowsEmpty<T>();
        if (!TimeSpan.TryParse(s, Inv, out var time)) return false;
        object result = Under<T>() == typeof(TimeOnly) ? TimeOnly.FromTimeSpan(time) : time;
        value = (T)result;
        return true;
    }

    internal static bool IsTrue<T>(T value) => value is bool b && b;

    internal static T FromBool<T>(bool value) => (T)(object)value;
}

/// <summary>
/// Base of the inputs: after a change it raises the XxxChanged callback, tells a cascaded
/// <see cref="EditContext"/> that the field changed (when an XxxExpression is given) and lets an
/// enclosing <see cref="Validation"/> validate. It shows <c>is-invalid</c> while either reports an error.
/// </summary>
public abstract class InputComponent<TValue> : BaseComponent, IDisposable
{
    private EditContext _subscribed;
    private Expression<Func<TValue>> _fieldFor;
    private FieldIdentifier? _fieldId;
    private Validation _attachedTo;

    [CascadingParameter] private EditContext CascadedEditContext { get; set; }
    [CascadingParameter] private Validation ParentValidation { get; set; }

    /// <summary>The XxxExpression parameter of the input.</summary>
    protected abstract Expression<Func<TValue>> BoundExpression { get; }

    /// <summary>The bound field, or null without an expression or for one that names no member.</summary>
    internal FieldIdentifier? FieldId
    {
        get
        {
            var expression = BoundExpression;
            if (!ReferenceEquals(expression, _fieldFor))
            {
                _fieldFor = expression;
                _fieldId = null;
                if (expression != null)
                {
                    try { _fieldId = FieldIdentifier.Create(expression); }
                    catch (ArgumentException) { }
                }
            }
            return _fieldId;
        }
    }

    /// <summary><c>is-invalid</c> while the Validation or the EditContext has a message for the field.</summary>
    protected string InvalidCss
    {
        get
        {
            if (ParentValidation?.ErrorMessage != null) return "is-invalid";
            if (CascadedEditContext != null && FieldId is { } fid && CascadedEditContext.GetValidationMessages(fid).Any()) return "is-invalid";
            return null;
        }
    }

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        if (!ReferenceEquals(CascadedEditContext, _subscribed))
        {
            if (_subscribed != null) _subscribed.OnValidationStateChanged -= OnValidationStateChanged;
            _subscribed = CascadedEditContext;
            if (_subscribed != null) _subscribed.OnValidationStateChanged += OnValidationStateChanged;
        }
        if (ParentValidation != null)
        {
            _attachedTo = ParentValidation;
            ParentValidation.Attach(FieldId, Refresh);
        }
    }

    /// <summary>Raises the changed callback, then notifies the EditContext and the Validation.</summary>
    protected async Task CommitAsync(TValue value, EventCallback<TValue> changed)
    {
        await changed.InvokeAsync(value);
        if (CascadedEditContext != null && FieldId is { } fid) CascadedEditContext.NotifyFieldChanged(fid);
        ParentValidation?.InputChanged();
    }

    private void OnValidationStateChanged(object sender, ValidationStateChangedEventArgs e) => Refresh();

    /// <inheritdoc />
    public virtual void Dispose()
    {
        if (_subscribed != null) _subscribed.OnValidationStateChanged -= OnValidationStateChanged;
        _attachedTo?.Detach(Refresh);
    }

    /// <summary>Adds an attribute unless the caller passed one of the same name.</summary>
    internal void AddDefault(RenderTreeBuilder b, int seq, string name, object value)
    {
        if (Attr(name) == null) b.AddAttribute(seq, name, value);
    }
}

/// <summary>A text input bound through Text/TextChanged/TextExpression (updates while typing).</summary>
public class TextEdit : InputComponent<string>
{
    /// <summary>The text.</summary>
    [Parameter] public string Text { get; set; }
    /// <summary>Raised on every edit.</summary>
    [Parameter] public EventCallback<string> TextChanged { get; set; }
    /// <summary>The bound field.</summary>
    [Parameter] public Expression<Func<string>> TextExpression { get; set; }
    /// <summary>Disabled.</summary>
    [Parameter] public bool Disabled { get; set; }
    /// <summary>Read-only.</summary>
    [Parameter] public bool ReadOnly { get; set; }
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }
    /// <summary>Small gives <c>form-control-sm</c>.</summary>
    [Parameter] public Size? Size { get; set; }
    /// <summary>Placeholder text.</summary>
    [Parameter] public string Placeholder { get; set; }
    /// <summary>Width utility.</summary>
    [Parameter] public IFluentSizing Width { get; set; }
    /// <summary>Rendered after the input (holds ValidationError).</summary>
    [Parameter] public RenderFragment Feedback { get; set; }

    /// <inheritdoc />
    protected override Expression<Func<string>> BoundExpression => TextExpression;

    private Task OnInput(ChangeEventArgs e)
    {
        Text = e.Value?.ToString();
        return CommitAsync(Text, TextChanged);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "input", Css("form-control", Bs.Sm(Size) != null ? "form-control-sm" : null, InvalidCss, Width?.Css, Class));
        AddDefault(b, 10, "type", "text");
        b.AddAttribute(11, "value", Text);
        b.AddAttribute(12, "placeholder", Placeholder);
        b.AddAttribute(13, "disabled", Disabled);
        b.AddAttribute(14, "readonly", ReadOnly);
        b.AddAttribute(15, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
        b.SetUpdatesAttributeName("value");
        b.CloseElement();
        b.AddContent(20, Feedback);
    }
}

/// <summary>A textarea bound through Text/TextChanged/TextExpression.</summary>
public class MemoEdit : InputComponent<string>
{
    /// <summary>The text.</summary>
    [Parameter] public string Text { get; set; }
    /// <summary>Raised on every edit.</summary>
    [Parameter] public EventCallback<string> TextChanged { get; set; }
    /// <summary>The bound field.</summary>
    [Parameter] public Expression<Func<string>> TextExpression { get; set; }
    /// <summary>Visible rows.</summary>
    [Parameter] public int? Rows { get; set; }
    /// <summary>Disabled.</summary>
    [Parameter] public bool Disabled { get; set; }
    /// <summary>Width utility.</summary>
    [Parameter] public IFluentSizing Width { get; set; }

    /// <inheritdoc />
    protected override Expression<Func<string>> BoundExpression => TextExpression;

    private Task OnInput(ChangeEventArgs e)
    {
        Text = e.Value?.ToString();
        return CommitAsync(Text, TextChanged);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "textarea", Css("form-control", InvalidCss, Width?.Css));
        if (Rows.HasValue) b.AddAttribute(10, "rows", Rows.Value.ToString(CultureInfo.InvariantCulture));
        b.AddAttribute(11, "value", Text);
        b.AddAttribute(12, "disabled", Disabled);
        b.AddAttribute(13, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
        b.SetUpdatesAttributeName("value");
        b.CloseElement();
    }
}

/// <summary>A number input (<c>type="number"</c>, invariant parsing) bound through Value/ValueChanged/ValueExpression.</summary>
public class NumericEdit<TValue> : InputComponent<TValue>
{
    /// <summary>The value.</summary>
    [Parameter] public TValue Value { get; set; }
    /// <summary>Raised when a valid number is entered.</summary>
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
    /// <summary>The bound field.</summary>
    [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }

    /// <inheritdoc />
    protected override Expression<Func<TValue>> BoundExpression => ValueExpression;

    private async Task OnChange(ChangeEventArgs e)
    {
        if (!Conv.TryParseNumber<TValue>(e.Value?.ToString(), out var value)) return;
        Value = value;
        await CommitAsync(value, ValueChanged);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var type = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
        var integral = type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte);
        OpenRoot(b, 0, "input", Css("form-control", InvalidCss, Class));
        b.AddAttribute(10, "type", "number");
        b.AddAttribute(11, "step", integral ? "1" : "any");
        b.AddAttribute(12, "value", Conv.Key(Value));
        b.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
        b.SetUpdatesAttributeName("value");
        b.CloseElement();
    }
}

/// <summary>A checkbox with a clickable label, bound through Checked/CheckedChanged/CheckedExpression.</summary>
public class Check<TValue> : InputComponent<TValue>
{
    private static int s_count;
    private readonly string _id = "check-" + Interlocked.Increment(ref s_count);

    /// <summary>The checked state.</summary>
    [Parameter] public TValue Checked { get; set; }
    /// <summary>Raised when toggled.</summary>
    [Parameter] public EventCallback<TValue> CheckedChanged { get; set; }
    /// <summary>The bound field.</summary>
    [Parameter] public Expression<Func<TValue>> CheckedExpression { get; set; }
    /// <summary>Inline with its siblings.</summary>
    [Parameter] public bool Inline { get; set; }
    /// <summary>Label content.</summary>
    [Parameter] public RenderFragment ChildContent { get; set; }

    /// <summary>Extra wrapper class (custom-switch for Switch).</summary>
    internal virtual string Kind => "custom-checkbox";

    /// <summary>Whether the input is disabled.</summary>
    internal virtual bool IsDisabled => false;

    /// <summary>Extra wrapper classes.</summary>
    internal virtual string ExtraCss => null;

    /// <inheritdoc />
    protected override Expression<Func<TValue>> BoundExpression => CheckedExpression;

    private Task OnChange(ChangeEventArgs e)
    {
        Checked = Conv.FromBool<TValue>(e.Value is bool b ? b : string.Equals(e.Value?.ToString(), "true", StringComparison.OrdinalIgnoreCase));
        return CommitAsync(Checked, CheckedChanged);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "div", Css("custom-control", Kind, Inline ? "custom-control-inline" : null, ExtraCss));
        b.OpenElement(10, "input");
        b.AddAttribute(11, "type", "checkbox");
        b.AddAttribute(12, "class", Css("custom-control-input", InvalidCss));
        b.AddAttribute(13, "id", _id);
        b.AddAttribute(14, "checked", Conv.IsTrue(Checked));
        b.AddAttribute(15, "disabled", IsDisabled);
        b.AddAttribute(16, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
        b.SetUpdatesAttributeName("checked");
        b.CloseElement();
        b.OpenElement(20, "label");
        b.AddAttribute(21, "class", "custom-control-label");
        b.AddAttribute(22, "for", _id);
        b.AddContent(23, ChildContent);
        b.CloseElement();
        b.CloseElement();
    }
}

/// <summary>A switch (<c>custom-switch</c>), otherwise like <see cref="Check{TValue}"/>.</summary>
public class Switch<TValue> : Check<TValue>
{
    /// <summary>Size (Small gives a smaller label text).</summary>
    [Parameter] public Size? Size { get; set; }
    /// <summary>Disabled.</summary>
    [Parameter] public bool Disabled { get; set; }

    internal override string Kind => "custom-switch";
    internal override bool IsDisabled => Disabled;
    internal override string ExtraCss => Bs.Sm(Size) != null ? "small" : null;
}

/// <summary>
/// A select bound through SelectedValue/SelectedValueChanged/SelectedValueExpression. Options come
/// from SelectItem children, which register their values; the chosen option is mapped back to the
/// registered value (keyed by its invariant text), never parsed.
/// </summary>
public class Select<TValue> : InputComponent<TValue>
{
    private readonly Dictionary<string, TValue> _values = new();

    /// <summary>The selected value.</summary>
    [Parameter] public TValue SelectedValue { get; set; }
    /// <summary>Raised when another option is chosen.</summary>
    [Parameter] public EventCallback<TValue> SelectedValueChanged { get; set; }
    /// <summary>The bound field.</summary>
    [Parameter] public Expression<Func<TValue>> SelectedValueExpression { get; set; }
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }
    /// <summary>Small gives <c>custom-select-sm</c>.</summary>
    [Parameter] public Size? Size { get; set; }
    /// <summary>SelectItem / SelectGroup children.</summary>
    [Parameter] public RenderFragment ChildContent { get; set; }

    /// <inheritdoc />
    protected override Expression<Func<TValue>> BoundExpression => SelectedValueExpression;

    /// <summary>Option value of the current selection.</summary>
    internal string SelectedKey => Conv.Key(SelectedValue);

    /// <summary>Registers an option value and returns its key.</summary>
    internal string Register(TValue value)
    {
        var key = Conv.Key(value);
        _values[key] = value;
        return key;
    }

    private async Task OnChange(ChangeEventArgs e)
    {
        if (!_values.TryGetValue(e.Value?.ToString() ?? string.Empty, out var value)) return;
        SelectedValue = value;
        await CommitAsync(value, SelectedValueChanged);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "select", Css("custom-select", Bs.Sm(Size) != null ? "custom-select-sm" : null, InvalidCss, Class));
        b.AddAttribute(10, "value", SelectedKey);
        b.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
        b.SetUpdatesAttributeName("value");
        Cascade(b, 20, this, ChildContent);
        b.CloseElement();
    }
}

/// <summary>An option of the enclosing <see cref="Select{TValue}"/>.</summary>
public class SelectItem<TValue> : BaseComponent
{
    [CascadingParameter] private Select<TValue> ParentSelect { get; set; }

    /// <summary>The value this option stands for.</summary>
    [Parameter] public TValue Value { get; set; }
    /// <summary>Option text.</summary>
    [Parameter] public RenderFragment ChildContent { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var key = ParentSelect?.Register(Value) ?? Conv.Key(Value);
        OpenRoot(b, 0, "option", null);
        b.AddAttribute(10, "value", key);
        b.AddAttribute(11, "selected", ParentSelect != null && ParentSelect.SelectedKey == key);
        b.AddContent(20, ChildContent);
        b.CloseElement();
    }
}

/// <summary>An option group (<c>optgroup</c>).</summary>
public class SelectGroup : ElementComponent
{
    /// <summary>Group label.</summary>
    [Parameter] public string Label { get; set; }

    /// <inheritdoc />
    protected override string Tag => "optgroup";

    /// <inheritdoc />
    protected override void AddRootAttributes(RenderTreeBuilder b) => b.AddAttribute(10, "label", Label);
}

/// <summary>
/// A group of radios bound through CheckedValue/CheckedValueChanged/CheckedValueExpression;
/// Buttons renders them as a toggle button group.
/// </summary>
public class RadioGroup<TValue> : InputComponent<TValue>
{
    private static int s_count;
    private readonly string _name = "radio-" + Interlocked.Increment(ref s_count);

    /// <summary>Name shared by the radios.</summary>
    [Parameter] public string Name { get; set; }
    /// <summary>The checked value.</summary>
    [Parameter] public TValue CheckedValue { get; set; }
    /// <summary>Raised when another radio is chosen.</summary>
    [Parameter] public EventCallback<TValue> CheckedValueChanged { get; set; }
    /// <summary>The bound field.</summary>
    [Parameter] public Expression<Func<TValue>> CheckedValueExpression { get; set; }
    /// <summary>Toggle-button look.</summary>
    [Parameter] public bool Buttons { get; set; }
    /// <summary>Radio children.</summary>
    [Parameter] public RenderFragment ChildContent { get; set; }

    /// <inheritdoc />
    protected override Expression<Func<TValue>> BoundExpression => CheckedValueExpression;

    /// <summary>The input name.</summary>
    internal string GroupName => string.IsNullOrEmpty(Name) ? _name : Name;

    /// <summary>Invalid-state class for the radios.</summary>
    internal string Invalid => InvalidCss;

    /// <summary>Chooses a value.</summary>
    internal Task SelectAsync(TValue value)
    {
        CheckedValue = value;
        StateHasChanged();
        return CommitAsync(value, CheckedValueChanged);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "div", Buttons ? "btn-group btn-group-toggle" : null);
        b.AddAttribute(10, "role", "radiogroup");
        Cascade(b, 20, this, ChildContent);
        b.CloseElement();
    }
}

/// <summary>A radio of the enclosing <see cref="RadioGroup{TValue}"/>.</summary>
public class Radio<TValue> : BaseComponent
{
    private static int s_count;
    private readonly string _id = "radio-item-" + Interlocked.Increment(ref s_count);

    [CascadingParameter] private RadioGroup<TValue> Group { get; set; }

    /// <summary>The value this radio stands for.</summary>
    [Parameter] public TValue Value { get; set; }
    /// <summary>Label content.</summary>
    [Parameter] public RenderFragment ChildContent { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var isChecked = Group != null && EqualityComparer<TValue>.Default.Equals(Group.CheckedValue, Value);
        var buttons = Group?.Buttons == true;
        OpenRoot(b, 0, buttons ? "label" : "div",
            buttons ? Css("btn btn-secondary", isChecked ? "active" : null) : "custom-control custom-radio custom-control-inline");
        b.OpenElement(10, "input");
        b.AddAttribute(11, "type", "radio");
        b.AddAttribute(12, "id", _id);
        b.AddAttribute(13, "name", Group?.GroupName);
        if (!buttons) b.AddAttribute(14, "class", Css("custom-control-input", Group?.Invalid));
        b.AddAttribute(15, "checked", isChecked);
        b.AddAttribute(16, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => Group?.SelectAsync(Value) ?? Task.CompletedTask));
        b.SetUpdatesAttributeName("checked");
        b.CloseElement();
        if (buttons)
        {
            b.AddContent(20, ChildContent);
        }
        else
        {
            b.OpenElement(21, "label");
            b.AddAttribute(22, "class", "custom-control-label");
            b.AddAttribute(23, "for", _id);
            b.AddContent(24, ChildContent);
            b.CloseElement();
        }
        b.CloseElement();
    }
}

/// <summary>
/// A native date input (<c>type="date"</c>) bound through Date/DateChanged/DateExpression; the
/// browser shows the date in its own format, so DisplayFormat is not applied.
/// </summary>
public class DatePicker<TValue> : InputComponent<TValue>
{
    private ElementReference _input;

    /// <summary>The date.</summary>
    [Parameter] public TValue Date { get; set; }
    /// <summary>Raised when a date is chosen.</summary>
    [Parameter] public EventCallback<TValue> DateChanged { get; set; }
    /// <summary>The bound field.</summary>
    [Parameter] public Expression<Func<TValue>> DateExpression { get; set; }
    /// <summary>Display format (not used by the native input).</summary>
    [Parameter] public string DisplayFormat { get; set; }
    /// <summary>Small gives <c>form-control-sm</c>.</summary>
    [Parameter] public Size? Size { get; set; }
    /// <summary>Disabled.</summary>
    [Parameter] public bool Disabled { get; set; }
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }

    /// <inheritdoc />
    protected override Expression<Func<TValue>> BoundExpression => DateExpression;

    /// <summary>Opens the picker; without JavaScript this focuses the input.</summary>
    public async Task ToggleAsync()
    {
        if (_input.Context != null) await _input.FocusAsync();
    }

    private async Task OnChange(ChangeEventArgs e)
    {
        if (!Conv.TryParseDate<TValue>(e.Value?.ToString(), out var value)) return;
        Date = value;
        await CommitAsync(value, DateChanged);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var small = Bs.Sm(Size) != null || string.Equals(Attr("Small"), "true", StringComparison.OrdinalIgnoreCase);
        OpenRoot(b, 0, "input", Css("form-control", small ? "form-control-sm" : null, InvalidCss, Class));
        b.AddAttribute(10, "type", "date");
        b.AddAttribute(11, "value", Conv.FormatDate(Date));
        b.AddAttribute(12, "disabled", Disabled);
        b.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
        b.SetUpdatesAttributeName("value");
        b.AddElementReferenceCapture(14, r => _input = r);
        b.CloseElement();
    }
}

/// <summary>A native 24-hour time input (<c>type="time"</c>) bound through Time/TimeChanged/TimeExpression.</summary>
public class TimePicker<TValue> : InputComponent<TValue>
{
    /// <summary>The time.</summary>
    [Parameter] public TValue Time { get; set; }
    /// <summary>Raised when a time is entered.</summary>
    [Parameter] public EventCallback<TValue> TimeChanged { get; set; }
    /// <summary>The bound field.</summary>
    [Parameter] public Expression<Func<TValue>> TimeExpression { get; set; }
    /// <summary>24-hour clock (the native input follows the browser locale).</summary>
    [Parameter] public bool TimeAs24hr { get; set; }
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }

    /// <inheritdoc />
    protected override Expression<Func<TValue>> BoundExpression => TimeExpression;

    private async Task OnChange(ChangeEventArgs e)
    {
        if (!Conv.TryParseTime<TValue>(e.Value?.ToString(), out var value)) return;
        Time = value;
        await CommitAsync(value, TimeChanged);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        OpenRoot(b, 0, "input", Css("form-control", InvalidCss, Class));
        b.AddAttribute(10, "type", "time");
        b.AddAttribute(11, "value", Conv.FormatTime(Time));
        b.AddAttribute(12, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
        b.SetUpdatesAttributeName("value");
        b.CloseElement();
    }
}

/// <summary>A native colour input; a stored colour without <c>#</c> is shown with one.</summary>
public class ColorPicker : BaseComponent
{
    /// <summary>The colour, e.g. <c>#d53e4f</c>.</summary>
    [Parameter] public string Color { get; set; }
    /// <summary>Raised with the chosen colour (<c>#rrggbb</c>).</summary>
    [Parameter] public EventCallback<string> ColorChanged { get; set; }
    /// <summary>Width utility.</summary>
    [Parameter] public IFluentSizing Width { get; set; }

    private Task OnChange(ChangeEventArgs e)
    {
        Color = e.Value?.ToString();
        return ColorChanged.InvokeAsync(Color);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var value = string.IsNullOrEmpty(Color) ? "#000000" : Color.StartsWith('#') ? Color : "#" + Color;
        OpenRoot(b, 0, "input", Css("form-control", Width?.Css));
        b.AddAttribute(10, "type", "color");
        b.AddAttribute(11, "value", value);
        b.AddAttribute(12, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
        b.SetUpdatesAttributeName("value");
        b.CloseElement();
    }
}

/// <summary>A file input (wraps <see cref="InputFile"/>); Changed receives the chosen browser files.</summary>
public class FileEdit : BaseComponent
{
    /// <summary>Raised when the selection changes.</summary>
    [Parameter] public EventCallback<FileChangedEventArgs> Changed { get; set; }
    /// <summary>Accepted types (<c>accept</c>), e.g. <c>image/png</c>.</summary>
    [Parameter] public string Filter { get; set; }

    private Task OnChange(InputFileChangeEventArgs e) =>
        Changed.InvokeAsync(new FileChangedEventArgs(e.GetMultipleFiles(int.MaxValue).ToArray()));

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenComponent<InputFile>(0);
        b.AddMultipleAttributes(1, Attributes?.Where(a => !string.Equals(a.Key, "class", StringComparison.OrdinalIgnoreCase)));
        b.AddAttribute(2, "class", Css("form-control-file", Attr("class")));
        if (!string.IsNullOrEmpty(Filter)) b.AddAttribute(3, "accept", Filter);
        b.AddAttribute(4, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnChange));
        b.CloseComponent();
    }
}
