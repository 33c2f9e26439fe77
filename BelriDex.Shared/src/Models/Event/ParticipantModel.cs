namespace BelriDex.Shared.Models.Event;

/// <summary>
/// A participant of a lesson event; for course sessions the customer fields hold the guardian.
/// </summary>
public class ParticipantModel
{
    public int Id { get; set; }
    public int EventId { get; set; }
    public string? Name { get; set; }
    public string? Phone { get; set; }
    public bool Adult { get; set; }
    /// <summary>
    /// <see cref="Adult"/> as the text "Adult" or "Child" for a radio group; any other text means
    /// child.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
    public string IsAdult
    {
        get => Adult ? "Adult" : "Child";
        set => Adult = value == "Adult";
    }
    public int? Age { get; set; }
    /// <summary>Set to have the participant removed on update.</summary>
    public bool Deleted { get; set; }
    public string? CustomerName { get; set; }
    public string? CustomerPhone { get; set; }
    public bool PaymentOk { get; set; }
}
