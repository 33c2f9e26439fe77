/*
 * FluentValidation rules for MemberModel: name, address, postal code and city must be non-empty,
 * the postal code must be exactly five digits, and the birth year must fall in a window.
 */
using FluentValidation;
using BelriDex.Shared.Models.Club;
using System;

namespace BelriDex.Client.Pages.Club.Components;

public class MemberModelValidator : AbstractValidator<MemberModel>
{
    public MemberModelValidator()
    {
        RuleFor(m => m.Name)
           .NotEmpty()
           .WithMessage("Pakollinen tieto");

        RuleFor(m => m.Address)
           .NotEmpty()
           .WithMessage("Pakollinen tieto");

        // Length(5) together with the unanchored \d{5} pattern forces all five characters to be
        // digits; "12a45" has length 5 but no run of five digits, so it fails.
        RuleFor(m => m.PostalCode)
         .NotEmpty()
         .WithMessage("Pakollinen tieto")
         .Length(5)
         .WithMessage("Syötä 5-numeroinen postinumero")
         .Matches(@"\d{5}")
         .WithMessage("Syötä 5-numeroinen postinumero");

        RuleFor(m => m.City)
           .NotEmpty()
           .WithMessage("Pakollinen tieto");

        // Both bounds are strict and computed when the validator is constructed; in year Y, valid
        // years are 1901 through Y-4. The custom message attaches only to GreaterThan.
        RuleFor(m => m.YearOfBirth)
          .LessThan(DateTime.Now.Year - 3)
          .GreaterThan(1900)
          .WithMessage($"1900 < Syntymävuosi < {DateTime.Now.Year - 3}");
    }
}
