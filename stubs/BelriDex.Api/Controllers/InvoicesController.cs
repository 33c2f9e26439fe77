// Stand-in for the missing BelriDex backend: course invoices (creation with reference numbers, mailing with a
// PDF attachment, listing, payment status).
using System.Globalization;
using System.Text;
using BelriDex.Api.Data;
using BelriDex.Shared;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Invoice;
using BelriDex.Shared.Services;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>The invoice routes (<c>/api/courses/{courseId}/invoices</c> and <c>/api/invoices</c>); administrators.</summary>
public class InvoicesController : ApiControllerBase
{
    /// <summary>(guess) VAT of the invoice lines as a fraction; the settings have no VAT field.</summary>
    private const decimal VatPercent = 0.24M;

    private readonly IEmailService _emailService;

    /// <summary>Takes the mail service used to send the invoices.</summary>
    public InvoicesController(IEmailService emailService)
    {
        _emailService = emailService;
    }

    /// <summary>
    /// Invoices each listed participant of the course that is not invoiced yet: running number, InvoiceNumber =
    /// InvoiceNumberBase + number, ReferenceNumber from <see cref="ReferenceNumberCalculator"/> with
    /// ReferenceNumberBase, InvoiceDate today, DueDate today + PaymentTermDays, lines = course price + chosen extras.
    /// The invoice is mailed to the guardian with a PDF; InvoiceInformationSent is stamped. A failed mail is a 500
    /// after the others are sent (the invoices stay).
    /// </summary>
    [HttpPost("api/courses/{courseId:int}/invoices")]
    public async Task<IActionResult> CreateInvoices(int courseId, [FromBody] List<int> participantIds)
    {
        if (!IsAdmin) return Forbidden();
        participantIds ??= new();
        var created = new List<StoredInvoice>();
        lock (Db.Sync)
        {
            var course = Db.FindCourse(courseId);
            if (course is null) return NotFoundError(nameof(CourseModel), courseId);
            var settings = Db.Settings;
            foreach (var participant in Db.CourseParticipants.Where(p => p.CourseId == courseId && !p.Deleted
                         && participantIds.Contains(p.Id) && p.InvoiceStatus == InvoiceStatusType.NotInvoiced).ToList())
            {
                var number = Db.LastInvoiceNumber + 1;
                var lines = new List<InvoiceLineModel>
                {
                    new() { Name = course.Name ?? "Kurssi", Price = course.Price, Quantity = 1, Unit = "kpl", VatPercent = VatPercent }
                };
                lines.AddRange(Db.CourseExtras.Where(e => participant.Extras?.Contains(e.Id) == true)
                    .Select(e => new InvoiceLineModel { Name = e.Name ?? "", Price = e.Price, Quantity = 1, Unit = "kpl", VatPercent = VatPercent }));
                var invoice = new StoredInvoice
                {
                    Id = Db.NextId(),
                    CourseId = courseId,
                    ParticipantId = participant.Id,
                    InvoiceNumber = settings.InvoiceNumberBase + number,
                    ReferenceNumber = ReferenceNumberCalculator.CreateReferenceNumber(settings.ReferenceNumberBase, number),
                    InvoiceDate = DateTime.Today,
                    DueDate = DateTime.Today.AddDays(settings.PaymentTermDays),
                    Status = InvoiceStatusType.Invoiced,
                    Lines = lines,
                    Email = participant.ParentEmail
                };
                foreach (var line in lines) line.InvoiceId = invoice.Id;
                invoice.Amount = lines.Sum(l => l.Total);
                invoice.Subject = $"Lasku {invoice.InvoiceNumber}: {course.Name}";
                invoice.Body = string.Join("\n", InvoiceText(invoice, course, participant));
                Db.LastInvoiceNumber = number;
                Db.Invoices.Add(invoice);
                participant.InvoiceStatus = InvoiceStatusType.Invoiced;
                created.Add(invoice);
            }
        }
        var failed = await SendAsync(created);
        return failed > 0 ? Fail(500, "Exception", $"{failed} laskun lähetys epäonnistui") : Ok();
    }

    /// <summary>Sends the stored invoices again and stamps InvoiceInformationSent.</summary>
    [HttpPost("api/invoices/resend")]
    public async Task<IActionResult> ResendInvoices([FromBody] List<int> invoiceIds)
    {
        if (!IsAdmin) return Forbidden();
        List<StoredInvoice> invoices;
        lock (Db.Sync)
        {
            invoiceIds ??= new();
            var unknown = invoiceIds.FirstOrDefault(id => Db.Invoices.All(i => i.Id != id));
            if (invoiceIds.Any(id => Db.Invoices.All(i => i.Id != id))) return NotFoundError("Invoice", unknown);
            invoices = Db.Invoices.Where(i => invoiceIds.Contains(i.Id)).ToList();
        }
        var failed = await SendAsync(invoices);
        return failed > 0 ? Fail(500, "Exception", $"{failed} laskun lähetys epäonnistui") : Ok();
    }

    /// <summary>Invoice rows with InvoiceDate in [start, end] ((guess) the invoice date is the one filtered).</summary>
    [HttpGet("api/invoices")]
    public IActionResult GetInvoices([FromQuery] DateTime? start, [FromQuery] DateTime? end)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            return Ok(Db.Invoices.Where(i => (start is null || i.InvoiceDate >= start) && (end is null || i.InvoiceDate <= end))
                .OrderBy(i => i.InvoiceDate).ThenBy(i => i.InvoiceNumber)
                .Select(i =>
                {
                    var participant = Db.CourseParticipants.FirstOrDefault(p => p.Id == i.ParticipantId);
                    var course = Db.FindCourse(i.CourseId);
                    return new InvoiceListModel
                    {
                        InvoiceId = i.Id,
                        ParticipantId = i.ParticipantId,
                        MemberId = participant?.MemberId ?? 0,
                        ParticipantName = participant?.Name,
                        CustomerName = participant?.ParentName,
                        CustomerEmail = participant?.ParentEmail ?? i.Email,
                        Status = i.Status,
                        Amount = i.Amount,
                        InvoiceDate = i.InvoiceDate,
                        DueDate = i.DueDate,
                        ReferenceNumber = i.ReferenceNumber,
                        CourseName = course?.Name,
                        Group1 = course?.Group1,
                        Group2 = course?.Group2,
                        Group3 = course?.Group3
                    };
                }).ToList());
        }
    }

    /// <summary>
    /// Sets the status of the invoices whose reference number matches (leading zeros ignored; empty and unknown
    /// references are skipped). The participant gets the status too, and PaymentOk when Paid.
    /// </summary>
    [HttpPut("api/invoices/status")]
    public IActionResult ChangeInvoiceStatus([FromBody] List<string> references, [FromQuery] InvoiceStatusType status)
    {
        if (!IsAdmin) return Forbidden();
        var wanted = (references ?? new()).Select(r => (r ?? "").Trim().TrimStart('0')).Where(r => r.Length > 0).ToHashSet();
        lock (Db.Sync)
        {
            foreach (var invoice in Db.Invoices.Where(i => wanted.Contains(i.ReferenceNumber.TrimStart('0'))))
            {
                invoice.Status = status;
                var participant = Db.CourseParticipants.FirstOrDefault(p => p.Id == invoice.ParticipantId);
                if (participant is null) continue;
                participant.InvoiceStatus = status;
                if (status == InvoiceStatusType.Paid) participant.PaymentOk = true;
            }
            return Ok();
        }
    }

    /// <summary>Mails the invoices with their PDF; returns how many failed.</summary>
    private async Task<int> SendAsync(List<StoredInvoice> invoices)
    {
        string? fromName, replyTo;
        lock (Db.Sync)
        {
            fromName = Db.Settings.EmailFrom;
            replyTo = Db.Settings.EmailReplyTo;
        }
        var failed = 0;
        foreach (var invoice in invoices)
        {
            using var pdf = new MemoryStream(Pdf(invoice.Body.Split('\n')));
            if (string.IsNullOrWhiteSpace(invoice.Email) ||
                !await _emailService.SendMailAsync(invoice.Body, invoice.Email, invoice.Subject, pdf, $"lasku-{invoice.InvoiceNumber}.pdf", fromName, replyTo))
            {
                failed++;
                continue;
            }
            lock (Db.Sync)
            {
                var participant = Db.CourseParticipants.FirstOrDefault(p => p.Id == invoice.ParticipantId);
                if (participant is not null) participant.InvoiceInformationSent = DateTime.Now;
            }
        }
        return failed;
    }

    /// <summary>The invoice as text lines: seller, invoice data, recipient, lines, total, payment data.</summary>
    private IEnumerable<string> InvoiceText(StoredInvoice invoice, CourseModel course, CourseParticipantModel participant)
    {
        var s = Db.Settings;
        yield return s.CompanyName ?? s.TenantName ?? "";
        yield return s.StreetAddress ?? "";
        yield return $"{s.PostalCode} {s.City}".Trim();
        if (!string.IsNullOrEmpty(s.VatCode)) yield return $"Y-tunnus: {s.VatCode}";
        yield return "";
        yield return "LASKU";
        yield return $"Laskun numero: {invoice.InvoiceNumber}";
        yield return $"Laskun päivä: {invoice.InvoiceDate:dd.MM.yyyy}";
        yield return $"Eräpäivä: {invoice.DueDate:dd.MM.yyyy}";
        yield return $"Viitenumero: {invoice.ReferenceNumber}";
        yield return "";
        yield return $"Vastaanottaja: {participant.ParentName} ({participant.ParentEmail})";
        yield return $"Osallistuja: {participant.Name}";
        yield return $"Kurssi: {course.Name}, alkaa {course.Start:dd.MM.yyyy HH:mm}";
        yield return "";
        foreach (var line in invoice.Lines)
            yield return $"{line.Name}: {line.Quantity} {line.Unit} x {Db.Money(line.Price)} = {Db.Money(line.Total)} (alv {(line.VatPercent * 100).ToString("0.#", CultureInfo.InvariantCulture)} %)";
        yield return $"Yhteensä: {Db.Money(invoice.Amount)}, josta alv {Db.Money(invoice.Lines.Sum(l => l.VatTotal))}";
        yield return "";
        yield return $"Tilinumero: {s.AccountNumberIBAN} {s.AccountNumberBIC}".Trim();
        if (!string.IsNullOrEmpty(s.ReceiptGreeting)) yield return s.ReceiptGreeting;
    }

    /// <summary>A one-page PDF (Helvetica, WinAnsi) with the text lines.</summary>
    private static byte[] Pdf(IEnumerable<string> lines)
    {
        static string Escape(string text) => text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\r", "");
        var content = new StringBuilder("BT /F1 11 Tf 50 800 Td 15 TL\n");
        foreach (var line in lines) content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
        content.Append("ET");
        var contentBytes = WinAnsi(content.ToString());
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
        };
        using var pdf = new MemoryStream();
        void Write(string text) { var bytes = WinAnsi(text); pdf.Write(bytes, 0, bytes.Length); }
        var offsets = new List<long>();
        Write("%PDF-1.4\n");
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Position);
            Write($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        offsets.Add(pdf.Position);
        Write($"5 0 obj\n<< /Length {contentBytes.Length} >>\nstream\n");
        pdf.Write(contentBytes, 0, contentBytes.Length);
        Write("\nendstream\nendobj\n");
        var xref = pdf.Position;
        Write($"xref\n0 {offsets.Count + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets) Write($"{offset:D10} 00000 n \n");
        Write($"trailer\n<< /Size {offsets.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return pdf.ToArray();
    }

    /// <summary>Latin-1 characters as is, the euro sign as WinAnsi 0x80, others as '?'.</summary>
    private static byte[] WinAnsi(string text) =>
        text.Select(c => c == '€' ? (byte)0x80 : c <= '\u00FF' ? (byte)c : (byte)'?').ToArray();
}
