/*
 * Defines FluentValidation rules that require a template's Name, Subject and Body to be non-empty,
 * with the same Finnish messages as the form's Required attributes.
 */
using FluentValidation;
using BelriDex.Shared.Models.Settings;

namespace BelriDex.Client.Pages.Setting.Components;

public class EmailTemplateValidator: AbstractValidator<EmailTemplateModel>
{
    public EmailTemplateValidator()
    {
        RuleFor(x => x.Name).NotEmpty().WithMessage("Nimi on pakollinen tieto");
        RuleFor(x => x.Subject).NotEmpty().WithMessage("Otsikko on pakollinen tieto");
        RuleFor(x => x.Body).NotEmpty().WithMessage("Sisältö on pakollinen tieto");
    }
}
