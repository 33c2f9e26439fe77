/*
 * Holds a named URL on top of EntityModel's fields.
 */
namespace BelriDex.Shared.Models.Link;

public class DocumentLinkModel : EntityModel
{
    public string Name { get; set; }
    public string Url { get; set; }
}
