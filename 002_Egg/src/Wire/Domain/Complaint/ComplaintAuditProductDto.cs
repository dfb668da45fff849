using Egg.Shared.Domain.Complaints;
using Egg.Wire.Domain.Catalog;

namespace Egg.Wire.Domain.Complaint
{
    /// <summary>
    /// A product a customer complained about, to be checked on the shelves that hold it.
    /// </summary>
    public class ComplaintAuditProductDto
    {
        public int ComplaintId { get; set; }
        public ProductVariantDto Product { get; set; }
        public ComplaintType ComplaintType { get; set; }
    }
}
