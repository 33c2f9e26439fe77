/*
 * Renders one pay grade entry as a Blazorise Div holding its start date and, after a start-side
 * margin, the grade name, and renders nothing while Model is null.
 */
using Blazorise;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Pages.Instructors.Components;

public class PayGrade : ComponentBase
{
    [Parameter] public InstructorPayGradeModel? Model { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Model == null)
            return;

        builder.OpenComponent<Div>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(divBuilder =>
        {
            divBuilder.OpenComponent<Span>(2);
            divBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(spanBuilder =>
            {
                // The fixed pattern always prints day.month.year with two-digit day and month,
                // whatever the current culture.
                spanBuilder.AddContent(4, Model.Start.ToString("dd.MM.yyyy"));
            }));
            divBuilder.CloseComponent();

            divBuilder.OpenComponent<Span>(5);
            divBuilder.AddAttribute(6, "Margin", Margin.Is2.FromStart);
            divBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(spanBuilder =>
            {
                // Reads the nested PayGrade's Name, so a Model whose PayGrade is present is
                // expected here.
                spanBuilder.AddContent(8, Model.PayGrade.Name);
            }));
            divBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
