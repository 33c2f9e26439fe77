// Stand-in for Sotsera.Blazor.Toaster: the toaster service, its configuration and the
// AddToaster registration extension.
using Microsoft.Extensions.DependencyInjection;

namespace Sotsera.Blazor.Toaster;

/// <summary>Global toaster settings.</summary>
public class ToasterConfiguration
{
    /// <summary>How long a toast without RequireInteraction stays, in milliseconds.</summary>
    public int VisibleStateDuration { get; set; } = 5000;

    /// <summary>Most toasts shown at once (0 = no limit); the oldest go first.</summary>
    public int MaxDisplayedToasts { get; set; } = 5;

    /// <summary>Newest toast on top when true.</summary>
    public bool NewestOnTop { get; set; }
}

/// <summary>Keeps the toasts shown and removes them after a timeout.</summary>
public class Toaster : IToaster
{
    private readonly ToasterConfiguration _configuration;
    private readonly List<Toast> _toasts = new();

    /// <summary>Creates the toaster with the given settings.</summary>
    public Toaster(ToasterConfiguration configuration) => _configuration = configuration;

    /// <inheritdoc />
    public event Action? OnChange;

    /// <inheritdoc />
    public IReadOnlyList<Toast> Toasts
    {
        get
        {
            lock (_toasts)
            {
                return _configuration.NewestOnTop ? _toasts.AsEnumerable().Reverse().ToList() : _toasts.ToList();
            }
        }
    }

    /// <inheritdoc />
    public void Info(string message, string? title = null, Action<ToastOptions>? configure = null) => Add(ToastType.Info, message, title ?? "Info", configure);

    /// <inheritdoc />
    public void Success(string message, string? title = null, Action<ToastOptions>? configure = null) => Add(ToastType.Success, message, title ?? "", configure);

    /// <inheritdoc />
    public void Warning(string message, string? title = null, Action<ToastOptions>? configure = null) => Add(ToastType.Warning, message, title ?? "", configure);

    /// <inheritdoc />
    public void Error(string message, string? title = null, Action<ToastOptions>? configure = null) => Add(ToastType.Error, message, title ?? "", configure);

    /// <inheritdoc />
    public void Remove(Toast toast)
    {
        bool removed;
        lock (_toasts)
        {
            removed = _toasts.Remove(toast);
        }
        if (removed)
        {
            OnChange?.Invoke();
        }
    }

    private void Add(ToastType type, string message, string title, Action<ToastOptions>? configure)
    {
        var options = new ToastOptions();
        configure?.Invoke(options);
        var toast = new Toast { Type = type, Message = message ?? "", Title = title, Options = options };
        lock (_toasts)
        {
            _toasts.Add(toast);
            while (_configuration.MaxDisplayedToasts > 0 && _toasts.Count > _configuration.MaxDisplayedToasts)
            {
                _toasts.RemoveAt(0);
            }
        }
        OnChange?.Invoke();
        if (!options.RequireInteraction)
        {
            _ = RemoveLaterAsync(toast);
        }
    }

    private async Task RemoveLaterAsync(Toast toast)
    {
        await Task.Delay(_configuration.VisibleStateDuration);
        Remove(toast);
    }
}

/// <summary>Registration of the toaster.</summary>
public static class ToasterServiceCollectionExtensions
{
    /// <summary>Registers <see cref="IToaster"/> as a singleton with optional settings.</summary>
    public static IServiceCollection AddToaster(this IServiceCollection services, Action<ToasterConfiguration>? configure = null)
    {
        var configuration = new ToasterConfiguration();
        configure?.Invoke(configuration);
        services.AddSingleton(configuration);
        services.AddSingleton<IToaster, Toaster>();
        return services;
    }
}
