/*
 * Checks an InstructorModel with FluentValidation, capping the length of each text field and
 * requiring a postal code of five digits; the Finnish text after each rule is the error message
 * shown on failure.
 */
using FluentValidation;
using BelriDex.Shared.Models.User;

namespace BelriDex.Client.Pages.Instructors.Components;

public class InstructorModelValidator : AbstractValidator<InstructorModel>
{
    public InstructorModelValidator()
    {
        RuleFor(i => i.Name).MaximumLength(32).WithMessage("Max pituus 32 merkkiä");
        RuleFor(i => i.ShortName).MaximumLength(32).WithMessage("Max pituus 32 merkkiä");
        RuleFor(i => i.Phone).MaximumLength(32).WithMessage("Max pituus 32 merkkiä");
        RuleFor(i => i.PhoneOther).MaximumLength(32).WithMessage("Max pituus 32 merkkiä");
        RuleFor(i => i.StreetAddress).MaximumLength(64).WithMessage("Max pituus 64 merkkiä");
        // The pattern is not anchored, but with the cap of 5 only exactly five digits pass:
        // "00100" passes, "0010" fails the pattern, "001000" fails the length; the message belongs
        // to the pattern rule only.
        RuleFor(i => i.PostalCode).MaximumLength(5).Matches(@"\d{5}").WithMessage("Syötä postinumero");
        RuleFor(i => i.City).MaximumLength(32).WithMessage("Max pituus 32 merkkiä");
        RuleFor(i => i.Courses).MaximumLength(256).WithMessage("Max pituus 256 merkkiä. Käytä lyhenteitä, jos tarvis :)");
        RuleFor(i => i.Memo).MaximumLength(1024).WithMessage("Max pituus 1024 merkkiä");
    }
}
