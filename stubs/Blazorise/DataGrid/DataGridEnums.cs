// Stand-in for Blazorise.DataGrid (enums): only the values the callers use, plus the defaults.
namespace Blazorise.DataGrid;

/// <summary>How rows can be selected. Multiple adds checkboxes through a DataGridMultiSelectColumn.</summary>
public enum DataGridSelectionMode { Single, Multiple }

/// <summary>Footer aggregate computed over all Data rows.</summary>
public enum DataGridAggregateType { Count, Sum, TrueCount }

/// <summary>Editing mode; only a popup editor is provided.</summary>
public enum DataGridEditMode { Popup }

/// <summary>Where commands are shown; only the default (command column and button row).</summary>
public enum DataGridCommandMode { Default }

/// <summary>State of the popup editor.</summary>
public enum DataGridEditState { None, New, Edit }
