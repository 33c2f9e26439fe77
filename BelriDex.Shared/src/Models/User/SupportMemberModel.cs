/*
 * Support member data with validation attributes: Email, Name, StreetAddress, PostalCode, City and
 * Phone are required, each with its own Finnish message, while UserName is optional.
 */
using BelriDex.Shared.Enums;
using System.ComponentModel.DataAnnotations;

namespace BelriDex.Shared.Models.User;

public class SupportMemberModel
{
    public int Id { get; set; }

    /// <summary>
    /// Email must be present and must also pass the EmailAddress format check.
    /// </summary>
    [Required(ErrorMessage = "Pakollinen tieto")]
    [EmailAddress(ErrorMessage = "Sähköpostiosoite ei kelpaa")]
    public string Email { get; set; }
    /// <summary>
    /// Length caps are 32 for Name and City, 64 for StreetAddress and 8 for PostalCode; longer
    /// input fails validation.
    /// </summary>
    [Required(ErrorMessage =  "Pakollinen tieto"), StringLength(32, ErrorMessage = "Maksimipituus = 32")]
    public string Name { get; set; }
    public string? UserName { get; set; }
    [Required(ErrorMessage =  "Pakollinen tieto"), StringLength(64, ErrorMessage = "Maksimipituus = 64")]
    public string StreetAddress { get; set; }
    [Required(ErrorMessage = "Pakollinen tieto"), StringLength(8, ErrorMessage = "Maksimipituus = 8")]
    public string PostalCode { get; set; }
    [Required(ErrorMessage =  "Pakollinen tieto"), StringLength(32, ErrorMessage = "Maksimipituus = 32")]
    public string City { get; set; }
    [Required(ErrorMessage =  "Pakollinen tieto")]
    public string Phone { get; set; }
    public int TenantId { get; set; }
    public DateTime LastLogin { get; set; }
}
