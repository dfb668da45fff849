/*
 * Drives Receive/Sort Packages and Scan Package at a warehouse and at the sorting hub. The Store's
 * packages are looked up by tracking reference. After each report the tests check the package's
 * hub, status and history on the server, and read the screen for what the app offers next. One
 * test moves a package's hub behind the app's back to provoke a refusal.
 */
using System.Linq;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// Receive/Sort Packages and Scan Package, against the transport server's endpoints.
    /// </summary>
    public class PackageTests
    {
        /// <summary>
        /// Single throws if the reference is missing or appears twice, so a wrong reference fails
        /// the test at once.
        /// </summary>
        private static EggBackend.Package Package(AppSession session, string trackingRef) =>
            session.Backend.Store.Packages.Single(p => p.TrackingRef == trackingRef);

        [Fact]
        public void ReceiveSort_SortsAPackageToAHub_AndASecondScanShowsItsNewState()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Receive/Sort Packages");
            session.Do("scan TRK-1001");
            // Choosing value 1 in the action picker and reporting sorts TRK-1001 toward Mirpur.
            // Further down, the same choice marks TRK-1002 missing.
            session.Do($"pick {session.Number("picker")} 1");
            session.Tap("Report");
            Assert.Contains("(toast: Reported)", session.Screen);
            // After the report, both the package's current hub and its status name the Mirpur
            // warehouse.
            Assert.Equal(("MirpurWarehouse", "InTransitTo MirpurWarehouse"), (Package(session, "TRK-1001").CurrentHub, Package(session, "TRK-1001").Status));

            session.Row("Receive/Sort Packages");
            // Scanning the same package again shows the status the report set, and no action is
            // left to take.
            session.Do("scan TRK-1001");

            Assert.Contains("InTransitTo MirpurWarehouse", session.Screen);
            Assert.Contains("No Actions To Perform", session.Screen);
        }

        [Fact]
        public void ReceiveSort_OffersNoManualEntry_EvenAfterScanPackageSetItsOwn()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Scan Package");
            // Scan Package offers manual entry. The Receive/Sort screen opened afterwards still
            // shows only the QR scanner, so that option does not carry over between screens.
            Assert.Contains("manual (Manual Entry)", session.Screen);
            session.Do("back");

            session.Row("Receive/Sort Packages");

            Assert.Contains("[QR scanner]", session.Screen);
            Assert.DoesNotContain("manual", session.Screen);
        }

        [Fact]
        public void ScanPackage_AtTheSortingHub_ShowsTheActionToPerform_AlsoByManualEntry()
        {
            using var session = AppSession.At("Sorting Hub Dhaka");
            session.Row("Scan Package");
            session.Do("scan TRK-1003");
            Assert.Contains("Sort To TejgaonWarehouse", session.Screen);
            Assert.Contains("Nasima Akter", session.Screen);

            session.Do("back");
            session.Row("Scan Package");
            session.Do("manual");
            // The placeholder text picks the manual entry field, and Get Task Info sends the typed
            // reference.
            session.Type("Eg: F435GKJ", "TRK-1004");
            session.Tap("Get Task Info");

            Assert.Contains("Sort To MirpurWarehouse", session.Screen);
            Assert.Contains("MR-504", session.Screen);
        }

        [Fact]
        public void ReceiveSort_MarksAPackageMissing_AndAnUnknownReferenceIsSaidAndChangesNothing()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Receive/Sort Packages");
            session.Do("scan TRK-1002");
            session.Do($"pick {session.Number("picker")} 1");
            session.Tap("Report");
            Assert.Equal("Missing", Package(session, "TRK-1002").Status);

            session.Row("Receive/Sort Packages");
            session.Do("scan TRK-9999");
            // An unknown reference raises Not Found. Three Cancel answers dismiss the prompts that
            // follow, until the screen reports no actions.
            Assert.Contains("<<alert>> Not Found", session.Screen);
            session.Answer("Cancel");
            session.Answer("Cancel");
            session.Answer("Cancel");
            Assert.Contains("No Actions To Perform", session.Screen);
            // Every other package still has a single history entry. So marking TRK-1002 missing
            // touched only that package, and the unknown reference wrote nothing.
            Assert.All(session.Backend.Store.Packages.Where(p => p.TrackingRef != "TRK-1002"), p => Assert.Single(p.History));
        }

        [Fact]
        public void AnActionTheServerRefuses_IsShownWithoutCrashing()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Receive/Sort Packages");
            session.Do("scan TRK-1001");
            // Moving the hub after the scan but before Report makes the server refuse the action.
            // The alert is shown, and once it is dismissed the package screen is still open.
            Package(session, "TRK-1001").CurrentHub = "MirpurWarehouse";
            session.Tap("Report");

            Assert.Contains("<<alert>> Error: Action Not Valid For Task", session.Screen);
            session.Answer("OK");
            Assert.Contains("==== TRK-1001 ====", session.Screen);
        }
    }
}
