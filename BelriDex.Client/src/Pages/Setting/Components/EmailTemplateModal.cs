/*
 * Edits an email template in a modal: OpenAsync stores the caller's model and shows the modal, and
 * the form edits that same model. Submit validates again, updates when Id is nonzero or creates
 * when it is zero, notifies the parent, then closes. RefreshPreview renders the current template
 * into a separate preview model.
 */
using AutoMapper;
using Blazorise;
using BelriDex.Client.Services;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace BelriDex.Client.Pages.Setting.Components;

public partial class EmailTemplateModal : ComponentBase
{
    private Modal _modalRef;
    private EditForm _editForm;
    private bool _loading;
    /// <summary>
    /// Body and Subject start empty so the form has non-null text before the first OpenAsync.
    /// </summary>
    private EmailTemplateModel  _emailTemplate { get; set; } = new EmailTemplateModel()
    {
        Body = "",
        Subject = ""
    };
    private EmailTemplateModel  _previewTemplate = new EmailTemplateModel();

    [Inject] private IMapper Mapper { get; set; }
    [Inject] private IAppDataService AppDataService { get; set; }
    [Parameter] public IEnumerable<EmailTemplateType> DisableEnrollmentTemplate { get; set; }
    [Parameter] public IEnumerable<EmailTemplateType> AvailableTemplates { get; set; }

    /// <summary>
    /// An Id of 0 marks a new template, which is also what sends a submit down the create branch.
    /// </summary>
    private string _modalTitle => _emailTemplate.Id != 0 ? $"Muokkaa sähköpostipohjaa: {_emailTemplate.Name}" : "Lisää uusi sähköpostipohja";

    [Parameter] public EventCallback OnTemplateSaved { get; set; }

    public async Task OpenAsync(EmailTemplateModel template)
    {
        _emailTemplate = template;
        await _modalRef.Show();
    }

    public async Task CloseAsync()
    {
        await _modalRef.Hide();
    }

    private async Task HandleValidSubmitAsync()
    {
        _loading = true;
        if (_editForm.EditContext.Validate())
        {
            
            if (_emailTemplate.Id != 0)
            {
                await AppDataService.UpdateEmailTemplate(_emailTemplate);
            }
            else
            {
                await AppDataService.CreateEmailTemplate(_emailTemplate);
            }

            await OnTemplateSaved.InvokeAsync();
            await CloseAsync();
        }
        // _loading is reset when validation fails, but not if a service call throws.
        _loading = false;
    }

    private async Task RefreshPreview()
    {
        _previewTemplate = await AppDataService.PreviewEmailTemplate(_emailTemplate);
    }
}
