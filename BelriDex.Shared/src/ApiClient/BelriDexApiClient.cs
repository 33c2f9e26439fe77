/*
 * Implements the typed HTTP client for the API. Each endpoint method comes as a pair: the overload
 * without a token passes CancellationToken.None to the full overload, which hands a verb, a route
 * under api/, an optional body and optional query pairs to the private SendAsync. SendAsync builds
 * the URL from BaseUrl, adds the bearer header, encodes the body as multipart or JSON, and sends
 * it through the injected HttpClient. It then turns the answer into a typed result, an open
 * FileResponse or an exception. BaseUrl and BearerToken are read when each request is built, so
 * changing them affects only calls started afterwards.
 */
namespace BelriDex.Shared.ApiClient
{
    using System = global::System;

    /// <summary>
    /// <see cref="IBelriDexApiClient"/> over an <see cref="System.Net.Http.HttpClient"/>: Newtonsoft JSON
    /// bodies, routes under <c>api/</c>; non-2xx answers throw <see cref="ApiException"/>, or
    /// <see cref="ApiException{TResult}"/> of <see cref="BelriDex.Shared.Models.Error"/> when the body is
    /// <c>{ "code", "message" }</c>.
    /// </summary>
    public partial class BelriDexApiClient : IBelriDexApiClient
    {
        /// <summary>Default settings; date values travel as wall-clock time without offset, enums as numbers.</summary>
        private static readonly Newtonsoft.Json.JsonSerializerSettings JsonSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Unspecified
        };

        /// <summary>
        /// Every request of this instance goes out through this one HttpClient, so its handlers,
        /// timeout and default headers apply to all endpoint methods alike. Its BaseAddress is read
        /// only once, in the constructor. After that, request URLs are built from BaseUrl alone.
        /// Changing the HttpClient's BaseAddress later therefore does not move the calls; assign
        /// BaseUrl instead. Relative URLs are the exception. When BaseUrl is empty, the built URL
        /// is relative, and HttpClient resolves it against whatever BaseAddress it has at send
        /// time.
        /// </summary>
        private readonly System.Net.Http.HttpClient _httpClient;

        /// <summary>
        /// Creates the client; <see cref="BaseUrl"/> starts as the HttpClient's base address.
        /// </summary>
        /// <param name="httpClient">The HttpClient (its message handler normally adds the user's token).</param>
        public BelriDexApiClient(System.Net.Http.HttpClient httpClient)
        {
            // The constructor stores the client first, and the next line then dereferences the
            // same parameter. A null httpClient therefore fails at construction with a
            // NullReferenceException on the BaseAddress read, not later on the first call. The ?.
            // in the next line only guards a missing BaseAddress; it does not guard the client
            // itself. There is no other setup step. Once the constructor returns, any endpoint
            // method can be called, with BearerToken still null until someone assigns it.
            _httpClient = httpClient;
            BaseUrl = httpClient.BaseAddress?.ToString() ?? "";
        }

        /// <summary>When set, sent as <c>Authorization: Bearer</c> on every call.</summary>
        public string BearerToken { get; set; }

        /// <summary>Root the <c>api/...</c> routes are appended to.</summary>
        public string BaseUrl { get; set; }

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<FileResponse> GetShiftsICalAsync(string key) => GetShiftsICalAsync(key, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<FileResponse> GetShiftsICalAsync(string key, System.Threading.CancellationToken cancellationToken) => SendAsync<FileResponse>(System.Net.Http.HttpMethod.Get, "api/Calendar/shifts", null, cancellationToken, ("key", key));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SupportMemberModel>> GetUsersAsync() => GetUsersAsync(System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SupportMemberModel>> GetUsersAsync(System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SupportMemberModel>>(System.Net.Http.HttpMethod.Get, "api/club/users", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.SupportMemberModel> AddUserAsync(BelriDex.Shared.Models.User.SupportMemberModel model) => AddUserAsync(model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.SupportMemberModel> AddUserAsync(BelriDex.Shared.Models.User.SupportMemberModel model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.User.SupportMemberModel>(System.Net.Http.HttpMethod.Post, "api/club/users", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.SupportMemberModel> GetUserAsync(int id) => GetUserAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.SupportMemberModel> GetUserAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.User.SupportMemberModel>(System.Net.Http.HttpMethod.Get, $"api/club/users/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.SupportMemberModel> UpdateUserAsync(int id, BelriDex.Shared.Models.User.SupportMemberModel model) => UpdateUserAsync(id, model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.SupportMemberModel> UpdateUserAsync(int id, BelriDex.Shared.Models.User.SupportMemberModel model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.User.SupportMemberModel>(System.Net.Http.HttpMethod.Put, $"api/club/users/{id}", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteUserAsync(int id) => DeleteUserAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteUserAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/club/users/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Club.MemberModel>> GetMembersAsync(int userId) => GetMembersAsync(userId, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Club.MemberModel>> GetMembersAsync(int userId, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Club.MemberModel>>(System.Net.Http.HttpMethod.Get, $"api/club/users/{userId}/members", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Club.MemberModel> AddMemberAsync(BelriDex.Shared.Models.Club.MemberModel model, int userId) => AddMemberAsync(model, userId, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Club.MemberModel> AddMemberAsync(BelriDex.Shared.Models.Club.MemberModel model, int userId, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Club.MemberModel>(System.Net.Http.HttpMethod.Post, $"api/club/users/{userId}/members", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Club.MemberModel> UpdateMemberAsync(BelriDex.Shared.Models.Club.MemberModel model, int userId, int memberId) => UpdateMemberAsync(model, userId, memberId, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Club.MemberModel> UpdateMemberAsync(BelriDex.Shared.Models.Club.MemberModel model, int userId, int memberId, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Club.MemberModel>(System.Net.Http.HttpMethod.Put, $"api/club/users/{userId}/members/{memberId}", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteMemberAsync(int memberId, int userId) => DeleteMemberAsync(memberId, userId, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteMemberAsync(int memberId, int userId, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/club/users/{userId}/members/{memberId}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Club.MemberCourseModel>> GetMemberCoursesAsync(int userId, System.DateTime? start, System.DateTime? end) => GetMemberCoursesAsync(userId, start, end, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Club.MemberCourseModel>> GetMemberCoursesAsync(int userId, System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Club.MemberCourseModel>>(System.Net.Http.HttpMethod.Get, $"api/club/users/{userId}/courses", null, cancellationToken, ("start", start), ("end", end));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseListModel>> GetCoursesAsync(System.DateTime? start, System.DateTime? end) => GetCoursesAsync(start, end, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseListModel>> GetCoursesAsync(System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseListModel>>(System.Net.Http.HttpMethod.Get, "api/courses", null, cancellationToken, ("start", start), ("end", end));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseModel> CreateCourseAsync(BelriDex.Shared.Models.Course.CourseModel course) => CreateCourseAsync(course, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseModel> CreateCourseAsync(BelriDex.Shared.Models.Course.CourseModel course, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Course.CourseModel>(System.Net.Http.HttpMethod.Post, "api/courses", course, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseModel> UpdateCourseAsync(BelriDex.Shared.Models.Course.CourseModel course) => UpdateCourseAsync(course, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseModel> UpdateCourseAsync(BelriDex.Shared.Models.Course.CourseModel course, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Course.CourseModel>(System.Net.Http.HttpMethod.Put, "api/courses", course, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseModel> GetCourseAsync(int id) => GetCourseAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseModel> GetCourseAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Course.CourseModel>(System.Net.Http.HttpMethod.Get, $"api/courses/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteCourseAsync(int courseId) => DeleteCourseAsync(courseId, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteCourseAsync(int courseId, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/courses/{courseId}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseEventModel>> GetCourseEventsAsync(int courseId) => GetCourseEventsAsync(courseId, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseEventModel>> GetCourseEventsAsync(int courseId, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseEventModel>>(System.Net.Http.HttpMethod.Get, $"api/courses/{courseId}/events", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseEventModel>> UpdateCourseEventsAsync(int courseId, System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.Course.CourseEventModel> events) => UpdateCourseEventsAsync(courseId, events, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseEventModel>> UpdateCourseEventsAsync(int courseId, System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.Course.CourseEventModel> events, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseEventModel>>(System.Net.Http.HttpMethod.Put, $"api/courses/{courseId}/events", events, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> UpdateEventParticipantsAsync(int eventId, System.Collections.Generic.IEnumerable<int> participants) => UpdateEventParticipantsAsync(eventId, participants, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> UpdateEventParticipantsAsync(int eventId, System.Collections.Generic.IEnumerable<int> participants, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<int>>(System.Net.Http.HttpMethod.Put, $"api/courses/events/{eventId}/participants", participants, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> UpdateCourseParticipantsAsync(int courseId, System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.Course.CourseParticipantModel> participants, bool? notifyAdded) => UpdateCourseParticipantsAsync(courseId, participants, notifyAdded, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> UpdateCourseParticipantsAsync(int courseId, System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.Course.CourseParticipantModel> participants, bool? notifyAdded, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>>(System.Net.Http.HttpMethod.Put, $"api/courses/{courseId}/participants", participants, cancellationToken, ("notifyAdded", notifyAdded));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> GetCourseParticipantsAsync(int courseId) => GetCourseParticipantsAsync(courseId, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> GetCourseParticipantsAsync(int courseId, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>>(System.Net.Http.HttpMethod.Get, $"api/courses/{courseId}/participants", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> GetMultipleCourseParticipantsAsync(System.DateTime? start, System.DateTime? end) => GetMultipleCourseParticipantsAsync(start, end, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> GetMultipleCourseParticipantsAsync(System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>>(System.Net.Http.HttpMethod.Get, "api/courses/participants", null, cancellationToken, ("start", start), ("end", end));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> UpdateParticipantsAsync(System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.Course.CourseParticipantModel> participantModels) => UpdateParticipantsAsync(participantModels, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> UpdateParticipantsAsync(System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.Course.CourseParticipantModel> participantModels, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>>(System.Net.Http.HttpMethod.Put, "api/courses/participants", participantModels, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> SendEmailAsync(BelriDex.Shared.Models.Course.CourseEmailModel model, int courseId) => SendEmailAsync(model, courseId, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>> SendEmailAsync(BelriDex.Shared.Models.Course.CourseEmailModel model, int courseId, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseParticipantModel>>(System.Net.Http.HttpMethod.Post, $"api/courses/{courseId}/email", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> GetCoursesExtrasAsync(int courseId) => GetCoursesExtrasAsync(courseId, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> GetCoursesExtrasAsync(int courseId, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<int>>(System.Net.Http.HttpMethod.Get, $"api/courses/{courseId}/extras", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> UpsertCoursesExtrasAsync(int courseId, System.Collections.Generic.IEnumerable<int> extras) => UpsertCoursesExtrasAsync(courseId, extras, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> UpsertCoursesExtrasAsync(int courseId, System.Collections.Generic.IEnumerable<int> extras, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<int>>(System.Net.Http.HttpMethod.Put, $"api/courses/{courseId}/extras", extras, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Event.EventModel>> GetEventsAsync(int? instructorId, bool? includeHidden, System.DateTime? start, System.DateTime? end) => GetEventsAsync(instructorId, includeHidden, start, end, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Event.EventModel>> GetEventsAsync(int? instructorId, bool? includeHidden, System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Event.EventModel>>(System.Net.Http.HttpMethod.Get, "api/events", null, cancellationToken, ("instructorId", instructorId), ("includeHidden", includeHidden), ("start", start), ("end", end));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Event.EventModel> CreateEventAsync(BelriDex.Shared.Models.Event.CreateEventModel request) => CreateEventAsync(request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Event.EventModel> CreateEventAsync(BelriDex.Shared.Models.Event.CreateEventModel request, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Event.EventModel>(System.Net.Http.HttpMethod.Post, "api/events", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Event.EventModel> UpdateEventAsync(int id, BelriDex.Shared.Models.Event.EventModel request) => UpdateEventAsync(id, request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Event.EventModel> UpdateEventAsync(int id, BelriDex.Shared.Models.Event.EventModel request, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Event.EventModel>(System.Net.Http.HttpMethod.Put, $"api/events/{id}", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteEventAsync(int id) => DeleteEventAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteEventAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/events/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Event.EventModel>> CalculateZeroCompensationAsync(BelriDex.Shared.Models.Event.ZeroCompensationRequest request) => CalculateZeroCompensationAsync(request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Event.EventModel>> CalculateZeroCompensationAsync(BelriDex.Shared.Models.Event.ZeroCompensationRequest request, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Event.EventModel>>(System.Net.Http.HttpMethod.Post, "api/events/zero-compensation", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task CreateInvoicesAsync(int courseId, System.Collections.Generic.IEnumerable<int> participantIds) => CreateInvoicesAsync(courseId, participantIds, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task CreateInvoicesAsync(int courseId, System.Collections.Generic.IEnumerable<int> participantIds, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Post, $"api/courses/{courseId}/invoices", participantIds, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task ResendInvoicesAsync(System.Collections.Generic.IEnumerable<int> invoiceIds) => ResendInvoicesAsync(invoiceIds, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task ResendInvoicesAsync(System.Collections.Generic.IEnumerable<int> invoiceIds, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Post, "api/invoices/resend", invoiceIds, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Invoice.InvoiceListModel>> GetInvoicesAsync(System.DateTime? start, System.DateTime? end) => GetInvoicesAsync(start, end, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Invoice.InvoiceListModel>> GetInvoicesAsync(System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Invoice.InvoiceListModel>>(System.Net.Http.HttpMethod.Get, "api/invoices", null, cancellationToken, ("start", start), ("end", end));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task ChangeInvoiceStatusAsync(System.Collections.Generic.IEnumerable<string> references, BelriDex.Shared.Enums.InvoiceStatusType status) => ChangeInvoiceStatusAsync(references, status, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task ChangeInvoiceStatusAsync(System.Collections.Generic.IEnumerable<string> references, BelriDex.Shared.Enums.InvoiceStatusType status, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Put, "api/invoices/status", references, cancellationToken, ("status", status));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Link.DocumentLinkModel>> GetLinksAsync() => GetLinksAsync(System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Link.DocumentLinkModel>> GetLinksAsync(System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Link.DocumentLinkModel>>(System.Net.Http.HttpMethod.Get, "api/links", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Link.DocumentLinkModel> CreateLinkAsync(BelriDex.Shared.Models.Link.DocumentLinkModel link) => CreateLinkAsync(link, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Link.DocumentLinkModel> CreateLinkAsync(BelriDex.Shared.Models.Link.DocumentLinkModel link, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Link.DocumentLinkModel>(System.Net.Http.HttpMethod.Post, "api/links", link, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Link.DocumentLinkModel> UpdateLinkAsync(BelriDex.Shared.Models.Link.DocumentLinkModel link) => UpdateLinkAsync(link, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Link.DocumentLinkModel> UpdateLinkAsync(BelriDex.Shared.Models.Link.DocumentLinkModel link, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Link.DocumentLinkModel>(System.Net.Http.HttpMethod.Put, "api/links", link, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteLinkAsync(int id) => DeleteLinkAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteLinkAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/links/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Report.InstructorSumReport> GetInstructorSumReportAsync(int? instructorId, System.DateTime? start, System.DateTime? end) => GetInstructorSumReportAsync(instructorId, start, end, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Report.InstructorSumReport> GetInstructorSumReportAsync(int? instructorId, System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Report.InstructorSumReport>(System.Net.Http.HttpMethod.Get, "api/reports/instructor-sum", null, cancellationToken, ("instructorId", instructorId), ("start", start), ("end", end));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Report.MonthSumReport>> GetMonthlySumReportAsync(System.DateTime? start, System.DateTime? end) => GetMonthlySumReportAsync(start, end, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Report.MonthSumReport>> GetMonthlySumReportAsync(System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Report.MonthSumReport>>(System.Net.Http.HttpMethod.Get, "api/reports/monthly-sum", null, cancellationToken, ("start", start), ("end", end));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Report.InstructorSumReport>> GetSeasonSumReportAsync(System.DateTime? start, System.DateTime? end) => GetSeasonSumReportAsync(start, end, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Report.InstructorSumReport>> GetSeasonSumReportAsync(System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Report.InstructorSumReport>>(System.Net.Http.HttpMethod.Get, "api/reports/season-sum", null, cancellationToken, ("start", start), ("end", end));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Report.ShkyReport> GetShkyReportAsync(System.DateTime? start, System.DateTime? end) => GetShkyReportAsync(start, end, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Report.ShkyReport> GetShkyReportAsync(System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Report.ShkyReport>(System.Net.Http.HttpMethod.Get, "api/reports/shky", null, cancellationToken, ("start", start), ("end", end));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.LessonModel>> GetLessonTypesAsync() => GetLessonTypesAsync(System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.LessonModel>> GetLessonTypesAsync(System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.LessonModel>>(System.Net.Http.HttpMethod.Get, "api/settings/lesson-types", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.LessonPricingModel>> GetLessonPricingsAsync() => GetLessonPricingsAsync(System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.LessonPricingModel>> GetLessonPricingsAsync(System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.LessonPricingModel>>(System.Net.Http.HttpMethod.Get, "api/settings/lesson-pricings", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.LessonPricingModel> CreateLessonPricingAsync(BelriDex.Shared.Models.Settings.CreateLessonPricing model) => CreateLessonPricingAsync(model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.LessonPricingModel> CreateLessonPricingAsync(BelriDex.Shared.Models.Settings.CreateLessonPricing model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.LessonPricingModel>(System.Net.Http.HttpMethod.Post, "api/settings/lesson-pricings", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.LessonPricingModel> UpdateLessonPricingAsync(int id, BelriDex.Shared.Models.Settings.UpdateLessonPricing model) => UpdateLessonPricingAsync(id, model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.LessonPricingModel> UpdateLessonPricingAsync(int id, BelriDex.Shared.Models.Settings.UpdateLessonPricing model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.LessonPricingModel>(System.Net.Http.HttpMethod.Put, $"api/settings/lesson-pricings/{id}", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteLessonPricingAsync(int id) => DeleteLessonPricingAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteLessonPricingAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/settings/lesson-pricings/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.SeasonModel>> GetSeasonsAsync() => GetSeasonsAsync(System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.SeasonModel>> GetSeasonsAsync(System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.SeasonModel>>(System.Net.Http.HttpMethod.Get, "api/settings/seasons", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.SeasonModel> CreateSeasonAsync(BelriDex.Shared.Models.Settings.SeasonModel model) => CreateSeasonAsync(model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.SeasonModel> CreateSeasonAsync(BelriDex.Shared.Models.Settings.SeasonModel model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.SeasonModel>(System.Net.Http.HttpMethod.Post, "api/settings/seasons", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.SeasonModel> UpdateSeasonAsync(BelriDex.Shared.Models.Settings.SeasonModel model, int id) => UpdateSeasonAsync(model, id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.SeasonModel> UpdateSeasonAsync(BelriDex.Shared.Models.Settings.SeasonModel model, int id, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.SeasonModel>(System.Net.Http.HttpMethod.Put, $"api/settings/seasons/{id}", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteSeasonAsync(int id) => DeleteSeasonAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteSeasonAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/settings/seasons/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.ShiftConfigModel>> GetShiftConfigsAsync() => GetShiftConfigsAsync(System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.ShiftConfigModel>> GetShiftConfigsAsync(System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.ShiftConfigModel>>(System.Net.Http.HttpMethod.Get, "api/settings/shift-configs", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.ShiftConfigModel> CreateShiftConfigAsync(BelriDex.Shared.Models.Settings.CreateShiftConfigRequest model) => CreateShiftConfigAsync(model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.ShiftConfigModel> CreateShiftConfigAsync(BelriDex.Shared.Models.Settings.CreateShiftConfigRequest model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.ShiftConfigModel>(System.Net.Http.HttpMethod.Post, "api/settings/shift-configs", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.ShiftConfigModel> UpdateShiftConfigAsync(BelriDex.Shared.Models.Settings.ShiftConfigModel model, int id) => UpdateShiftConfigAsync(model, id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.ShiftConfigModel> UpdateShiftConfigAsync(BelriDex.Shared.Models.Settings.ShiftConfigModel model, int id, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.ShiftConfigModel>(System.Net.Http.HttpMethod.Put, $"api/settings/shift-configs/{id}", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteShiftConfigAsync(int id) => DeleteShiftConfigAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteShiftConfigAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/settings/shift-configs/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.EmailTemplateModel>> GetEmailTemplatesAsync() => GetEmailTemplatesAsync(System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.EmailTemplateModel>> GetEmailTemplatesAsync(System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.EmailTemplateModel>>(System.Net.Http.HttpMethod.Get, "api/settings/email-templates", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.EmailTemplateModel> CreateEmailTemplatesAsync(BelriDex.Shared.Models.Settings.EmailTemplateModel model) => CreateEmailTemplatesAsync(model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.EmailTemplateModel> CreateEmailTemplatesAsync(BelriDex.Shared.Models.Settings.EmailTemplateModel model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.EmailTemplateModel>(System.Net.Http.HttpMethod.Post, "api/settings/email-templates", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.EmailTemplateModel> UpdateEmailTemplatesAsync(BelriDex.Shared.Models.Settings.EmailTemplateModel model, int id) => UpdateEmailTemplatesAsync(model, id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.EmailTemplateModel> UpdateEmailTemplatesAsync(BelriDex.Shared.Models.Settings.EmailTemplateModel model, int id, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.EmailTemplateModel>(System.Net.Http.HttpMethod.Put, $"api/settings/email-templates/{id}", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteEmailTemplatesAsync(int id) => DeleteEmailTemplatesAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteEmailTemplatesAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/settings/email-templates/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.EmailTemplateModel> PreviewEmailTemplateAsync(BelriDex.Shared.Models.Settings.EmailTemplateModel model) => PreviewEmailTemplateAsync(model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.EmailTemplateModel> PreviewEmailTemplateAsync(BelriDex.Shared.Models.Settings.EmailTemplateModel model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.EmailTemplateModel>(System.Net.Http.HttpMethod.Post, "api/settings/email-templates/preview", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.PayGradeModel>> GetPayGradesAsync() => GetPayGradesAsync(System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.PayGradeModel>> GetPayGradesAsync(System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Settings.PayGradeModel>>(System.Net.Http.HttpMethod.Get, "api/settings/pay-grades", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.PayGradeModel> CreatePayGradeAsync(BelriDex.Shared.Models.Settings.PayGradeModel model) => CreatePayGradeAsync(model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.PayGradeModel> CreatePayGradeAsync(BelriDex.Shared.Models.Settings.PayGradeModel model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.PayGradeModel>(System.Net.Http.HttpMethod.Post, "api/settings/pay-grades", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.PayGradeModel> UpdatePayGradeAsync(BelriDex.Shared.Models.Settings.PayGradeModel model, int id) => UpdatePayGradeAsync(model, id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.PayGradeModel> UpdatePayGradeAsync(BelriDex.Shared.Models.Settings.PayGradeModel model, int id, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.PayGradeModel>(System.Net.Http.HttpMethod.Put, $"api/settings/pay-grades/{id}", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeletePayGradeAsync(int id) => DeletePayGradeAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeletePayGradeAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/settings/pay-grades/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> GetTenantSettingAsync() => GetTenantSettingAsync(System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> GetTenantSettingAsync(System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.TenantSettingModel>(System.Net.Http.HttpMethod.Get, "api/settings/tenant", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> UpdateTenantSettingAsync(BelriDex.Shared.Models.Settings.TenantSettingModel model) => UpdateTenantSettingAsync(model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> UpdateTenantSettingAsync(BelriDex.Shared.Models.Settings.TenantSettingModel model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.TenantSettingModel>(System.Net.Http.HttpMethod.Put, "api/settings/tenant", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> UploadImagePublicImageAsync(FileParameter file) => UploadImagePublicImageAsync(file, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> UploadImagePublicImageAsync(FileParameter file, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.TenantSettingModel>(System.Net.Http.HttpMethod.Post, "api/settings/tenant/public-image", file, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> UploadImageInvoiceLogoAsync(FileParameter file) => UploadImageInvoiceLogoAsync(file, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Settings.TenantSettingModel> UploadImageInvoiceLogoAsync(FileParameter file, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Settings.TenantSettingModel>(System.Net.Http.HttpMethod.Post, "api/settings/tenant/invoice-logo", file, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseExtraModel>> GetCourseExtrasAsync() => GetCourseExtrasAsync(System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseExtraModel>> GetCourseExtrasAsync(System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Course.CourseExtraModel>>(System.Net.Http.HttpMethod.Get, "api/settings/course-extras", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseExtraModel> CreateCourseExtraAsync(BelriDex.Shared.Models.Course.CourseExtraModel model) => CreateCourseExtraAsync(model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseExtraModel> CreateCourseExtraAsync(BelriDex.Shared.Models.Course.CourseExtraModel model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Course.CourseExtraModel>(System.Net.Http.HttpMethod.Post, "api/settings/course-extras", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseExtraModel> UpdateCourseExtraAsync(int id, BelriDex.Shared.Models.Course.CourseExtraModel model) => UpdateCourseExtraAsync(id, model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Course.CourseExtraModel> UpdateCourseExtraAsync(int id, BelriDex.Shared.Models.Course.CourseExtraModel model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Course.CourseExtraModel>(System.Net.Http.HttpMethod.Put, $"api/settings/course-extras/{id}", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteCourseExtraAsync(int id) => DeleteCourseExtraAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteCourseExtraAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/settings/course-extras/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Shift.ShiftModel>> GetShiftsAsync(int? instructorId, bool? isPlanned, System.DateTime? start, System.DateTime? end) => GetShiftsAsync(instructorId, isPlanned, start, end, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Shift.ShiftModel>> GetShiftsAsync(int? instructorId, bool? isPlanned, System.DateTime? start, System.DateTime? end, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.Shift.ShiftModel>>(System.Net.Http.HttpMethod.Get, "api/shifts", null, cancellationToken, ("instructorId", instructorId), ("isPlanned", isPlanned), ("start", start), ("end", end));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Shift.ShiftModel> AddShiftAsync(BelriDex.Shared.Models.Shift.CreateShiftRequest request) => AddShiftAsync(request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Shift.ShiftModel> AddShiftAsync(BelriDex.Shared.Models.Shift.CreateShiftRequest request, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Shift.ShiftModel>(System.Net.Http.HttpMethod.Post, "api/shifts", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Shift.ShiftModel> UpdateShiftAsync(int id, BelriDex.Shared.Models.Shift.UpdateShiftRequest request) => UpdateShiftAsync(id, request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.Shift.ShiftModel> UpdateShiftAsync(int id, BelriDex.Shared.Models.Shift.UpdateShiftRequest request, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.Shift.ShiftModel>(System.Net.Http.HttpMethod.Put, $"api/shifts/{id}", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteShiftAsync(int id) => DeleteShiftAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteShiftAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/shifts/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftPlanModel>> UpdateSeasonPlansAsync(BelriDex.Shared.Models.ShiftPlan.UpdateShiftPlansRequest request) => UpdateSeasonPlansAsync(request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftPlanModel>> UpdateSeasonPlansAsync(BelriDex.Shared.Models.ShiftPlan.UpdateShiftPlansRequest request, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftPlanModel>>(System.Net.Http.HttpMethod.Put, "api/shift-plans", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftPlanModel>> GetShiftPlansAsync(int? seasonId) => GetShiftPlansAsync(seasonId, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftPlanModel>> GetShiftPlansAsync(int? seasonId, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftPlanModel>>(System.Net.Http.HttpMethod.Get, "api/shift-plans", null, cancellationToken, ("seasonId", seasonId));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftWishModel>> UpdateInstructorWishesAsync(BelriDex.Shared.Models.ShiftPlan.ShiftWishRequest request) => UpdateInstructorWishesAsync(request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftWishModel>> UpdateInstructorWishesAsync(BelriDex.Shared.Models.ShiftPlan.ShiftWishRequest request, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftWishModel>>(System.Net.Http.HttpMethod.Put, "api/shift-plans/wishes", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftWishModel>> GetInstructorWishesAsync(int instructorId, int seasonId) => GetInstructorWishesAsync(instructorId, seasonId, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftWishModel>> GetInstructorWishesAsync(int instructorId, int seasonId, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.ShiftPlan.ShiftWishModel>>(System.Net.Http.HttpMethod.Get, "api/shift-plans/wishes", null, cancellationToken, ("instructorId", instructorId), ("seasonId", seasonId));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.ShiftPlan.ConfirmShiftResult> ConfirmSeasonShiftsAsync(BelriDex.Shared.Models.ShiftPlan.CreateSeasonShiftsModel model) => ConfirmSeasonShiftsAsync(model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.ShiftPlan.ConfirmShiftResult> ConfirmSeasonShiftsAsync(BelriDex.Shared.Models.ShiftPlan.CreateSeasonShiftsModel model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.ShiftPlan.ConfirmShiftResult>(System.Net.Http.HttpMethod.Post, "api/shift-plans/confirm", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> CreateInstructorAsync(BelriDex.Shared.Models.User.CreateInstructorRequest request) => CreateInstructorAsync(request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> CreateInstructorAsync(BelriDex.Shared.Models.User.CreateInstructorRequest request, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.User.InstructorModel>(System.Net.Http.HttpMethod.Post, "api/instructors", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.InstructorModel>> GetInstructorsAsync() => GetInstructorsAsync(System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.InstructorModel>> GetInstructorsAsync(System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.InstructorModel>>(System.Net.Http.HttpMethod.Get, "api/instructors", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> GetInstructorByEmailAsync(string email) => GetInstructorByEmailAsync(email, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> GetInstructorByEmailAsync(string email, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.User.InstructorModel>(System.Net.Http.HttpMethod.Get, "api/instructors/by-email", null, cancellationToken, ("email", email));

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> UpdateInstructorAsync(int userId, BelriDex.Shared.Models.User.UpdateInstructorRequest request) => UpdateInstructorAsync(userId, request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> UpdateInstructorAsync(int userId, BelriDex.Shared.Models.User.UpdateInstructorRequest request, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.User.InstructorModel>(System.Net.Http.HttpMethod.Put, $"api/instructors/{userId}", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> GetInstructorAsync(int id) => GetInstructorAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> GetInstructorAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.User.InstructorModel>(System.Net.Http.HttpMethod.Get, $"api/instructors/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task RemoveInstructorAsync(int id) => RemoveInstructorAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task RemoveInstructorAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/instructors/{id}", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SkillModel>> UpsertInstructorSkillsAsync(int userId, System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.User.SkillModel> skills) => UpsertInstructorSkillsAsync(userId, skills, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SkillModel>> UpsertInstructorSkillsAsync(int userId, System.Collections.Generic.IEnumerable<BelriDex.Shared.Models.User.SkillModel> skills, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SkillModel>>(System.Net.Http.HttpMethod.Put, $"api/instructors/{userId}/skills", skills, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SkillModel>> GetInstructorSkillsAsync(int id) => GetInstructorSkillsAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SkillModel>> GetInstructorSkillsAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.SkillModel>>(System.Net.Http.HttpMethod.Get, $"api/instructors/{id}/skills", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> CreateUserAsync(BelriDex.Shared.Models.User.CreateInstructorRequest request) => CreateUserAsync(request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> CreateUserAsync(BelriDex.Shared.Models.User.CreateInstructorRequest request, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.User.InstructorModel>(System.Net.Http.HttpMethod.Post, "api/users", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.InstructorModel>> GetBasicUsersAsync() => GetBasicUsersAsync(System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.InstructorModel>> GetBasicUsersAsync(System.Threading.CancellationToken cancellationToken) => SendAsync<System.Collections.Generic.ICollection<BelriDex.Shared.Models.User.InstructorModel>>(System.Net.Http.HttpMethod.Get, "api/users/basic", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task UpdateBasicUserAsync(BelriDex.Shared.Models.User.UpdateBasicUserRequest request) => UpdateBasicUserAsync(request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task UpdateBasicUserAsync(BelriDex.Shared.Models.User.UpdateBasicUserRequest request, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Put, "api/users/basic", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> CreateBasicUserAsync(BelriDex.Shared.Models.User.CreateInstructorRequest request) => CreateBasicUserAsync(request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> CreateBasicUserAsync(BelriDex.Shared.Models.User.CreateInstructorRequest request, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.User.InstructorModel>(System.Net.Http.HttpMethod.Post, "api/users/basic", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task ChangePasswordAsync(BelriDex.Shared.Models.User.ChangePasswordRequest request) => ChangePasswordAsync(request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task ChangePasswordAsync(BelriDex.Shared.Models.User.ChangePasswordRequest request, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Put, "api/users/password", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.ApiKeyModel> GenerateApiKeyAsync(int id) => GenerateApiKeyAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.ApiKeyModel> GenerateApiKeyAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.User.ApiKeyModel>(System.Net.Http.HttpMethod.Post, $"api/users/{id}/api-key", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorPayGradeModel> AddInstructorPayGradeAsync(BelriDex.Shared.Models.User.InstructorPayGradeModel model) => AddInstructorPayGradeAsync(model, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorPayGradeModel> AddInstructorPayGradeAsync(BelriDex.Shared.Models.User.InstructorPayGradeModel model, System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.User.InstructorPayGradeModel>(System.Net.Http.HttpMethod.Post, "api/instructors/pay-grades", model, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> AddGhostAsync() => AddGhostAsync(System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task<BelriDex.Shared.Models.User.InstructorModel> AddGhostAsync(System.Threading.CancellationToken cancellationToken) => SendAsync<BelriDex.Shared.Models.User.InstructorModel>(System.Net.Http.HttpMethod.Post, "api/ghosts", null, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task UpdateGhostAsync(int id, BelriDex.Shared.Models.User.UpdateInstructorRequest request) => UpdateGhostAsync(id, request, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task UpdateGhostAsync(int id, BelriDex.Shared.Models.User.UpdateInstructorRequest request, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Put, $"api/ghosts/{id}", request, cancellationToken);

        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteGhostAsync(int id) => DeleteGhostAsync(id, System.Threading.CancellationToken.None);
        /// <inheritdoc/>
        public virtual System.Threading.Tasks.Task DeleteGhostAsync(int id, System.Threading.CancellationToken cancellationToken) => SendAsync<object>(System.Net.Http.HttpMethod.Delete, $"api/ghosts/{id}", null, cancellationToken);

        /// <summary>
        /// Sends one call: null query values are left out, dates go as <c>yyyy-MM-ddTHH:mm:ss</c>, a
        /// <see cref="FileParameter"/> body as multipart field <c>file</c>, any other body as JSON.
        /// <typeparamref name="T"/> <see cref="object"/> means no result; <see cref="FileResponse"/> keeps the stream open.
        /// </summary>
        private async System.Threading.Tasks.Task<T> SendAsync<T>(System.Net.Http.HttpMethod method, string path, object body,
            System.Threading.CancellationToken cancellationToken, params (string Name, object Value)[] query)
        {
            var url = new System.Text.StringBuilder((BaseUrl ?? "").TrimEnd('/')).Append('/').Append(path);
            // The separator starts as '?' and becomes '&' only after a pair has actually been
            // written. Skipped null values leave it unchanged. For example, GetEventsAsync(null,
            // true, null, null) yields "api/events?includeHidden=true", where the first written
            // pair still opens the query string. With all values null, as in GetCoursesAsync(null,
            // null), the URL has no '?' at all. Routes never carry their own query part, so
            // starting with '?' is always correct.
            var separator = '?';
            // The pairs are walked in the order the endpoint method listed them, so the query
            // string keeps that order. For example, GetShiftsAsync gives instructorId, isPlanned,
            // start, end. Each value arrives boxed as object through the params tuple array. A
            // method that passes no pairs gives an empty array, so the loop body never runs and
            // the URL ends at the route. Names are fixed literals in the endpoint methods, but the
            // loop still escapes them.
            foreach (var (name, value) in query)
            {
                // Nullable arguments such as int? and DateTime? box to a null reference when they
                // have no value. That is why this single check drops them from the URL instead of
                // sending an empty "name=". When they do have a value, they box to the plain
                // underlying type, and the switch below sees a DateTime or a bool, not a Nullable.
                // A null string argument, such as a null email or key, is also left out
                // completely.
                if (value == null) continue;
                // The arms are checked in order, and each one fixes the wire form of its type. A
                // DateTime is written to seconds, without offset, fraction or Kind, so 08:30:15.7
                // local becomes "…T08:30:15". A bool becomes lowercase "true" or "false", because
                // Convert.ToString would write "True". An enum becomes its underlying number, so a
                // member with value 2 is sent as "2", not as its name. Everything else, such as an
                // int or a string, goes through invariant-culture conversion.
                var text = value switch
                {
                    System.DateTime date => date.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
                    bool flag => flag ? "true" : "false",
                    System.Enum enumValue => System.Convert.ToInt64(enumValue).ToString(System.Globalization.CultureInfo.InvariantCulture),
                    _ => System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)
                };
                // Name and value are both percent-encoded with EscapeDataString, so reserved
                // characters cannot split or end a pair. An email such as "a+b@x" is sent as
                // "a%2Bb%40x". Left unescaped, the server could read the '+' as a space. The
                // colons in a formatted date's time part become "%3A". Only the '=' and the
                // separator between pairs are written raw, which keeps the query string's
                // structure intact whatever the values contain.
                url.Append(separator).Append(System.Uri.EscapeDataString(name)).Append('=').Append(System.Uri.EscapeDataString(text));
                // The switch happens only after a pair has been written. Any later pair is
                // therefore joined with '&', whether or not earlier values were skipped as null.
                // For GetShiftsAsync(5, null, start, null), the result is
                // "?instructorId=5&start=…": isPlanned and end are dropped, and start still gets
                // the '&' because instructorId came first. The variable is local to each call, so
                // concurrent calls on one instance cannot disturb each other's URLs.
                separator = '&';
            }

            // UriKind.RelativeOrAbsolute accepts both shapes of the built string. An absolute URL
            // comes from a normal BaseUrl. A relative one such as "/api/links" comes from an empty
            // BaseUrl, and HttpClient resolves it against its BaseAddress. The using declaration
            // disposes the request when the method exits, also on the FileResponse return.
            // Disposing the request disposes its Content. For an upload, the multipart and stream
            // contents built below are disposed with it, including the caller's file.Data stream.
            using var request = new System.Net.Http.HttpRequestMessage(method, new System.Uri(url.ToString(), System.UriKind.RelativeOrAbsolute));
            // The header is attached per request and only when the token is non-empty. An empty
            // string or null means this code sets no Authorization header. Any header then has to
            // come from the HttpClient's default headers or its message handlers. A header set on
            // the request is not replaced by a default header of the same name. Because the
            // property is read here, a token assigned between two calls takes effect on the second
            // one.
            if (!string.IsNullOrEmpty(BearerToken))
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", BearerToken);
            // The FileParameter test must come before the general JSON branch. Otherwise an upload
            // would be serialized as a JSON object instead of being streamed. A null body does not
            // match the pattern and skips both branches, so no content is attached. This applies
            // to every GET and DELETE, and also to bodiless POSTs such as GenerateApiKeyAsync and
            // AddGhostAsync. Every other body, whether a model, a list of ids or a list of
            // strings, becomes UTF-8 JSON written with JsonSettings.
            if (body is FileParameter file)
            {
                // StreamContent wraps the caller's stream and reads it while the request is sent.
                // The stream must therefore be readable and positioned at the start of the data
                // before the call. Whatever lies before its current position is not uploaded. As
                // noted where the request is created, disposing the request also disposes this
                // part and its stream. The same FileParameter stream cannot be reused for a second
                // upload after the call returns.
                var part = new System.Net.Http.StreamContent(file.Data);
                // When no content type is supplied, the part is labelled application/octet-stream,
                // so the server always receives some media type for the file. A value that is
                // present is parsed strictly. A malformed string such as "image png" throws a
                // FormatException here, before any network traffic. An endpoint that expects an
                // image, such as the tenant public image or invoice logo upload, depends on the
                // caller passing a real value like "image/png".
                part.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(file.ContentType ?? "application/octet-stream");
                // The part is always posted under the form field name "file", which the
                // server-side upload routes read. A missing FileName falls back to "file" so the
                // Content-Disposition header always carries a filename. MultipartFormDataContent
                // generates its own boundary and sets the multipart content type, including that
                // boundary, on the request. Exactly one part is sent; the API surface here has no
                // way to upload several files in one call.
                request.Content = new System.Net.Http.MultipartFormDataContent { { part, "file", file.FileName ?? "file" } };
            }
            else if (body != null)
                request.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSettings), System.Text.Encoding.UTF8, "application/json");

            // ResponseHeadersRead makes the await finish as soon as the status line and headers
            // arrive, without buffering the body. This is what lets a FileResponse hand out a live
            // stream for large downloads such as the calendar export. Network failures and
            // cancellation surface as the HttpClient's own exceptions, such as
            // HttpRequestException or a canceled task, not as ApiException, because nothing here
            // catches them. ConfigureAwait(false) avoids resuming on a captured UI or request
            // context.
            var response = await _httpClient.SendAsync(request, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
            // The numeric status is taken once and reused for three things: the FileResponse, the
            // 401 test, and both exception types. Non-success codes are not mapped to named cases.
            // The only special value anywhere in this method is 401. Every other non-2xx code,
            // from 400 to 503, takes the same error path. 1xx and 3xx codes that reach this point
            // count as non-success, because IsSuccessStatusCode covers only 200 to 299.
            var status = (int)response.StatusCode;
            // A fresh dictionary is built for every response. It is handed to FileResponse on
            // success downloads and to the exceptions on errors. For ordinary typed successes,
            // which return before any use, it is discarded. It uses the default string comparer,
            // which compares ordinally and is case-sensitive. A caller looking up "content-type"
            // will therefore miss a header stored as "Content-Type". Each value is the header's
            // full list of strings, not a joined single string.
            var headers = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
            // Response headers and content headers live in separate collections on
            // HttpResponseMessage, so both are merged to give callers one view. Content headers
            // include Content-Type, Content-Length and Content-Disposition, which a download
            // needs. The concatenation puts content headers second. If a name appears in both
            // collections, the assignment below keeps the content-header value. Reading the
            // content headers does not read the body, so the stream stays untouched for the
            // FileResponse case.
            foreach (var header in System.Linq.Enumerable.Concat(response.Headers, response.Content.Headers))
                headers[header.Key] = header.Value;
            // Only a successful download skips the using block below. Here the body stream is
            // handed out unread, and the response is not disposed. Instead it is passed into the
            // FileResponse together with the stream, so its lifetime moves to the returned object.
            // A non-2xx answer to a FileResponse call, such as a 404 from the calendar route,
            // falls through to the error path. There it is read as text, disposed, and thrown like
            // any other failure.
            if (response.IsSuccessStatusCode && typeof(T) == typeof(FileResponse))
                return (T)(object)new FileResponse(status, headers, await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false), null, response);

            // From here on the response is disposed on every exit. That includes the typed return,
            // the null return and both throws, so connections are released even when
            // deserialization or error mapping throws. This block is reached for every call except
            // a successful FileResponse download, which returned above with the response still
            // open. Any later change that needs the response outside this block has to copy what
            // it needs first.
            using (response)
            {
                // The whole body is read into one string, both for successes and for errors. This
                // holds even for calls whose result is ignored, such as deletes typed as object. A
                // large JSON answer is therefore held in memory once as text before
                // deserialization. The same text is later attached to the exception as the raw
                // response body, so callers can log it even when it is not valid JSON.
                var text = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                // A success maps to a result in three ways. If T is object, the call has no result
                // and null is returned whatever the body holds. If the body is empty or
                // whitespace, for example a 204 after DeleteUserAsync, the result is default,
                // which is null for every T used here. Otherwise Newtonsoft deserializes the text
                // with JsonSettings. A malformed success body throws Newtonsoft's JsonException
                // straight to the caller, unwrapped.
                if (response.IsSuccessStatusCode)
                    return typeof(T) == typeof(object) || string.IsNullOrWhiteSpace(text) ? default : Newtonsoft.Json.JsonConvert.DeserializeObject<T>(text, JsonSettings);

                // 401 always stays a plain ApiException so callers take the sign-out path.
                BelriDex.Shared.Models.Error error = null;
                // Skipping the parse leaves error null for a 401, so the check below cannot pass.
                // A 401 always ends in the plain exception, even if its body contains code and
                // message fields. Every other non-success status gets a parse attempt, including
                // 403, 404 and 5xx. A code that should join the 401 path and always produce a
                // plain exception has to be added to this condition.
                if (status != 401)
                {
                    // The parse is attempted against any body, not only JSON ones. Newtonsoft
                    // errors such as a reader failure on an HTML error page, or a serialization
                    // failure on a JSON array, derive from JsonException and are swallowed. Error
                    // then stays null and the call still ends in an ApiException rather than a
                    // parser exception. Other exception types are not caught and would escape,
                    // replacing the ApiException.
                    try { error = Newtonsoft.Json.JsonConvert.DeserializeObject<BelriDex.Shared.Models.Error>(text, JsonSettings); }
                    catch (Newtonsoft.Json.JsonException) { }
                }
                // Both exception types carry the same message text, with only the numeric status
                // embedded. A 404 reads "The HTTP status code of the response was not expected
                // (404).". The server's own explanation is never folded into this message. Callers
                // who need it must read the typed Error result from the generic exception, or the
                // raw response text from the plain one.
                var message = $"The HTTP status code of the response was not expected ({status}).";
                // Deserializing an unrelated JSON object succeeds but leaves both fields null. For
                // example, {"title":"Not Found"} gives an Error whose Code and Message are null.
                // This check sends such answers to the plain exception. Only a body with at least
                // one of code or message produces the typed exception, so a catch for
                // ApiException<Error> can rely on some server detail being present.
                if (error != null && (error.Code != null || error.Message != null))
                    throw new ApiException<BelriDex.Shared.Models.Error>(message, status, text, headers, error, null);
                // This is the fallback for every failure the branch above did not handle. It
                // covers 401, non-JSON bodies, empty bodies and JSON without code or message. The
                // exception still carries the status, the raw body text and the merged header
                // dictionary, so a caller can inspect the status and still reach the body.
                // ApiException<Error> is thrown only from the branch above, so catching the typed
                // exception alone misses all of these cases.
                throw new ApiException(message, status, text, headers, null);
            }
        }
    }
}
