// Stand-in for Blazorise: event-argument and context classes (written from BelriDex's callers only).
using Microsoft.AspNetCore.Components.Forms;

namespace Blazorise;

/// <summary>Passed to a Modal's Closing handler; setting <see cref="Cancel"/> keeps the dialog open.</summary>
public class ModalClosingEventArgs : EventArgs
{
    /// <summary>Set to true to keep the dialog open.</summary>
    public bool Cancel { get; set; }
}

/// <summary>Passed to FileEdit.Changed with the files the user chose.</summary>
public class FileChangedEventArgs : EventArgs
{
    /// <summary>Creates the arguments.</summary>
    public FileChangedEventArgs(IBrowserFile[] files) { Files = files; }

    /// <summary>The chosen files (Name, OpenReadStream(maxAllowedSize)).</summary>
    public IBrowserFile[] Files { get; }
}

/// <summary>Passed to Steps.NavigationAllowed; indexes are 1-based positions of the steps.</summary>
public class StepNavigationContext
{
    /// <summary>Position (1-based) of the step being left.</summary>
    public int CurrentStepIndex { get; set; }
    /// <summary>Position (1-based) of the step being entered.</summary>
    public int NextStepIndex { get; set; }
}
