/*
 * Renders a per-instructor pay summary as a striped table, then a horizontal stacked bar chart
 * with one bar per instructor and two pie charts by pay grade. The three chart configs are created
 * once in OnInitialized with empty data. OnParametersSet clears them and refills them from Reports
 * and Instructors whenever parameters change. BuildRenderTree then hands those same config objects
 * to ChartComponent instances. Instructors is looked up by each report's InstructorId to get names
 * and pay grades. Table rows, bar labels and bar data all use the same Total-descending order, so
 * each position refers to the same instructor.
 */
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Models.Report;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using pax.BlazorChartJs;

namespace BelriDex.Client.Pages.Report.Components;

public class InstructorsReport : ComponentBase
{
    /// <summary>
    /// References to the rendered chart components, assigned by reference capture during rendering;
    /// they stay null until the first render has completed.
    /// </summary>
    private ChartComponent? _barChart;
    private ChartComponent? _pieChartPayGrades;
    private ChartComponent? _pieChartByPayGrade;
    /// <summary>
    /// Assigned in OnInitialized before any rendering, which is why default! is enough here.
    /// </summary>
    private ChartJsConfig _barConfig = default!;
    private ChartJsConfig _pieConfigPayGrades = default!;
    private ChartJsConfig _pieConfigByPayGrade = default!;

    /// <summary>
    /// Must be supplied by the parent: it is null until then, and CanRender and BuildRenderTree
    /// enumerate it.
    /// </summary>
    [Parameter]
    public ICollection<InstructorSumReport> Reports { get; set; } = default!;

    /// <summary>
    /// Keyed by instructor id. Every InstructorId in Reports must be a key here, or the indexer
    /// lookups throw KeyNotFoundException.
    /// </summary>
    [Parameter]
    public Dictionary<int, InstructorModel> Instructors { get; set; } = new();

    protected override void OnInitialized()
    {
        // With IndexAxis "y" the bars run horizontally: Y holds one category per instructor and X
        // is the value axis, ticked every 100. Stacking on both axes puts the three datasets end
        // to end, so a bar's length is the sum of its three values.
        _barConfig = new ChartJsConfig
        {
            Type = ChartType.bar,
            Data = new ChartJsData
            {
                Labels = new List<string>(),
                Datasets = new List<ChartJsDataset>(),
            },
            Options = new ChartJsOptions
            {
                Plugins = new Plugins
                {
                    Legend = new Legend
                    {
                        Position = "right",
                    },
                    Datalabels = new DataLabelsConfig
                    {
                        Align = "center",
                        Anchor = "center",
                    },
                },
                Scales = new ChartJsOptionsScales
                {
                    X = new LinearAxis
                    {
                        Stacked = true,
                        Display = true,
                        Ticks = new LinearAxisTick
                        {
                            Display = true,
                            StepSize = 100,
                        },
                    },
                    Y = new LinearAxis
                    {
                        Stacked = true,
                        Display = true,
                    },
                },
                IndexAxis = "y",
            }
        };
        // Both pie configs have no Data set here; OnParametersSet fills their labels and datasets.
        _pieConfigPayGrades = new ChartJsConfig
        {
            Type = ChartType.pie,
            Options = new ChartJsOptions
            {
                Plugins = new Plugins
                {
                    Legend = new Legend
                    {
                        Position = "right",
                    },
                },
            }
        };
        _pieConfigByPayGrade = new ChartJsConfig
        {
            Type = ChartType.pie,
            Options = new ChartJsOptions
            {
                Plugins = new Plugins
                {
                    Legend = new Legend
                    {
                        Position = "right",
                    },
                },
            }
        };

        base.OnInitialized();
    }

    protected override void OnParametersSet()
    {
        // Chart data is rebuilt on every parameter set, so the charts follow the chosen range; the
        // old labels and datasets are dropped first so AddDatasets does not append duplicates.
        foreach (var config in new[] { _barConfig, _pieConfigPayGrades, _pieConfigByPayGrade })
        {
            config.Data.Labels = new List<string>();
            config.Data.Datasets.Clear();
        }
        // If either collection is empty, the charts keep the empty labels and datasets from above.
        // The table still renders its header and a sum row of zeros.
        if (CanRender)
        {
            // OrderByDescending is a stable sort, so instructors with equal totals come out in the
            // same order here as in each dataset below, keeping label i aligned with value i.
            _barConfig.SetLabels(Reports.OrderByDescending(x => x.Total).Select(i => Instructors[i.InstructorId].Name).ToList());

            _barConfig.AddDatasets(
                new List<ChartJsDataset>
                {
                    new BarDataset
                    {
                        // A zero becomes null so no zero-width segment is drawn in the stack. The
                        // values are cast to object because the dataset's Data is a list of
                        // objects.
                        Label = "Yksärit",
                        BackgroundColor = new IndexableOption<string>(ChartJsColors.Palette[0]),
                        BorderColor = new IndexableOption<string>(ChartJsColors.PaletteBorder[0]),
                        BorderWidth = new IndexableOption<double>(1),
                        Data = Reports.OrderByDescending(x => x.Total).Select(x => x.Lessons == 0 ? (decimal?)null : x.Lessons).Cast<object>().ToList(),
                    },
                    new BarDataset
                    {
                        Label = "Kurssit",
                        BackgroundColor = new IndexableOption<string>(ChartJsColors.Palette[1]),
                        BorderColor = new IndexableOption<string>(ChartJsColors.PaletteBorder[1]),
                        BorderWidth = new IndexableOption<double>(1),
                        Data = Reports.OrderByDescending(x => x.Total).Select(x => x.Courses == 0 ? (decimal?)null : x.Courses).Cast<object>().ToList(),
                    },
                    new BarDataset
                    {
                        Label = "Muut",
                        BackgroundColor = new IndexableOption<string>(ChartJsColors.Palette[2]),
                        BorderColor = new IndexableOption<string>(ChartJsColors.PaletteBorder[2]),
                        BorderWidth = new IndexableOption<double>(1),
                        Data = Reports.OrderByDescending(x => x.Total).Select(x => x.Other == 0 ? (decimal?)null : x.Other).Cast<object>().ToList()
                    },
                }
            );

            // Only instructors with a current pay grade are counted. Labels are the distinct grade
            // names in name order, and the counts below group the same ordered sequence; GroupBy
            // keeps first-occurrence order, so the counts line up with the labels. Example: grades
            // B, A, B give labels [A, B] and counts [1, 2].
            _pieConfigPayGrades.SetLabels(Instructors.Values.Where(x => x.CurrentPayGrade is not null).OrderBy(x => x.CurrentPayGrade?.PayGrade.Name).Select(x => x.CurrentPayGrade?.PayGrade.Name).Distinct().ToList());
            _pieConfigPayGrades.AddDataset(new PieDataset
            {
                Data = Instructors.Values.Where(x => x.CurrentPayGrade is not null).OrderBy(x => x.CurrentPayGrade?.PayGrade.Name).GroupBy(x => x.CurrentPayGrade?.PayGrade.Name).Select(x => (object)x.Count()).ToList(),
                BackgroundColor = new IndexableOption<string>(ChartJsColors.Palette),
            });

            // Groups report totals by the instructor's current pay grade, in order of first
            // appearance among Total-descending reports. Instructors without a grade fall into a
            // group whose key and label are null. Example: totals 500 (A), 300 (B), 200 (A) give
            // labels [A, B] and sums [700, 300].
            _pieConfigByPayGrade.SetLabels(Reports.OrderByDescending(x => x.Total).GroupBy(x => Instructors[x.InstructorId].CurrentPayGrade?.PayGrade.Name).Select(x => x.Key).ToList());
            _pieConfigByPayGrade.AddDataset(new PieDataset
            {
                Data = Reports.OrderByDescending(x => x.Total).GroupBy(x => Instructors[x.InstructorId].CurrentPayGrade?.PayGrade.Name).Select(x => x.Sum(c => c.Total)).Cast<object>().ToList(),
                BackgroundColor = new IndexableOption<string>(ChartJsColors.Palette),
            });
        }
    }

    /// <summary>
    /// Both collections need entries before any chart data is built.
    /// </summary>
    private bool CanRender => Reports.Any() && Instructors.Any();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Builds the markup by hand with RenderTreeBuilder. Each nested RenderFragment gets its
        // own builder, and the helper methods below are called with the builder of the row they
        // append to.
        builder.OpenComponent<Blazorise.Table>(0);
        builder.AddAttribute(1, "Striped", true);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(table =>
        {
            table.OpenComponent<Blazorise.TableHeader>(3);
            table.AddAttribute(4, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<Blazorise.TableRow>(5);
                header.AddAttribute(6, "ChildContent", (RenderFragment)(row =>
                {
                    AddHeaderCell(row, "Nimi");
                    AddHeaderCell(row, "Yksärit");
                    AddHeaderCell(row, "Kurssit");
                    AddHeaderCell(row, "Muut");
                    AddHeaderCell(row, "Yhteensä");
                    AddHeaderCell(row, "Vuorot");
                }));
                header.CloseComponent();
            }));
            table.CloseComponent();

            table.OpenComponent<Blazorise.TableBody>(7);
            table.AddAttribute(8, "ChildContent", (RenderFragment)(body =>
            {
                // Rows use the same Total-descending order as the bar chart.
                foreach (var report in Reports.OrderByDescending(x => x.Total))
                {
                    body.OpenComponent<Blazorise.TableRow>(9);
                    body.AddAttribute(10, "ChildContent", (RenderFragment)(row =>
                    {
                        row.OpenComponent<Blazorise.TableRowCell>(11);
                        row.AddAttribute(12, "ChildContent", (RenderFragment)(cell =>
                        {
                            cell.OpenComponent<Blazorise.Link>(13);
                            // The name cell links to that instructor's events page, using the id
                            // from the report.
                            cell.AddAttribute(14, "To", $"/instructor/{report.InstructorId}/events");
                            cell.AddAttribute(15, "ChildContent", (RenderFragment)(link => link.AddContent(16, Instructors[report.InstructorId].Name)));
                            cell.CloseComponent();
                        }));
                        row.CloseComponent();
                        // Currency formatting with "C" follows the current culture.
                        AddRowCell(row, report.Lessons.ToString("C"));
                        AddRowCell(row, report.Courses.ToString("C"));
                        AddRowCell(row, report.Other.ToString("C"));
                        AddRowCell(row, report.Total.ToString("C"));
                        // Shifts goes in as a raw value; AddContent on an object renders its
                        // string form.
                        AddRowCell(row, report.Shifts);
                    }));
                    body.CloseComponent();
                }

                body.OpenComponent<Blazorise.TableRow>(17);
                body.AddAttribute(18, "ChildContent", (RenderFragment)(row =>
                {
                    // An empty header cell fills the name column so the sums sit under their own
                    // columns.
                    row.OpenComponent<Blazorise.TableHeaderCell>(19);
                    row.CloseComponent();
                    AddSumCell(row, Reports.Sum(x => x.Lessons).ToString("C"));
                    AddSumCell(row, Reports.Sum(x => x.Courses).ToString("C"));
                    AddSumCell(row, Reports.Sum(x => x.Other).ToString("C"));
                    AddSumCell(row, Reports.Sum(x => x.Total).ToString("C"));
                    AddSumCell(row, Reports.Sum(x => x.Shifts).ToString());
                }));
                body.CloseComponent();
            }));
            table.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<ChartComponent>(20);
        // The config object itself is passed, so the chart receives whatever OnParametersSet last
        // put into it.
        builder.AddAttribute(21, "ChartJsConfig", _barConfig);
        builder.AddComponentReferenceCapture(22, value => _barChart = (ChartComponent)value);
        builder.CloseComponent();

        builder.OpenComponent<Blazorise.Row>(23);
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(row =>
        {
            // Each pie gets a delegate that writes its captured component into the matching field,
            // because the static helper cannot reach instance fields.
            AddPieColumn(row, "Palkkatasot", _pieConfigPayGrades, chart => _pieChartPayGrades = chart);
            AddPieColumn(row, "Opetukset palkkatasoittain", _pieConfigByPayGrade, chart => _pieChartByPayGrade = chart);
        }));
        builder.CloseComponent();
    }

    private static void AddHeaderCell(RenderTreeBuilder builder, string text)
    {
        builder.OpenComponent<Blazorise.TableHeaderCell>(0);
        builder.AddAttribute(1, "class", "no-top");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(cell => cell.AddContent(3, text)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Takes object so that both formatted currency strings and the raw Shifts value can be passed
    /// in.
    /// </summary>
    private static void AddRowCell(RenderTreeBuilder builder, object content)
    {
        builder.OpenComponent<Blazorise.TableRowCell>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(cell => cell.AddContent(2, content)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses a header cell instead of a row cell, which sets the sum row apart from the instructor
    /// rows.
    /// </summary>
    private static void AddSumCell(RenderTreeBuilder builder, string text)
    {
        builder.OpenComponent<Blazorise.TableHeaderCell>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(cell => cell.AddContent(2, text)));
        builder.CloseComponent();
    }

    private static void AddPieColumn(RenderTreeBuilder builder, string title, ChartJsConfig config, Action<ChartComponent> capture)
    {
        builder.OpenComponent<Blazorise.Column>(0);
        // Is6 takes half of the 12-column grid, so the two pie columns sit side by side.
        builder.AddAttribute(1, "ColumnSize", Blazorise.ColumnSize.Is6);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(column =>
        {
            column.OpenElement(3, "h5");
            column.AddContent(4, title);
            column.CloseElement();
            column.OpenComponent<ChartComponent>(5);
            column.AddAttribute(6, "ChartJsConfig", config);
            // The captured value is cast to ChartComponent and forwarded to the caller's delegate
            // after rendering.
            column.AddComponentReferenceCapture(7, value => capture((ChartComponent)value));
            column.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
