// Stand-in for Blazorise.DataGrid (column components): columns render nothing; they register with the
// parent DataGrid through its cascading value, which renders them as table columns.
using System.Reflection;
using Microsoft.AspNetCore.Components;

namespace Blazorise.DataGrid;

/// <summary>A grid column showing the property named by <see cref="Field"/>.</summary>
public class DataGridColumn<TItem> : ComponentBase, IDisposable
{
    private string _propertyField;
    private PropertyInfo _property;

    /// <summary>Grid this column belongs to.</summary>
    [CascadingParameter] internal DataGrid<TItem> ParentDataGrid { get; set; }

    /// <summary>Property name of TItem shown in the column.</summary>
    [Parameter] public string Field { get; set; }

    /// <summary>Header text.</summary>
    [Parameter] public string Caption { get; set; }

    /// <summary>Header template, used instead of Caption.</summary>
    [Parameter] public RenderFragment<DataGridColumn<TItem>> CaptionTemplate { get; set; }

    /// <summary>Header click sorts by this column.</summary>
    [Parameter] public bool Sortable { get; set; } = true;

    /// <summary>Shows a filter box when the grid is Filterable.</summary>
    [Parameter] public bool Filterable { get; set; } = true;

    /// <summary>Shown in the popup editor.</summary>
    [Parameter] public bool Editable { get; set; }

    /// <summary>CSS width of the column (e.g. "30px").</summary>
    [Parameter] public string Width { get; set; }

    /// <summary>Cell template.</summary>
    [Parameter] public RenderFragment<TItem> DisplayTemplate { get; set; }

    /// <summary>Other attributes, put on the header cell.</summary>
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributes { get; set; }

    /// <inheritdoc />
    protected override void OnInitialized() => ParentDataGrid?.AddColumn(this);

    /// <inheritdoc />
    protected override bool ShouldRender() => false;

    /// <inheritdoc />
    public void Dispose() => ParentDataGrid?.RemoveColumn(this);

    internal PropertyInfo Property
    {
        get
        {
            if (_propertyField != Field)
            {
                _propertyField = Field;
                _property = string.IsNullOrEmpty(Field) ? null : typeof(TItem).GetProperty(Field, BindingFlags.Public | BindingFlags.Instance);
            }
            return _property;
        }
    }

    internal object GetValue(TItem item) => item is null ? null : Property?.GetValue(item);
}

/// <summary>Column of a DateTime property.</summary>
public class DataGridDateColumn<TItem> : DataGridColumn<TItem> { }

/// <summary>Column of a numeric property.</summary>
public class DataGridNumericColumn<TItem> : DataGridColumn<TItem> { }

/// <summary>Column of a bool property, shown as a checkbox.</summary>
public class DataGridCheckColumn<TItem> : DataGridColumn<TItem> { }

/// <summary>Checkbox column bound to the grid's SelectedRows (SelectionMode Multiple).</summary>
public class DataGridMultiSelectColumn<TItem> : DataGridColumn<TItem>
{
    /// <summary>Not sortable nor filterable.</summary>
    public DataGridMultiSelectColumn() { Sortable = false; Filterable = false; }
}

/// <summary>Column with the New (header) and Edit (row) commands of an Editable grid.</summary>
public class DataGridCommandColumn<TItem> : DataGridColumn<TItem>
{
    /// <summary>Not sortable nor filterable.</summary>
    public DataGridCommandColumn() { Sortable = false; Filterable = false; }

    /// <summary>Template of the New command, in the header.</summary>
    [Parameter] public RenderFragment<CommandContext<TItem>> NewCommandTemplate { get; set; }

    /// <summary>Template of the Edit command, in each row.</summary>
    [Parameter] public RenderFragment<CommandContext<TItem>> EditCommandTemplate { get; set; }
}

/// <summary>Footer aggregate shown under the column with the same Field.</summary>
public class DataGridAggregate<TItem> : ComponentBase, IDisposable
{
    /// <summary>Grid this aggregate belongs to.</summary>
    [CascadingParameter] internal DataGrid<TItem> ParentDataGrid { get; set; }

    /// <summary>Property name of TItem (and the column's Field).</summary>
    [Parameter] public string Field { get; set; }

    /// <summary>What to compute.</summary>
    [Parameter] public DataGridAggregateType Aggregate { get; set; }

    /// <summary>Footer cell template.</summary>
    [Parameter] public RenderFragment<AggregateContext<TItem>> DisplayTemplate { get; set; }

    /// <summary>Other attributes, put on the footer cell.</summary>
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributes { get; set; }

    /// <inheritdoc />
    protected override void OnInitialized() => ParentDataGrid?.AddAggregate(this);

    /// <inheritdoc />
    protected override bool ShouldRender() => false;

    /// <inheritdoc />
    public void Dispose() => ParentDataGrid?.RemoveAggregate(this);
}

/// <summary>Renders a fragment; lets the grid draw its table after the columns got their parameters.</summary>
internal sealed class FragmentHost : ComponentBase
{
    [Parameter] public RenderFragment Content { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder) => builder.AddContent(0, Content);
}
