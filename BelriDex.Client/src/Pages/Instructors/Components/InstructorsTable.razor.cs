/*
 * Renders instructors as an HTML table with one row for each instructor whose account type is not
 * Disabled, ordered by name. Each row links the name to the instructor's page and shows a Flag for
 * each language, the email and phone as text, and the instructor's skills through InstructorSkills
 * with the tenant settings passed in.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using BelriDex.Client.Pages.Event.Components;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.User;
using BelriDex.Shared.Models.Settings;

namespace BelriDex.Client.Pages.Instructors.Components;

public class InstructorsTable : ComponentBase
{
    #region Parameters
    /// <summary>
    /// Handed unchanged to each row's InstructorSkills.
    /// </summary>
    [Parameter]
    public TenantSettingModel TenantSettings { get; set; } = default!;
    [Parameter]
    public ICollection<InstructorModel> Instructors { get; set; } = new List<InstructorModel>();
    #endregion

    #region Layout
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "table");
        builder.AddAttribute(1, "class", "table");
        // The header cells are one static markup block, so they render even when no row follows,
        // for example for an empty collection or one holding only disabled accounts.
        builder.AddMarkupContent(2, "<thead><tr><th>Nimi</th>\n        <th>Kielitaito</th>\n        <th>Email</th>\n        <th>Puhelin</th>\n        <th>Lajit</th></tr></thead>\n    ");
        builder.OpenElement(3, "tbody");

        // This deferred LINQ query runs when the loop below enumerates it: Disabled entries are
        // dropped and the rest are sorted by Name, so 'Bea', 'Aki' come out as 'Aki', 'Bea'.
        var instructors = Instructors
            .Where(x => x.UserAccountType != UserAccountType.Disabled)
            .OrderBy(x => x.Name);

        foreach (var instructor in instructors)
        {
            // Rows reuse the same sequence numbers and carry no key, so on re-render they are
            // matched by position rather than by instructor.
            builder.OpenElement(4, "tr");

            builder.OpenElement(5, "td");
            builder.OpenElement(6, "a");
            builder.AddAttribute(7, "href", "/instructors/" + instructor.Id.ToString());
            builder.AddContent(8, instructor.Name);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(9, "\n            ");

            builder.OpenElement(10, "td");
            // One Flag per language; an empty list leaves the cell empty.
            foreach (var language in instructor.Languages)
            {
                builder.OpenComponent<Flag>(11);
                builder.AddAttribute(12, "CssStyle", "border: 1px solid silver");
                builder.AddAttribute(13, "CssClass", "d-inline-block mr-1");
                builder.AddAttribute(14, "Language", language);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n            ");

            builder.OpenElement(16, "td");
            builder.AddContent(17, instructor.Email);
            builder.CloseElement();
            builder.AddMarkupContent(18, "\n            ");

            builder.OpenElement(19, "td");
            builder.AddContent(20, instructor.Phone);
            builder.CloseElement();
            builder.AddMarkupContent(21, "\n            ");

            builder.OpenElement(22, "td");
            builder.OpenComponent<InstructorSkills>(23);
            builder.AddAttribute(24, "TenantSettings", TenantSettings);
            builder.AddAttribute(25, "InstructorModel", instructor);
            builder.AddAttribute(26, "ShowAll", true);
            builder.AddAttribute(27, "UsePills", true);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        // Closes tbody, then the table; opens and closes must stay paired.
        builder.CloseElement();
        builder.CloseElement();
    }
    #endregion
}
