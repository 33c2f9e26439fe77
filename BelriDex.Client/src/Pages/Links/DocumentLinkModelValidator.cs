/*
 * FluentValidation rules for DocumentLinkModel: Url and Name must be non-empty, and a non-empty
 * Url must also parse as an absolute http or https URI.
 */
using FluentValidation;
using BelriDex.Shared.Models.Link;

namespace BelriDex.Client.Pages.Links;

public class DocumentLinkModelValidator : AbstractValidator<DocumentLinkModel>
{
    public DocumentLinkModelValidator()
    {
        RuleFor(x => x.Url).NotEmpty().WithMessage("Linkin kohde on pakollinen tieto");
        // Empty values pass here, so an empty Url reports only the NotEmpty message.
        RuleFor(x => x.Url)
            .Must(url => string.IsNullOrEmpty(url) || IsHttpUrl(url))
            .WithMessage("Linkin kohteen on oltava http- tai https-osoite");
        RuleFor(x => x.Name).NotEmpty().WithMessage("Nimi on pakollinen tieto");
    }

    private static bool IsHttpUrl(string url) =>
        Uri.TryCreate(url, UriKind.Absolute, out var uri)
        && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
}
