namespace BelriDex.Shared.Extensions;

/// <summary>
/// Exception helpers.
/// </summary>
public static class ExceptionExtensions
{
    /// <summary>
    /// The messages of the exception and all its inner exceptions, outermost first, joined by
    /// " ---> ".
    /// </summary>
    public static string RecurseMessage(this Exception ex)
    {
        var messages = new List<string>();
        for (var current = ex; current != null; current = current.InnerException)
            messages.Add(current.Message);
        return string.Join(" ---> ", messages);
    }
}
