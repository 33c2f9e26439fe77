/*
 * Renders instructors as a stacked list group, one item per instructor. Each item has a top row
 * with the name linked to the instructor's page beside InstructorSkills, and a bottom row with
 * email and phone spread apart. Instructors appear in collection order, with no filter on account
 * type and no sorting.
 */
using System.Collections.Generic;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Models.User;
using BelriDex.Shared.Models.Settings;

namespace BelriDex.Client.Pages.Instructors.Components;

public class MobileInstructorsList : ComponentBase
{
    #region Parameters
    [Parameter]
    public TenantSettingModel TenantSettings { get; set; } = default!;

    [Parameter]
    public ICollection<InstructorModel> Instructors { get; set; } = new List<InstructorModel>();
    #endregion

    #region Layout
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "ul");
        builder.AddAttribute(1, "class", "list-group mb-2");

        // Every instructor in the collection yields an item, disabled accounts included; an empty
        // collection renders an empty ul.
        foreach (var instructor in Instructors)
        {
            builder.OpenElement(2, "li");
            builder.AddAttribute(3, "class", "list-group-item list-group-item-fat d-flex flex-column");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex justify-content-between flex-row align-items-center");
            builder.OpenElement(6, "a");
            builder.AddAttribute(7, "href", "/instructors/" + instructor.Id.ToString());
            builder.AddContent(8, instructor.Name);
            builder.CloseElement();
            builder.AddMarkupContent(9, "\n                ");
            // UsePills is not set here, so InstructorSkills falls back to its own default for that
            // parameter.
            builder.OpenComponent<InstructorSkills>(10);
            builder.AddAttribute(11, "TenantSettings", TenantSettings);
            builder.AddAttribute(12, "InstructorModel", instructor);
            builder.AddAttribute(13, "ShowAll", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(14, "\n            ");

            // Second row: email on the left, phone on the right; an empty value leaves its span
            // empty.
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "d-flex justify-content-between flex-row");
            builder.OpenElement(17, "span");
            builder.AddContent(18, instructor.Email);
            builder.CloseElement();
            builder.AddMarkupContent(19, "\n                ");
            builder.OpenElement(20, "span");
            builder.AddContent(21, instructor.Phone);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
    }
    #endregion
}
