/*
 * Sends one email through the injected SendGrid client and reports the outcome as a bool.
 * SendMailAsync builds the message from a fixed no-reply sender, the recipient, and optional
 * reply-to, bcc and cc addresses, then sends it. Any exception is logged and turned into false, so
 * callers never see it thrown.
 */
using BelriDex.Shared.Options;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using SendGrid;
using SendGrid.Helpers.Mail;
using System.IO;
using System.Runtime.Versioning;

namespace BelriDex.Shared.Services
{
    public class EmailService : IEmailService
    {
        private EmailOptions _emailOptions;
        private ILogger _logger;
        private ISendGridClient _sendGridClient;

        public EmailService(IOptions<EmailOptions> emailOptions, ILogger<EmailService> logger, ISendGridClient sendGridClient)
        {
            _emailOptions = emailOptions.Value;
            _logger = logger;
            _sendGridClient = sendGridClient;
        }

        [SupportedOSPlatform("windows")]
        [SupportedOSPlatform("linux")]
        public async Task<bool> SendMailAsync(string message, string to, string subject, Stream attachment, string attachmentName = null, string fromName = null, string replyTo = null, string bcc = null, string cc = null)
        {
            try
            {
                var msg = new SendGridMessage();

                if (fromName != null)
                {
                    msg.From = new EmailAddress("no-reply@belridex.example", fromName);
                }
                else
                {
                    msg.From = new EmailAddress("no-reply@belridex.example");
                }

                msg.AddTo(new EmailAddress(to));

                if (replyTo != null)
                {
                    msg.AddReplyTo(new EmailAddress(replyTo));
                }

                if (bcc != null)
                {
                    msg.AddBcc(new EmailAddress(bcc));
                }

                if (cc != null)
                {
                    msg.AddCc(new EmailAddress(cc));
                }

                msg.Subject = subject;

                // Only \n is turned into <br/> for the HTML copy; the plain text part keeps the
                // message untouched. A null message throws here and ends in the catch, returning
                // false.
                string html = message.Replace("\n", "<br/>");

                msg.PlainTextContent = message;
                msg.HtmlContent = html;
                // The file is attached only when both stream and name are given. The stream is
                // rewound because a caller that just wrote to it leaves the position at the end.
                // The content type is always application/pdf.
                if (attachment != null && attachmentName != null)
                {
                    attachment.Position = 0;
                    await msg.AddAttachmentAsync(attachmentName, attachment, "application/pdf");
                }

                Response response = await _sendGridClient.SendEmailAsync(msg);
                if (response.IsSuccessStatusCode)
                {
                    return true;
                }

                // The response body is read only on failure, for the log entry.
                var body = await response.Body.ReadAsStringAsync();
                // log stuff
                _logger.LogError("Non success StatusCode received from SendGrid: {StatusCode}, Message: {Body}",
                    response.StatusCode,
                    body);
                return false;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error while sending email");
                return false;
            }

        }
    }
}
