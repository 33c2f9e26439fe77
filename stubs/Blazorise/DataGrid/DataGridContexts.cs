// Stand-in for Blazorise.DataGrid (template contexts and saved-row data): written from the callers' usage.
using Microsoft.AspNetCore.Components;

namespace Blazorise.DataGrid;

/// <summary>Context of an aggregate's DisplayTemplate.</summary>
public class AggregateContext<TItem>
{
    /// <summary>Creates the context.</summary>
    public AggregateContext(string field, object value) { Field = field; Value = value; }

    /// <summary>Field the aggregate was computed from.</summary>
    public string Field { get; }

    /// <summary>The computed value.</summary>
    public object Value { get; }
}

/// <summary>Row saved from the popup editor.</summary>
public class SavedRowItem<TItem, TValues>
{
    /// <summary>Creates the saved row.</summary>
    public SavedRowItem(TItem newItem, TValues values) { NewItem = newItem; Values = values; }

    /// <summary>The item with the edited values applied.</summary>
    public TItem NewItem { get; }

    /// <summary>The edited values by field name.</summary>
    public TValues Values { get; }
}

/// <summary>Context of a command template (New/Edit): a button inside calls <see cref="Clicked"/>.</summary>
public class CommandContext<TItem>
{
    /// <summary>Creates the context.</summary>
    public CommandContext(EventCallback clicked, TItem item) { Clicked = clicked; Item = item; }

    /// <summary>Runs the command.</summary>
    public EventCallback Clicked { get; }

    /// <summary>Row the command acts on (default for New).</summary>
    public TItem Item { get; }
}

/// <summary>Context of the grid's ButtonRowTemplate.</summary>
public class ButtonRowContext<TItem>
{
    /// <summary>Creates the context.</summary>
    public ButtonRowContext(CommandContext<TItem> newCommand, CommandContext<TItem> editCommand) { NewCommand = newCommand; EditCommand = editCommand; }

    /// <summary>Opens the popup for a new item.</summary>
    public CommandContext<TItem> NewCommand { get; }

    /// <summary>Opens the popup for the selected row.</summary>
    public CommandContext<TItem> EditCommand { get; }
}

/// <summary>Context of the grid's PopupTitleTemplate.</summary>
public class PopupTitleContext<TItem>
{
    /// <summary>Creates the context.</summary>
    public PopupTitleContext(DataGridEditState editState, TItem item) { EditState = editState; Item = item; }

    /// <summary>New or Edit.</summary>
    public DataGridEditState EditState { get; }

    /// <summary>Item being edited.</summary>
    public TItem Item { get; }
}
