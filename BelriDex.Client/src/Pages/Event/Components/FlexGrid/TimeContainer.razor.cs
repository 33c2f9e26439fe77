using BlazorComponentUtilities;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Event.Components.FlexGrid;

/// <summary>
/// Time grid of one day: the day's name, the hour labels and GridCols columns of
/// ViewModel.GridSize minutes from StartHour, each with one slot per instructor lane. A slot inside
/// one of the instructor's shifts opens the new-event menu; the others are inert. Like the
/// free/busy layer it lies absolutely over the day, TimeContainerWidth percent of the row wide.
/// </summary>
public partial class TimeContainer
{
    [CascadingParameter]
    public FlexViewModel ViewModel { get; set; } = null!;

    [Parameter]
    public int GridCols { get; set; }

    [Parameter]
    public int StartHour { get; set; }

    [Parameter]
    public DateTime Date { get; set; }

    [Parameter]
    public double TimeContainerWidth { get; set; }

    private string TimeContainerId => $"time-container-{Date:yyyyMMdd}";

    private string ContainerStyle => new StyleBuilder()
        .AddStyle("position", "absolute")
        .AddStyle("top", "0")
        .AddStyle("width", $"{TimeContainerWidth.ToString(System.Globalization.CultureInfo.InvariantCulture)}%")
        .Build();

    /// <summary>
    /// The header's two rows together take HeaderOffSet pixels, so the lanes start where the
    /// free/busy layer and the events do.
    /// </summary>
    private string HeaderRowStyle => new StyleBuilder()
        .AddStyle("height", $"{ViewModel.HeaderOffSet / 2}px")
        .AddStyle("overflow", "hidden")
        .Build();

    /// <summary>
    /// Full hours get a solid line, quarter hours a dotted one.
    /// </summary>
    private string ColumnStyle(int i) => new StyleBuilder()
        .AddStyle("width", $"{(100.0 / Math.Max(1, GridCols)).ToString(System.Globalization.CultureInfo.InvariantCulture)}%")
        .AddStyle("border-left", "1px solid silver", when: GridCalc.IsMajor(i, ViewModel.GridSize))
        .AddStyle("border-left", "1px dotted #ddd", when: GridCalc.IsMinor(i, ViewModel.GridSize))
        .Build();

    /// <summary>
    /// The hour at each full-hour line, e.g. "10".
    /// </summary>
    private string HourLabel(int i) => GridCalc.IsMajor(i, ViewModel.GridSize) ? SlotTime(i).ToString("HH") : string.Empty;

    private DateTime SlotTime(int i) => Date.Date.AddHours(StartHour).AddMinutes(i * ViewModel.GridSize);

    /// <summary>
    /// The whole slot must fall inside one of the instructor's shifts.
    /// </summary>
    private bool InShift(InstructorShift instructorShift, DateTime slotTime)
    {
        var slotEnd = slotTime.AddMinutes(ViewModel.GridSize);
        return instructorShift.Shifts.Any(x => x.Start <= slotTime && slotEnd <= x.End);
    }

    private async Task OnPasteAsync()
    {
        await ViewModel.OnPasteEvent.InvokeAsync(null!);
    }
}
