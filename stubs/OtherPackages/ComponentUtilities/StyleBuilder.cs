// Stand-in for BlazorComponentUtilities: StyleBuilder, a mutable builder of CSS declarations.
namespace BlazorComponentUtilities;

/// <summary>Builds an inline style; every method changes this builder and returns it.</summary>
public class StyleBuilder
{
    private readonly List<string> _declarations = new();

    /// <summary>Adds <c>prop:value</c>.</summary>
    public StyleBuilder AddStyle(string prop, string value) => AddStyle(prop, value, true);

    /// <summary>Adds <c>prop:value</c> when <paramref name="when"/> is true.</summary>
    public StyleBuilder AddStyle(string prop, string value, bool when)
    {
        if (when && !string.IsNullOrWhiteSpace(prop))
        {
            _declarations.Add($"{prop.Trim()}:{value}");
        }
        return this;
    }

    /// <summary>Adds a raw declaration such as <c>"position: relative"</c> (trailing ';' optional).</summary>
    public StyleBuilder AddStyle(string rawDeclaration)
    {
        var declaration = rawDeclaration?.Trim().TrimEnd(';').Trim();
        if (!string.IsNullOrEmpty(declaration))
        {
            _declarations.Add(declaration);
        }
        return this;
    }

    /// <summary>Returns the declarations as <c>a:b;c:d;</c>, or an empty string when there are none.</summary>
    public string Build() => string.Concat(_declarations.Select(d => d + ";"));

    /// <inheritdoc />
    public override string ToString() => Build();
}
