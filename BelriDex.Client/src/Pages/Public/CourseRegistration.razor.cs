/*
 * A public page that anyone can open without signing in; it renders only a heading.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Pages.Public;

[AllowAnonymous]
[Route("/kurssi-ilmoittautuminen")]
public class CourseRegistration : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h3>CourseRegistration</h3>");
    }
}
