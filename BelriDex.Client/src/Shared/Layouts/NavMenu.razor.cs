/*
 * Renders the site's top navigation bar by writing the render tree by hand. Links are grouped into
 * AuthorizeView sections, so each group appears only for users in the listed roles, and a sign-out
 * link appears for any authorized user. BuildRenderTree drives everything, and three static
 * helpers emit recurring fragments. Each helper takes a base sequence number and uses fixed
 * offsets after it, so every call site leaves a gap of numbers for them. SignOut records sign-out
 * state with the authentication library before navigating to the logout route. In development, a
 * checkbox shows and sets the mobile flag held by IAppDataService.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Logging;
using BelriDex.Client.Services;
using BelriDex.Shared.Models;

using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Shared.Layouts
{
    public class NavMenu : ComponentBase
    {
        private bool collapseNavMenu = true;

        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private SignOutSessionStateManager SignOutManager { get; set; }

        [Inject]
        private IWebAssemblyHostEnvironment HostEnvironment { get; set; }

        [Inject]
        private ILogger<NavMenu> logger { get; set; }

        [Inject]
        private IAppDataService AppDataService { get; set; }
        /// <summary>
        /// Read once in OnInitialized and used only as the development checkbox's initial checked
        /// state; HandleClick writes to the service, not to this field.
        /// </summary>
        private bool _isMobile { get; set; }


        private string? NavMenuCssClass => collapseNavMenu ? "collapse" : null;
        protected override void OnInitialized()
        {
            _isMobile = AppDataService.IsMobile();
        }
        private void ToggleNavMenu() => collapseNavMenu = !collapseNavMenu;
        private void HandleClick(ChangeEventArgs args)
        {
          // A checkbox change event delivers its checked state as a boolean in Value; if Value is
          // null, the cast to bool on the next line throws rather than falling back to a default.
          var check = (bool?)args.Value;
          AppDataService.SetIsMobile((bool)check);
        }

        protected async Task SignOut(MouseEventArgs args)
        {
            // SetSignOutState must run before navigating, because the authentication library's
            // logout page checks for this stored state and does not complete a sign-out the app
            // did not start this way.
            await SignOutManager.SetSignOutState();
            Navigation.NavigateTo("authentication/logout");
        }

        /// <summary>
        /// Sequence numbers must stay the same for a given source position on every render, since
        /// the diff matches frames by them. Helpers get a base number and add fixed offsets:
        /// OpenNavItem at 21 uses 21 to 24, and AddNavLink at 25 uses 25 to 30, so the following
        /// markup starts at 31.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "bg-light");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "container container-nav ");
            builder.OpenElement(4, "nav");
            builder.AddAttribute(5, "class", "navbar navbar-expand-lg navbar-light bg-light");
            builder.AddMarkupContent(6, "<a class=\"navbar-brand\" href><img src=\"images/logo_basic.png\" alt=\"HiihtääVaan!\" class=\"brand-image\"></a>\n");
            builder.AddMarkupContent(7, "<button class=\"navbar-toggler\" type=\"button\" data-toggle=\"collapse\" data-target=\"#collapsingNav\" aria-controls=\"collapsingNav\" aria-expanded=\"false\" aria-label=\"Toggle navigation\"><span class=\"navbar-toggler-icon\"></span></button>\n");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "collapse navbar-collapse");
            builder.AddAttribute(10, "id", "collapsingNav");
            builder.OpenElement(11, "ul");
            builder.AddAttribute(12, "class", "navbar-nav mr-auto");

            // AuthorizeView takes 13, Roles takes 14 and ChildContent takes 15, so the fragment's
            // markup is numbered 16.
            AddAuthorizeView(builder, 13, "SupportMember", support =>
            {
                support.AddMarkupContent(16, "<li class=\"nav-item\" data-toggle=\"collapse\" data-target=\".navbar-collapse.show\">\n    Hello world!\n</li>");
            });
            builder.AddMarkupContent(17, "\n");

            // Roles are comma-separated, and a user in any one of them sees this staff group.
            AddAuthorizeView(builder, 18, "Instructor,Administrator,Employee", staff =>
            {
                OpenNavItem(staff, 21);
                AddNavLink(staff, 25, "", NavLinkMatch.All, "<i class=\"fas fa-home pr-1\"></i> Etusivu\n");
                staff.CloseElement();
                staff.AddMarkupContent(31, "\n");

                OpenNavItem(staff, 32);
                AddNavLink(staff, 36, "event", NavLinkMatch.Prefix, "<i class=\"fas fa-calendar-check pr-1\"></i> Varaukset\n");
                staff.CloseElement();
                staff.AddMarkupContent(42, "\n");

                // The shifts entry is a Bootstrap dropdown. Its NavLink toggle is built inline
                // rather than through AddNavLink because it needs extra attributes, and it is
                // followed by a dropdown-menu div whose aria-labelledby matches the toggle's id.
                OpenNavItem(staff, 43, "nav-item dropdown");
                staff.OpenComponent<NavLink>(47);
                staff.AddAttribute(48, "class", "nav-link dropdown-toggle");
                staff.AddAttribute(49, "href", "shift");
                staff.AddAttribute(50, "id", "shiftsDropdown");
                staff.AddAttribute(51, "role", "button");
                staff.AddAttribute(52, "data-toggle", "dropdown");
                staff.AddAttribute(53, "aria-haspopup", "true");
                staff.AddAttribute(54, "aria-expanded", "false");
                staff.AddAttribute(55, "Match", NavLinkMatch.Prefix);
                staff.AddAttribute(56, "ChildContent", (RenderFragment)(content =>
                    content.AddMarkupContent(57, "<i class=\"fas fa-user-clock pr-1\"></i> Vuorot\n")));
                staff.CloseComponent();
                staff.AddMarkupContent(58, "\n");
                staff.OpenElement(59, "div");
                staff.AddAttribute(60, "class", "dropdown-menu");
                staff.AddAttribute(61, "aria-labelledby", "shiftsDropdown");
                AddDropdownItem(staff, 62, "shift/list", "Vuorot");
                staff.AddMarkupContent(67, "\n");
                AddDropdownItem(staff, 68, "shift/plan/wishes", "Vuorotoiveet");
                staff.AddMarkupContent(73, "\n");
                // The planner and confirm items appear only to Administrators, inside the same
                // dropdown menu that all staff see.
                AddAuthorizeView(staff, 74, "Administrator", admin =>
                {
                    admin.AddMarkupContent(77, "<div class=\"dropdown-divider\"></div>\n");
                    AddDropdownItem(admin, 78, "shift/plan/planner", "Vuorojen suunnittelu");
                    admin.AddMarkupContent(83, "\n");
                    AddDropdownItem(admin, 84, "shift/plan/confirm", "Vuorojen jako");
                });
                // Closes the dropdown-menu div, then the li opened by OpenNavItem at 43.
                staff.CloseElement();
                staff.CloseElement();
                staff.AddMarkupContent(89, "\n");

                OpenNavItem(staff, 90);
                AddNavLink(staff, 94, "instructors", NavLinkMatch.Prefix, "<i class=\"fas fa-users pr-1\"></i> Opettajat\n");
                staff.CloseElement();
                staff.AddMarkupContent(100, "\n");

                OpenNavItem(staff, 101);
                AddNavLink(staff, 105, "course", NavLinkMatch.Prefix, "<i class=\"fas fa-school pr-1\"></i> Kurssit\n");
                staff.CloseElement();
            });
            builder.AddMarkupContent(111, "\n");

            AddAuthorizeView(builder, 112, "Instructor,Administrator", instructors =>
            {
                OpenNavItem(instructors, 115);
                AddNavLink(instructors, 119, "links", NavLinkMatch.Prefix, "<i class=\"fas fa-file-alt pr-1\"></i> Tiedostot\n");
                instructors.CloseElement();
            });
            builder.AddMarkupContent(125, "\n");

            AddAuthorizeView(builder, 126, "Administrator", admin =>
            {
                OpenNavItem(admin, 129);
                AddNavLink(admin, 133, "reports", NavLinkMatch.Prefix, "<i class=\"fas fa-file-invoice pr-1\"></i> Raportit\n");
                admin.CloseElement();
                admin.AddMarkupContent(139, "\n");

                OpenNavItem(admin, 140);
                AddNavLink(admin, 144, "settings", NavLinkMatch.Prefix, "<i class=\"fas fa-cog pr-1\"></i> Asetukset\n");
                admin.CloseElement();
            });
            builder.AddMarkupContent(150, "\n");

            // With roles null no Roles attribute is set, so the sign-out item shows for any
            // authorized user; ChildContent takes 152 and the content starts at 153.
            AddAuthorizeView(builder, 151, null, signedIn =>
            {
                OpenNavItem(signedIn, 153);
                signedIn.OpenElement(157, "a");
                signedIn.AddAttribute(158, "href", "#");
                // The EventCallback is bound to this component, so the component re-renders after
                // SignOut completes.
                signedIn.AddAttribute(159, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SignOut));
                signedIn.AddAttribute(160, "class", "nav-link");
                signedIn.AddMarkupContent(161, "<i class=\"fa fa-sign-out-alt\"></i>");
                signedIn.CloseElement();
                signedIn.CloseElement();
            });
            // Closes the ul; the development form below sits after the list, inside the collapsing
            // div.
            builder.CloseElement();

            if (HostEnvironment.IsDevelopment())
            {
                builder.OpenElement(162, "form");
                builder.AddAttribute(163, "class", "form-inline");
                builder.OpenElement(164, "div");
                builder.AddAttribute(165, "class", "form-check");
                builder.OpenElement(166, "input");
                builder.AddAttribute(167, "class", "form-check-input");
                builder.AddAttribute(168, "type", "checkbox");
                builder.AddAttribute(169, "checked", _isMobile);
                builder.AddAttribute(170, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleClick));
                builder.AddAttribute(171, "id", "defaultCheck1");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes, in order, the collapsing div, the nav, the container div and the outer
            // bg-light div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// With no Authorized or NotAuthorized fragments, AuthorizeView renders its ChildContent
        /// only for authorized users. The component uses sequence, Roles uses sequence+1 when roles
        /// is given, and ChildContent uses the next number, so callers reserve three numbers, or
        /// two when roles is null. The AuthenticationState context is ignored and the same fragment
        /// is returned each time.
        /// </summary>
        private static void AddAuthorizeView(RenderTreeBuilder builder, int sequence, string? roles, RenderFragment content)
        {
            builder.OpenComponent<AuthorizeView>(sequence);
            if (roles != null)
            {
                builder.AddAttribute(sequence + 1, "Roles", roles);
            }
            builder.AddAttribute(roles != null ? sequence + 2 : sequence + 1, "ChildContent",
                new RenderFragment<AuthenticationState>(context => content));
            builder.CloseComponent();
        }

        /// <summary>
        /// Opens an li that the caller must close. The data-toggle and data-target pair makes
        /// Bootstrap collapse the expanded mobile menu when an item is clicked. Uses sequence
        /// through sequence+3.
        /// </summary>
        private static void OpenNavItem(RenderTreeBuilder builder, int sequence, string cssClass = "nav-item")
        {
            builder.OpenElement(sequence, "li");
            builder.AddAttribute(sequence + 1, "class", cssClass);
            builder.AddAttribute(sequence + 2, "data-toggle", "collapse");
            builder.AddAttribute(sequence + 3, "data-target", ".navbar-collapse.show");
        }

        /// <summary>
        /// Emits a NavLink whose markup is inserted as raw HTML, using sequence through sequence+5,
        /// so the caller's next number must be at least sequence+6, as with 25 followed by 31. With
        /// All the link is active only on an exact URL match, and with Prefix on any URL starting
        /// with href.
        /// </summary>
        private static void AddNavLink(RenderTreeBuilder builder, int sequence, string href, NavLinkMatch match, string markup)
        {
            builder.OpenComponent<NavLink>(sequence);
            builder.AddAttribute(sequence + 1, "class", "nav-link");
            builder.AddAttribute(sequence + 2, "href", href);
            builder.AddAttribute(sequence + 3, "Match", match);
            builder.AddAttribute(sequence + 4, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(sequence + 5, markup)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Works like AddNavLink but for dropdown entries: text is added as encoded plain content
        /// rather than markup, and no Match is set, so NavLink's default applies. Uses sequence
        /// through sequence+4, as with 62 followed by 67.
        /// </summary>
        private static void AddDropdownItem(RenderTreeBuilder builder, int sequence, string href, string text)
        {
            builder.OpenComponent<NavLink>(sequence);
            builder.AddAttribute(sequence + 1, "class", "dropdown-item");
            builder.AddAttribute(sequence + 2, "href", href);
            builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(content =>
                content.AddContent(sequence + 4, text)));
            builder.CloseComponent();
        }
    }
}
