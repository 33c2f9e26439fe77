// Stand-in for Blazored.FluentValidation: the FluentValidationValidator component. Placed inside an
// EditForm, it finds the FluentValidation validator for the form model's type and validates
// synchronously, the whole model on OnValidationRequested and one field on OnFieldChanged, writing
// the messages into a ValidationMessageStore.
using System.Collections.Concurrent;
using System.Reflection;
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Blazored.FluentValidation;

/// <summary>Validates the cascaded <see cref="EditContext"/> with FluentValidation.</summary>
public class FluentValidationValidator : ComponentBase, IDisposable
{
    private static readonly ConcurrentDictionary<Type, Type?> ValidatorTypes = new();

    private EditContext? _editContext;
    private ValidationMessageStore? _messages;

    /// <summary>The form's edit context, cascaded by EditForm.</summary>
    [CascadingParameter]
    public EditContext? CurrentEditContext { get; set; }

    /// <summary>Optional validator to use instead of looking one up.</summary>
    [Parameter]
    public IValidator? Validator { get; set; }

    [Inject]
    private IServiceProvider ServiceProvider { get; set; } = default!;

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        if (CurrentEditContext == null)
        {
            throw new InvalidOperationException($"{nameof(FluentValidationValidator)} requires a cascading parameter of type {nameof(EditContext)}; place it inside an EditForm.");
        }
        if (!ReferenceEquals(CurrentEditContext, _editContext))
        {
            Unsubscribe();
            _editContext = CurrentEditContext;
            _messages = new ValidationMessageStore(_editContext);
            _editContext.OnValidationRequested += ValidateModel;
            _editContext.OnFieldChanged += ValidateField;
        }
    }

    private void ValidateModel(object? sender, ValidationRequestedEventArgs e)
    {
        if (_editContext == null || _messages == null)
        {
            return;
        }
        var model = _editContext.Model;
        _messages.Clear();
        var validator = GetValidator(model.GetType());
        if (validator != null)
        {
            // Uses synchronous Validate, so a validator with async rules makes FluentValidation
            // throw here. Blazored.FluentValidation awaits ValidateAsync instead.
            var result = validator.Validate(new ValidationContext<object>(model));
            foreach (var failure in result.Errors)
            {
                _messages.Add(_editContext.Field(failure.PropertyName), failure.ErrorMessage);
            }
        }
        _editContext.NotifyValidationStateChanged();
    }

    private void ValidateField(object? sender, FieldChangedEventArgs e)
    {
        if (_editContext == null || _messages == null)
        {
            return;
        }
        var field = e.FieldIdentifier;
        var model = _editContext.Model;
        if (!ReferenceEquals(field.Model, model))
        {
            return;
        }
        _messages.Clear(field);
        var validator = GetValidator(model.GetType());
        if (validator != null)
        {
            var context = ValidationContext<object>.CreateWithOptions(model, o => o.IncludeProperties(field.FieldName));
            var result = validator.Validate(context);
            foreach (var failure in result.Errors.Where(f => f.PropertyName == field.FieldName))
            {
                _messages.Add(field, failure.ErrorMessage);
            }
        }
        _editContext.NotifyValidationStateChanged();
    }

    /// <summary>
    /// The validator: the Validator parameter, else IValidator&lt;TModel&gt; from DI, else a
    /// validator class found by scanning the model's assembly, the entry assembly and the other
    /// loaded application assemblies.
    /// </summary>
    private IValidator? GetValidator(Type modelType)
    {
        if (Validator != null)
        {
            return Validator;
        }
        if (ServiceProvider.GetService(typeof(IValidator<>).MakeGenericType(modelType)) is IValidator registered)
        {
            return registered;
        }
        var validatorType = ValidatorTypes.GetOrAdd(modelType, FindValidatorType);
        return validatorType == null ? null : (IValidator?)Activator.CreateInstance(validatorType, nonPublic: true);
    }

    private static Type? FindValidatorType(Type modelType)
    {
        var assemblies = new List<Assembly> { modelType.Assembly };
        if (Assembly.GetEntryAssembly() is { } entry)
        {
            assemblies.Add(entry);
        }
        assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !IsFrameworkAssembly(a)));
        var candidates = assemblies.Distinct().SelectMany(LoadableTypes)
            .Where(t => t is { IsAbstract: false, IsGenericTypeDefinition: false } && typeof(IValidator).IsAssignableFrom(t)
                        && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
            .ToList();
        // Prefer a validator written for exactly this type, then one for a base type or interface.
        return candidates.FirstOrDefault(t => ValidatedTypes(t).Contains(modelType))
            ?? candidates.FirstOrDefault(t => ValidatedTypes(t).Any(v => v.IsAssignableFrom(modelType)));
    }

    private static IEnumerable<Type> ValidatedTypes(Type validatorType) =>
        validatorType.GetInterfaces()
            .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IValidator<>))
            .Select(i => i.GetGenericArguments()[0]);

    private static bool IsFrameworkAssembly(Assembly assembly)
    {
        var name = assembly.GetName().Name ?? "";
        return name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal)
            || name.StartsWith("FluentValidation", StringComparison.Ordinal) || name == "netstandard" || name == "mscorlib";
    }

    private static IEnumerable<Type> LoadableTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            return ex.Types.Where(t => t != null)!;
        }
    }

    private void Unsubscribe()
    {
        if (_editContext != null)
        {
            _editContext.OnValidationRequested -= ValidateModel;
            _editContext.OnFieldChanged -= ValidateField;
            _messages?.Clear();
        }
    }

    /// <inheritdoc />
    public void Dispose()
    {
        Unsubscribe();
        if (_editContext != null)
        {
            _editContext.NotifyValidationStateChanged();
        }
    }
}
