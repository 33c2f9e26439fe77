/*
 * A static array holds eleven palette colours as rgba strings, each with alpha 0.7. The array is
 * public and can be changed, and the empty constructor adds nothing.
 */
namespace BelriDex.Client.Pages.ShiftPlan;

public class Colors
{
    public Colors()
    {
    }

    // https://www.rapidtables.com/web/color/RGB_Color.html
    public static string[] Array = new string[]
    {
        "rgba(166,206,227,0.7)",
        "rgba(31, 120, 180, 0.7)",
        "rgba(178, 223, 138, 0.7)",
        "rgba(51, 160, 44, 0.7)",
        "rgba(251, 154, 153, 0.7)",
        "rgba(227, 26, 28, 0.7)",
        "rgba(253, 191, 111, 0.7)",
        "rgba(255, 127, 0, 0.7)",
        "rgba(202, 178, 214, 0.7)",
        "rgba(106, 61, 154, 0.7)",
        "rgba(255, 255, 153, 0.7)",
    };
}
