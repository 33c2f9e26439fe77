namespace BelriDex.Client.Pages;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

[Microsoft.AspNetCore.Authorization.Authorize]
[Route("/claims")]
public class Claims : ComponentBase
{
    /// <summary>
    /// Sequence numbers are fixed per source position, not per iteration, so the li markup inside
    /// the loop reuses 9 to 13 for every claim; the diff relies on this static numbering.
    /// </summary>
    protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h3>Claims</h3>\n");
        builder.OpenComponent<AuthorizeView>(1);
        // AuthorizeView picks this fragment when the cascaded authentication state has an
        // authenticated user, and passes that state in as context.
        builder.AddAttribute(2, "Authorized", (global::Microsoft.AspNetCore.Components.RenderFragment<AuthenticationState>)((context) => (__builder2) =>
    {
        __builder2.OpenElement(3, "h2");
        __builder2.AddMarkupContent(4, "\n            Hello ");
        // Identity.Name may be null, in which case the heading shows "Hello ," with no name.
        __builder2.AddContent(5, context.User.Identity.Name);
        __builder2.AddMarkupContent(6, ",\n            here\'s the list of your claims:\n        ");
        __builder2.CloseElement();
        __builder2.AddMarkupContent(7, "\n        ");
        __builder2.OpenElement(8, "ul");

        // An empty claim set still renders an empty ul.
        foreach (var claim in context.User.Claims)
        {
        __builder2.OpenElement(9, "li");
        __builder2.OpenElement(10, "b");
        __builder2.AddContent(11, claim.Type);
        __builder2.CloseElement();
        __builder2.AddContent(12, ": ");
        __builder2.AddContent(13, claim.Value);
        __builder2.CloseElement();
        }
        __builder2.CloseElement();
    }
    ));
        // This fragment is used when the user is not signed in.
        builder.AddAttribute(14, "NotAuthorized", (global::Microsoft.AspNetCore.Components.RenderFragment<AuthenticationState>)((context) => (__builder2) =>
    {
        __builder2.AddMarkupContent(15, "<p>I\'m sorry, I can\'t display anything until you log in</p>");
    }
    ));
        builder.CloseComponent();
    }
}
