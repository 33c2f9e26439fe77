#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 612 // Disable "CS0612 '...' is obsolete"
#pragma warning disable 1573 // Disable "CS1573 Parameter '...' has no matching param tag in the XML comment for ...
#pragma warning disable 1591 // Disable "CS1591 Missing XML comment for publicly visible type or member ..."
#pragma warning disable 8073 // Disable "CS8073 The result of the expression is always 'false' since a value of type 'T' is never equal to 'null' of type 'T?'"
#pragma warning disable 3016 // Disable "CS3016 Arrays as attribute arguments is not CLS-compliant"
#pragma warning disable 8603 // Disable "CS8603 Possible null reference return"

namespace BelriDex.Shared.ApiClient
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.7.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface IBelriDexApiClient
    {
        string BearerToken { get; set; }
        string BaseUrl { get; set; }

        /// <param name="key">Unique user key (guid)</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<FileResponse> GetShiftsICalAsync(string key);

        /// <param name="key">Unique user key (guid)</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<FileResponse> GetShiftsICalAsync(string key, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SupportMemberModel>> GetUsersAsync();

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SupportMemberModel>> GetUsersAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.SupportMemberModel> AddUserAsync(BelriDex.Shared.Models.User.SupportMemberModel model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.SupportMemberModel> AddUserAsync(BelriDex.Shared.Models.User.SupportMemberModel model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.SupportMemberModel> GetUserAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.SupportMemberModel> GetUserAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.SupportMemberModel> UpdateUserAsync(int id, BelriDex.Shared.Models.User.SupportMemberModel model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.SupportMemberModel> UpdateUserAsync(int id, BelriDex.Shared.Models.User.SupportMemberModel model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteUserAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteUserAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Club.MemberModel>> GetMembersAsync(int userId);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Club.MemberModel>> GetMembersAsync(int userId, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Club.MemberModel> AddMemberAsync(BelriDex.Shared.Models.Club.MemberModel model, int userId);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Club.MemberModel> AddMemberAsync(BelriDex.Shared.Models.Club.MemberModel model, int userId, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Club.MemberModel> UpdateMemberAsync(BelriDex.Shared.Models.Club.MemberModel model, int userId, int memberId);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Club.MemberModel> UpdateMemberAsync(BelriDex.Shared.Models.Club.MemberModel model, int userId, int memberId, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteMemberAsync(int memberId, int userId);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteMemberAsync(int memberId, int userId, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Club.MemberCourseModel>> GetMemberCoursesAsync(int userId, System.DateTime? start, System.DateTime? end);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Club.MemberCourseModel>> GetMemberCoursesAsync(int userId, System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseListModel>> GetCoursesAsync(System.DateTime? start, System.DateTime? end);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseListModel>> GetCoursesAsync(System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseModel> CreateCourseAsync(BelriDex.Shared.Models.Course.CourseModel course);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseModel> CreateCourseAsync(BelriDex.Shared.Models.Course.CourseModel course, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseModel> UpdateCourseAsync(BelriDex.Shared.Models.Course.CourseModel course);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseModel> UpdateCourseAsync(BelriDex.Shared.Models.Course.CourseModel course, System.Threading.CancellationToken cancellationToken);

        /// <param name="id">The ID of the course</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseModel> GetCourseAsync(int id);

        /// <param name="id">The ID of the course</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseModel> GetCourseAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteCourseAsync(int courseId);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteCourseAsync(int courseId, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseEventModel>> GetCourseEventsAsync(int courseId);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseEventModel>> GetCourseEventsAsync(int courseId, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseEventModel>> UpdateCourseEventsAsync(int courseId, System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.Course.CourseEventModel> events);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseEventModel>> UpdateCourseEventsAsync(int courseId, System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.Course.CourseEventModel> events, System.Threading.CancellationToken cancellationToken);

        /// <param name="eventId">The ID of the course event</param>
        /// <param name="participants">Array of participant IDs</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> UpdateEventParticipantsAsync(int eventId, System.Collections.Generic.IEnumerable<int> participants);

        /// <param name="eventId">The ID of the course event</param>
        /// <param name="participants">Array of participant IDs</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> UpdateEventParticipantsAsync(int eventId, System.Collections.Generic.IEnumerable<int> participants, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> UpdateCourseParticipantsAsync(int courseId, System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.Course.CourseParticipantModel> participants, bool? notifyAdded);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> UpdateCourseParticipantsAsync(int courseId, System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.Course.CourseParticipantModel> participants, bool? notifyAdded, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> GetCourseParticipantsAsync(int courseId);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> GetCourseParticipantsAsync(int courseId, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> GetMultipleCourseParticipantsAsync(System.DateTime? start, System.DateTime? end);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> GetMultipleCourseParticipantsAsync(System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> UpdateParticipantsAsync(System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.Course.CourseParticipantModel> participantModels);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> UpdateParticipantsAsync(System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.Course.CourseParticipantModel> participantModels, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> SendEmailAsync(BelriDex.Shared.Models.Course.CourseEmailModel model, int courseId);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> SendEmailAsync(BelriDex.Shared.Models.Course.CourseEmailModel model, int courseId, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> GetCoursesExtrasAsync(int courseId);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> GetCoursesExtrasAsync(int courseId, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> UpsertCoursesExtrasAsync(int courseId, System.Collections.Generic.IEnumerable<int> extras);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> UpsertCoursesExtrasAsync(int courseId, System.Collections.Generic.IEnumerable<int> extras, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Event.EventModel>> GetEventsAsync(int? instructorId = null, bool? includeHidden = null, System.DateTime? start = null, System.DateTime? end = null);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Event.EventModel>> GetEventsAsync(int? instructorId, bool? includeHidden, System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Event.EventModel> CreateEventAsync(BelriDex.Shared.Models.Event.CreateEventModel request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Event.EventModel> CreateEventAsync(BelriDex.Shared.Models.Event.CreateEventModel request, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Event.EventModel> UpdateEventAsync(int id, BelriDex.Shared.Models.Event.EventModel request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Event.EventModel> UpdateEventAsync(int id, BelriDex.Shared.Models.Event.EventModel request, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteEventAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteEventAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Event.EventModel>> CalculateZeroCompensationAsync(BelriDex.Shared.Models.Event.ZeroCompensationRequest request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Event.EventModel>> CalculateZeroCompensationAsync(BelriDex.Shared.Models.Event.ZeroCompensationRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task CreateInvoicesAsync(int courseId, System.Collections.Generic.IEnumerable<int> participantIds);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task CreateInvoicesAsync(int courseId, System.Collections.Generic.IEnumerable<int> participantIds, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task ResendInvoicesAsync(System.Collections.Generic.IEnumerable<int> invoiceIds);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task ResendInvoicesAsync(System.Collections.Generic.IEnumerable<int> invoiceIds, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Invoice.InvoiceListModel>> GetInvoicesAsync(System.DateTime? start, System.DateTime? end);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Invoice.InvoiceListModel>> GetInvoicesAsync(System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task ChangeInvoiceStatusAsync(System.Collections.Generic.IEnumerable<string> references, BelriDex.Shared.Enums.InvoiceStatusType status);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task ChangeInvoiceStatusAsync(System.Collections.Generic.IEnumerable<string> references, BelriDex.Shared.Enums.InvoiceStatusType status, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Link.DocumentLinkModel>> GetLinksAsync();

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Link.DocumentLinkModel>> GetLinksAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Link.DocumentLinkModel> CreateLinkAsync(BelriDex.Shared.Models.Link.DocumentLinkModel link);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Link.DocumentLinkModel> CreateLinkAsync(BelriDex.Shared.Models.Link.DocumentLinkModel link, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Link.DocumentLinkModel> UpdateLinkAsync(BelriDex.Shared.Models.Link.DocumentLinkModel link);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Link.DocumentLinkModel> UpdateLinkAsync(BelriDex.Shared.Models.Link.DocumentLinkModel link, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteLinkAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteLinkAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Report.InstructorSumReport> GetInstructorSumReportAsync(int? instructorId, System.DateTime? start, System.DateTime? end);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Report.InstructorSumReport> GetInstructorSumReportAsync(int? instructorId, System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Report.MonthSumReport>> GetMonthlySumReportAsync(System.DateTime? start, System.DateTime? end);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Report.MonthSumReport>> GetMonthlySumReportAsync(System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Report.InstructorSumReport>> GetSeasonSumReportAsync(System.DateTime? start, System.DateTime? end);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Report.InstructorSumReport>> GetSeasonSumReportAsync(System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Report.ShkyReport> GetShkyReportAsync(System.DateTime? start, System.DateTime? end);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Report.ShkyReport> GetShkyReportAsync(System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.LessonModel>> GetLessonTypesAsync();

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.LessonModel>> GetLessonTypesAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.LessonPricingModel>> GetLessonPricingsAsync();

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.LessonPricingModel>> GetLessonPricingsAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.LessonPricingModel> CreateLessonPricingAsync(BelriDex.Shared.Models.Settings.CreateLessonPricing model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.LessonPricingModel> CreateLessonPricingAsync(BelriDex.Shared.Models.Settings.CreateLessonPricing model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.LessonPricingModel> UpdateLessonPricingAsync(int id, BelriDex.Shared.Models.Settings.UpdateLessonPricing model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.LessonPricingModel> UpdateLessonPricingAsync(int id, BelriDex.Shared.Models.Settings.UpdateLessonPricing model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteLessonPricingAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteLessonPricingAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.SeasonModel>> GetSeasonsAsync();

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.SeasonModel>> GetSeasonsAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.SeasonModel> CreateSeasonAsync(BelriDex.Shared.Models.Settings.SeasonModel model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.SeasonModel> CreateSeasonAsync(BelriDex.Shared.Models.Settings.SeasonModel model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.SeasonModel> UpdateSeasonAsync(BelriDex.Shared.Models.Settings.SeasonModel model, int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.SeasonModel> UpdateSeasonAsync(BelriDex.Shared.Models.Settings.SeasonModel model, int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteSeasonAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteSeasonAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.ShiftConfigModel>> GetShiftConfigsAsync();

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.ShiftConfigModel>> GetShiftConfigsAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.ShiftConfigModel> CreateShiftConfigAsync(BelriDex.Shared.Models.Settings.CreateShiftConfigRequest model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.ShiftConfigModel> CreateShiftConfigAsync(BelriDex.Shared.Models.Settings.CreateShiftConfigRequest model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.ShiftConfigModel> UpdateShiftConfigAsync(BelriDex.Shared.Models.Settings.ShiftConfigModel model, int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.ShiftConfigModel> UpdateShiftConfigAsync(BelriDex.Shared.Models.Settings.ShiftConfigModel model, int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteShiftConfigAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteShiftConfigAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.EmailTemplateModel>> GetEmailTemplatesAsync();

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.EmailTemplateModel>> GetEmailTemplatesAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.EmailTemplateModel> CreateEmailTemplatesAsync(BelriDex.Shared.Models.Settings.EmailTemplateModel model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.EmailTemplateModel> CreateEmailTemplatesAsync(BelriDex.Shared.Models.Settings.EmailTemplateModel model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.EmailTemplateModel> UpdateEmailTemplatesAsync(BelriDex.Shared.Models.Settings.EmailTemplateModel model, int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.EmailTemplateModel> UpdateEmailTemplatesAsync(BelriDex.Shared.Models.Settings.EmailTemplateModel model, int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteEmailTemplatesAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteEmailTemplatesAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.EmailTemplateModel> PreviewEmailTemplateAsync(BelriDex.Shared.Models.Settings.EmailTemplateModel model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.EmailTemplateModel> PreviewEmailTemplateAsync(BelriDex.Shared.Models.Settings.EmailTemplateModel model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.PayGradeModel>> GetPayGradesAsync();

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.PayGradeModel>> GetPayGradesAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.PayGradeModel> CreatePayGradeAsync(BelriDex.Shared.Models.Settings.PayGradeModel model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.PayGradeModel> CreatePayGradeAsync(BelriDex.Shared.Models.Settings.PayGradeModel model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.PayGradeModel> UpdatePayGradeAsync(BelriDex.Shared.Models.Settings.PayGradeModel model, int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.PayGradeModel> UpdatePayGradeAsync(BelriDex.Shared.Models.Settings.PayGradeModel model, int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeletePayGradeAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeletePayGradeAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> GetTenantSettingAsync();

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> GetTenantSettingAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> UpdateTenantSettingAsync(BelriDex.Shared.Models.Settings.TenantSettingModel model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> UpdateTenantSettingAsync(BelriDex.Shared.Models.Settings.TenantSettingModel model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> UploadImagePublicImageAsync(FileParameter file);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> UploadImagePublicImageAsync(FileParameter file, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> UploadImageInvoiceLogoAsync(FileParameter file);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> UploadImageInvoiceLogoAsync(FileParameter file, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseExtraModel>> GetCourseExtrasAsync();

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseExtraModel>> GetCourseExtrasAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseExtraModel> CreateCourseExtraAsync(BelriDex.Shared.Models.Course.CourseExtraModel model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseExtraModel> CreateCourseExtraAsync(BelriDex.Shared.Models.Course.CourseExtraModel model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseExtraModel> UpdateCourseExtraAsync(int id, BelriDex.Shared.Models.Course.CourseExtraModel model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseExtraModel> UpdateCourseExtraAsync(int id, BelriDex.Shared.Models.Course.CourseExtraModel model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteCourseExtraAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteCourseExtraAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Shift.ShiftModel>> GetShiftsAsync(int? instructorId, bool? isPlanned, System.DateTime? start, System.DateTime? end);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Shift.ShiftModel>> GetShiftsAsync(int? instructorId, bool? isPlanned, System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Shift.ShiftModel> AddShiftAsync(BelriDex.Shared.Models.Shift.CreateShiftRequest request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Shift.ShiftModel> AddShiftAsync(BelriDex.Shared.Models.Shift.CreateShiftRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Shift.ShiftModel> UpdateShiftAsync(int id, BelriDex.Shared.Models.Shift.UpdateShiftRequest request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.Shift.ShiftModel> UpdateShiftAsync(int id, BelriDex.Shared.Models.Shift.UpdateShiftRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteShiftAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteShiftAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftPlanModel>> UpdateSeasonPlansAsync(BelriDex.Shared.Models.ShiftPlan.UpdateShiftPlansRequest request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftPlanModel>> UpdateSeasonPlansAsync(BelriDex.Shared.Models.ShiftPlan.UpdateShiftPlansRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftPlanModel>> GetShiftPlansAsync(int? seasonId);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftPlanModel>> GetShiftPlansAsync(int? seasonId, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftWishModel>> UpdateInstructorWishesAsync(BelriDex.Shared.Models.ShiftPlan.ShiftWishRequest request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftWishModel>> UpdateInstructorWishesAsync(BelriDex.Shared.Models.ShiftPlan.ShiftWishRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftWishModel>> GetInstructorWishesAsync(int instructorId, int seasonId);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftWishModel>> GetInstructorWishesAsync(int instructorId, int seasonId, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.ShiftPlan.ConfirmShiftResult> ConfirmSeasonShiftsAsync(BelriDex.Shared.Models.ShiftPlan.CreateSeasonShiftsModel model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.ShiftPlan.ConfirmShiftResult> ConfirmSeasonShiftsAsync(BelriDex.Shared.Models.ShiftPlan.CreateSeasonShiftsModel model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> CreateInstructorAsync(BelriDex.Shared.Models.User.CreateInstructorRequest request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> CreateInstructorAsync(BelriDex.Shared.Models.User.CreateInstructorRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.InstructorModel>> GetInstructorsAsync();

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.InstructorModel>> GetInstructorsAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> GetInstructorByEmailAsync(string email);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> GetInstructorByEmailAsync(string email, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> UpdateInstructorAsync(int userId, BelriDex.Shared.Models.User.UpdateInstructorRequest request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> UpdateInstructorAsync(int userId, BelriDex.Shared.Models.User.UpdateInstructorRequest request, System.Threading.CancellationToken cancellationToken);

        /// <param name="id">Instructor ID</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> GetInstructorAsync(int id);

        /// <param name="id">Instructor ID</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> GetInstructorAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task RemoveInstructorAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task RemoveInstructorAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SkillModel>> UpsertInstructorSkillsAsync(int userId, System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.User.SkillModel> skills);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SkillModel>> UpsertInstructorSkillsAsync(int userId, System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.User.SkillModel> skills, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SkillModel>> GetInstructorSkillsAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SkillModel>> GetInstructorSkillsAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> CreateUserAsync(BelriDex.Shared.Models.User.CreateInstructorRequest request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> CreateUserAsync(BelriDex.Shared.Models.User.CreateInstructorRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.InstructorModel>> GetBasicUsersAsync();

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.InstructorModel>> GetBasicUsersAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task UpdateBasicUserAsync(BelriDex.Shared.Models.User.UpdateBasicUserRequest request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task UpdateBasicUserAsync(BelriDex.Shared.Models.User.UpdateBasicUserRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> CreateBasicUserAsync(BelriDex.Shared.Models.User.CreateInstructorRequest request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> CreateBasicUserAsync(BelriDex.Shared.Models.User.CreateInstructorRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task ChangePasswordAsync(BelriDex.Shared.Models.User.ChangePasswordRequest request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task ChangePasswordAsync(BelriDex.Shared.Models.User.ChangePasswordRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.ApiKeyModel> GenerateApiKeyAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.ApiKeyModel> GenerateApiKeyAsync(int id, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorPayGradeModel> AddInstructorPayGradeAsync(BelriDex.Shared.Models.User.InstructorPayGradeModel model);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorPayGradeModel> AddInstructorPayGradeAsync(BelriDex.Shared.Models.User.InstructorPayGradeModel model, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> AddGhostAsync();

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> AddGhostAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task UpdateGhostAsync(int id, BelriDex.Shared.Models.User.UpdateInstructorRequest request);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task UpdateGhostAsync(int id, BelriDex.Shared.Models.User.UpdateInstructorRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteGhostAsync(int id);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task DeleteGhostAsync(int id, System.Threading.CancellationToken cancellationToken);

    }
}

#pragma warning restore 1591
#pragma warning restore 1573
#pragma warning restore 472
#pragma warning restore 114
#pragma warning restore 108
#pragma warning restore 3016
#pragma warning restore 8603
