/*
 * Sends a course email built from a chosen template to selected participants, inside a Blazorise
 * modal. Templates load once at initialization, and the first one becomes active. OpenAsync must
 * run before a submit, since it sets the course id and recipients the send uses. Submitting sends
 * the active template's subject and body, invokes the parent callback, then clears the recipients
 * and hides the modal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Blazorise;
using BelriDex.Client.Services;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Extensions;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Course.Components;

public partial class SendEmailModal : ComponentBase
{
    [Inject] private IAppDataService AppDataService { get; set; }
    [Inject] private ICourseService CourseService { get; set; }

    [Parameter] public EventCallback OnEmailSentCallback { get; set; }

    private List<EmailRecipient> _recipients = new();
    private ICollection<EmailTemplateModel> _templates = new List<EmailTemplateModel>();
    private EmailTemplateModel ActiveTemplate { get; set; } = new();

    private string _modalTitle => $"Lähetä sähköpostia, valittu pohja: {ActiveTemplate.Name}";

    private string CssClass(int templateId)
    {
        // The leading space lets the result be appended to other classes; with template 3 active,
        // CssClass(3) gives " active" and any other id gives "".
        return ActiveTemplate.Id != templateId ? "" : " active";
    }

    private void SelectTemplate(EmailTemplateModel template)
    {
        ActiveTemplate = template;
    }

    private Modal _modalRef;
    private bool _loading;
    private int _courseId;

    public async Task OpenAsync(int courseId, List<EmailRecipient> emailRecipients)
    {
        _courseId = courseId;
        // The caller's list is kept by reference, so the Clear in CloseAsync empties that same
        // list.
        _recipients = emailRecipients;
        await _modalRef.Show();
    }

    public async Task CloseAsync()
    {
        _recipients.Clear();
        await _modalRef.Hide();
    }

    protected override async Task OnInitializedAsync()
    {
        _templates = await AppDataService.GetEmailTemplatesAsync();
        // With no templates, ActiveTemplate stays the empty default model, so a send uses its
        // default fields.
        if (_templates.Any()) ActiveTemplate = _templates.First();
    }

    private async Task HandleValidSubmit()
    {
        _loading = true;
        // Only each recipient's CourseParticipantId is sent.
        await CourseService.SendCourseEmailAsync(_courseId, new CourseEmailModel
        {
            Body = ActiveTemplate.Body,
            CourseId = _courseId,
            Recipients = _recipients.Select(x => x.CourseParticipantId).ToList(),
            Subject = ActiveTemplate.Subject,
            TemplateType = ActiveTemplate.TemplateType
        });

        await OnEmailSentCallback.InvokeAsync();
        await CloseAsync();
        _loading = false;
    }
}
