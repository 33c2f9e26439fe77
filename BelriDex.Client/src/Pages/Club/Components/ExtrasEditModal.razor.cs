/*
 * A Blazorise modal lets the user tick which of a course's extras a participant has, then stores
 * that choice through the course service. ShowAsync must run first: it takes the model, builds a
 * checked-state map keyed by extra id and opens the modal through the reference captured while
 * rendering. RenderBody draws one checkbox per course extra bound to that map. SaveAsync writes
 * the ticked ids back onto the participant, upserts it, notifies the parent and hides the modal,
 * while _loading drives the overlay and the save button's busy state.
 */
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Blazorise;
using BelriDex.Shared.Models.Club;
using BelriDex.Shared.Models.Course;

namespace BelriDex.Client.Pages.Club.Components
{
    public class ExtrasEditModal : ComponentBase
    {
        private bool _loading;
        private Modal _modalRef = null!;
        private MemberCourseModel _memberCourseModel = new();
        /// <summary>
        /// Holds one entry per course extra id, so RenderBody can index it for every extra it draws
        /// without a missing-key error.
        /// </summary>
        private Dictionary<int, bool> _checkedExtras = new();


        [Parameter]
        public EventCallback OnExtrasSaved { get; set; }

        [Inject]
        private ICourseService _courseService { get; set; } = null!;

        public async Task ShowAsync(MemberCourseModel model)
        {
            _loading = true;
            _memberCourseModel = model;
            // Every course extra starts unchecked; ToDictionary throws if two extras share an id.
            _checkedExtras = model.Course.Extras.ToDictionary(k => k.Id, v => false);
            // Participant extras the course does not offer are skipped. For example, course extras
            // {1,2} and participant extras {2,5} give {1:false, 2:true}, and 5 is not kept when
            // SaveAsync rebuilds the list.
            foreach (var e in model.Participant.Extras)
            {
                if (_checkedExtras.ContainsKey(e))
                {
                    _checkedExtras[e] = true;
                }
            }

            // _modalRef is assigned by the reference capture in BuildRenderTree, so this call
            // needs the component to have rendered at least once.
            await _modalRef.Show();
            _loading = false;
        }

        private async Task SaveAsync()
        {
            _loading = true;
            CourseParticipantModel participant = _memberCourseModel.Participant;
            // Assigns to the same participant object the caller passed in, so the caller's model
            // shows the new selection.
            participant.Extras = _checkedExtras.Where(k => k.Value).Select(k => k.Key).ToList();

            // The upsert takes a list, so the single participant is wrapped in a one-element list
            // for this course id.
            await _courseService.UpsertCourseParticipantsAsync(_memberCourseModel.Course.Id, new List<CourseParticipantModel> { participant }, false);

            // The parent is notified before the modal closes, letting it reload while the dialog
            // is still shown.
            await OnExtrasSaved.InvokeAsync();
            await _modalRef.Hide();
            _loading = false;
        }

        private async Task CancelAsync()
        {
            await _modalRef.Hide();
        }

        /// <summary>
        /// The render tree is built by hand with fixed sequence numbers per call site, which
        /// Blazor's diffing uses to match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Modal>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(modal =>
            {
                modal.OpenComponent<Loading>(2);
                modal.AddAttribute(3, "Visible", _loading);
                modal.CloseComponent();
                modal.OpenComponent<ModalContent>(4);
                modal.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<ModalHeader>(6);
                    content.AddAttribute(7, "ChildContent", (RenderFragment)RenderHeader);
                    content.CloseComponent();
                    content.OpenComponent<ModalBody>(8);
                    content.AddAttribute(9, "ChildContent", (RenderFragment)RenderBody);
                    content.CloseComponent();
                    content.OpenComponent<ModalFooter>(10);
                    content.AddAttribute(11, "ChildContent", (RenderFragment)RenderFooter);
                    content.CloseComponent();
                }));
                modal.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(12, value => _modalRef = (Modal)value);
            builder.CloseComponent();
        }

        private void RenderHeader(RenderTreeBuilder header)
        {
            header.OpenComponent<ModalTitle>(0);
            header.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(2, "Lisäpalvelut")));
            header.CloseComponent();
            header.OpenComponent<CloseButton>(3);
            header.CloseComponent();
        }

        /// <summary>
        /// Each loop pass reuses the same sequence numbers; the lambdas capture that pass's own
        /// extra, so every checkbox reads and writes its own map entry.
        /// </summary>
        private void RenderBody(RenderTreeBuilder body)
        {
            foreach (var extra in _memberCourseModel.Course.Extras)
            {
                body.OpenComponent<Field>(0);
                body.AddAttribute(1, "ChildContent", (RenderFragment)(field =>
                {
                    field.OpenComponent<FieldBody>(2);
                    field.AddAttribute(3, "ChildContent", (RenderFragment)(fieldBody =>
                    {
                        fieldBody.OpenComponent<Check<bool>>(4);
                        // Checked reads the map and CheckedChanged writes back to it, forming a
                        // two-way binding; the expression identifies the bound value for
                        // Blazorise.
                        fieldBody.AddAttribute(5, "Checked", _checkedExtras[extra.Id]);
                        fieldBody.AddAttribute(6, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _checkedExtras[extra.Id] = value));
                        fieldBody.AddAttribute(7, "CheckedExpression", (Expression<Func<bool>>)(() => _checkedExtras[extra.Id]));
                        fieldBody.AddAttribute(8, "ChildContent", (RenderFragment)(label =>
                        {
                            label.AddContent(9, extra.Name);
                            label.AddContent(10, ", ");
                            // The price is rendered as text after the name and a comma.
                            label.AddContent(11, extra.Price);
                        }));
                        fieldBody.CloseComponent();
                    }));
                    field.CloseComponent();
                }));
                body.CloseComponent();
            }
        }

        /// <summary>
        /// Cancel only hides the modal, leaving ticks in _checkedExtras until the next ShowAsync
        /// rebuilds it; the save button is disabled and shows loading while _loading is true.
        /// </summary>
        private void RenderFooter(RenderTreeBuilder footer)
        {
            footer.OpenComponent<Button>(0);
            footer.AddAttribute(1, "Color", Color.Secondary);
            footer.AddAttribute(2, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAsync));
            footer.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(4, "Peruuta")));
            footer.CloseComponent();
            footer.OpenComponent<Button>(5);
            footer.AddAttribute(6, "Color", Color.Primary);
            footer.AddAttribute(7, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
            footer.AddAttribute(8, "Loading", _loading);
            footer.AddAttribute(9, "Disabled", _loading);
            footer.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(11, "Tallenna")));
            footer.CloseComponent();
        }
    }
}
