/*
 * Shows a modal where the user picks a payment file format, uploads one file and marks every
 * invoice whose reference number the file yields as paid. OpenAsync clears earlier results and
 * shows the modal. OnFileUpload copies the upload into memory, hands it to PaymentParser with the
 * chosen format, and keeps the returned reference numbers plus a summary text. SaveAsync sends
 * those numbers to the invoice service with Paid status, notifies the parent and hides the modal.
 * The fields _loading, _fileProcessed, _referenceNumbers and _results are shared by these handlers
 * and read by BuildRenderTree, which builds the markup in code.
 */
#nullable enable

using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazorise;
using BelriDex.Client.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using BelriDex.Client.Services;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Services;
using System.Collections.Generic;

namespace BelriDex.Client.Pages.Course.Components
{
    /// <summary>
    /// The UI is built in BuildRenderTree rather than in markup. The component is opened through
    /// the public OpenAsync, and a finished save is reported through OnInvoicesSaved.
    /// </summary>
    public class ImportPaymentsModal : ComponentBase
    {
        /// <summary>
        /// Drives the Loading overlay and the Save button's spinner, and is set while a file is
        /// parsed or a save runs.
        /// </summary>
        private bool _loading = false;
        /// <summary>
        /// Set by the reference capture at the end of BuildRenderTree. It stays null until the
        /// first render (default! only silences the nullable warning), so OpenAsync must not run
        /// before then.
        /// </summary>
        private Modal _modalRef = default!;

        /// <summary>
        /// True only after a file was parsed without error. It enables the Save button and shows
        /// the results field, and ResetAsync clears it.
        /// </summary>
        private bool _fileProcessed = false;

        private FileEdit _fileEdit = default!;

        /// <summary>
        /// Read at upload time, so changing the selection after a file is parsed does not parse it
        /// again. ResetAsync leaves it unchanged.
        /// </summary>
        private PaymentFileTypes _fileType = PaymentFileTypes.Finanssiala;
        private string _results = string.Empty;
        /// <summary>
        /// Replaced as a whole on each parse and reset, never appended to, so two uploads never mix
        /// their numbers.
        /// </summary>
        private List<string> _referenceNumbers = new List<string>();

        /// <summary>
        /// Raised after the status change has completed and before the modal hides.
        /// </summary>
        [Parameter]
        public EventCallback OnInvoicesSaved { get; set; }

        [Inject]
        private IInvoiceService InvoiceService { get; set; } = default!;

        /// <summary>
        /// Maksujen tila vaihdetaan kaikille tiedostosta löytyneille viitenumeroille
        /// </summary>
        private async Task SaveAsync()
        {
            // The handler runs as an EventCallback bound to this component, so Blazor re-renders
            // when the awaited call first yields and the spinner shows while the change runs.
            _loading = true;
            // The whole list goes in one call. Save stays disabled until a file is processed, so
            // from the UI this runs only with the result of a successful parse.
            await InvoiceService.ChangeInvoiceStatusAsync(_referenceNumbers, InvoiceStatusType.Paid);

            // Statuses change first, the parent is told next, then the modal closes; _loading is
            // cleared last.
            await OnInvoicesSaved.InvokeAsync();
            await _modalRef.Hide();
            _loading = false;
        }

        private async Task CancelAsync()
        {
            // Only hides the modal. Parsed numbers stay until the next OpenAsync or Reset.
            await _modalRef.Hide();
        }

        /// <summary>
        /// Komponentin avaaminen
        /// </summary>
        public async Task OpenAsync()
        {
            // Resetting before Show keeps numbers and text from an earlier session from being
            // shown or saved again.
            await ResetAsync();
            await _modalRef.Show();
        }

        /// <summary>
        /// Returns a completed task so it can serve as the Reset button's click handler and be
        /// awaited by OpenAsync and the error path. It does not touch _fileType or _loading.
        /// </summary>
        private Task ResetAsync()
        {
            _fileProcessed = false;
            _referenceNumbers = new List<string>();
            _results = string.Empty;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Tiedoston lataamisen käsittely
        /// </summary>
        /// <param name="e">Tiedoston tiedot</param>
        private async Task OnFileUpload(FileChangedEventArgs e)
        {
            try
            {
                _loading = true;
                // Only the first selected file is processed. An empty selection just clears the
                // loading flag, and finally still re-renders.
                var file = e.Files.FirstOrDefault();
                if (file == null)
                {
                    _loading = false;
                    return;
                }

                using MemoryStream result = new MemoryStream();
                // Passing long.MaxValue as the read limit lets a file of any size through. The
                // whole file is buffered in memory before parsing.
                await using (var fileStream = file.OpenReadStream(long.MaxValue))
                    await fileStream.CopyToAsync(result);
                // CopyToAsync leaves the position at the end; without rewinding, the parser would
                // see an empty stream.
                result.Seek(0, SeekOrigin.Begin);

                // For example, a file yielding 12 reference numbers replaces the list with those
                // 12, and the summary reports 12.
                _referenceNumbers = await PaymentParser.ParseStreamAsync(_fileType, result);
                _results = $"Tiedostosta käsiteltiin {_referenceNumbers.Count} viitenumeroa. Klikkaa Tallenna, vaihtaaksesi laskujen tilat maksetuiksi.";
                // Reached only after the parse returns, so a throw above leaves Save disabled.
                _fileProcessed = true;
                _loading = false;
            }
            catch (Exception ex)
            {
                // On a read or parse failure the result of an earlier upload is cleared, so it can
                // no longer be saved for this file.
                Console.WriteLine(ex.Message);
                await ResetAsync();
                _loading = false;
            }
            finally
            {
                // Runs on every path, including the early return for no file, so the overlay and
                // results show the final state.
                StateHasChanged();
            }

        }

        /// <summary>
        /// Sequence numbers are literal constants, unique within this method and increasing in
        /// source order, because Blazor's diff matches frames by them. New frames need their own
        /// constant numbers, not values computed at runtime.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Modal>(0);
            // Inside the Modal come a Loading overlay, then ModalContent with a header, a body of
            // three horizontal fields (format, file, results) and a footer with Reset, Cancel and
            // Save.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(modal =>
            {
                modal.OpenComponent<Loading>(2);
                modal.AddAttribute(3, "Visible", _loading);
                modal.CloseComponent();

                modal.OpenComponent<ModalContent>(4);
                modal.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<ModalHeader>(6);
                    content.AddAttribute(7, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<ModalTitle>(8);
                        header.AddAttribute(9, "ChildContent", (RenderFragment)(title => title.AddContent(10, "Lisäpalvelut")));
                        header.CloseComponent();

                        header.OpenComponent<CloseButton>(11);
                        header.CloseComponent();
                    }));
                    content.CloseComponent();

                    content.OpenComponent<ModalBody>(12);
                    content.AddAttribute(13, "ChildContent", (RenderFragment)(body =>
                    {
                        body.OpenComponent<Field>(14);
                        body.AddAttribute(15, "Horizontal", true);
                        body.AddAttribute(16, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<FieldLabel>(17);
                            field.AddAttribute(18, "ColumnSize", ColumnSize.Is3);
                            field.AddAttribute(19, "ChildContent", (RenderFragment)(label => label.AddContent(20, "Aineiston tyyppi")));
                            field.CloseComponent();

                            field.OpenComponent<FieldBody>(21);
                            field.AddAttribute(22, "ColumnSize", ColumnSize.Is9);
                            field.AddAttribute(23, "ChildContent", (RenderFragment)(fieldBody =>
                            {
                                fieldBody.OpenComponent<Select<PaymentFileTypes>>(24);
                                // Together these three attributes act as @bind-SelectedValue: the
                                // current value, a callback writing the choice back to _fileType,
                                // and an expression identifying the bound field.
                                fieldBody.AddAttribute(25, "SelectedValue", _fileType);
                                fieldBody.AddAttribute(26, "SelectedValueChanged", EventCallback.Factory.Create<PaymentFileTypes>(this, value => _fileType = value));
                                fieldBody.AddAttribute(27, "SelectedValueExpression", (Expression<Func<PaymentFileTypes>>)(() => _fileType));
                                fieldBody.AddAttribute(28, "ChildContent", (RenderFragment)(select =>
                                {
                                    select.OpenComponent<SelectItem<PaymentFileTypes>>(29);
                                    // Each SelectItem's Value is the enum member that is later
                                    // handed to the parser.
                                    select.AddAttribute(30, "Value", PaymentFileTypes.Finanssiala);
                                    select.AddAttribute(31, "ChildContent", (RenderFragment)(item => item.AddContent(32, "Finanssiala, koneluettava viiteaineisto")));
                                    select.CloseComponent();

                                    select.OpenComponent<SelectItem<PaymentFileTypes>>(33);
                                    select.AddAttribute(34, "Value", PaymentFileTypes.Osuuspankki);
                                    select.AddAttribute(35, "ChildContent", (RenderFragment)(item => item.AddContent(36, "Osuuspankki, csv-tiedosto")));
                                    select.CloseComponent();
                                }));
                                fieldBody.CloseComponent();
                            }));
                            field.CloseComponent();
                        }));
                        body.CloseComponent();

                        body.OpenComponent<Field>(37);
                        body.AddAttribute(38, "Horizontal", true);
                        body.AddAttribute(39, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<FieldLabel>(40);
                            field.AddAttribute(41, "ColumnSize", ColumnSize.Is3);
                            field.AddAttribute(42, "ChildContent", (RenderFragment)(label => label.AddContent(43, "Valitse tiedosto")));
                            field.CloseComponent();

                            field.OpenComponent<FieldBody>(44);
                            field.AddAttribute(45, "ColumnSize", ColumnSize.Is9);
                            field.AddAttribute(46, "ChildContent", (RenderFragment)(fieldBody =>
                            {
                                fieldBody.OpenComponent<FileEdit>(47);
                                // Selecting a file runs OnFileUpload, which parses it at once;
                                // there is no separate upload step.
                                fieldBody.AddAttribute(48, "Changed", EventCallback.Factory.Create<FileChangedEventArgs>(this, OnFileUpload));
                                fieldBody.AddComponentReferenceCapture(49, value => _fileEdit = (FileEdit)value);
                                fieldBody.CloseComponent();
                            }));
                            field.CloseComponent();
                        }));
                        body.CloseComponent();

                        body.OpenComponent<Field>(50);
                        body.AddAttribute(51, "Horizontal", true);
                        // Results stay hidden until a parse succeeds, and Reset or a failure hides
                        // them again.
                        body.AddAttribute(52, "Display", _fileProcessed ? Display.Always : Display.None);
                        body.AddAttribute(53, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<FieldLabel>(54);
                            field.AddAttribute(55, "ColumnSize", ColumnSize.Is3);
                            field.AddAttribute(56, "ChildContent", (RenderFragment)(label => label.AddContent(57, "Tulokset")));
                            field.CloseComponent();

                            field.OpenComponent<FieldBody>(58);
                            field.AddAttribute(59, "ColumnSize", ColumnSize.Is9);
                            field.AddAttribute(60, "ChildContent", (RenderFragment)(fieldBody => fieldBody.AddContent(61, _results)));
                            field.CloseComponent();
                        }));
                        body.CloseComponent();
                    }));
                    content.CloseComponent();

                    content.OpenComponent<ModalFooter>(62);
                    content.AddAttribute(63, "ChildContent", (RenderFragment)(footer =>
                    {
                        footer.OpenComponent<Button>(64);
                        footer.AddAttribute(65, "Color", Color.Warning);
                        // Clears the parsed numbers and results but keeps the modal open. The
                        // handler's completion triggers a re-render.
                        footer.AddAttribute(66, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ResetAsync));
                        footer.AddAttribute(67, "ChildContent", (RenderFragment)(button => button.AddContent(68, "Reset")));
                        footer.CloseComponent();

                        footer.OpenComponent<Button>(69);
                        footer.AddAttribute(70, "Color", Color.Secondary);
                        footer.AddAttribute(71, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAsync));
                        footer.AddAttribute(72, "ChildContent", (RenderFragment)(button => button.AddContent(73, "Peruuta")));
                        footer.CloseComponent();

                        footer.OpenComponent<Button>(74);
                        footer.AddAttribute(75, "Color", Color.Primary);
                        footer.AddAttribute(76, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
                        footer.AddAttribute(77, "Loading", _loading);
                        // Save stays unclickable until _fileProcessed is true.
                        footer.AddAttribute(78, "Disabled", !_fileProcessed);
                        footer.AddAttribute(79, "ChildContent", (RenderFragment)(button => button.AddContent(80, "Tallenna")));
                        footer.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                modal.CloseComponent();
            }));
            // Assigns _modalRef when this tree renders. The Show and Hide calls in OpenAsync,
            // SaveAsync and CancelAsync depend on this reference.
            builder.AddComponentReferenceCapture(81, value => _modalRef = (Modal)value);
            builder.CloseComponent();
        }

    }
}
