// Stand-in for BlazorComponentUtilities: CssBuilder, a mutable builder of a space-separated class list.
namespace BlazorComponentUtilities;

/// <summary>Builds a CSS class list; every method changes this builder and returns it.</summary>
public class CssBuilder
{
    private readonly List<string> _classes = new();

    /// <summary>Starts with no classes.</summary>
    public CssBuilder()
    {
    }

    /// <summary>Starts with the given space-separated classes.</summary>
    public CssBuilder(string initialClasses) => AddClass(initialClasses);

    /// <summary>Adds a class (or several, space-separated).</summary>
    public CssBuilder AddClass(string value) => AddClass(value, true);

    /// <summary>Adds a class (or several, space-separated) when <paramref name="when"/> is true.</summary>
    public CssBuilder AddClass(string value, bool when)
    {
        if (when && !string.IsNullOrWhiteSpace(value))
        {
            _classes.AddRange(value.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        return this;
    }

    /// <summary>Returns the classes joined by spaces.</summary>
    public string Build() => string.Join(" ", _classes);

    /// <inheritdoc />
    public override string ToString() => Build();
}
