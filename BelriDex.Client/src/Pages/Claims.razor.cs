/*
 * Renders the claims page, which requires authorization: an AuthorizeView shows either a greeting
 * with a bulleted list of the signed-in user's claims or a login prompt, each supplied as a
 * RenderFragment attribute.
 */
namespace BelriDex.Client.Pages;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;

[Microsoft.AspNetCore.Authorization.Authorize]
[Route("/claims")]
public class Claims : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h3>Claims</h3>\n");
        builder.OpenComponent<AuthorizeView>(1);
        // The Authorized fragment gets the AuthenticationState as context and writes through its
        // own builder, so its elements are rendered inside the AuthorizeView.
        builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)((context) => (authorized) =>
    {
        authorized.OpenElement(3, "h2");
        authorized.AddMarkupContent(4, "\n            Hello ");
        authorized.AddContent(5, context.User.Identity.Name);
        authorized.AddMarkupContent(6, ",\n            here's the list of your claims:\n        ");
        authorized.CloseElement();
        authorized.AddMarkupContent(7, "\n        ");
        authorized.OpenElement(8, "ul");

        // Every claim reuses sequence numbers 9 to 13, because sequence numbers mark a position in
        // the source rather than a running count; with no claims the list stays empty.
        foreach (var claim in context.User.Claims)
        {
        authorized.OpenElement(9, "li");
        authorized.OpenElement(10, "b");
        authorized.AddContent(11, claim.Type);
        authorized.CloseElement();
        authorized.AddContent(12, ": ");
        authorized.AddContent(13, claim.Value);
        authorized.CloseElement();
        }
        authorized.CloseElement();
    }
    ));
        builder.AddAttribute(14, "NotAuthorized", (RenderFragment<AuthenticationState>)((context) => (notAuthorized) =>
    {
        notAuthorized.AddMarkupContent(15, "<p>I'm sorry, I can't display anything until you log in</p>");
    }
    ));
        builder.CloseComponent();
    }
}
