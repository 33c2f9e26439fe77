namespace BelriDex.Shared.Services
{
    /// <summary>
    /// Sends e-mail; implemented by EmailService.
    /// </summary>
    public interface IEmailService
    {
        /// <summary>
        /// Sends one message to one recipient, with an optional attachment; returns false on
        /// failure instead of throwing.
        /// </summary>
        Task<bool> SendMailAsync(string message, string to, string subject, Stream attachment, string attachmentName = null, string fromName = null, string replyTo = null, string bcc = null, string cc = null);
    }
}
