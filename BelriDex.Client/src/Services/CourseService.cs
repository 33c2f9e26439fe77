/*
 * Wraps the course endpoints of the BelriDex API client for the Blazor client. Each method
 * forwards to one Api call through the inherited TryExecuteApiMethod, passing an English log text
 * and a Finnish text, and returns that call's result. Before create and update, the model's Start
 * and registration dates go through SetToUnspecified. Before the event upsert, each event's Start
 * and End go through it too. The class keeps no state of its own, so the methods can be called in
 * any order, and only DeleteCourseAsync adds a toast of its own.
 */
using AutoMapper;
using BelriDex.Client.Extensions;
using BelriDex.Shared;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Models.Course;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Sotsera.Blazor.Toaster;

namespace BelriDex.Client.Services
{
    /// <summary>
    /// A service for <see cref="CourseModel"/>.
    /// </summary>
    public class CourseService : BaseService, ICourseService
    {
        /// <summary>
        /// Takes no dependencies of its own; all five go to BaseService, which supplies the Api and
        /// Toaster used below.
        /// </summary>
        public CourseService(NavigationManager navigationManager, IBelriDexApiClient belriDexApiClient, ILogger<CourseService> logger, IToaster toaster, IStringLocalizer<Global> localizer) : base(navigationManager, belriDexApiClient, logger, toaster, localizer)
        {
        }
        #region ICourseService implementation

        public async Task<CourseModel?> CreateCourseAsync(CourseModel model)
        {
            // Start, RegistrationStart and RegistrationEnd are reassigned before the call is
            // built, and UpdateCourseAsync repeats the same three lines, so a new date field on
            // CourseModel has to be handled in both places.
            model.Start = model.Start.SetToUnspecified();
            model.RegistrationStart = model.RegistrationStart.SetToUnspecified();
            model.RegistrationEnd = model.RegistrationEnd.SetToUnspecified();
            // The lambda is handed over unevaluated, so the Api call is made by
            // TryExecuteApiMethod and sends the model with its dates already converted.
            return await TryExecuteApiMethod(() => Api.CreateCourseAsync(model), "Error while creating Course", "Kurssin lisääminen ei onnistunut");
        }

        /// <summary>
        /// The range is forwarded as given; start and end are not converted, unlike the dates on
        /// models sent by create and update.
        /// </summary>
        public async Task<ICollection<CourseListModel>?> GetCoursesAsync(DateTime start, DateTime end)
        {
            return await TryExecuteApiMethod(() => Api.GetCoursesAsync(start, end), "Error while getting Courses", "Kurssien haku ei onnistunut");
        }

        public async Task<CourseModel?> GetCourseAsync(int id)
        {
            return await TryExecuteApiMethod(() => Api.GetCourseAsync(id), "Error while fetching Course", "Kurssin haku ei onnistunut");
        }

        /// <summary>
        /// Same date handling as CreateCourseAsync; the course to update is identified only by the
        /// model itself, as no separate id is passed.
        /// </summary>
        public async Task<CourseModel?> UpdateCourseAsync(CourseModel model)
        {
            model.Start = model.Start.SetToUnspecified();
            model.RegistrationStart = model.RegistrationStart.SetToUnspecified();
            model.RegistrationEnd = model.RegistrationEnd.SetToUnspecified();
            return await TryExecuteApiMethod(() => Api.UpdateCourseAsync(model), "Error while updating Course", "Kurssin päivitys ei onnistunut");
        }

        public async Task<ICollection<CourseEventModel>?> GetCourseEventsAsync(int id)
        {
            return await TryExecuteApiMethod(() => Api.GetCourseEventsAsync(id), "Error while getting CourseEvents", "Kurssikertojen haku ei onnistunut");
        }

        /// <summary>
        /// Although named Upsert, it calls Api.UpdateCourseEventsAsync with the whole list for the
        /// course, after each event's Start and End are converted.
        /// </summary>
        public async Task<ICollection<CourseEventModel>?> UpsertCourseEventsAsync(int courseId, List<CourseEventModel> events)
        {
            events.ForEach(x =>
            {
                x.Start = x.Start.SetToUnspecified();
                x.End = x.End.SetToUnspecified();
            });
            return await TryExecuteApiMethod(() => Api.UpdateCourseEventsAsync(courseId, events), "Error while upserting CourseEvents", "Kurssikertojen päivitys ei onnistunut");
        }

        /// <summary>
        /// TryExecuteApiMethod yields a bool here; only true shows the success toast, and false is
        /// returned without one from this method.
        /// </summary>
        public async ValueTask<bool> DeleteCourseAsync(int courseId)
        {
            var result = await TryExecuteApiMethod(() => Api.DeleteCourseAsync(courseId), "Error while deleting Course", "Kurssin poisto ei onnistunut");
            if (result)
            {
                Toaster.Success("Kurssi poistettu");
                return true;
            }
            return false;
        }

        /// <summary>
        /// The course id also goes into the log text, so a logged failure names the course.
        /// </summary>
        public async Task<ICollection<CourseParticipantModel>?> GetCourseParticipantsAsync(int courseId)
        {
            return await TryExecuteApiMethod(() => Api.GetCourseParticipantsAsync(courseId), $"Error while fetching CourseParticipants for Course {courseId}", "Kurssin osallistujien haku ei onnistunut");
        }

        /// <summary>
        /// notifyAdded defaults to false and is forwarded unchanged with the full participant list
        /// for the course.
        /// </summary>
        public async Task<ICollection<CourseParticipantModel>?> UpsertCourseParticipantsAsync(int courseId, List<CourseParticipantModel> participants, bool notifyAdded = false)
        {
            return await TryExecuteApiMethod(() => Api.UpdateCourseParticipantsAsync(courseId, participants, notifyAdded), $"Error while upserting CourseParticipants", "Kurssin osallistujien päivitys ei onnistunut");
        }

        /// <summary>
        /// Takes no course id, only the date range, unlike GetCourseParticipantsAsync, which works
        /// on one course.
        /// </summary>
        public async Task<ICollection<CourseParticipantModel>?> GetMultiCourseParticipantsAsync(DateTime start, DateTime end)
        {
            return await TryExecuteApiMethod(() => Api.GetMultipleCourseParticipantsAsync(start, end), "Error while fetching MultiCourseParticipants", "Maksutietojen hakeminen ei onnistunut");
        }

        /// <summary>
        /// Takes no course id, unlike UpsertCourseParticipantsAsync; the API receives only the
        /// participant models.
        /// </summary>
        public async Task<ICollection<CourseParticipantModel>?> UpdateMultiCourseParticipants(IEnumerable<CourseParticipantModel> participants)
        {
            return await TryExecuteApiMethod(() => Api.UpdateParticipantsAsync(participants), "Error while updating multi course participants", "Maksujen päivitys ei onnistunut");
        }

        /// <summary>
        /// The API method takes the model first and the course id second, the reverse order of this
        /// method's parameters.
        /// </summary>
        public async Task<ICollection<CourseParticipantModel>?> SendCourseEmailAsync(int courseId, CourseEmailModel model)
        {
            return await TryExecuteApiMethod(() => Api.SendEmailAsync(model, courseId), $"Error while sending email for Course: {courseId}", "Sähköpostin lähetys ei onnistunut");
        }

        /// <summary>
        /// Sends only participant ids for one event and gets a collection of ids back, not
        /// participant models.
        /// </summary>
        public async Task<ICollection<int>?> UpdateCourseEventParticipantsAsync(int eventId, List<int> participants)
        {
            return await TryExecuteApiMethod(() => Api.UpdateEventParticipantsAsync(eventId, participants), $"Error while updating course event participants.", "Osallistujien päivitys ei onnistunut");
        }

        /// <summary>
        /// Extras are read as a collection of ids for the course.
        /// </summary>
        public async Task<ICollection<int>?> GetCoursesExtrasAsync(int courseId)
        {
            return await TryExecuteApiMethod(() => Api.GetCoursesExtrasAsync(courseId), $"Error while fetching course's extras.", "Lisäpalveluiden haku ei onnistunut");
        }

        /// <summary>
        /// Sends the full id list for the course and returns the ids the API gives back.
        /// </summary>
        public async Task<ICollection<int>?> UpsertCoursesExtrasAsync(int courseId, List<int> extras)
        {
            return await TryExecuteApiMethod(() => Api.UpsertCoursesExtrasAsync(courseId, extras), $"Error while updating course's extras.", "Lisäpalveluiden päivitys ei onnistunut");
        }

        #endregion
    }
}
