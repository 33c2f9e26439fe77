/*
 * Supplies two fixed twelve-entry chart color lists whose entries pair up by index: translucent
 * fills at alpha 0.3 and opaque borders with the same RGB values. Two builders repeat a list until
 * it covers a requested number of data points.
 */
namespace BelriDex.Client.Shared.Components;

public static class ChartJsColors  
    {
        public static List<string> Palette = new List<string>
        {
            "rgba(166, 206, 227,0.3)",
            "rgba(31, 120, 180,0.3)",
            "rgba(178, 223, 138,0.3)",
            "rgba(51, 160, 44,0.3)",
            "rgba(251, 154, 153,0.3)",
            "rgba(227, 26, 28,0.3)",
            "rgba(253, 191, 111,0.3)",
            "rgba(255, 127, 0,0.3)",
            "rgba(202, 178, 214,0.3)",
            "rgba(106, 61, 154,0.3)",
            "rgba(255, 255, 153,0.3)",
            "rgba(177, 89, 40,0.3)"
        };

        public static List<string> PaletteBorder = new List<string>
        {
            "rgb(166, 206, 227)",
            "rgb(31, 120, 180)",
            "rgb(178, 223, 138)",
            "rgb(51, 160, 44)",
            "rgb(251, 154, 153)",
            "rgb(227, 26, 28)",
            "rgb(253, 191, 111)",
            "rgb(255, 127, 0)",
            "rgb(202, 178, 214)",
            "rgb(106, 61, 154)",
            "rgb(255, 255, 153)",
            "rgb(177, 89, 40)"
        };



        /// <summary>
        /// Whole copies of Palette are appended, so the result length is always a multiple of
        /// twelve and can exceed size. For example, size 13 gives 24 entries and size 0 or less
        /// gives an empty list. Palette must stay non-empty, because each loop pass has to grow the
        /// list.
        /// </summary>
        public static List<string> CreatePalette(int size)
        {
            var colors = new List<string>();

            while (colors.Count < size)
            {
                colors.AddRange(Palette);
            }

            return colors;
        }

        /// <summary>
        /// Works like CreatePalette, so index i here is the border for fill i there, as long as
        /// both static lists keep the same order and length.
        /// </summary>
        public static List<string> CreatePaletteBorder(int size)
        {
            var colors = new List<string>();

            while (colors.Count < size)
            {
                colors.AddRange(PaletteBorder);
            }

            return colors;
        }
    }
