/*
 * Builds the site's top navigation bar in C# rather than markup, and shows different menus
 * depending on the signed-in user's roles. BuildRenderTree wraps a Blazorise Bar in a light
 * container and hands its content to BuildBarContent. That method nests AuthorizeView sections,
 * which call BuildBarEndContent and BuildAdminDropdown. The helpers AddMenuLink, AddDropdownLink
 * and AddSignOutItem emit each repeated item. The tenant settings and the mobile flag are
 * component state read during rendering, so the next render after either changes picks up the new
 * value. Signing out goes through SignOut, which records the sign-out state before navigating to
 * the logout route.
 */
using Blazorise;
using Blazorise.Icons.FontAwesome;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Localization;
using BelriDex.Client.Services;
using BelriDex.Shared.Models.Settings;

namespace BelriDex.Client.Shared.Components;

public class BlazoriseNavBar : ComponentBase
{
    [Inject]
    private IAppDataService AppDataService { get; set; }

    [Inject]
    private SignOutSessionStateManager SignOutManager { get; set; }

    [Inject]
    private IWebAssemblyHostEnvironment HostEnvironment { get; set; }

    [Inject]
    private NavigationManager Navigation { get; set; }

    /// <summary>
    /// Supplied by an ancestor that cascades the authentication state. Without one it stays null,
    /// and the await in OnParametersSetAsync would throw.
    /// </summary>
    [CascadingParameter]
    private Task<AuthenticationState> AuthenticationStateTask { get; set; }

    /// <summary>
    /// Mirrors the app data service's mobile flag. The development-only checkbox reads it, and
    /// HandleClick updates it.
    /// </summary>
    private bool _isMobile;
    /// <summary>
    /// Initialised so the first render, which can run before OnParametersSetAsync finishes its await,
    /// never reads a null model.
    /// </summary>
    private TenantSettingModel _tenantSetting { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        // Read once at start-up; later changes arrive only through HandleClick.
        _isMobile = AppDataService.IsMobile();
    }

    /// <summary>
    /// Runs again when the sign-in state changes, so the settings load once the user has signed in.
    /// Anonymous pages have no access token: asking for the settings would send the visitor to sign in.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // The null-conditional together with == true treats a missing identity as signed out. When
        // the user is not authenticated, _tenantSetting keeps its previous value, which starts as
        // the empty model.
        if ((await AuthenticationStateTask).User.Identity?.IsAuthenticated == true)
            _tenantSetting = await AppDataService.GetTenantSettingAsync(false);
    }

    /// <summary>
    /// Handler for the development checkbox. It updates the field the next render reads and stores
    /// the same value in the service.
    /// </summary>
    private void HandleClick(bool value)
    {
        _isMobile = value;
        AppDataService.SetIsMobile(value);
    }

    protected async Task SignOut(MouseEventArgs args)
    {
        // Must complete before navigating, because the authentication logout page checks for a
        // sign-out started in this session state and does not sign the user out without it.
        await SignOutManager.SetSignOutState();
        // The relative URI resolves against the app's base URI. forceLoad false keeps navigation
        // inside the app so the router renders the authentication page, and replace false adds a
        // history entry.
        Navigation.NavigateTo("authentication/logout", false, false);
    }

    /// <summary>
    /// Sequence numbers are literals so the renderer can match frames between renders. Each nested
    /// RenderFragment lambda gets its own builder, so numbering restarts at 0 inside it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddAttribute(1, "Class", "bg-light");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<Container>(0);
            container.AddAttribute(1, "ChildContent", (RenderFragment)(bar =>
            {
                bar.OpenComponent<Bar>(0);
                bar.AddAttribute(1, "Breakpoint", Breakpoint.Desktop);
                bar.AddAttribute(2, "Background", Background.Light);
                bar.AddAttribute(3, "ThemeContrast", ThemeContrast.Light);
                bar.AddAttribute(4, "Visible", false);
                bar.AddAttribute(5, "ChildContent", (RenderFragment)BuildBarContent);
                bar.CloseComponent();
            }));
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits the brand logo linking to the root, the toggler, and a menu holding two role-gated
    /// views.
    /// </summary>
    private void BuildBarContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BarBrand>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(brand =>
        {
            brand.OpenComponent<BarLink>(0);
            brand.AddAttribute(1, "To", "/");
            brand.AddAttribute(2, "ChildContent", (RenderFragment)(link =>
            {
                link.OpenComponent<Image>(0);
                link.AddAttribute(1, "Source", "images/logo_basic.png");
                link.AddAttribute(2, "Style", "height: 40px");
                link.CloseComponent();
            }));
            brand.CloseComponent();
        }));
        builder.CloseComponent();

        // The toggler collapses and expands the menu below the Desktop breakpoint set on the Bar.
        builder.OpenComponent<BarToggler>(2);
        builder.CloseComponent();

        builder.OpenComponent<BarMenu>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(menu =>
        {
            // An AuthorizeView with Roles renders its content only if the user is in at least one
            // listed role; a comma-separated list matches any of them. The two views here are
            // independent, so a user who holds roles from both lists gets both contents.
            menu.OpenComponent<AuthorizeView>(0);
            menu.AddAttribute(1, "Roles", "SupportMember");
            // The AuthenticationState context is not used; the fragment only needs the role gate.
            menu.AddAttribute(2, "ChildContent", (RenderFragment<AuthenticationState>)(context => view =>
            {
                view.OpenComponent<BarEnd>(0);
                view.AddAttribute(1, "ChildContent", (RenderFragment)(end => AddSignOutItem(end, 0)));
                view.CloseComponent();
            }));
            menu.CloseComponent();

            menu.OpenComponent<AuthorizeView>(3);
            menu.AddAttribute(4, "Roles", "Instructor,Administrator,Employee");
            menu.AddAttribute(5, "ChildContent", (RenderFragment<AuthenticationState>)(context => view =>
            {
                view.OpenComponent<BarStart>(0);
                view.AddAttribute(1, "ChildContent", (RenderFragment)(start =>
                {
                    // Each AddMenuLink call opens its own region, so 0–4 here are only the
                    // regions' positions, not the frames inside them.
                    AddMenuLink(start, 0, "event", FontAwesomeIcons.CalendarCheck, "Varaukset");
                    AddMenuLink(start, 1, "shift", FontAwesomeIcons.UserClock, "Vuorot");
                    AddMenuLink(start, 2, "instructors", FontAwesomeIcons.Users, "Opettajat");
                    AddMenuLink(start, 3, "course", FontAwesomeIcons.School, "Kurssit");
                    AddMenuLink(start, 4, "links", FontAwesomeIcons.File, "Tiedostot");
                }));
                view.CloseComponent();

                view.OpenComponent<BarEnd>(2);
                view.AddAttribute(3, "ChildContent", (RenderFragment)BuildBarEndContent);
                view.CloseComponent();
            }));
            menu.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildBarEndContent(RenderTreeBuilder builder)
    {
        // Administrator is also in the outer role list, so an administrator reaches this view with
        // that one role. The other staff roles see the staff links without the admin tools.
        builder.OpenComponent<AuthorizeView>(0);
        builder.AddAttribute(1, "Roles", "Administrator");
        builder.AddAttribute(2, "ChildContent", (RenderFragment<AuthenticationState>)(subcontext => admin =>
        {
            // Evaluated at render time. The settings load after sign-in, and the re-render that
            // follows OnParametersSetAsync adds the link. When the link is skipped, the BarItem
            // keeps sequence 1, so the diff still matches it.
            if (_tenantSetting.ClubFeatureEnabled)
            {
                AddMenuLink(admin, 0, "club/admin", FontAwesomeIcons.UserFriends, "Seura");
            }

            admin.OpenComponent<BarItem>(1);
            admin.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<BarDropdown>(0);
                item.AddAttribute(1, "RightAligned", true);
                item.AddAttribute(2, "ChildContent", (RenderFragment)BuildAdminDropdown);
                item.CloseComponent();
            }));
            admin.CloseComponent();
        }));
        builder.CloseComponent();

        // Emitted after the admin view inside the same builder, so it takes the next free
        // sequence, 3.
        AddSignOutItem(builder, 3);

        // The checkbox is rendered only in the Development environment, where it lets the mobile
        // flag be toggled by hand.
        if (HostEnvironment.IsDevelopment())
        {
            builder.OpenComponent<BarItem>(4);
            builder.AddAttribute(5, "Class", "align-self-center");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<Check<bool>>(0);
                item.AddAttribute(1, "Checked", _isMobile);
                // The callback is created with this as receiver, so the component re-renders after
                // HandleClick and the checkbox shows the new value.
                item.AddAttribute(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, HandleClick));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Builds a toggle with a tools icon and label, then a menu with two links, a divider and two
    /// shift-planning links.
    /// </summary>
    private void BuildAdminDropdown(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BarDropdownToggle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(toggle =>
        {
            toggle.OpenComponent<Icon>(0);
            toggle.AddAttribute(1, "Name", FontAwesomeIcons.Tools);
            toggle.AddAttribute(2, "Margin", Margin.Is2.FromEnd);
            toggle.CloseComponent();
            toggle.AddContent(3, "Ylläpito");
        }));
        builder.CloseComponent();

        builder.OpenComponent<BarDropdownMenu>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(menu =>
        {
            AddDropdownLink(menu, 0, "settings", FontAwesomeIcons.Cog, "Asetukset");
            AddDropdownLink(menu, 1, "reports", FontAwesomeIcons.FileInvoice, "Raportit");

            menu.OpenComponent<BarDropdownDivider>(2);
            menu.CloseComponent();

            AddDropdownLink(menu, 3, "shift/plan/planner", FontAwesomeIcons.CalendarDay, "Vuorojen suunnittelu");
            AddDropdownLink(menu, 4, "shift/plan/confirm", FontAwesomeIcons.HandHolding, "Vuorojen jako");
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// OpenRegion gives the helper its own sequence space. Callers pass only a position, the inner
    /// frames always number from 0, and repeated calls in one builder don't collide. icon is
    /// forwarded unchanged as the Icon's Name.
    /// </summary>
    private static void AddMenuLink(RenderTreeBuilder builder, int sequence, string to, object icon, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<BarItem>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<BarLink>(0);
            item.AddAttribute(1, "To", to);
            item.AddAttribute(2, "ChildContent", (RenderFragment)(link =>
            {
                link.OpenComponent<Icon>(0);
                link.AddAttribute(1, "Name", icon);
                link.AddAttribute(2, "Margin", Margin.Is1.FromEnd);
                link.CloseComponent();
                link.AddContent(3, text);
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Differs from AddMenuLink only in the BarDropdownItem wrapper and the extra class on the
    /// icon. That extra attribute moves the text to sequence 4.
    /// </summary>
    private static void AddDropdownLink(RenderTreeBuilder builder, int sequence, string to, object icon, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<BarDropdownItem>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<BarLink>(0);
            item.AddAttribute(1, "To", to);
            item.AddAttribute(2, "ChildContent", (RenderFragment)(link =>
            {
                link.OpenComponent<Icon>(0);
                link.AddAttribute(1, "Name", icon);
                link.AddAttribute(2, "Margin", Margin.Is1.FromEnd);
                link.AddAttribute(3, "Class", "width-20");
                link.CloseComponent();
                link.AddContent(4, text);
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Not static, because the click callback binds to this component's SignOut. It is called from
    /// the SupportMember view at position 0 and from the staff bar end at position 3. The link
    /// shows only an icon, with no text.
    /// </summary>
    private void AddSignOutItem(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<BarItem>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<BarLink>(0);
            item.AddAttribute(1, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, SignOut));
            item.AddAttribute(2, "ChildContent", (RenderFragment)(link =>
            {
                link.OpenComponent<Icon>(0);
                link.AddAttribute(1, "Name", FontAwesomeIcons.SignOutAlt);
                link.CloseComponent();
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
