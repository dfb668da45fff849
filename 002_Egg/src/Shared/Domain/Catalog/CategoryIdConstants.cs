/*
 * Fixed ids for fresh produce, dairy, bread, frozen fish, poultry and meat categories. The numbers
 * are sparse ids, not positions, so one cannot be derived from another.
 */
namespace Egg.Shared.Domain.Catalog
{
    public static class CategoryIdConstants
    {
        public const int FreshFruits = 11;
        public const int FreshVegetables = 12;
        public const int ButterAndSourCream = 59;
        public const int Cheese = 60;
        public const int Eggs = 61;
        public const int YogurtAndSweets = 64;
        public const int Breads = 74;
        public const int FrozenFish = 1235;
        public const int LiquidAndUhtMilk = 1380;
        public const int ChickenAndPoultry = 1593;
        public const int Meat = 1696;
    }
}
