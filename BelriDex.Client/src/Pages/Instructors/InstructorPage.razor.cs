using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Instructors;

/// <summary>
/// One instructor's page: profile, skills, earnings and season shifts, each part loading itself
/// by the route id. The parts load only when created, so the container is keyed by the id and
/// a move to another instructor builds them anew.
/// </summary>
[Authorize]
[Route("/instructors/{Id:int}")]
public partial class InstructorPage
{
    /// <summary>
    /// The instructor's id from the route.
    /// </summary>
    [Parameter]
    public int Id { get; set; }
}
