// Stand-in for SendGrid's mail service: the shared EmailService sends through a SendGrid client whose
// host points here; each received mail is kept in memory and listed at GET /api/test/mails.
using System.Collections.Concurrent;
using BelriDex.Shared.Options;
using BelriDex.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using SendGrid;

namespace BelriDex.Api.Mail;

/// <summary>One received mail.</summary>
public class SentMail
{
    /// <summary>Running number.</summary>
    public int Id { get; set; }
    /// <summary>When it was received.</summary>
    public DateTime Received { get; set; }
    /// <summary>Sender address.</summary>
    public string? From { get; set; }
    /// <summary>Sender display name.</summary>
    public string? FromName { get; set; }
    /// <summary>Reply-to address.</summary>
    public string? ReplyTo { get; set; }
    /// <summary>Recipients.</summary>
    public List<string> To { get; set; } = new();
    /// <summary>Copy recipients.</summary>
    public List<string> Cc { get; set; } = new();
    /// <summary>Blind copy recipients.</summary>
    public List<string> Bcc { get; set; } = new();
    /// <summary>Subject.</summary>
    public string? Subject { get; set; }
    /// <summary>Plain text content.</summary>
    public string? Text { get; set; }
    /// <summary>HTML content.</summary>
    public string? Html { get; set; }
    /// <summary>Attachment file names.</summary>
    public List<string> Attachments { get; set; } = new();
}

/// <summary>The received mails.</summary>
public class MailSink
{
    private readonly ConcurrentQueue<SentMail> _mails = new();
    private int _lastId;

    /// <summary>All received mails, oldest first.</summary>
    public IReadOnlyList<SentMail> Mails => _mails.ToList();

    /// <summary>Stores a mail given as SendGrid's v3 mail/send JSON.</summary>
    public SentMail Receive(JObject json)
    {
        static List<string> Addresses(JToken? list) =>
            list?.Select(a => (string?)a["email"]).Where(e => e != null).Select(e => e!).ToList() ?? new();

        var personalizations = json["personalizations"]?.ToList() ?? new();
        var contents = json["content"]?.ToList() ?? new();
        var mail = new SentMail
        {
            Id = Interlocked.Increment(ref _lastId),
            Received = DateTime.Now,
            From = (string?)json["from"]?["email"],
            FromName = (string?)json["from"]?["name"],
            ReplyTo = (string?)json["reply_to"]?["email"] ?? (string?)json["reply_to_list"]?.FirstOrDefault()?["email"],
            To = personalizations.SelectMany(p => Addresses(p["to"])).ToList(),
            Cc = personalizations.SelectMany(p => Addresses(p["cc"])).ToList(),
            Bcc = personalizations.SelectMany(p => Addresses(p["bcc"])).ToList(),
            Subject = (string?)json["subject"] ?? personalizations.Select(p => (string?)p["subject"]).FirstOrDefault(s => s != null),
            Text = contents.Where(c => (string?)c["type"] == "text/plain").Select(c => (string?)c["value"]).FirstOrDefault(),
            Html = contents.Where(c => (string?)c["type"] == "text/html").Select(c => (string?)c["value"]).FirstOrDefault(),
            Attachments = json["attachments"]?.Select(a => (string?)a["filename"] ?? "").ToList() ?? new(),
        };
        _mails.Enqueue(mail);
        return mail;
    }

    /// <summary>
    /// Registers the mail sending: <see cref="EmailOptions"/> from section "Email", a SendGrid client whose
    /// host is the setting "SendGrid:Host" (the sink below), and <see cref="IEmailService"/>.
    /// </summary>
    public static void AddMail(IServiceCollection services, IConfiguration configuration)
    {
        services.Configure<EmailOptions>(configuration.GetSection("Email"));
        services.AddSingleton<MailSink>();
        services.AddHttpClient("sendgrid")
            .ConfigurePrimaryHttpMessageHandler(sp =>
            {
                // Hosted in a test (TestServer) there is no socket to call: its in-process handler
                // is taken instead, so the mail still reaches the sink route below.
                var server = sp.GetRequiredService<IServer>();
                var createHandler = server.GetType().GetMethod("CreateHandler", Type.EmptyTypes);
                return createHandler?.Invoke(server, null) as HttpMessageHandler ?? new HttpClientHandler();
            });
        services.AddSingleton<ISendGridClient>(sp => new SendGridClient(
            sp.GetRequiredService<IHttpClientFactory>().CreateClient("sendgrid"),
            new SendGridClientOptions
            {
                ApiKey = configuration["SendGrid:ApiKey"] ?? "stand-in",
                Host = configuration["SendGrid:Host"] ?? "http://127.0.0.1:5080/sendgrid",
            }));
        services.AddScoped<IEmailService, EmailService>();
    }
}

/// <summary>SendGrid's send route and the list of received mails.</summary>
[AllowAnonymous]
public class MailSinkController : ControllerBase
{
    private readonly MailSink _sink;

    /// <summary>Creates the controller.</summary>
    public MailSinkController(MailSink sink) => _sink = sink;

    /// <summary>SendGrid v3 mail/send: keeps the mail, answers 202 like SendGrid.</summary>
    [HttpPost("/sendgrid/v3/mail/send")]
    public IActionResult Send([FromBody] JObject mail)
    {
        if (mail == null) return BadRequest(new { errors = new[] { new { message = "Invalid JSON" } } });
        _sink.Receive(mail);
        return StatusCode(202);
    }

    /// <summary>Every mail received since the start, for checking.</summary>
    [HttpGet("/api/test/mails")]
    public IActionResult List() => Ok(_sink.Mails);
}
