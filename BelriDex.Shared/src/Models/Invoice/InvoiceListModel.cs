/*
 * Carries one invoice row for listing, combining participant, member and customer details, status,
 * amount, invoice and due dates and reference number with a course name and three group values; it
 * holds data only and has no logic.
 */
using BelriDex.Shared.Enums;
using System;

namespace BelriDex.Shared.Models.Invoice;

public class InvoiceListModel
{
    public int InvoiceId { get; set; }
    public int ParticipantId { get; set; }
    public int MemberId { get; set; }
    public string? ParticipantName { get; set; }
    public string? CustomerName { get; set; }
    public string? CustomerEmail { get; set; }
    public InvoiceStatusType Status { get; set; }
    public decimal Amount { get; set; }
    public DateTime InvoiceDate { get; set; }
    public DateTime DueDate { get; set; }
    public string? ReferenceNumber { get; set; }
    public string? CourseName { get; set; }
    public string? Group1 { get; set; }
    public string? Group2 { get; set; }
    public string? Group3 { get; set; }
}
