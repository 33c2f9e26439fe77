/*
 * Drives a modal for creating or editing a basic user. OpenModalAsync loads an InstructorModel
 * into the shared form and shows the modal. SubmitAsync then validates the bound edit form, sends
 * a create or update request through the instructor service, notifies the parent through the
 * callback and hides the modal. A separate password form and its FluentValidation validator
 * enforce length, letter-case and matching rules on a new password.
 */
using Blazorise;
using FluentValidation;
using BelriDex.Client.Services;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.ComponentModel.DataAnnotations;

namespace BelriDex.Client.Pages.Instructors.Components
{
    public partial class BasicUserModal
    {
        #region Properties
        [Inject]
        private IInstructorService _instructorService { get; set; }
        private EditForm _editForm { get; set; }
        private Modal _modal;
        private bool _loading;
        private OtherUserForm _form = new OtherUserForm();

        [Parameter]
        public int Id { get; set; }

        [Parameter]
        public EventCallback OnBasicUserSavedCallback { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Nothing is sent unless validation passes. A new user is always created active, while an
        /// update carries the form's Active flag and sends the password field as NewPassword
        /// alongside the ChangePassword flag.
        /// </summary>
        private async Task SubmitAsync()
        {
            if (_editForm.EditContext.Validate())
            {
                _loading = true;
                if (_form.IsNew)
                {
                    await _instructorService.CreateBasicUserAsync(new CreateInstructorRequest
                    {
                        Active = true,
                        Name = _form.Name,
                        Password = _form.Password,
                        UserName = _form.UserName
                    });
                }
                else
                {
                    await _instructorService.UpdateBasicUserAsync(new UpdateBasicUserRequest
                    {
                        Id = _form.Id,
                        Name = _form.Name,
                        Active = _form.Active,
                        ChangePassword = _form.ChangePassword,
                        NewPassword = _form.Password
                    });
                }
                await OnBasicUserSavedCallback.InvokeAsync();
                await HideModalAsync();
                _loading = false;
            }
        }

        public async Task OpenModalAsync(InstructorModel model)
        {
            _form.Init(model);
            await _modal.Show();
        }

        private async Task HideModalAsync()
        {
            await _modal.Hide();
        }
        #endregion
    }

    public class ChangePasswordForm
    {
        public int Id { get; private set; }
        public string Password { get; set; }
        public string PasswordAgain { get; set; }
        public string Name { get; set; }
        public void Init(InstructorModel model)
        {
            Name = model.Name;
            Id = model.Id;
            // Both password fields are cleared on every Init, so entries typed for an earlier user
            // do not carry over.
            Password = "";
            PasswordAgain = "";
        }
    }

    public class ChangePasswordFormValidator : AbstractValidator<ChangePasswordForm>
    {
        public ChangePasswordFormValidator()
        {
            // Each rule in this chain is checked under FluentValidation's default cascade, and
            // Matches succeeds on any single match. For example, "abcdefghij" passes the length
            // rule but fails the uppercase rule.
            RuleFor(p => p.Password)
                .NotEmpty()
                .WithMessage("Salasana on pakollinen tieto")
                .MinimumLength(10)
                .WithMessage("Salasana pitää olla vähintään 10 merkkiä")
                .Matches("[A-Z]+")
                .WithMessage("Salasanassa pitää olla vähintään yksi ISO kirjain")
                .Matches("[a-z]+")
                .WithMessage("Salasanassa pitää olla vähintään yksi pieni kirjain");
            // Equal compares against the current Password value, so two empty strings still match
            // here while the Password rule reports the error.
            RuleFor(p => p.PasswordAgain)
                .Equal(p => p.Password)
                .WithMessage("Salasanat eivät täsmää");
        }
    }
}
