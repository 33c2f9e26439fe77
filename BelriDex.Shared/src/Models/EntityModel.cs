/*
 * Abstract base giving models an integer Id plus creation and modification timestamps, each with
 * an optional author name.
 */
using System.ComponentModel.DataAnnotations;

namespace BelriDex.Shared.Models
{
    public abstract class EntityModel
    {
        public int Id { get; set; }   
        public DateTime Created { get; set; }
        public string? CreatedBy { get; set; }
        public DateTime Modified { get; set; }
        public string? ModifiedBy { get; set; }
    }
}
