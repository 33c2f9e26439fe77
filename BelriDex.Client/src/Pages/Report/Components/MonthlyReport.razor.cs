/*
 * Renders a monthly sales summary from the Reports parameter as a striped table and, when there is
 * at least one report, two bar charts of euros per type: one for lessons and one for courses.
 * OnInitialized builds both chart configs once, with empty labels and datasets. OnParametersSet
 * then refills them from Reports on every parameter change. BuildRenderTree draws the table from
 * Reports directly and passes the prepared configs to ChartComponent instances. The static helpers
 * Text, IconOf, AddHeaderCell and AddRowCell produce the table cells by hand.
 */
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Models.Report;
using Blazorise.Icons.FontAwesome;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using pax.BlazorChartJs;

namespace BelriDex.Client.Pages.Report.Components;
public class MonthlyReport : ComponentBase
{
  /// <summary>
  /// Defaults to an empty list, so before a parent sets it CanRender is false and only the table,
  /// with a zero totals row, is drawn.
  /// </summary>
  [Parameter] public ICollection<MonthSumReport> Reports { get; set; } = new List<MonthSumReport>();

  ChartComponent? _barChartLessons;
  ChartComponent? _barChartCourses;

  /// <summary>
  /// These are created in OnInitialized, which Blazor runs before OnParametersSet dereferences
  /// them.
  /// </summary>
  ChartJsConfig? _barConfigLessons;
  ChartJsConfig? _barConfigCourses;

  /// <summary>
  /// Gates both the chart data fill in OnParametersSet and the chart markup in BuildRenderTree; the
  /// table is drawn regardless.
  /// </summary>
  bool CanRender => Reports.Count > 0;

  /// <summary>
  /// Both configs are vertical bar charts (IndexAxis "x") with unstacked axes, a legend on the
  /// right, centred data labels and Y ticks every 100.
  /// </summary>
  protected override void OnInitialized()
  {
    //barchart
    _barConfigLessons = new()
    {
      Type = ChartType.bar,
      Data = new ChartJsData
      {
        Labels = new List<string>(),
        Datasets = new List<ChartJsDataset>()
      },
      Options = new ChartJsOptions
      {
        Plugins = new Plugins
        {
          Legend = new Legend
          {
            Position = "right"
          },
          Datalabels = new DataLabelsConfig
          {
            Align = "center",
            Anchor = "center",
          }
        },
        Scales = new ChartJsOptionsScales
        {
          X = new LinearAxis
          {
            Stacked = false,
            Display = true,
          },
          Y = new LinearAxis
          {
            Stacked = false,
            Display = true,
            Ticks = new LinearAxisTick
            {
              Display = true,
              StepSize = 100
            }
          }
        },
        IndexAxis = "x"
      }

    };

    // Same settings as the lessons chart, kept as a separate object so each chart owns its own
    // labels and datasets.
    _barConfigCourses = new()
    {
      Type = ChartType.bar,
      Data = new ChartJsData
      {
        Labels = new List<string>(),
        Datasets = new List<ChartJsDataset>()
      },
      Options = new ChartJsOptions
      {
        Plugins = new Plugins
        {
          Legend = new Legend
          {
            Position = "right"
          },
          Datalabels = new DataLabelsConfig
          {
            Align = "center",
            Anchor = "center",
          }
        },
        Scales = new ChartJsOptionsScales
        {
          X = new LinearAxis
          {
            Stacked = false,
            Display = true,
          },
          Y = new LinearAxis
          {
            Stacked = false,
            Display = true,
            Ticks = new LinearAxisTick
            {
              Display = true,
              StepSize = 100
            }
          }
        },
        IndexAxis = "x"
      }

    };

    base.OnInitialized();
  }

  protected override void OnParametersSet()
  {
    // The datasets are rebuilt on every parameter set, so both charts follow the chosen range.
    _barConfigLessons.Data.Datasets.Clear();
    // Both charts are cleared before the CanRender check, so an empty Reports leaves no datasets
    // from an earlier parameter set.
    _barConfigCourses.Data.Datasets.Clear();
    if (CanRender)
    {

      // Labels are the report dates sorted ascending and formatted with the "Y" year-month pattern
      // of the current culture; both charts get the same label list.
      _barConfigCourses.SetLabels(Reports.OrderBy(x => x.Date).Select(x => x.Date.ToString("Y")).ToList());
      _barConfigLessons.SetLabels(Reports.OrderBy(x => x.Date).Select(x => x.Date.ToString("Y")).ToList());


      // Each distinct lesson or course type becomes one dataset in both charts, so a type sold only
      // as courses still gets one; its position in first-seen order picks the palette colour, so
      // more types than ChartJsColors.Palette holds would index past its end.
      foreach (var (discipline, index) in Reports.SelectMany(x => x.Lessons.Concat(x.Courses)).Select(x => x.Type)
                                  .Distinct().Select((type, index) => (type, index)))
      {
        //bar chart
        var lessonEuros = new List<decimal?>();
        // Each type gets one lessons list and one courses list, with one entry per report, so
        // every dataset has as many points as there are labels.
        var courseEuros = new List<decimal?>();

        // Points are appended in the enumeration order of Reports, not in the date order used for
        // the labels.
        foreach (var item in Reports)
        {
          // A month with no rows of this type gets null rather than 0, so the chart shows no bar
          // there. A type with rows summing to 0 still gets a 0 point.
          if (item.Lessons.Any(x => x.Type == discipline))
          {
            // Example: two lesson rows of this type at 40 and 60 euros in one month give a single
            // point of 100.
            lessonEuros.Add(item.Lessons.Where(x => x.Type == discipline).Sum(x => x.Euros));
          }
          else
          {
            lessonEuros.Add(null);
          }

          if (item.Courses.Any(x => x.Type == discipline))
          {
            courseEuros.Add(item.Courses.Where(x => x.Type == discipline).Sum(x => x.Euros));
          }
          else
          {
            courseEuros.Add(null);
          }
        }

        // The course dataset for this type is added even when every point is null, because the
        // type list also comes from lessons.
        _barConfigCourses
            .AddDataset(new BarDataset
            {
              Label = discipline,
              Data = courseEuros.Cast<object>().ToList(),
              BackgroundColor = new IndexableOption<string>(ChartJsColors.Palette[index]),
              BorderColor = new IndexableOption<string>(ChartJsColors.PaletteBorder[index]),
              BorderWidth = new IndexableOption<double>(1)
            });

        // The same index selects the colour here and in the courses chart, so a type has one
        // colour in both charts.
        _barConfigLessons.Data.Datasets.Add(new BarDataset
        {
          Label = discipline,
          Data = lessonEuros.Cast<object>().ToList(),
          BackgroundColor = new IndexableOption<string>(ChartJsColors.Palette[index]),
          BorderColor = new IndexableOption<string>(ChartJsColors.PaletteBorder[index]),
          BorderWidth = new IndexableOption<double>(1)
        });

      }
    }
  }

  /// <summary>
  /// The table is built by hand with explicit sequence numbers. Each nested RenderFragment starts
  /// its own sequence space at 0, which is why the numbers restart inside each lambda.
  /// </summary>
  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.AddMarkupContent(0, "<h5>Myynti, yksärit ja ryhmät</h5>\n");
    builder.OpenComponent<Blazorise.Table>(1);
    builder.AddAttribute(2, "Striped", true);
    builder.AddAttribute(3, "ChildContent", (RenderFragment)(table =>
    {
      table.OpenComponent<Blazorise.TableHeader>(0);
      table.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
      {
        header.OpenComponent<Blazorise.TableRow>(0);
        header.AddAttribute(1, "ChildContent", (RenderFragment)(row =>
        {
          // First header row: a blank corner cell, then one cell spanning the three lesson columns
          // and one spanning the two course columns.
          AddHeaderCell(row, 10, true, null, null);
          AddHeaderCell(row, 20, true, "3", Text("Yksityistunnit ja ryhmät"));
          AddHeaderCell(row, 30, true, "2", Text("Kurssit"));
        }));
        header.CloseComponent();

        header.OpenComponent<Blazorise.TableRow>(2);
        header.AddAttribute(3, "ChildContent", (RenderFragment)(row =>
        {
          // The second header row has six cells, one per body column: date, then lesson count,
          // lesson participants and lesson euros, then course participants and course euros.
          AddHeaderCell(row, 10, true, null, null);
          AddHeaderCell(row, 20, true, null, IconOf(FontAwesomeIcons.Calendar));
          AddHeaderCell(row, 30, true, null, IconOf(FontAwesomeIcons.UserFriends));
          AddHeaderCell(row, 40, true, null, IconOf(FontAwesomeIcons.EuroSign));
          AddHeaderCell(row, 50, true, null, IconOf(FontAwesomeIcons.UserFriends));
          AddHeaderCell(row, 60, true, null, IconOf(FontAwesomeIcons.EuroSign));
        }));
        header.CloseComponent();
      }));
      table.CloseComponent();

      table.OpenComponent<Blazorise.TableBody>(2);
      table.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
      {
        // One row per report in ascending date order; each cell sums across all types in that
        // month.
        foreach (var report in Reports.OrderBy(x => x.Date))
        {
          body.OpenComponent<Blazorise.TableRow>(0);
          body.AddAttribute(1, "ChildContent", (RenderFragment)(row =>
          {
            AddRowCell(row, 10, report.Date.ToString("Y"));
            AddRowCell(row, 20, report.Lessons.Sum(x => x.LessonCount));
            AddRowCell(row, 30, report.Lessons.Sum(x => x.ParticipantCount));
            // "C" formats with the currency symbol and decimals of the current culture.
            AddRowCell(row, 40, report.Lessons.Sum(x => x.Euros).ToString("C"));
            AddRowCell(row, 50, report.Courses.Sum(x => x.ParticipantCount));
            AddRowCell(row, 60, report.Courses.Sum(x => x.Euros).ToString("C"));
          }));
          body.CloseComponent();
        }

        // The totals row reuses header cells without the "no-top" class and sums over every
        // report, so an empty Reports shows zeros.
        body.OpenComponent<Blazorise.TableRow>(2);
        body.AddAttribute(3, "ChildContent", (RenderFragment)(row =>
        {
          AddHeaderCell(row, 10, false, null, Text("Yhteensä"));
          AddHeaderCell(row, 20, false, null, Text(Reports.SelectMany(x => x.Lessons).Sum(x => x.LessonCount)));
          AddHeaderCell(row, 30, false, null, Text(Reports.SelectMany(x => x.Lessons).Sum(x => x.ParticipantCount)));
          AddHeaderCell(row, 40, false, null, Text(Reports.SelectMany(x => x.Lessons).Sum(x => x.Euros).ToString("C")));
          AddHeaderCell(row, 50, false, null, Text(Reports.SelectMany(x => x.Courses).Sum(x => x.ParticipantCount)));
          AddHeaderCell(row, 60, false, null, Text(Reports.SelectMany(x => x.Courses).Sum(x => x.Euros).ToString("C")));
        }));
        body.CloseComponent();
      }));
      table.CloseComponent();
    }));
    builder.CloseComponent();

    // Charts are only emitted when their configs were filled in OnParametersSet.
    if (CanRender)
    {
      builder.AddMarkupContent(4, "<h5>Myynti lajeittain, yksärit</h5>\n");
      builder.OpenComponent<ChartComponent>(5);
      builder.AddAttribute(6, "ChartJsConfig", _barConfigLessons);
      builder.CloseComponent();
      builder.AddMarkupContent(7, "<h5>Myynti lajeittain, kurssit</h5>\n");
      builder.OpenComponent<ChartComponent>(8);
      builder.AddAttribute(9, "ChartJsConfig", _barConfigCourses);
      builder.CloseComponent();
    }
  }

  static RenderFragment Text(object? value) => builder => builder.AddContent(0, value);

  static RenderFragment IconOf(object name) => builder =>
  {
    builder.OpenComponent<Blazorise.Icon>(0);
    builder.AddAttribute(1, "Name", name);
    builder.CloseComponent();
  };

  /// <summary>
  /// Uses sequence for the cell and sequence+1 to +3 for its optional attributes. Callers therefore
  /// space cells by 10, e.g. 20 uses 20–23, so cells never collide. Skipping an attribute leaves
  /// its number unused rather than shifting the others.
  /// </summary>
  static void AddHeaderCell(RenderTreeBuilder builder, int sequence, bool noTop, string? colspan, RenderFragment? content)
  {
    builder.OpenComponent<Blazorise.TableHeaderCell>(sequence);
    if (noTop)
    {
      builder.AddAttribute(sequence + 1, "class", "no-top");
    }
    if (colspan is not null)
    {
      builder.AddAttribute(sequence + 2, "colspan", colspan);
    }
    if (content is not null)
    {
      builder.AddAttribute(sequence + 3, "ChildContent", content);
    }
    builder.CloseComponent();
  }

  /// <summary>
  /// Takes sequence and sequence+1, and wraps value in Text so null or numbers render as plain
  /// content.
  /// </summary>
  static void AddRowCell(RenderTreeBuilder builder, int sequence, object? value)
  {
    builder.OpenComponent<Blazorise.TableRowCell>(sequence);
    builder.AddAttribute(sequence + 1, "ChildContent", Text(value));
    builder.CloseComponent();
  }

}
