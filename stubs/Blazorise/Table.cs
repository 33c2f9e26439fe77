// Stand-in for Blazorise: Table and its parts as Bootstrap 4 table markup (written from BelriDex's callers only).
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

/// <summary>A table (<c>table</c>, striped/bordered/narrow).</summary>
public class Table : ElementComponent
{
    /// <summary>Striped rows.</summary>
    [Parameter] public bool Striped { get; set; }
    /// <summary>Borders on all cells.</summary>
    [Parameter] public bool Bordered { get; set; }
    /// <summary>Compact cells (<c>table-sm</c>).</summary>
    [Parameter] public bool Narrow { get; set; }

    /// <inheritdoc />
    protected override string Tag => "table";
    /// <inheritdoc />
    protected override string ClassNames => Css("table", Striped ? "table-striped" : null, Bordered ? "table-bordered" : null, Narrow ? "table-sm" : null);
}

/// <summary>The table head.</summary>
public class TableHeader : ElementComponent
{
    /// <inheritdoc />
    protected override string Tag => "thead";
}

/// <summary>The table body.</summary>
public class TableBody : ElementComponent
{
    /// <inheritdoc />
    protected override string Tag => "tbody";
}

/// <summary>A table row.</summary>
public class TableRow : ElementComponent
{
    /// <inheritdoc />
    protected override string Tag => "tr";
}

/// <summary>A header cell.</summary>
public class TableHeaderCell : ElementComponent
{
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }

    /// <inheritdoc />
    protected override string Tag => "th";
    /// <inheritdoc />
    protected override string ClassNames => Class;
}

/// <summary>A data cell.</summary>
public class TableRowCell : ElementComponent
{
    /// <summary>Width utility.</summary>
    [Parameter] public IFluentSizing Width { get; set; }
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }
    /// <summary>Text alignment.</summary>
    [Parameter] public TextAlignment TextAlignment { get; set; }

    /// <inheritdoc />
    protected override string Tag => "td";
    /// <inheritdoc />
    protected override string ClassNames => Css(Width?.Css, Bs.Align(TextAlignment), Class);
}

/// <summary>A row header cell (<c>th scope="row"</c>).</summary>
public class TableRowHeader : ElementComponent
{
    /// <summary>Width utility.</summary>
    [Parameter] public IFluentSizing Width { get; set; }
    /// <summary>Extra classes.</summary>
    [Parameter] public string Class { get; set; }
    /// <summary>Rows spanned.</summary>
    [Parameter] public int RowSpan { get; set; }
    /// <summary>Columns spanned.</summary>
    [Parameter] public int ColumnSpan { get; set; }

    /// <inheritdoc />
    protected override string Tag => "th";
    /// <inheritdoc />
    protected override string ClassNames => Css(Width?.Css, Class);

    /// <inheritdoc />
    protected override void AddRootAttributes(RenderTreeBuilder b)
    {
        b.AddAttribute(10, "scope", "row");
        if (RowSpan > 1) b.AddAttribute(11, "rowspan", RowSpan.ToString(CultureInfo.InvariantCulture));
        if (ColumnSpan > 1) b.AddAttribute(12, "colspan", ColumnSpan.ToString(CultureInfo.InvariantCulture));
    }
}
