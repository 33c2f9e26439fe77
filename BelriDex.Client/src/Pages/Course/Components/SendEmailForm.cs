/*
 * Holds a subject and body as plain settable string properties.
 */
namespace BelriDex.Client.Pages.Course.Components;

public class SendEmailForm
{

    public string Subject { get; set; }
    public string Body { get; set; }
}
