namespace BelriDex.Shared.Models.Invoice;

public class InvoiceLineModel
{
    public int InvoiceId { get; set; }
    public string Name { get; set; }

    public decimal Price { get; set; }
    public int Quantity { get; set; }
    public string? Unit { get; set; }
    public decimal VatPercent { get; set; }
    public string? Account { get; set; }
    public string? CostCenter { get; set; }
    public string? ProductCode { get; set; }

    /// <summary>
    /// VAT included
    /// </summary>
    public decimal Total => Quantity * Price;

    /// <summary>
    /// VAT not included
    /// </summary>
    public decimal TotalExlVat => Quantity * Price * (100M / (100M + 100M * VatPercent));
    /// <summary>
    /// The difference of the two totals.
    /// </summary>
    public decimal VatTotal => Total - TotalExlVat;

}
