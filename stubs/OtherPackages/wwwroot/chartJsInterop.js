// Stand-in for pax.BlazorChartJs: the JS side of ChartComponent. Draws with the global Chart
// (chart.js UMD build) and, when asked, the global ChartDataLabels plugin.
const charts = new WeakMap();

function create(canvas, config, useDataLabels) {
    if (useDataLabels && window.ChartDataLabels) {
        config.plugins = [window.ChartDataLabels];
    }
    charts.set(canvas, new window.Chart(canvas, config));
}

/** Draws the chart on the canvas, replacing any chart already there. */
export function render(canvas, json, useDataLabels) {
    destroy(canvas);
    create(canvas, JSON.parse(json), useDataLabels);
}

/** Brings the canvas's chart in step with a changed config (re-creates it when the type changed). */
export function update(canvas, json, useDataLabels) {
    const chart = charts.get(canvas);
    const config = JSON.parse(json);
    if (!chart || chart.config.type !== config.type) {
        render(canvas, json, useDataLabels);
        return;
    }
    chart.data = config.data;
    chart.options = config.options || {};
    chart.update();
}

/** Destroys the canvas's chart. */
export function destroy(canvas) {
    const chart = charts.get(canvas);
    if (chart) {
        chart.destroy();
        charts.delete(canvas);
    }
}
