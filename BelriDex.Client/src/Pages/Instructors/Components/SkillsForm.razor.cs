/*
 * Renders a card listing one skill row per enabled discipline for the instructor given by Id,
 * shown either read-only or as editable inputs. On initialization it reads the authentication
 * state to decide whether the edit toggle appears, then merges the instructor's stored skills with
 * the enabled disciplines into the shared _skillEditForm model. The render tree reads _editing to
 * choose between plain spans and input components, and the inputs write straight into the
 * SkillModel objects of that list. Submitting the form sends the whole list to the instructor
 * service, replaces it with what the service returns, and leaves edit mode.
 */
using BlazorComponentUtilities;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Extensions;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace BelriDex.Client.Pages.Instructors.Components
{
    public class SkillsForm : ComponentBase
    {
        [CascadingParameter]
        private Task<AuthenticationState> AuthenticationStateTask { get; set; }
        [Inject]
        private IAppDataService AppDataService { get; set; }

        [Inject]
        private IInstructorService InstructorService { get; set; }
        [Parameter]
        public int Id { get; set; }

        /// <summary>
        /// Holds the list every row binds to and is passed as the EditForm model, so the form's
        /// EditContext tracks these same objects; a save replaces the Skills list as a whole.
        /// </summary>
        private SkillEditForm _skillEditForm = new();


        /// <summary>
        /// Set once during initialization from the Administrator role; only when true is the edit
        /// toggle button rendered.
        /// </summary>
        private bool _canEdit;
        /// <summary>
        /// Selects between the input branch and the read-only branch for each row, and shows or
        /// hides the save button.
        /// </summary>
        private bool _editing;
        /// <summary>
        /// Drives the SubLoading overlay while the initial load or a save is running.
        /// </summary>
        private bool _loading;

        /// <summary>
        /// For example, while editing this builds "form-control ml-1", and otherwise
        /// "form-control-plaintext readonly ml-1".
        /// </summary>
        private string CssClass => new CssBuilder()
            .AddClass("form-control", _editing)
            .AddClass("form-control-plaintext", !_editing)
            .AddClass("readonly", !_editing)
            .AddClass("ml-1")
            .Build();

        private IDictionary<string, object> ReadonlyAttributes => _editing
            ? new Dictionary<string, object>()
            : new Dictionary<string, object> { { "readonly", "" } };

        /// <summary>
        /// The integer sequence numbers are fixed per source position so the renderer can diff
        /// trees between renders; they must stay constant rather than computed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card overlay-container");

            builder.OpenComponent<SubLoading>(2);
            builder.AddAttribute(3, "Visible", _loading);
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-header navbar");
            builder.AddMarkupContent(6, "<span class=\"navbar-brand h1 mb-0\">Opetustasot</span>");
            if (_canEdit)
            {
                builder.OpenElement(7, "button");
                builder.AddAttribute(8, "class", "btn ml-auto " + (_editing ? "active btn-primary " : "btn-outline-primary"));
                builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleEditable));
                builder.AddMarkupContent(10, "<i class=\"fas fa-edit\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "card-body");
            builder.OpenComponent<EditForm>(13);
            builder.AddAttribute(14, "Model", _skillEditForm);
            builder.AddAttribute(15, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmitAsync));
            // The EditContext argument is ignored; the lambda hands back RenderFormContent as the
            // fragment, so the rows are rebuilt from _skillEditForm each time the form renders.
            builder.AddAttribute(16, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderFormContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(20, "ul");
            builder.AddAttribute(21, "class", "list-group mb-2");
            // Rows follow the order of _skillEditForm.Skills, which after loading is the order of
            // the enabled disciplines.
            foreach (var skill in _skillEditForm.Skills)
            {
                builder.OpenElement(22, "li");
                builder.AddAttribute(23, "class", "list-group-item list-group-item-fat d-flex justify-content-between align-items-center");
                if (_editing)
                {
                    builder.OpenElement(24, "label");
                    builder.AddAttribute(25, "class", "mb-0 width-100 justify-content-start");
                    builder.AddContent(26, skill.Discipline.GetDisplayName());
                    builder.CloseElement();

                    builder.OpenComponent<InputSelect<SkillLevelType>>(27);
                    builder.AddAttribute(28, "class", "form-control width");
                    builder.AddAttribute(29, "style", "width: auto");
                    builder.AddAttribute(30, "Value", skill.Level);
                    // ValueChanged writes the selection directly into the SkillModel, so the
                    // change lives in the model before any submit.
                    builder.AddAttribute(31, "ValueChanged", EventCallback.Factory.Create<SkillLevelType>(this, value => skill.Level = value));
                    // ValueExpression lets InputSelect identify the bound field for the
                    // EditContext and convert the option string back into the enum.
                    builder.AddAttribute(32, "ValueExpression", (Expression<Func<SkillLevelType>>)(() => skill.Level));
                    builder.AddAttribute(33, "ChildContent", (RenderFragment)(optionsBuilder =>
                    {
                        foreach (var level in Enum.GetValues<SkillLevelType>())
                        {
                            optionsBuilder.OpenElement(34, "option");
                            // The option value is the enum's string form, which InputSelect parses
                            // back into SkillLevelType, while the visible text is the numeric
                            // value, so a level whose integer is 3 is shown as "3".
                            optionsBuilder.AddAttribute(35, "value", level);
                            optionsBuilder.AddContent(36, ((int)level).ToString());
                            optionsBuilder.CloseElement();
                        }
                    }));
                    builder.CloseComponent();

                    builder.OpenComponent<InputText>(37);
                    // Only reached while editing, so CssClass resolves here to "form-control
                    // ml-1".
                    builder.AddAttribute(38, "class", CssClass);
                    builder.AddAttribute(39, "style", "width: auto; flex-grow: 1");
                    builder.AddAttribute(40, "Value", skill.Comment);
                    builder.AddAttribute(41, "ValueChanged", EventCallback.Factory.Create<string>(this, value => skill.Comment = value));
                    builder.AddAttribute(42, "ValueExpression", (Expression<Func<string>>)(() => skill.Comment));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenElement(43, "span");
                    builder.AddAttribute(44, "class", "width-100");
                    builder.AddContent(45, skill.Discipline.GetDisplayName());
                    builder.CloseElement();

                    builder.OpenElement(46, "span");
                    // A level of None gets the light badge; every other level gets the primary
                    // badge.
                    builder.AddAttribute(47, "class", "badge " + (skill.Level == SkillLevelType.None ? "badge-light" : "badge-primary") + " badge-pill ml-1");
                    builder.AddContent(48, (int)skill.Level);
                    builder.CloseElement();

                    builder.OpenElement(49, "span");
                    builder.AddAttribute(50, "class", "flex-grow-1 ml-1");
                    builder.AddContent(51, skill.Comment);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(52, "button");
            builder.AddAttribute(53, "type", "submit");
            // The button stays in the tree when not editing and is only hidden with d-none.
            builder.AddAttribute(54, "class", "btn btn-primary " + (_editing ? "" : "d-none"));
            builder.AddContent(55, "Tallenna");
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // Blazor renders after the first incomplete await, so the overlay is visible while
            // authentication and skills load.
            _loading = true;
            var authState = await AuthenticationStateTask;
            _canEdit = authState.User.IsInRole("Administrator");
            await LoadSkills();
            _loading = false;
        }

        private async Task LoadSkills()
        {
            var skills = await InstructorService.GetInstructorSkillsAsync(Id);
            var enabledDisciplines = await AppDataService
            .GetEnabledDisciplines();
            foreach (DisciplineType discipline in enabledDisciplines)
            {
                // For each enabled discipline the stored skill is used if present, otherwise a
                // placeholder with level None and no comment, so every enabled discipline gets one
                // row and stored skills for disciplines that are not enabled are left out.
                // SingleOrDefault throws if the service returns two skills for the same
                // discipline.
                _skillEditForm.Skills.Add(skills.SingleOrDefault(x => x.Discipline == discipline) ?? new SkillModel
                {
                    Discipline = discipline,
                    Level = SkillLevelType.None,
                    Comment = null
                });
            }
        }

        private void ToggleEditable()
        {
            // Leaving edit mode does not revert anything: the inputs already wrote into the
            // SkillModel objects, so unsaved values stay on screen.
            _editing = !_editing;
            StateHasChanged();
        }

        private async Task HandleValidSubmitAsync()
        {
            _loading = true;
            // The returned list becomes the new model, so after a save the rows, their order and
            // their count follow the service's response rather than the enabled-discipline list
            // built by LoadSkills.
            _skillEditForm.Skills = (await InstructorService
            .UpdateInstructorSkillsAsync(Id, _skillEditForm.Skills))
            .ToList();
            _loading = false;
            _editing = false;
            StateHasChanged();
        }

        /// <summary>
        /// Wrapper that gives EditForm a model object whose Skills list holds one entry per
        /// rendered row.
        /// </summary>
        private class SkillEditForm
        {
            public List<SkillModel> Skills { get; set; } = new List<SkillModel>();
        }
    }
}
