// Stand-in for the missing BelriDex backend: base of the API controllers.
using BelriDex.Api.Data;
using BelriDex.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>
/// Signed-in user, store and the <c>{ code, message }</c> error answers that the client's BaseService reads.
/// </summary>
[Authorize]
public abstract class ApiControllerBase : ControllerBase
{
    /// <summary>The in-memory store.</summary>
    protected Db Db => HttpContext.RequestServices.GetRequiredService<Db>();

    /// <summary>Id of the signed-in user (claim <c>sub</c>).</summary>
    protected int UserId => int.Parse(User.FindFirst("sub")!.Value);

    /// <summary>Whether the signed-in user has the Administrator role.</summary>
    protected bool IsAdmin => User.IsInRole("Administrator");

    /// <summary>An error answer with the given status and code.</summary>
    protected IActionResult Fail(int status, string code, string message = null) =>
        new ObjectResult(new Error { Code = code, Message = message ?? code }) { StatusCode = status };

    /// <summary>404 with <c>E_NOT_FOUND</c>.</summary>
    protected IActionResult NotFoundError(string what, int id) =>
        Fail(404, "E_NOT_FOUND", $"Entity {what} not found with id: {id}");

    /// <summary>403 with <c>E_FORBIDDEN</c>.</summary>
    protected IActionResult Forbidden() => Fail(403, "E_FORBIDDEN");
}
