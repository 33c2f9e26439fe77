/*
 * Read-only card that shows a SupportMemberModel's name, phone, email, last login, street address
 * and postal code with city in two Blazorise rows. Each labelled cell is produced by AddColumn,
 * which wraps a Column component in its own render-tree region.
 */
using Blazorise;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Pages.Club.Components;

public class SupportMember : ComponentBase
{
    [Parameter]
    public SupportMemberModel User { get; set; } = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Jumbotron>(0);
        builder.AddAttribute(1, "Padding", Padding.Is3);
        builder.AddAttribute(2, "style", "border: 1px solid #d0d0d0");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(4, "<h1>Omat tiedot</h1>");

            content.OpenComponent<Row>(5);
            content.AddAttribute(6, "ChildContent", (RenderFragment)(row =>
            {
                // Four Is3 columns fill one twelve-unit row; the second row uses two Is6 columns.
                AddColumn(row, 7, ColumnSize.Is3, "Nimi", User.Name);
                AddColumn(row, 8, ColumnSize.Is3, "Puhelin", User.Phone);
                AddColumn(row, 9, ColumnSize.Is3, "Sähköposti", User.Email);
                AddColumn(row, 10, ColumnSize.Is3, "Edellinen kirjautuminen", User.LastLogin);
            }));
            content.CloseComponent();

            content.OpenComponent<Row>(11);
            content.AddAttribute(12, "ChildContent", (RenderFragment)(row =>
            {
                AddColumn(row, 13, ColumnSize.Is6, "Osoite", User.StreetAddress);
                // Postal code and city are joined with a space, so when both are empty the cell
                // shows a single space.
                AddColumn(row, 14, ColumnSize.Is6, "Postinumero ja -toimipaikka", $"{User.PostalCode} {User.City}");
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// OpenRegion starts a fresh sequence-number space, so the inner sequences 0 to 2 can repeat
    /// for every column while the caller's distinct sequence numbers keep the columns apart during
    /// diffing.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, IFluentColumn size, string title, object? value)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Column>(0);
        builder.AddAttribute(1, "ColumnSize", size);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(0, $"<h5>{title}</h5>");
            content.OpenElement(1, "p");
            // The value is passed as object, so non-string values such as LastLogin are rendered
            // through their own text conversion.
            content.AddContent(2, value);
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
