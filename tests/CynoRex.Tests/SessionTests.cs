/*
 * These tests start each AppSession at the login page and walk it to a home menu: email and
 * one-time-password login, area and warehouse choice, and how a user's access changes the route
 * and the tiles. They also check the session toolbar, logout, a restart, and a session ended on
 * the server. Several tests edit the backend store before or during the flow to set up users,
 * areas or sessions. They then assert on both the screen and the store.
 */
using System.Linq;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// The start and the session jobs: login both ways, area and warehouse choice, the home
    /// menu's toolbar, logout, a restart and a session the server ended.
    /// </summary>
    public class SessionTests
    {
        [Fact]
        public void Start_OpensTheLoginPage()
        {
            // A session made without At starts at the login page.
            using var session = new AppSession();

            Assert.Contains("==== Login ====", session.Screen);
            Assert.Contains("button \"Login\"", session.Screen);
        }

        [Fact]
        public void EmailLogin_RootUserPicksAreaThenWarehouseThenSeesItsTiles()
        {
            using var session = new AppSession();

            session.LogIn("admin@egg.test");
            Assert.Contains("==== Select Metropolitan Area ====", session.Screen);
            session.Row("Dhaka");

            Assert.Contains("==== Select Warehouse ====", session.Screen);
            // Only lines that start with whitespace and an index in parentheses are kept and
            // trimmed, so the comparison covers just the warehouse rows in the order shown.
            var rows = session.Screen.Split('\n').Where(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^\s+\(\d+\)")).Select(l => l.Trim()).ToList();
            // The expected order has the sorting hub after the other five warehouses.
            Assert.Equal(new[]
            {
                "(0) Ashulia Export", "(1) Gulshan Pot", "(2) Kawran Bazar Sourcing", "(3) Mirpur Warehouse",
                "(4) Tejgaon Warehouse", "(5) Sorting Hub Dhaka"
            }, rows);

            session.Row("Kawran Bazar Sourcing");
            Assert.Contains("==== Kawran Bazar Sourcing ====", session.Screen);
            // The tiles follow the warehouse: Kawran Bazar shows Cross Dock Dispatch but not Order
            // Picking.
            Assert.Contains("Cross Dock Dispatch", session.Screen);
            Assert.DoesNotContain("Order Picking", session.Screen);
        }

        [Fact]
        public void EmailLogin_SingleWarehouseUserGoesStraightToItsHomeMenu()
        {
            using var session = new AppSession();

            // A user with one warehouse skips both choices and lands on its home menu.
            session.LogIn("single@egg.test");

            Assert.Contains("==== Tejgaon Warehouse ====", session.Screen);
            Assert.Contains("Order Picking", session.Screen);
            Assert.DoesNotContain("Metropolitan Area", session.Screen);
            Assert.Equal(0, session.App.State.PickedThingsCount);
        }

        [Fact]
        public void EmailLogin_RefusesAWrongPasswordAnEmptyFieldAndAUserWithoutOpsAccess()
        {
            using var session = new AppSession();

            // A wrong password gets the server's alert, which must be dismissed before the next
            // try.
            session.LogIn("admin@egg.test", "wrong");
            Assert.Contains("<<alert>> Login Failed: Invalid Credentials", session.Screen);
            session.Answer("ok");

            // Emptying the email field gets a local alert asking for both fields.
            session.Type("Email", "");
            session.Tap("Login");
            Assert.Contains("<<alert>> Login: Enter your email and password.", session.Screen);
            session.Answer("ok");

            // A user without ops access gets a toast and stays on the login page.
            session.LogIn("noops@egg.test");
            Assert.Contains("(toast: No Ops Permissions Found.)", session.Screen);
            Assert.Contains("==== Login ====", session.Screen);
        }

        [Fact]
        public void OtpLogin_LogsInWithTheOneTimePasswordSentToThePhone()
        {
            using var session = new AppSession();

            session.Type("Phone Number", "01700000002");
            session.Tap("Send OTP");
            // The screen is passed as the assertion's message, so a failure prints what the app
            // showed.
            Assert.True(session.Backend.Store.OtpsByPhoneNumber.ContainsKey("01700000002"), session.Screen);
            // The OTP is read from the store under the phone number it was sent to.
            session.Type("OTP", session.Backend.Store.OtpsByPhoneNumber["01700000002"]);
            session.Tap("Login With OTP");

            Assert.Contains("==== Select Metropolitan Area ====", session.Screen);
            Assert.Equal("Mahin Multi", session.App.State.CurrentUser.Name);
        }

        [Fact]
        public void WarehouseList_HoldsAWarehouseGrantedOnlyFrozenShelfTransfer_AndEachAreasOwnSortingHub()
        {
            using var session = new AppSession();
            // Entry 2 of this user's permissions is set to only FrozenPerishableShelfTransfer, and
            // Mirpur Warehouse must still be listed.
            session.Backend.Store.Users.Single(u => u.Email == "multi@egg.test").Permissions[2] = new() { "FrozenPerishableShelfTransfer" };
            // Two areas are added to the store before login, so the area list holds them.
            session.Backend.Store.MetropolitanAreas.Add(new() { Id = 4, Name = "Khulna" });
            session.Backend.Store.MetropolitanAreas.Add(new() { Id = 8, Name = "Mymensingh" });
            session.LogIn("multi@egg.test");
            session.Row("Dhaka");
            Assert.Contains("Mirpur Warehouse", session.Screen);

            session.Do("back");
            session.Row("Khulna");
            session.Row("Sorting Hub Khulna");
            // Areas 4 and 8 are expected to give sorting hubs 204 and 208.
            Assert.Equal(204, session.App.State.Warehouse.Id);
            // The toolbar reopens the area list from within a warehouse.
            session.Tool("Metropolitan Area");
            session.Row("Mymensingh");
            session.Row("Sorting Hub Mymensingh");
            Assert.Equal(208, session.App.State.Warehouse.Id);
        }

        [Fact]
        public void Toolbar_SwitchesAreaAndLogsOutOnTheServer()
        {
            using var session = new AppSession();
            session.LogIn("multi@egg.test");
            session.Row("Dhaka");
            session.Row("Tejgaon Warehouse");

            session.Tool("Metropolitan Area");
            Assert.Contains("==== Select Metropolitan Area ====", session.Screen);
            session.Row("Dhaka");
            // This user's list differs from the root user's list, where Tejgaon was at index 4.
            Assert.Contains("(1) Tejgaon Warehouse", session.Screen);
            session.Row("Kawran Bazar Sourcing");

            session.Tool("Logout");
            // Logout needs the confirm dialog answered with "Logout".
            session.Answer("Logout");

            Assert.Contains("==== Login ====", session.Screen);
            // The store's sessions are empty, which shows the logout reached the server.
            Assert.Empty(session.Backend.Store.Sessions);
        }

        [Fact]
        public void Restart_OpensTheSavedHomeMenu_AndASessionEndedOnTheServerBringsBackLogin()
        {
            using var session = new AppSession();
            session.LogIn("single@egg.test");

            // A restart goes back to the saved home menu without logging in again.
            session.Restart();
            Assert.Contains("==== Tejgaon Warehouse ====", session.Screen);

            // Clearing the server's sessions ends this one; the next action must bring back the
            // login page.
            session.Backend.Store.Sessions.Clear();
            session.Row("Order Picking");

            Assert.Contains("==== Login ====", session.Screen);
        }
    }
}
