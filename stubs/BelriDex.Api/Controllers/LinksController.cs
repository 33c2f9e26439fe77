// Stand-in for the missing BelriDex backend: document link routes.
using BelriDex.Api.Data;
using BelriDex.Shared.Models.Link;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>The <c>/api/links</c> routes; writes for administrators.</summary>
[Route("api/links")]
public class LinksController : ApiControllerBase
{
    /// <summary>All links.</summary>
    [HttpGet]
    public IActionResult GetLinks()
    {
        lock (Db.Sync) return Ok(Db.Links.OrderBy(l => l.Name).ToList());
    }

    /// <summary>New link: Name and an absolute http(s) Url required; stamped with creator and time.</summary>
    [HttpPost]
    public IActionResult CreateLink([FromBody] DocumentLinkModel link)
    {
        if (!IsAdmin) return Forbidden();
        var invalid = Check(link);
        if (invalid is not null) return invalid;
        lock (Db.Sync)
        {
            link.Id = Db.NextId();
            link.Created = link.Modified = DateTime.Now;
            link.CreatedBy = link.ModifiedBy = UserName;
            Db.Links.Add(link);
            return Ok(link);
        }
    }

    /// <summary>Updates the link with the body's Id; stamps the modifier.</summary>
    [HttpPut]
    public IActionResult UpdateLink([FromBody] DocumentLinkModel link)
    {
        if (!IsAdmin) return Forbidden();
        var invalid = Check(link);
        if (invalid is not null) return invalid;
        lock (Db.Sync)
        {
            var index = Db.Links.FindIndex(l => l.Id == link.Id);
            if (index < 0) return NotFoundError(nameof(DocumentLinkModel), link.Id);
            link.Created = Db.Links[index].Created;
            link.CreatedBy = Db.Links[index].CreatedBy;
            link.Modified = DateTime.Now;
            link.ModifiedBy = UserName;
            Db.Links[index] = link;
            return Ok(link);
        }
    }

    /// <summary>Removes a link.</summary>
    [HttpDelete("{id:int}")]
    public IActionResult DeleteLink(int id)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            if (Db.Links.RemoveAll(l => l.Id == id) == 0) return NotFoundError(nameof(DocumentLinkModel), id);
            return Ok();
        }
    }

    private string? UserName => User.FindFirst("name")?.Value;

    private IActionResult? Check(DocumentLinkModel link)
    {
        if (link is null || string.IsNullOrWhiteSpace(link.Name)) return Fail(400, "E_VALIDATION", "Nimi on pakollinen");
        if (!Uri.TryCreate(link.Url, UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
            return Fail(400, "E_VALIDATION", "Osoitteen pitää olla http- tai https-osoite");
        return null;
    }
}
