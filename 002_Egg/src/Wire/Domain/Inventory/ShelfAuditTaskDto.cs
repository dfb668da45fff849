using Egg.Grocery.Shared.Inventory;

namespace Egg.Wire.Domain.Inventory
{
    /// <summary>
    /// A shelf to audit, and why: a scheduled audit or a flag raised on it.
    /// </summary>
    public class ShelfAuditTaskDto
    {
        public int ShelfAuditTaskId { get; set; }
        public string ShelfName { get; set; }
        public string Room { get; set; }
        public string Floor { get; set; }
        public string ShelfZone { get; set; }
        public AuditType AuditType { get; set; }
        public FlaggingType FlaggingType { get; set; }
    }
}
