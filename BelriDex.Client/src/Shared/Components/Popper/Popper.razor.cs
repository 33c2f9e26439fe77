/*
 * Lists popup placement values, each with its lowercase hyphenated text in a Description
 * attribute. For example, TopStart carries "top-start", while ToString on it would give
 * "TopStart", so code needing the hyphenated text has to read the attribute.
 */
namespace BelriDex.Client.Shared.Components.Popper;

using System.ComponentModel;

public enum Placement
{
    [Description("auto"),] Auto,
    [Description("auto-start"),] AutoStart,
    [Description("auto-end"),] AutoEnd,
    [Description("top"),] Top,
    [Description("top-start"),] TopStart,
    [Description("top-end"),] TopEnd,
    [Description("bottom"),] Bottom,
    [Description("bottom-start"),] BottomStart,
    [Description("bottom-end"),] BottomEnd,
    [Description("right"),] Right,
    [Description("right-start"),] RightStart,
    [Description("right-end"),] RightEnd,
    [Description("left"),] Left,
    [Description("left-start"),] LeftStart,
    [Description("left-end"),] LeftEnd,
}
