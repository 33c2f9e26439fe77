/*
 * Shows a Blazorise modal form that adds a pay grade entry, with a start date and a chosen pay
 * grade, to the instructor whose Id is passed in. On initialization the available pay grades are
 * loaded and the first is preselected; if none exist, the form shows a notice instead of the
 * selector and hides the save button. A parent opens the dialog through OpenModal on a captured
 * reference to this component. Saving validates the form and sends the model through the
 * instructor service; if a model comes back, it goes to the parent's callback and the dialog
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using BelriDex.Client.Services;
using BelriDex.Shared.Models.User;
using BelriDex.Shared.Models.Settings;

namespace BelriDex.Client.Pages.Instructors.Components;

public class PayGradeModal : ComponentBase
{
    #region Properties and fields
    /// <summary>
    /// Set by the reference capture at the end of BuildRenderTree, so OpenModal and HideModal work
    /// only after the component has rendered once.
    /// </summary>
    private Modal _modal = null;
    /// <summary>
    /// Options for the pay grade selector; replaced by the service result in OnInitializedAsync.
    /// </summary>
    private ICollection<PayGradeModel> _payGradeModels = new List<PayGradeModel>();
    /// <summary>
    /// The single model bound to the form and sent on each save; Start is set when the component is
    /// created, and PayGradeId is filled in during initialization when pay grades exist.
    /// </summary>
    private InstructorPayGradeModel _instructorPayGradeModel = new InstructorPayGradeModel
    {
        Start = DateTime.Today
    };
    /// <summary>
    /// Captured from the DatePicker in the start field so the calendar button beside it can toggle
    /// the picker's popup.
    /// </summary>
    private DatePicker<DateTime> datePicker;
    
    [Inject]
    private IInstructorService _instructorService { get; set; } = default!;
    [Inject]
    private IAppDataService _appDataService { get; set; } = default!;
    /// <summary>
    /// The instructor the new pay grade belongs to; it is copied into the model only at submit
    /// time, so a changed Id applies to the next save.
    /// </summary>
    [Parameter]
    public int Id { get; set; }
    /// <summary>
    /// Only affects the title: null shows the fixed add caption, otherwise the PayGrade component
    /// renders this model.
    /// </summary>
    [Parameter]
    public InstructorPayGradeModel CurrentPayGradeModel { get; set; }
    /// <summary>
    /// Receives the model returned by the service after a successful save, before the modal hides.
    /// </summary>
    [Parameter]
    public EventCallback<InstructorPayGradeModel> OnInstructorPayGradeSavedCallback { get; set; } = default!;
    /// <summary>
    /// True while a save is awaited; drives the Loading and Disabled state of the save button so it
    /// cannot be clicked again during the call.
    /// </summary>
    private bool _loading = false;
    /// <summary>
    /// Set when no pay grades were loaded; swaps the selector for a notice and removes the save
    /// button, so SubmitAsync cannot be reached from the UI.
    /// </summary>
    private bool _payGradesMissing = false;
    #endregion

    #region Lifecycle event handlers
    protected override async Task OnInitializedAsync()
    {
        _payGradeModels = await _appDataService.GetPayGradesAsync(false);

        // Example: pay grades with Ids 3 and 7 preselect 3 and list both; an empty result leaves
        // PayGradeId untouched and raises the missing flag.
        if (_payGradeModels.Any())
        {
            _instructorPayGradeModel.PayGradeId = _payGradeModels.First().Id;
        } else
        {
            _payGradesMissing = true;
        }
    }
    #endregion

    #region Form properties
    /// <summary>
    /// Captured from the EditForm in the body; SubmitAsync reads its EditContext, which exists only
    /// after rendering.
    /// </summary>
    private EditForm _editForm { get; set; } = default!;
    #endregion

    #region Event handlers
    /// <summary>
    /// Triggered by the save button through an EventCallback bound to this component, so Blazor
    /// re-renders after the synchronous part and again when the task finishes; that is what lets
    /// the loading state show during the await.
    /// </summary>
    private async Task SubmitAsync()
    {
        // Validate runs the validators attached to the form's EditContext and returns false when
        // any message is recorded; in that case nothing is saved and the modal stays open.
        if (_editForm.EditContext.Validate())
        {
            _loading = true;
            _instructorPayGradeModel.InstructorId = Id;

            var newModel = await _instructorService.AddInstructorPayGradeAsync(_instructorPayGradeModel);

            // A null result means nothing was saved: the callback is skipped, the modal stays open
            // and only the loading flag is cleared, leaving the entered values for another try.
            if (newModel != null)
            {
                await OnInstructorPayGradeSavedCallback.InvokeAsync(newModel);
                await HideModal();
            }
            
            _loading = false;
        }
    }

    /// <summary>
    /// Called by the parent through its component reference to this dialog.
    /// </summary>
    public async Task OpenModal()
    {
        await _modal.Show();
    }

    private async Task HideModal()
    {
        await _modal.Hide();
    }
    #endregion

    #region Layout
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Structure: a Modal holding ModalContent with a header (title and close button), a body
        // (the form) and a footer (action buttons).
        builder.OpenComponent<Modal>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(modal =>
        {
            modal.OpenComponent<ModalContent>(2);
            modal.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ModalHeader>(4);
                content.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<ModalTitle>(6);
                    header.AddAttribute(7, "ChildContent", (RenderFragment)(title =>
                    {
                        if (CurrentPayGradeModel == null)
                        {
                            title.OpenComponent<Span>(8);
                            title.AddAttribute(9, "ChildContent", (RenderFragment)(span => span.AddMarkupContent(10, "Lisää palkkataso")));
                            title.CloseComponent();
                        }
                        else
                        {
                            title.OpenComponent<PayGrade>(11);
                            title.AddAttribute(12, "Model", CurrentPayGradeModel);
                            title.CloseComponent();
                        }
                    }));
                    header.CloseComponent();
                    header.AddMarkupContent(13, "\n            ");
                    header.OpenComponent<CloseButton>(14);
                    header.CloseComponent();
                }));
                content.CloseComponent();
                content.AddMarkupContent(15, "\n        ");

                content.OpenComponent<ModalBody>(16);
                content.AddAttribute(17, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<EditForm>(18);
                    body.AddAttribute(19, "Model", _instructorPayGradeModel);
                    // An EditForm given a Model builds its own EditContext over
                    // _instructorPayGradeModel; the context argument is not used in this fragment.
                    body.AddAttribute(20, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                    {
                        form.OpenComponent<Fields>(21);
                        form.AddAttribute(22, "ChildContent", (RenderFragment)(fields =>
                        {
                            fields.OpenComponent<Field>(23);
                            fields.AddAttribute(24, "ChildContent", (RenderFragment)(startField =>
                            {
                                startField.OpenComponent<FieldLabel>(25);
                                startField.AddAttribute(26, "ChildContent", (RenderFragment)(label => label.AddContent(27, "Voimassa alkaen")));
                                startField.CloseComponent();
                                startField.AddMarkupContent(28, "\n                        ");
                                startField.OpenComponent<Addons>(29);
                                startField.AddAttribute(30, "ChildContent", (RenderFragment)(addons =>
                                {
                                    addons.OpenComponent<Addon>(31);
                                    addons.AddAttribute(32, "AddonType", AddonType.Body);
                                    addons.AddAttribute(33, "ChildContent", (RenderFragment)(addon =>
                                    {
                                        addon.OpenComponent<DatePicker<DateTime>>(34);
                                        // Date, DateChanged and DateExpression together form a
                                        // two-way binding: the picker shows Start, picked dates
                                        // are written back into the model, and the expression
                                        // names the field for validation messages.
                                        addon.AddAttribute(35, "Date", _instructorPayGradeModel.Start);
                                        addon.AddAttribute(36, "DateChanged", EventCallback.Factory.Create<DateTime>(this, value => _instructorPayGradeModel.Start = value));
                                        addon.AddAttribute(37, "DateExpression", (Expression<Func<DateTime>>)(() => _instructorPayGradeModel.Start));
                                        addon.AddComponentReferenceCapture(38, value => datePicker = (DatePicker<DateTime>)value);
                                        addon.CloseComponent();
                                    }));
                                    addons.CloseComponent();
                                    addons.AddMarkupContent(39, "\n                            ");
                                    addons.OpenComponent<Addon>(40);
                                    addons.AddAttribute(41, "AddonType", AddonType.End);
                                    addons.AddAttribute(42, "ChildContent", (RenderFragment)(addon =>
                                    {
                                        addon.OpenComponent<Button>(43);
                                        addon.AddAttribute(44, "Color", Color.Light);
                                        // The toggle task is discarded, so the click handler
                                        // returns at once; the reference is captured during
                                        // rendering, before any click can happen.
                                        addon.AddAttribute(45, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _ = datePicker.ToggleAsync(); }));
                                        addon.AddAttribute(46, "ChildContent", (RenderFragment)(button =>
                                        {
                                            button.OpenComponent<Icon>(47);
                                            button.AddAttribute(48, "Name", IconName.CalendarDay);
                                            button.CloseComponent();
                                        }));
                                        addon.CloseComponent();
                                    }));
                                    addons.CloseComponent();
                                }));
                                startField.CloseComponent();
                            }));
                            fields.CloseComponent();
                            fields.AddMarkupContent(49, "\n                    ");

                            fields.OpenComponent<Field>(50);
                            fields.AddAttribute(51, "ChildContent", (RenderFragment)(payGradeField =>
                            {
                                payGradeField.OpenComponent<FieldLabel>(52);
                                payGradeField.AddAttribute(53, "ChildContent", (RenderFragment)(label => label.AddContent(54, "Palkkataso")));
                                payGradeField.CloseComponent();

                                if (!_payGradesMissing)
                                {
                                    // Bound like the date picker: the selected Id is written into
                                    // PayGradeId, which already holds the first option's Id from
                                    // initialization, so the shown and stored values agree.
                                    payGradeField.OpenComponent<Select<int>>(55);
                                    payGradeField.AddAttribute(56, "SelectedValue", _instructorPayGradeModel.PayGradeId);
                                    payGradeField.AddAttribute(57, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => _instructorPayGradeModel.PayGradeId = value));
                                    payGradeField.AddAttribute(58, "SelectedValueExpression", (Expression<Func<int>>)(() => _instructorPayGradeModel.PayGradeId));
                                    payGradeField.AddAttribute(59, "ChildContent", (RenderFragment)(items =>
                                    {
                                        foreach (var item in _payGradeModels)
                                        {
                                            items.OpenComponent<SelectItem<int>>(60);
                                            items.AddAttribute(61, "Value", item.Id);
                                            items.AddAttribute(62, "ChildContent", (RenderFragment)(option => option.AddContent(63, item.Name)));
                                            items.CloseComponent();
                                        }
                                    }));
                                    payGradeField.CloseComponent();
                                }
                                else
                                {
                                    payGradeField.OpenComponent<Div>(64);
                                    payGradeField.AddAttribute(65, "ChildContent", (RenderFragment)(div => div.AddContent(66, "Palkkatasot puuttuvat asetuksista!")));
                                    payGradeField.CloseComponent();
                                }
                            }));
                            fields.CloseComponent();
                        }));
                        form.CloseComponent();
                    }));
                    // The capture is needed because SubmitAsync runs from the footer button,
                    // outside the form, and must reach its EditContext to validate.
                    body.AddComponentReferenceCapture(67, value => _editForm = (EditForm)value);
                    body.CloseComponent();
                }));
                content.CloseComponent();
                content.AddMarkupContent(68, "\n        ");

                content.OpenComponent<ModalFooter>(69);
                content.AddAttribute(70, "ChildContent", (RenderFragment)(footer =>
                {
                    footer.OpenComponent<Button>(71);
                    footer.AddAttribute(72, "Color", Color.Secondary);
                    // Closing only hides the dialog; the model keeps whatever was entered.
                    footer.AddAttribute(73, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, HideModal));
                    footer.AddAttribute(74, "ChildContent", (RenderFragment)(button => button.AddContent(75, "Sulje")));
                    footer.CloseComponent();

                    if (!_payGradesMissing)
                    {
                        footer.OpenComponent<Button>(76);
                        footer.AddAttribute(77, "Color", Color.Primary);
                        footer.AddAttribute(78, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
                        // Reflects _loading on each render, so the spinner appears while
                        // SubmitAsync awaits the service and clears when it ends.
                        footer.AddAttribute(79, "Loading", _loading);
                        footer.AddAttribute(80, "Disabled", _loading);
                        footer.AddAttribute(81, "ChildContent", (RenderFragment)(button => button.AddContent(82, "Tallenna")));
                        footer.CloseComponent();
                    }
                }));
                content.CloseComponent();
            }));
            modal.CloseComponent();
        }));
        // Assigns _modal after render; OpenModal and HideModal depend on it.
        builder.AddComponentReferenceCapture(83, value => _modal = (Modal)value);
        builder.CloseComponent();
    }
    #endregion
}
