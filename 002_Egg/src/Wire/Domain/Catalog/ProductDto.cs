/*
 * A product's id and name, as plain settable properties.
 */
namespace Egg.Wire.Domain.Catalog
{
    public class ProductDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
