namespace BelriDex.Shared.Enums;

/// <summary>
/// Payment model of a tenant; no value is named by the code yet.
/// </summary>
public enum PaymentModelType
{
}
