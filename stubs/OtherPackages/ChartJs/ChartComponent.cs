// Stand-in for pax.BlazorChartJs: ChartComponent draws its ChartJsConfig with chart.js through the
// module _content/OtherPackages/chartJsInterop.js. After every render it serialises the config again
// and updates the chart when it changed, so mutating the same config object and re-rendering the
// parent redraws the chart.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace pax.BlazorChartJs;

/// <summary>A chart.js chart drawn from a <see cref="ChartJsConfig"/>.</summary>
public class ChartComponent : ComponentBase, IAsyncDisposable
{
    private ElementReference _canvas;
    private Task<IJSObjectReference>? _module;
    private string? _drawnJson;

    [Inject]
    private IJSRuntime JS { get; set; } = default!;

    /// <summary>The chart configuration.</summary>
    [Parameter, EditorRequired]
    public ChartJsConfig ChartJsConfig { get; set; } = default!;

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "chart-container");
        builder.AddAttribute(2, "style", "position:relative;width:100%;");
        builder.OpenElement(3, "canvas");
        builder.AddElementReferenceCapture(4, element => _canvas = element);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <inheritdoc />
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (ChartJsConfig == null)
        {
            return;
        }
        var json = ChartJsSerializer.Serialize(ChartJsConfig);
        if (json == _drawnJson)
        {
            return;
        }
        // Noted before the awaits, so a render that comes in meanwhile does not draw the same again.
        var method = _drawnJson == null ? "render" : "update";
        _drawnJson = json;
        var useDataLabels = ChartJsConfig.Options?.Plugins?.Datalabels != null;
        _module ??= JS.InvokeAsync<IJSObjectReference>("import", "./_content/OtherPackages/chartJsInterop.js").AsTask();
        var module = await _module;
        await module.InvokeVoidAsync(method, _canvas, json, useDataLabels);
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        if (_module == null)
        {
            return;
        }
        try
        {
            var module = await _module;
            await module.InvokeVoidAsync("destroy", _canvas);
            await module.DisposeAsync();
        }
        catch (JSDisconnectedException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
    }
}
