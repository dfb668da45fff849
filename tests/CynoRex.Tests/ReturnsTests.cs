/*
 * These tests work the returns pages at one warehouse: a previously assigned shipment, perishable
 * returns by product, the returns residue, and stock rebalancing. Each test picks rows, reports,
 * and then asserts on the category counts shown on screen and on the states and locations of
 * things in the backend store.
 */
using System.Linq;
using Egg.Shared.Domain.Inventory;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// Returns by category, perishable returns, the returns residue, and stock rebalancing.
    /// </summary>
    public class ReturnsTests
    {
        [Fact]
        public void Returns_PutsAShipmentsThingsBack_AndTheCategoryCountDrops()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Returns");
            session.Row("Previously Assigned | 1");
            session.Row("#5007");
            session.Row("Miniket Rice 5kg");
            session.Tap("Report");

            Assert.Contains("(toast: All Tasks Completed.)", session.Screen);
            Assert.DoesNotContain("#5007", session.Screen);
            session.Do("back");
            Assert.Contains("Previously Assigned | 0", session.Screen);
            // Only things with a positive id are checked. Any variant-101 thing still in the
            // return zone fails the test.
            Assert.All(session.Backend.Store.Things.Where(t => t.ThingId > 0 && t.ProductVariantId == 101 && t.Location == "Return Zone"),
                t => Assert.Fail("still in the return zone"));
        }

        [Fact]
        public void PerishableReturns_ActOnAProductsThings()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Returns");
            session.Row("Returned From CDVN");
            session.Row("Fresh Milk 1L");
            session.Tap("Report");

            // After the report, the only non-removed things left in this returned state are two of
            // variant 103, in this order, so the reported product's things must have left it.
            Assert.Equal(new[] { 103, 103 }, session.Backend.Store.Things
                .Where(t => t.State == ThingState.InReturnZoneReturnedFromCdvn && !t.Removed).Select(t => t.ProductVariantId));
        }

        [Fact]
        public void ReturnsResidue_AddsAnItemFoundInACorner_AndRefusesACountOfZero()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Returns");
            session.Tool("Residue (1)");
            session.Tool("Add Item");
            session.Do($"type {session.Number("search")} rice");
            session.Do($"tap {session.Number("search")}");
            session.Row("Miniket Rice 5kg");
            // A count of 0 is refused with an alert, and the alert must be dismissed before a new
            // count is typed.
            session.Do($"type {session.Number("entry")} 0");
            session.Tap("Report");
            Assert.Contains("<<alert>> Invalid Number Entered: Enter a correct number greater than 0", session.Screen);
            session.Answer("ok");

            session.Do($"type {session.Number("entry")} 2");
            session.Tap("Report");
            session.Do("back");
            session.Do("back");

            // Two backs lead to the returns page, whose residue label must rise from 1 to 2.
            Assert.Contains("Residue (2)", session.Screen);
            // The added count of 2 becomes two variant-101 things in the never-assigned return
            // state.
            Assert.Equal(2, session.Backend.Store.Things.Count(t => t.ProductVariantId == 101 && t.State == ThingState.InReturnZoneNeverAssigned));
        }

        [Fact]
        public void StockRebalance_MovesAShelfsExcessToAnotherShelf_AndTheTaskCountDrops()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Stock Rebalance");
            session.Row("Rack");
            session.Row("Soybean Oil 1L");
            session.Row("A-02");
            session.Tap("Report");
            // One tap on the summary's row opened one page: two backs lead to the summary.
            session.Do("back");
            session.Do("back");

            // The pipe is escaped because an unescaped | means alternation in a regex. The Rack
            // task count must drop to 0.
            Assert.Matches(@"Rack \| 0", session.Screen);
            // Once the excess goes to A-02, three variant-102 things must stay held on A-01.
            Assert.Equal(3, session.Backend.Store.Things.Count(t => t.ProductVariantId == 102 && t.Location == "A-01" && t.State == ThingState.HeldInShelf));
        }
    }
}
