/*
 * Describes a tag by id and name, with a deleted flag.
 */
namespace BelriDex.Shared.Models
{
    public class TagModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Deleted { get; set; }
    }
}
