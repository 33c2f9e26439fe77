// Stand-in for pax.BlazorChartJs: the chart configuration classes the reports build. They are
// serialised (ChartJsSerializer) to chart.js's JSON shape: camelCase, nulls left out, enums as
// their (lowercase) names, datasets by their runtime type, IndexableOption as a value or an array.
using System.Text.Json.Serialization;

namespace pax.BlazorChartJs;

/// <summary>The chart.js chart type; member names are chart.js's type names.</summary>
public enum ChartType
{
    bar,
    pie,
}

/// <summary>A chart.js configuration: type, data and options.</summary>
public class ChartJsConfig
{
    /// <summary>The chart type.</summary>
    public ChartType Type { get; set; }

    /// <summary>Labels and datasets; starts empty.</summary>
    public ChartJsData Data { get; set; } = new();

    /// <summary>Chart options.</summary>
    public ChartJsOptions? Options { get; set; }

    /// <summary>Replaces the labels.</summary>
    public void SetLabels(List<string> labels)
    {
        Data ??= new ChartJsData();
        Data.Labels = labels;
    }

    /// <summary>Appends one dataset.</summary>
    public void AddDataset(ChartJsDataset dataset)
    {
        Data ??= new ChartJsData();
        Data.Datasets ??= new List<ChartJsDataset>();
        Data.Datasets.Add(dataset);
    }

    /// <summary>Appends several datasets.</summary>
    public void AddDatasets(List<ChartJsDataset> datasets)
    {
        foreach (var dataset in datasets)
        {
            AddDataset(dataset);
        }
    }
}

/// <summary>Chart data: the labels and the datasets.</summary>
public class ChartJsData
{
    /// <summary>The labels (categories or slices).</summary>
    public IList<string> Labels { get; set; } = new List<string>();

    /// <summary>The datasets.</summary>
    public IList<ChartJsDataset> Datasets { get; set; } = new List<ChartJsDataset>();
}

/// <summary>Base of all datasets; serialised by its runtime type.</summary>
[JsonConverter(typeof(ChartJsDatasetConverter))]
public abstract class ChartJsDataset
{
}

/// <summary>A bar chart dataset.</summary>
public class BarDataset : ChartJsDataset
{
    /// <summary>Legend label of the dataset.</summary>
    public string? Label { get; set; }

    /// <summary>Values; a null value leaves the bar out.</summary>
    public IList<object>? Data { get; set; }

    /// <summary>Fill colour(s).</summary>
    public IndexableOption<string>? BackgroundColor { get; set; }

    /// <summary>Border colour(s).</summary>
    public IndexableOption<string>? BorderColor { get; set; }

    /// <summary>Border width(s).</summary>
    public IndexableOption<double>? BorderWidth { get; set; }
}

/// <summary>A pie chart dataset.</summary>
public class PieDataset : ChartJsDataset
{
    /// <summary>Values, one per slice.</summary>
    public IList<object>? Data { get; set; }

    /// <summary>Fill colour(s), one per slice.</summary>
    public IndexableOption<string>? BackgroundColor { get; set; }
}

/// <summary>A chart.js option that is either one value or one value per data index.</summary>
[JsonConverter(typeof(IndexableOptionConverterFactory))]
public class IndexableOption<T>
{
    /// <summary>One value for all indexes.</summary>
    public IndexableOption(T value) => SingleValue = value;

    /// <summary>One value per index.</summary>
    public IndexableOption(IList<T> values) => IndexedValues = values;

    /// <summary>The single value, when not indexed.</summary>
    [JsonIgnore]
    public T? SingleValue { get; }

    /// <summary>The values per index, when indexed.</summary>
    [JsonIgnore]
    public IList<T>? IndexedValues { get; }
}

/// <summary>Chart options.</summary>
public class ChartJsOptions
{
    /// <summary>Plugin options (legend, datalabels).</summary>
    public Plugins? Plugins { get; set; }

    /// <summary>Axes.</summary>
    public ChartJsOptionsScales? Scales { get; set; }

    /// <summary>"x" for vertical bars, "y" for horizontal ones.</summary>
    public string? IndexAxis { get; set; }
}

/// <summary>Plugin options.</summary>
public class Plugins
{
    /// <summary>Legend options.</summary>
    public Legend? Legend { get; set; }

    /// <summary>chartjs-plugin-datalabels options; when set the chart gets the plugin.</summary>
    public DataLabelsConfig? Datalabels { get; set; }
}

/// <summary>Legend options.</summary>
public class Legend
{
    /// <summary>"top", "left", "bottom" or "right".</summary>
    public string? Position { get; set; }
}

/// <summary>chartjs-plugin-datalabels options.</summary>
public class DataLabelsConfig
{
    /// <summary>Label position relative to the anchor.</summary>
    public string? Align { get; set; }

    /// <summary>Anchor point on the element.</summary>
    public string? Anchor { get; set; }
}

/// <summary>The x and y axes.</summary>
public class ChartJsOptionsScales
{
    /// <summary>The x axis.</summary>
    public LinearAxis? X { get; set; }

    /// <summary>The y axis.</summary>
    public LinearAxis? Y { get; set; }
}

/// <summary>
/// Axis options. No "type" is written, so chart.js keeps its default axis type (category for the
/// index axis, linear for the value axis).
/// </summary>
public class LinearAxis
{
    /// <summary>Stack the datasets on this axis.</summary>
    public bool? Stacked { get; set; }

    /// <summary>Show the axis.</summary>
    public bool? Display { get; set; }

    /// <summary>Tick options.</summary>
    public LinearAxisTick? Ticks { get; set; }
}

/// <summary>Axis tick options.</summary>
public class LinearAxisTick
{
    /// <summary>Show the ticks.</summary>
    public bool? Display { get; set; }

    /// <summary>Step between ticks.</summary>
    public double? StepSize { get; set; }
}
