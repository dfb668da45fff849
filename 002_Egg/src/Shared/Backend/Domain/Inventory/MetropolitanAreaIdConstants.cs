/*
 * Integer ids for metropolitan areas, 1 to 9. They are numbered separately from the warehouse ids
 * of places with the same names.
 */
namespace Egg.Shared.Backend.Domain.Inventory
{
    public static class MetropolitanAreaIdConstants
    {
        public const int Dhaka = 1;
        public const int Chattogram = 2;
        public const int Jashore = 3;
        public const int Khulna = 4;
        public const int Sylhet = 5;
        public const int Gazipur = 6;
        public const int Rajshahi = 7;
        public const int Mymensingh = 8;
        public const int Narayanganj = 9;
    }
}
