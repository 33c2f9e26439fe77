/*
 * Holds the editable fields of a user account form, filled from an InstructorModel by Init, along
 * with its validator. Name and user name are always required, while password rules apply only to a
 * new user (Id 0) or when ChangePassword is set.
 */
using FluentValidation;

namespace BelriDex.Client.Pages.Instructors.Components;

public class OtherUserForm
{
    public bool DisablePasswordFields => !ChangePassword;
    public string Name { get; set; }
    public string UserName { get; set; }
    /// <summary>
    /// Derived from UserName and a fixed domain, so it cannot be set on its own.
    /// </summary>
    public string Email => $"{UserName}@koulu.example";
    public bool Active { get; set; }
    public string Password { get; set; }
    public string PasswordAgain { get; set; }
    public bool ChangePassword { get; set; }
    public int Id { get; set; }
    public bool IsNew => Id == 0;

    /// <summary>
    /// The password fields are cleared and ChangePassword turned off, so for an existing user the
    /// validator skips the password rules until the user opts in.
    /// </summary>
    public void Init(BelriDex.Shared.Models.User.InstructorModel model)
    {
        Active = model.Active;
        Name = model.Name;
        Id = model.Id;
        UserName = model.UserName;
        ChangePassword = false;
        Password = "";
        PasswordAgain = "";
    }
}

public class OtherUserFormValidator : AbstractValidator<OtherUserForm>
{
    public OtherUserFormValidator()
    {
        When(p => p.ChangePassword || p.Id == 0, () =>
        {
            // For example, "Salasana12" passes, while "salasana12" fails the uppercase check; the
            // classes cover only ASCII letters.
            RuleFor(p => p.Password)
                .NotEmpty().WithMessage("Salasana on pakollinen tieto")
                .MinimumLength(10).WithMessage("Salasana pitää olla vähintään 10 merkkiä")
                .Matches("[A-Z]+").WithMessage("Salasanassa pitää olla vähintään yksi ISO kirjain")
                .Matches("[a-z]+").WithMessage("Salasanassa pitää olla vähintään yksi pieni kirjain");

            RuleFor(p => p.PasswordAgain)
                .Equal(p => p.Password).WithMessage("Salasanat eivät täsmää");
        });

        RuleFor(p => p.UserName)
            .NotEmpty().WithMessage("Käyttäjätunnus on pakollinen tieto");

        RuleFor(p => p.Name)
            .NotEmpty().WithMessage("Nimi on pakollinen tieto");
    }
}
