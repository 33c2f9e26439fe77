namespace BelriDex.Client.Pages.Event.Components.FlexGrid;

public class GridCalc
{
    /// <summary>
    /// Minor lines fall on quarter hours that are not full hours, e.g. gs 15: i=1 is minor, i=4 is
    /// major.
    /// </summary>
    public static bool IsMinor(int i, int gs) => !IsMajor(i, gs) && i * gs % 15 == 0;
    public static bool IsMajor(int i, int gs) => i * gs % 60 == 0;
}
