/*
 * Builds the settings navigation bar as a Blazorise Bar, written directly as render-tree
 * instructions instead of Razor markup. BuildRenderTree nests Bar, BarMenu and BarStart, and hands
 * the BarStart content to RenderItems. RenderItems lists the link entries in a fixed order. A
 * ghosts entry is added only when the TenantSetting parameter has GhostsEnabled set. RenderItem
 * emits each entry as a BarItem holding a BarLink with an icon and optional text.
 */
using Blazorise;
using Blazorise.Icons.FontAwesome;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Pages.Setting.Components
{
    public class SettingsNav : ComponentBase
    {
        /// <summary>
        /// Defaults to a new model so RenderItems can read GhostsEnabled even when the parent
        /// passes nothing; the ghosts link then depends on that default's value.
        /// </summary>
        [Parameter] public TenantSettingModel TenantSetting { get; set; } = new TenantSettingModel();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Bar>(0);
            builder.AddAttribute(1, "Breakpoint", Breakpoint.Desktop);
            builder.AddAttribute(2, "ThemeContrast", ThemeContrast.Light);
            // The nested RenderFragment lambdas use sequence numbers 4 to 7, which continue the
            // outer numbering rather than restarting.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenComponent<BarMenu>(4);
                menu.AddAttribute(5, "ChildContent", (RenderFragment)(start =>
                {
                    start.OpenComponent<BarStart>(6);
                    // RenderItems is passed as a method group; it receives the builder that
                    // renders BarStart's child content.
                    start.AddAttribute(7, "ChildContent", (RenderFragment)RenderItems);
                    start.CloseComponent();
                }));
                menu.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each item takes nine consecutive sequence numbers, from its base up to base + 8, so
        /// bases step by ten. For example, the base 17 item uses 17 to 25 and the separator after
        /// it uses 26. Sequence numbers must stay the same for each call site so the renderer can
        /// diff frames between renders.
        /// </summary>
        private void RenderItems(RenderTreeBuilder builder)
        {
            // A null text gives an icon-only link for the settings root.
            RenderItem(builder, 8, "/settings", FontAwesomeIcons.Home, null);
            builder.AddMarkupContent(16, "\n            ");
            RenderItem(builder, 17, "/settings/emailtemplates", FontAwesomeIcons.Envelope, "Sähköpostipohjat");
            builder.AddMarkupContent(26, "\n            ");
            RenderItem(builder, 27, "settings/prices", IconName.DollarSign, "Hinnat");
            builder.AddMarkupContent(36, "\n            ");
            RenderItem(builder, 37, "settings/paygrades", FontAwesomeIcons.BusinessTime, "Palkkatasot");
            builder.AddMarkupContent(46, "\n            ");
            RenderItem(builder, 47, "settings/seasons", FontAwesomeIcons.Calendar, "Kaudet");
            builder.AddMarkupContent(56, "\n            ");
            RenderItem(builder, 57, "settings/shiftconfigs", FontAwesomeIcons.CalendarCheck, "Vuoroasetukset");
            builder.AddMarkupContent(66, "\n            ");
            RenderItem(builder, 67, "settings/public", FontAwesomeIcons.School, "Kurssit");
            builder.AddMarkupContent(76, "\n            ");
            RenderItem(builder, 77, "settings/extras", FontAwesomeIcons.Magic, "Kurssiextrat");
            builder.AddMarkupContent(86, "\n            ");
            RenderItem(builder, 87, "settings/colors", FontAwesomeIcons.Palette, "Värit");
            // The ghosts link follows the colors link directly, with no whitespace markup between
            // them.
            if (TenantSetting.GhostsEnabled)
            {
                RenderItem(builder, 96, "settings/ghosts", FontAwesomeIcons.Ghost, "Haamut");
            }
        }

        /// <summary>
        /// The icon parameter is typed object because the calls pass both FontAwesomeIcons values
        /// and an IconName enum value to BarIcon's IconName.
        /// </summary>
        private static void RenderItem(RenderTreeBuilder builder, int sequence, string to, object icon, string text)
        {
            builder.OpenComponent<BarItem>(sequence);
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<BarLink>(sequence + 2);
                item.AddAttribute(sequence + 3, "To", to);
                // Match.All highlights the link only when the whole current URL matches, so the
                // /settings root is not also active on its subpages.
                item.AddAttribute(sequence + 4, "Match", Match.All);
                item.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(link =>
                {
                    link.OpenComponent<BarIcon>(sequence + 6);
                    link.AddAttribute(sequence + 7, "IconName", icon);
                    link.CloseComponent();
                    // Text is added as raw markup, so it is not HTML-encoded.
                    if (text != null)
                    {
                        link.AddMarkupContent(sequence + 8, "\n                    " + text + "\n                ");
                    }
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
