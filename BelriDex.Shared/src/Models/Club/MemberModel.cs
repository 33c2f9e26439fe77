namespace BelriDex.Shared.Models.Club;

/// <summary>
/// A family member of a supporting-member account; Id 0 means not yet stored.
/// </summary>
public class MemberModel
{
    public int Id { get; set; }
    /// <summary>Club membership number, assigned by the server.</summary>
    public string? MemberNumber { get; set; }
    public string? Name { get; set; }
    public string? Address { get; set; }
    public string? PostalCode { get; set; }
    public string? City { get; set; }
    public int YearOfBirth { get; set; }
}
