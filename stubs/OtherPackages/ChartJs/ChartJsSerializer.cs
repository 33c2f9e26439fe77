// Stand-in for pax.BlazorChartJs: turns a ChartJsConfig into chart.js's JSON shape.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace pax.BlazorChartJs;

/// <summary>Serialises chart configs for chart.js.</summary>
internal static class ChartJsSerializer
{
    private static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter() },
    };

    /// <summary>The config as chart.js JSON.</summary>
    public static string Serialize(ChartJsConfig config) => JsonSerializer.Serialize(config, Options);
}

/// <summary>Writes a dataset with the properties of its runtime type.</summary>
internal sealed class ChartJsDatasetConverter : JsonConverter<ChartJsDataset>
{
    public override ChartJsDataset Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        throw new NotSupportedException();

    public override void Write(Utf8JsonWriter writer, ChartJsDataset value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, value.GetType(), options);
}

/// <summary>Creates the converter of each IndexableOption&lt;T&gt;.</summary>
internal sealed class IndexableOptionConverterFactory : JsonConverterFactory
{
    public override bool CanConvert(Type typeToConvert) =>
        typeToConvert.IsGenericType && typeToConvert.GetGenericTypeDefinition() == typeof(IndexableOption<>);

    public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options) =>
        (JsonConverter)Activator.CreateInstance(typeof(IndexableOptionConverter<>).MakeGenericType(typeToConvert.GetGenericArguments()[0]))!;

    private sealed class IndexableOptionConverter<T> : JsonConverter<IndexableOption<T>>
    {
        public override IndexableOption<T> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            throw new NotSupportedException();

        public override void Write(Utf8JsonWriter writer, IndexableOption<T> value, JsonSerializerOptions options)
        {
            if (value.IndexedValues != null)
            {
                JsonSerializer.Serialize(writer, value.IndexedValues, options);
            }
            else
            {
                JsonSerializer.Serialize(writer, value.SingleValue, options);
            }
        }
    }
}
