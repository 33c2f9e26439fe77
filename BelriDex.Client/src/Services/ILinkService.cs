/*
 * Declares read, create, update and delete for document links. The writes and the delete report
 * success as a bool.
 */
namespace BelriDex.Client.Services;

using BelriDex.Shared.Models.Link;

public interface ILinkService
{
    Task<ICollection<DocumentLinkModel>> GetLinks();
    Task<bool> UpdateLinkAsync(DocumentLinkModel model);
    Task<bool> CreateLinkAsync(DocumentLinkModel model);
    Task<bool> DeleteLinkAsync(int id);
}
