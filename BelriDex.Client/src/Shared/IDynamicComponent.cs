/*
 * Contract for components that expose a target name as a string and an int ordering value.
 */
namespace BelriDex.Client.Shared;

public interface IDynamicComponent
{
    public string IntoComponent { get; }
    public int Order { get; }
}
