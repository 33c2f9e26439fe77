/*
 * Adds a named email template with subject, body and template type to EntityModel's fields.
 */
using BelriDex.Shared.Enums;

namespace BelriDex.Shared.Models.Settings;

public class EmailTemplateModel : EntityModel
{
    public string? Name { get; set; }
    public string? Subject { get; set; }
    public string? Body { get; set; }
    public EmailTemplateType TemplateType { get; set; }
}
