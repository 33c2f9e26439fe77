/*
 * Declares course operations: creating, listing by date range, reading, updating and deleting
 * courses, and managing their events, participants, emails and extras by course id. Lists come
 * back as CourseListModel, while single reads and writes use the full CourseModel.
 */
namespace BelriDex.Client.Services;

using BelriDex.Shared.Models.Course;

public interface ICourseService
{
    Task<CourseModel> CreateCourseAsync(CourseModel model);

    Task<ICollection<CourseListModel>> GetCoursesAsync(DateTime start, DateTime end);
    Task<CourseModel> UpdateCourseAsync(CourseModel model);
    Task<CourseModel> GetCourseAsync(int id);
    Task<ICollection<CourseEventModel>> GetCourseEventsAsync(int id);
    /// <summary>
    /// Sends the whole list of events for one course and returns a collection, so callers can
    /// replace their local list with the returned one.
    /// </summary>
    Task<ICollection<CourseEventModel>> UpsertCourseEventsAsync(int courseId, List<CourseEventModel> events);
    ValueTask<bool> DeleteCourseAsync(int courseId);

    Task<ICollection<CourseParticipantModel>> GetCourseParticipantsAsync(int courseId);
    /// <summary>
    /// notifyAdded defaults to false, so a caller that wants added participants notified has to
    /// pass true.
    /// </summary>
    Task<ICollection<CourseParticipantModel>> UpsertCourseParticipantsAsync(int courseId, List<CourseParticipantModel> participants, bool notifyAdded = false);
    Task<ICollection<CourseParticipantModel>> GetMultiCourseParticipantsAsync(DateTime start, DateTime end);
    Task<ICollection<CourseParticipantModel>> UpdateMultiCourseParticipants(IEnumerable<CourseParticipantModel> participants);

    Task<ICollection<CourseParticipantModel>> SendCourseEmailAsync(int courseId, CourseEmailModel model);
    /// <summary>
    /// Sends and receives participant ids only, not full participant models.
    /// </summary>
    Task<ICollection<int>> UpdateCourseEventParticipantsAsync(int eventId, List<int> participants);

    Task<ICollection<int>> GetCoursesExtrasAsync(int courseId);
    Task<ICollection<int>> UpsertCoursesExtrasAsync(int courseId, List<int> extras);
}
