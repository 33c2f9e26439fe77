namespace BelriDex.Client.Pages.Event.Components.FlexGrid;

public class GridCalc
{
    /// <summary>
    /// Minor lines fall on quarter hours that are not full hours, e.g. gridSize 15: i=1 is minor,
    /// i=4 is major.
    /// </summary>
    public static bool IsMinor(int i, int gridSize) => !IsMajor(i, gridSize) && i * gridSize % 15 == 0;
    public static bool IsMajor(int i, int gridSize) => i * gridSize % 60 == 0;
}
