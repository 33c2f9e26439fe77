/*
 * Checks a course participant form: the name, city and parent contact fields must be non-empty,
 * and the birth year must fall within an age window.
 */
#nullable disable
using System;
using FluentValidation;
using BelriDex.Shared.Models.Course;

namespace BelriDex.Client.Pages.Course.Components;

public class CourseParticipantModelValidator : AbstractValidator<CourseParticipantModel>
{
    public CourseParticipantModelValidator()
    {
        RuleFor(x => x.Name).NotEmpty().WithMessage("Nimi on pakollinen tieto");
        // The bounds are read from the local clock when the validator is constructed, so a current
        // year Y accepts birth years from Y-80 to Y-5 inclusive. This rule uses FluentValidation's
        // default message.
        RuleFor(x => x.YearOfBirth).InclusiveBetween(DateTime.Now.Year - 80, DateTime.Now.Year - 5);
        RuleFor(x => x.City).NotEmpty().WithMessage("Paikkakunta on pakollinen tieto");
        RuleFor(x => x.ParentName).NotEmpty().WithMessage("Huoltajan nimi on pakollinen tieto");
        RuleFor(x => x.ParentEmail).NotEmpty().WithMessage("Huoltajan sähköposti on pakollinen tieto");
        RuleFor(x => x.ParentPhone).NotEmpty().WithMessage("Huoltajan puhelin on pakollinen tieto");
    }
}
