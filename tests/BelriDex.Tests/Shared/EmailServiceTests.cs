/*
 * Runs EmailService against a one-shot local HTTP listener that stands where the SendGrid API host
 * would be. The test then checks both the JSON the client posted and the service's success flag.
 * SendAsync picks a free port and starts the listener there. It answers the first request with the
 * given status and returns the service's result together with the parsed request body.
 */
using System.Net;
using System.Net.Sockets;
using System.Runtime.Versioning;
using System.Text;
using System.Text.Json;
using BelriDex.Shared.Options;
using BelriDex.Shared.Services;
using Microsoft.Extensions.Logging.Abstractions;
using SendGrid;
using Xunit;

namespace BelriDex.Tests.Shared;

/// <summary>EmailService against a local HTTP sink that stands where the SendGrid API would be.</summary>
[SupportedOSPlatform("linux"), SupportedOSPlatform("windows")]
public class EmailServiceTests
{
    /// <summary>Sends through a fresh sink answering <paramref name="status"/>; returns the result and the JSON received.</summary>
    private static async Task<(bool Sent, JsonElement Mail)> SendAsync(int status, Func<EmailService, Task<bool>> send)
    {
        // Binding to port 0 lets the system choose a free port. The port is released at once so
        // HttpListener can take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        using var sink = new HttpListener();
        sink.Prefixes.Add($"http://127.0.0.1:{port}/");
        sink.Start();
        // Answers only the first request. The path assertion runs on this task and surfaces when
        // the task is awaited.
        var received = Task.Run(async () =>
        {
            var ctx = await sink.GetContextAsync();
            using var reader = new StreamReader(ctx.Request.InputStream);
            var body = await reader.ReadToEndAsync();
            Assert.Equal("/v3/mail/send", ctx.Request.Url!.AbsolutePath);
            ctx.Response.StatusCode = status;
            // Error statuses get a JSON errors body, and successes get an empty one.
            await ctx.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(status < 300 ? "" : "{\"errors\":[{\"message\":\"bad\"}]}"));
            ctx.Response.Close();
            return JsonDocument.Parse(body).RootElement;
        });

        var client = new SendGridClient(new SendGridClientOptions { ApiKey = "SG.test", Host = $"http://127.0.0.1:{port}" });
        var service = new EmailService(Microsoft.Extensions.Options.Options.Create(new EmailOptions()), NullLogger<EmailService>.Instance, client);
        var sent = await send(service);
        // The wait for the body is bounded, so a service that never posts fails the test instead
        // of hanging.
        return (sent, await received.WaitAsync(TimeSpan.FromSeconds(10)));
    }

    [Fact]
    public async Task SendMail_PostsMessageWithBodiesAndPdfAttachment()
    {
        var pdf = new MemoryStream(new byte[] { 1, 2, 3 });
        // The stream is left at its end to show the service reads from the start. The three bytes
        // arrive as the base64 text AQID.
        pdf.Position = pdf.Length;   // the service rewinds
        var (sent, mail) = await SendAsync(202, s => s.SendMailAsync("Hei\nmaailma", "asiakas@example.com", "Lasku", pdf, "lasku.pdf", fromName: "Hiihtokoulu"));

        Assert.True(sent);
        // The sender address comes from a default EmailOptions, and fromName fills the display
        // name.
        Assert.Equal("no-reply@belridex.example", mail.GetProperty("from").GetProperty("email").GetString());
        Assert.Equal("Hiihtokoulu", mail.GetProperty("from").GetProperty("name").GetString());
        Assert.Equal("asiakas@example.com", mail.GetProperty("personalizations")[0].GetProperty("to")[0].GetProperty("email").GetString());
        Assert.Equal("Lasku", mail.GetProperty("subject").GetString());
        var content = mail.GetProperty("content").EnumerateArray().ToDictionary(c => c.GetProperty("type").GetString()!, c => c.GetProperty("value").GetString());
        Assert.Equal("Hei\nmaailma", content["text/plain"]);
        // The HTML part is the plain text with each newline turned into <br/>.
        Assert.Equal("Hei<br/>maailma", content["text/html"]);
        var attachment = mail.GetProperty("attachments")[0];
        Assert.Equal(("lasku.pdf", "application/pdf", "AQID"),
            (attachment.GetProperty("filename").GetString(), attachment.GetProperty("type").GetString(), attachment.GetProperty("content").GetString()));
    }

    [Fact]
    public async Task SendMail_ReturnsFalseWhenApiAnswersError()
    {
        // With status 400 the service returns false, and with a null stream the posted mail has no
        // attachments field.
        var (sent, mail) = await SendAsync(400, s => s.SendMailAsync("x", "a@example.com", "s", null));
        Assert.False(sent);
        Assert.False(mail.TryGetProperty("attachments", out _));
    }
}
