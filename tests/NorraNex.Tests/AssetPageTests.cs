/*
 * Drives the asset list and the asset edit page of a running phone session through scripted
 * gestures, then checks the text each screen renders. The constructor gives every test a fresh
 * PhoneSession that is signed in, has the HeadOffice inventory downloaded and has that inventory
 * opened. Dispose releases the session afterwards. The "Phone" collection stops these tests from
 * running in parallel with the other classes in that collection. Each Run call performs its steps
 * in order and returns the screen text after the last step, so assertions match substrings of that
 * text. Some tests act outside the app: they hold the SQLite write lock, or set environment
 * variables and check the effect.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace NorraNex.Tests
{
    /// <summary>
    /// The asset page (issue 7), on a phone that has downloaded the sample HeadOffice inventory
    /// and shows its asset list. Asset 100001 is "Laptop 14in", Annex / 101, Good, 03/13/2016.
    /// </summary>
    [Collection("Phone")]
    public class AssetPageTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own session and
        /// nothing carries over between tests.
        /// </summary>
        readonly PhoneSession s = new PhoneSession();

        public AssetPageTests()
        {
            // The order matters: signing in comes before the download, and the download comes
            // before the inventory's row can be tapped open.
            s.SignedIn();
            s.Download("HeadOffice");
            s.Run("tap HeadOffice");
        }

        public void Dispose() => s.Dispose();

        [Fact]
        public void AddAssetNeedsAUniqueTagThenJoinsTheListAndCanBeDeleted()
        {
            Assert.Contains("Status: New", s.Run("tap Add Asset"));
            // Saving with no tag is refused first. Each refusal is a dialog that the next Run
            // dismisses with "answer OK" before typing again.
            Assert.Contains("Enter the Asset Tag.", s.Run("tap Save"));
            Assert.Contains("Another asset in this inventory has the Asset Tag 100001.", s.Run("answer OK", "type Asset Tag 100001", "tap Save"));
            Assert.Contains("Asset saved successfully.", s.Run("answer OK", "type Asset Tag NEW1", "type Description Spare laptop", "tap Save"));

            // The list grows from the 32 downloaded assets to 33, and the new asset is counted
            // under the New status.
            var list = s.Run("answer OK", "back");
            Assert.Contains("33 Assets", list);
            Assert.Contains("New: 1", list);

            // The New filter narrows the list to the one added asset. Once the delete is
            // confirmed, the filtered list shows 0 Results.
            s.Run("tap New: 1", "tap Spare laptop", "tap Delete");
            Assert.Contains("0 Results", s.Run("answer Delete"));
        }

        [Fact]
        public void EditPicksFromListsAndDatePickerSavesAndRevertsToTheDownloadedValues()
        {
            s.Run("tap Laptop 14in");
            Assert.Contains("(4) Poor", s.Run("arrow Condition"));
            Assert.Contains("date picker: 2016-03-13", s.Run("choose Poor", "arrow Acquired Date"));
            // The date is entered as year-month-day through the picker, but the reopened page
            // shows it in the field's month/day/year mask.
            Assert.Contains("Asset saved successfully.", s.Run("date 2020-05-17", "pick Status Picker Found", "tap Save"));

            var reopened = s.Run("answer OK", "back", "tap Laptop 14in");
            // The reopened page labels each field by its mask, so Condition appears under the
            // ten-X mask.
            Assert.Contains("\"XXXXXXXXXX\": Poor", reopened);
            Assert.Contains("\"99/99/9999\": 05/17/2020", reopened);
            Assert.Contains("\"Status Picker\": Found", reopened);

            // Revert to Original only takes effect once it is saved; the reopened asset then shows
            // the downloaded condition and date again.
            s.Run("tap Revert to Original", "tap Save", "answer OK", "back");
            reopened = s.Run("tap Laptop 14in");
            Assert.Contains("\"XXXXXXXXXX\": Good", reopened);
            Assert.Contains("\"99/99/9999\": 03/13/2016", reopened);
        }

        [Fact]
        public void ASaveThatFailsSaysSoAndKeepsTheStoredValues()
        {
            // The description is changed on screen but not yet saved, so the failing save below is
            // the first write attempt.
            s.Run("tap Laptop 14in", "type Description Laptop 15in");

            // Another connection holds the database's write lock, so the update cannot go through.
            using (var db = new SQLite.SQLiteConnection(Path.Combine(s.DeviceDir, "data", "SQLiteEx.db3")))
            {
                // BEGIN IMMEDIATE takes SQLite's reserved write lock on this connection, so the
                // app's update cannot commit. ROLLBACK releases the lock before the connection is
                // disposed.
                db.Execute("BEGIN IMMEDIATE");
                var saved = s.Run("tap Save");
                Assert.Contains("Unable to save the asset.", saved);
                Assert.DoesNotContain("Asset saved successfully.", saved);
                db.Execute("ROLLBACK");
            }

            // After the error is dismissed, the list still shows the old description, which proves
            // nothing was written.
            Assert.Contains("Laptop 14in", s.Run("answer OK", "back"));
        }

        [Fact]
        public void FieldsHoldToTheirTextNumericAndDateMasks()
        {
            s.Run("tap Add Asset");
            // Two letters fill the NN part, and the mask's literal dash is appended.
            Assert.Contains("\"NN-999999\": AB-", s.Run("type Serial Number AB"));
            // The trailing newline forces the match to end the line. This shows the X rejected the
            // whole entry, so the field kept AB- rather than a partial AB-12.
            Assert.Contains("\"NN-999999\": AB-\n", s.Run("type Serial Number AB-12X"));
            // Three decimal places do not fit the mask's two, so the field stays empty; the next
            // line shows one decimal is accepted.
            Assert.Contains("\"9999999999.99\": (empty)", s.Run("type Cost 12.345"));
            Assert.Contains("\"9999999999.99\": 1234.5", s.Run("type Cost 1234.5"));
            Assert.Contains("\"99/99/9999\": 12/", s.Run("type Acquired Date 12"));
            // A day that does not exist in that month is rejected, so the field keeps the 12/
            // typed before.
            Assert.Contains("\"99/99/9999\": 12/\n", s.Run("type Acquired Date 02/30/2020"));
        }

        [Fact]
        public void PhotoIsStoredShownReviewedAndDeleted()
        {
            var picture = Path.Combine(s.Dir, "desk.jpg");
            // The four bytes only need to exist as a file. The variable points the camera at this
            // file instead of a real capture.
            File.WriteAllBytes(picture, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            Environment.SetEnvironmentVariable("NORRANEX_CAMERA_IMAGE", picture);

            var screen = s.Run("tap Laptop 14in", "tap camera.png");
            // Picks the single screen line naming the Inventory-1 photo folder and keeps the text
            // after ": " as the stored photo path. Single fails unless exactly one such line
            // exists.
            var photo = screen.Split('\n').Select(l => l.Trim()).Where(l => l.Contains("Inventory-1")).Select(l => l.Substring(l.IndexOf(": ") + 2)).Single();
            Assert.True(File.Exists(photo));
            Assert.Contains(photo, s.Run("back", "tap Laptop 14in"));
            Assert.Contains("== Review Image ==", s.Run("tap " + Path.GetFileName(photo)));

            // The trash icon removes the photo both from the page and from disk.
            Assert.DoesNotContain(photo, s.Run("tap trash.png"));
            Assert.False(File.Exists(photo));

            // With the variable cleared, the camera returns nothing and no photo is added.
            Environment.SetEnvironmentVariable("NORRANEX_CAMERA_IMAGE", null);
            Assert.DoesNotContain("Inventory-1", s.Run("tap camera.png"));
        }

        [Fact]
        public void ScanGoesIntoTheChosenScanField()
        {
            // Asset Tag is the scan field when an asset is opened.
            Assert.Contains("link: Asset Tag", s.Run("tap Laptop 14in"));
            // Tapping the scan field opens a chooser, and Cancel leaves the earlier choice in
            // place.
            Assert.Contains("link: Asset Tag", s.Run("tap Asset Tag", "tap Cancel"));
            Assert.Contains("link: Serial Number", s.Run("tap Asset Tag", "tap Serial Number"));
            Assert.Contains("Scanning into: Serial Number", s.Run("tap icon_barcode.png"));
            // The camera step feeds the scanned text into the chosen field, where it fits the
            // serial number mask.
            Assert.Contains("\"NN-999999\": XY-424242", s.Run("camera XY-424242"));
        }

        [Fact]
        public void LaserOnAUnitechPhoneFillsTheChosenScanField()
        {
            try
            {
                // Both variables are set before Start, so the restarted session begins with this
                // manufacturer and model. The finally block clears them so later tests see
                // neither.
                Environment.SetEnvironmentVariable("NORRANEX_MANUFACTURER", "Unitech");
                Environment.SetEnvironmentVariable("NORRANEX_MODEL", "PA760");
                s.Start();
                // The restart returns to the inventory list, so the inventory and asset have to be
                // opened again.
                s.Run("tap HeadOffice", "tap Laptop 14in", "tap Asset Tag", "tap Serial Number");
                // On this device the scan icon sends a broadcast instead of opening the camera.
                Assert.Contains("broadcast: unitech.scanservice.software_scankey scan=true", s.Run("tap icon_barcode.png"));
                var asset = s.Run("laser XY-424242");
                Assert.Contains("== Edit Asset ==", asset);
                Assert.Contains("\"NN-999999\": XY-424242", asset);
                Assert.DoesNotContain("No asset has the tag", asset);
                // A laser read from the asset list finds asset 100002 by its tag and opens it.
                Assert.Contains("Monitor 27in", s.Run("back", "laser 100002"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("NORRANEX_MANUFACTURER", null);
                Environment.SetEnvironmentVariable("NORRANEX_MODEL", null);
            }
        }

        [Fact]
        public void LevelTrackingFieldsShowTheAssetsLevelsAndEditsAreSavedWithIt()
        {
            var levels = s.Run("tap Laptop 14in", "tap Level Tracking Fields");
            // The level page shows the asset's building and room.
            Assert.Contains(": Annex", levels);
            Assert.Contains("\"XXXXXXXXXX\": 101", levels);

            // The room edit is only stored when the asset page itself is saved after leaving the
            // level page.
            s.Run("type Room 305", "back", "tap Save", "answer OK", "back", "tap Laptop 14in");
            Assert.Contains("\"XXXXXXXXXX\": 305", s.Run("tap Level Tracking Fields"));
        }

        [Fact]
        public void OnAGermanPhoneTheDatePickerOpensOnTheFieldsDateAndWritesThePickedOneInTheMask()
        {
            // DefaultThreadCurrentCulture is process-wide, so the old value is kept here and
            // restored in finally; otherwise the German culture would leak into later tests.
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            try
            {
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
                // Under de-DE the picker still opens on the stored date, and the picked date is
                // still written in month/day/year order.
                Assert.Contains("date picker: 2016-03-13", s.Run("tap Laptop 14in", "arrow Acquired Date"));
                Assert.Contains("\"99/99/9999\": 05/17/2020", s.Run("date 2020-05-17"));
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = culture;
            }
        }
    }
}
