using System.Linq;
using Egg.Shared.Domain.Inventory;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// Stock audit, shelf audit tasks and complaint audit at the seed's Tejgaon Warehouse.
    /// </summary>
    public class AuditTests
    {
        /// <summary>
        /// Counts the product 101 things on shelf A-01 of warehouse 1 that are still held in shelf
        /// and not removed. It reads the Store directly instead of the screen, so it checks what
        /// the backend actually kept after a report.
        /// </summary>
        private static int RiceOnA01(AppSession session) =>
            session.Backend.Store.Things.Count(t => t.ProductVariantId == 101 && t.WarehouseId == 1 && t.Location == "A-01" &&
                                                    t.State == ThingState.HeldInShelf && !t.Removed);

        [Fact]
        public void Audit_VerifiesARow_ReportsDamagedAndFoundThings_AndSendsNothingForAnEmptySearch()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Audit");
            // A search with the box still empty must list nothing: rows appear as a number in
            // parentheses, so the absence of "(0)" means not even a first row was shown.
            session.Do($"tap {session.Number("search")}");
            Assert.DoesNotContain("(0)", session.Screen);

            session.Do($"type {session.Number("search")} rice");
            session.Do($"tap {session.Number("search")}");
            session.Row("Miniket Rice 5kg");
            session.Tap("Verify as Correct");
            Assert.Contains("(toast: Audit Verified)", session.Screen);
            // The verified audit is recorded as warehouse id, product id and location joined by
            // bars, so "1|101|A-01" is this rice on A-01 at warehouse 1.
            Assert.Contains("1|101|A-01", session.Backend.Store.VerifiedAudits);

            session.Row("Miniket Rice 5kg");
            session.Tap("Log Damaged");
            session.Do($"pick {session.Number("picker")} 1");
            session.Tap("Report");
            // After the damage report with option 1 of the page's first picker, the backend holds
            // 3 such things and the page shows the same quantity, so screen and Store agree.
            Assert.Equal(3, RiceOnA01(session));
            Assert.Contains("Current Quantity :\n3", session.Screen);

            session.Tap("Log Found Items");
            session.Tap("Report");
            // Logging found items with the picker left as it is raises the count to 4.
            Assert.Equal(4, RiceOnA01(session));

            // Three of the four go elsewhere meanwhile: the count the page still offers is refused, and said so.
            foreach (var thing in session.Backend.Store.ThingsIn(1, ThingState.HeldInShelf).Where(t => t.ProductVariantId == 101 && t.Location == "A-01").Take(3).ToList())
                thing.Removed = true;
            // The screen is not reloaded after the Store is changed behind it, so the damage
            // picker still offers the old quantity. Only 1 thing is left, so reporting 3 must be
            // refused with an alert, and RiceOnA01 stays at 1.
            session.Tap("Log Damaged");
            session.Do($"pick {session.Number("picker")} 3");
            session.Tap("Report");
            Assert.Contains("<<alert>> Error: Cant Perform Action Due To Current Qty", session.Screen);
            Assert.Equal(1, RiceOnA01(session));
        }

        [Fact]
        public void Audit_APerishableItemWithNothingLeftAvailable_CannotBeSentToVendorReplacement()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Audit");
            session.Do($"type {session.Number("search")} milk");
            session.Do($"tap {session.Number("search")}");
            session.Row("Fresh Milk 1L");
            session.Tap("Log Damaged");
            session.Do($"pick {session.Number("picker")} 1");
            session.Tap("Report");

            // After one milk is logged damaged, the page shows both the recall and the
            // vendor-replacement buttons as disabled. This test checks only the screen text, not
            // the Store.
            Assert.Contains("button \"Mark For Recall\" (disabled)", session.Screen);
            Assert.Contains("button \"Sent to Vendor Replacement\" (disabled)", session.Screen);
        }

        [Fact]
        public void AuditTasks_AMatchingCountCompletesTheProduct_ADifferingOneGoesThroughTheDiscrepancyPage()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Audit Tasks");
            session.Row("A-01");
            session.Row("Miniket Rice 5kg");
            // The count entry has an empty placeholder, so Type finds it as entry "". A count of 5
            // goes through without the discrepancy page and lets the task be completed.
            session.Type("", "5");
            session.Tap("Report");
            Assert.DoesNotContain("Discrepancy", session.Screen);
            session.Tap("Complete Audit Task");
            Assert.True(session.Backend.Store.ShelfAuditTasks.Single(t => t.ShelfAuditTaskId == 1).Completed);

            // Switches tabs with "tab 1" to reach the P-01 task, after the A-01 task was
            // completed.
            session.Do("tab 1");
            session.Row("P-01");
            session.Row("Fresh Milk 1L");
            session.Type("", "1");
            session.Tap("Report");
            Assert.Contains("doesn't match", session.Screen);
            // On the discrepancy page, option 0 of the picker is chosen and reported. Afterwards
            // exactly one Fresh Milk 1L (product 104) stays held on P-01, matching the count of 1
            // typed before.
            session.Do($"pick {session.Number("picker")} 0");
            session.Tap("Report");
            session.Tap("Complete Audit Task");

            Assert.True(session.Backend.Store.ShelfAuditTasks.Single(t => t.ShelfAuditTaskId == 2).Completed);
            Assert.Equal(1, session.Backend.Store.Things.Count(t => t.ProductVariantId == 104 && t.Location == "P-01" &&
                                                                   t.State == ThingState.HeldInShelf && !t.Removed));
        }

        [Fact]
        public void ComplaintAudit_LogsTheObservedQuantityOfAMissingItemOnAShelfAndCompletesTheProduct()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Complaint Audit");
            session.Row("Miniket Rice 5kg");
            session.Row("A-01");
            // Logs 2 as the quantity seen on A-01, and RiceOnA01 reads 2 right after, so the
            // backend's shelf count follows the observed figure.
            session.Type("", "2");
            session.Tap("Log Observed Quantity");
            Assert.Equal(2, RiceOnA01(session));

            session.Tap("Complete Product Audit");

            Assert.True(session.Backend.Store.Complaints.Single().Completed);
            // Complaints.Single() also asserts there is exactly one complaint. Once the product
            // audit is complete, it is marked done and the product no longer appears on the
            // screen.
            Assert.DoesNotContain("Miniket Rice 5kg", session.Screen);
        }
    }
}
