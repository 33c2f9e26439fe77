using System.ComponentModel.DataAnnotations;

namespace BelriDex.Shared.Enums;

/// <summary>
/// Format of a bank payment file read by PaymentParser. The bank names and the format names are
/// aliases of one value.
/// </summary>
public enum PaymentFileTypes
{
    /// <summary>Finanssiala machine-readable reference file.</summary>
    [Display(Name = "Finanssiala, koneluettava viiteaineisto")]
    Finanssiala = 0,
    /// <summary>Alias of <see cref="Finanssiala"/>.</summary>
    FINABINARY = Finanssiala,

    /// <summary>Osuuspankki csv file.</summary>
    [Display(Name = "Osuuspankki, csv-tiedosto")]
    Osuuspankki = 1,
    /// <summary>Alias of <see cref="Osuuspankki"/>.</summary>
    FINA = Osuuspankki,
}
