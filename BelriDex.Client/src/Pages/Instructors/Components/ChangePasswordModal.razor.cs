/*
 * Code-behind for a password-change modal that loads an instructor into a form, validates it,
 * sends the new password through the instructor service, then notifies the parent and closes.
 */
using System.Threading.Tasks;
using BelriDex.Client.Services;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace BelriDex.Client.Pages.Instructors.Components
{
    public partial class ChangePasswordModal
    {
        [Parameter]
        public EventCallback OnPasswordChangedCallback { get; set; }


        [Inject]
        private IInstructorService _instructorService { get; set; } = default!;
        private EditForm? _editForm;

        private Blazorise.Modal _modal;
        private ChangePasswordForm _form = new();
        private bool _loading = false;

        private async Task SubmitAsync()
        {
            // Runs the form's validators; when any fail, no request is sent and the modal stays
            // open.
            if (_editForm.EditContext.Validate())
            {
                _loading = true;

                // Only the id and new password go in the request; the name is passed as a separate
                // argument.
                await _instructorService.ChangePasswordAsync(new ChangePasswordRequest
                {
                    Id = _form.Id,
                    NewPassword = _form.Password
                }, _form.Name);

                // The parent is notified before the modal hides.
                await OnPasswordChangedCallback.InvokeAsync();
                await HideModalAsync();

                _loading = false;
            }
        }

        public async Task OpenModalAsync(InstructorModel model)
        {
            // The form is filled from the given instructor before the modal shows, so each opening
            // starts from that model's values.
            _form.Init(model);
            await _modal.Show();
        }

        private async Task HideModalAsync()
        {
            await _modal.Hide();
        }
    }
}
