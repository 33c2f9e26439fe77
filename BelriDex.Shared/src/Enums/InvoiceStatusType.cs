namespace BelriDex.Shared.Enums;

/// <summary>
/// Invoicing state of a course participant or invoice.
/// </summary>
public enum InvoiceStatusType
{
    NotInvoiced = 0,
    Invoiced = 1,
    Paid = 2,
}
