// Stand-in for Sotsera.Blazor.Toaster: the IToaster service, its toast options and the toast model
// the ToastContainer renders.
namespace Sotsera.Blazor.Toaster;

/// <summary>Options a caller can set for one toast.</summary>
public class ToastOptions
{
    /// <summary>When true the toast stays until the user closes it.</summary>
    public bool RequireInteraction { get; set; }
}

/// <summary>The kind of a toast; picks its colours.</summary>
public enum ToastType
{
    Info,
    Success,
    Warning,
    Error,
}

/// <summary>One toast currently on screen.</summary>
public class Toast
{
    /// <summary>Kind of the toast.</summary>
    public ToastType Type { get; init; }

    /// <summary>Message, shown as plain text.</summary>
    public string Message { get; init; } = "";

    /// <summary>Title, shown as plain text.</summary>
    public string Title { get; init; } = "";

    /// <summary>Options the caller set.</summary>
    public ToastOptions Options { get; init; } = new();
}

/// <summary>Shows toasts from services and components.</summary>
public interface IToaster
{
    /// <summary>Raised whenever a toast is added or removed.</summary>
    event Action? OnChange;

    /// <summary>The toasts currently shown, oldest first.</summary>
    IReadOnlyList<Toast> Toasts { get; }

    /// <summary>Shows an info toast; the title defaults to "Info".</summary>
    void Info(string message, string? title = null, Action<ToastOptions>? configure = null);

    /// <summary>Shows a success toast.</summary>
    void Success(string message, string? title = null, Action<ToastOptions>? configure = null);

    /// <summary>Shows a warning toast.</summary>
    void Warning(string message, string? title = null, Action<ToastOptions>? configure = null);

    /// <summary>Shows an error toast.</summary>
    void Error(string message, string? title = null, Action<ToastOptions>? configure = null);

    /// <summary>Removes a toast (close button or timeout).</summary>
    void Remove(Toast toast);
}
