// Stand-in for Blazorise: Validations / Validation / ValidationError checking the DataAnnotations of
// the bound model properties (written from BelriDex's callers only).
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

/// <summary>
/// Groups Validation children. <see cref="ValidateAll"/> validates each and shows the messages;
/// <see cref="ClearAll"/> clears them. In Auto mode a field is validated when its input changes.
/// </summary>
public class Validations : BaseComponent
{
    private readonly List<Validation> _validations = new();
    private bool _loaded;

    /// <summary>When to validate.</summary>
    [Parameter] public ValidationMode Mode { get; set; }
    /// <summary>The validated model (the fields come from the inputs' expressions).</summary>
    [Parameter] public object Model { get; set; }
    /// <summary>Validates everything after the first render.</summary>
    [Parameter] public bool ValidateOnLoad { get; set; } = true;
    /// <summary>Content with Validation children.</summary>
    [Parameter] public RenderFragment ChildContent { get; set; }

    internal void Register(Validation validation) { if (!_validations.Contains(validation)) _validations.Add(validation); }
    internal void Unregister(Validation validation) => _validations.Remove(validation);

    /// <summary>Validates every field; true when all are valid.</summary>
    public Task<bool> ValidateAll()
    {
        var valid = true;
        foreach (var validation in _validations.ToList())
        {
            valid &= validation.Validate();
        }
        return Task.FromResult(valid);
    }

    /// <summary>Clears every message.</summary>
    public Task ClearAll()
    {
        foreach (var validation in _validations.ToList())
        {
            validation.Clear();
        }
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender && ValidateOnLoad && !_loaded)
        {
            _loaded = true;
            await ValidateAll();
        }
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        if (Attributes is { Count: > 0 })
        {
            OpenRoot(b, 0, "div", null);
            Cascade(b, 10, this, ChildContent);
            b.CloseElement();
        }
        else
        {
            Cascade(b, 20, this, ChildContent);
        }
    }
}

/// <summary>
/// Validates one field: the input inside it (e.g. a TextEdit with TextExpression) tells it which
/// model property; the property's DataAnnotations decide. ValidationError shows the message.
/// </summary>
public class Validation : BaseComponent, IDisposable
{
    private readonly List<Action> _listeners = new();
    private FieldIdentifier? _field;

    [CascadingParameter] private Validations ParentValidations { get; set; }

    /// <summary>Content with one input.</summary>
    [Parameter] public RenderFragment ChildContent { get; set; }

    /// <summary>The current message, or null when valid or not validated.</summary>
    internal string ErrorMessage { get; private set; }

    /// <inheritdoc />
    protected override void OnInitialized() => ParentValidations?.Register(this);

    /// <summary>Called by the input (field) and by ValidationError (field null) to get refreshed on changes.</summary>
    internal void Attach(FieldIdentifier? field, Action refresh)
    {
        if (field.HasValue) _field = field;
        if (!_listeners.Contains(refresh)) _listeners.Add(refresh);
    }

    internal void Detach(Action refresh) => _listeners.Remove(refresh);

    /// <summary>Validates when the Validations are in Auto mode.</summary>
    internal void InputChanged()
    {
        if (ParentValidations == null || ParentValidations.Mode == ValidationMode.Auto) Validate();
    }

    /// <summary>Validates the field's DataAnnotations; true when valid.</summary>
    internal bool Validate()
    {
        string message = null;
        if (_field is { } field && field.Model.GetType().GetProperty(field.FieldName) is { } property)
        {
            var results = new List<ValidationResult>();
            var context = new ValidationContext(field.Model) { MemberName = field.FieldName };
            if (!Validator.TryValidateProperty(property.GetValue(field.Model), context, results))
            {
                message = string.Join(" ", results.Select(r => r.ErrorMessage));
            }
        }
        ErrorMessage = message;
        Notify();
        return message == null;
    }

    /// <summary>Clears the message.</summary>
    internal void Clear()
    {
        ErrorMessage = null;
        Notify();
    }

    private void Notify()
    {
        foreach (var listener in _listeners.ToList()) listener();
    }

    /// <inheritdoc />
    public void Dispose() => ParentValidations?.Unregister(this);

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        if (Attributes is { Count: > 0 })
        {
            OpenRoot(b, 0, "div", null);
            Cascade(b, 10, this, ChildContent);
            b.CloseElement();
        }
        else
        {
            Cascade(b, 20, this, ChildContent);
        }
    }
}

/// <summary>Shows the enclosing Validation's message (<c>invalid-feedback</c>).</summary>
public class ValidationError : BaseComponent, IDisposable
{
    [CascadingParameter] private Validation ParentValidation { get; set; }

    /// <inheritdoc />
    protected override void OnInitialized() => ParentValidation?.Attach(null, Refresh);

    /// <inheritdoc />
    public void Dispose() => ParentValidation?.Detach(Refresh);

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var message = ParentValidation?.ErrorMessage;
        if (message == null) return;
        OpenRoot(b, 0, "div", "invalid-feedback d-block");
        b.AddContent(10, message);
        b.CloseElement();
    }
}
