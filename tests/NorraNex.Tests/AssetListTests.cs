/*
 * Drives the app through a PhoneSession, whose Run takes text commands such as tap, scroll,
 * search, camera, laser, answer, type, back and launch and returns what the phone shows, and each
 * test checks that text with substring asserts. Every test makes its own session and goes through
 * OpenAssetList, so each one starts from a freshly downloaded HeadOffice list with all 32 assets
 * Not Found. xUnit does not run the tests of the "Phone" collection in parallel with each other.
 * This matters because two tests set process-wide environment variables for the phone's
 * manufacturer and model and clear them in finally, so that later tests see the default phone
 * again.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace NorraNex.Tests
{
    /// <summary>
    /// Asset list and scanning (issue 6), through the app as the phone starts it, on the sample
    /// HeadOffice inventory (32 assets, tags 100001-100032, level fields Building and Room)
    /// downloaded from the OneDrive stand-in.
    /// </summary>
    [Collection("Phone")]
    public class AssetListTests
    {
        /// <summary>Signs in, downloads HeadOffice and opens its asset list.</summary>
        private static string OpenAssetList(PhoneSession s)
        {
            s.SignedIn();
            s.Download("HeadOffice");
            return s.Run("tap HeadOffice");
        }

        [Fact]
        public void TheListShowsPagesCountsStatusFiltersAndSearchResults()
        {
            using var s = new PhoneSession();
            var list = OpenAssetList(s);
            Assert.Contains("32 Assets", list);
            Assert.Contains("New: 0", list);
            Assert.Contains("Found: 0", list);
            Assert.Contains("Not Found: 32", list);
            // The screen shows 10 rows, but only a first page of 20 of the 32 assets has been
            // loaded, so the total reads 20 rather than 32 until scrolling loads more.
            Assert.Contains("rows 1-10 of 20", list);
            Assert.Contains("Laptop 14in | Tag Value: 100001 | Status: Not Found", list);

            // The second screenful reaches the end of the first page, which loads the second.
            Assert.Contains("rows 11-20 of 32", s.Run("scroll"));
            // Two more screenfuls of 10 move past row 30, so the last asset, tag 100032, comes
            // into view.
            Assert.Contains("Tag Value: 100032", s.Run("scroll", "scroll"));

            var laptops = s.Run("search Laptop");
            Assert.Contains("3 Results", laptops);
            Assert.Contains("Tag Value: 100023", laptops);
            // The trailing newline keeps the check from matching inside a plural line such as "31
            // Results", so it proves exactly one match.
            Assert.Contains("1 Result\n", s.Run("search 100031"));
            Assert.Contains("32 Assets", s.Run("tap Clear Results"));

            // Tapping a status counter filters the list to that status; all 32 assets start Not
            // Found, so all 32 are listed.
            var notFound = s.Run("tap Not Found: 32");
            Assert.Contains("Status: Not Found", notFound);
            Assert.Contains("32 Results", notFound);
            // No asset has been added in this test, so the New filter finds 0.
            Assert.Contains("0 Results", s.Run("tap Clear Results", "tap New: 0"));
        }

        [Fact]
        public void CameraScanOfAKnownTagMarksItFoundAndOpensIt()
        {
            using var s = new PhoneSession();
            OpenAssetList(s);
            // The scanner opens with auto scan on. Tapping the light icon swaps it for the off
            // icon, and cancel returns to the list.
            Assert.Contains("AutoScan is ON", s.Run("tap scan.png"));
            Assert.Contains("light_off.png", s.Run("tap light_on.jpg"));
            Assert.Contains("== Asset List ==", s.Run("tap cancel.png"));

            // With auto scan off the camera's barcode waits for SCAN.
            Assert.Contains("AutoScan is OFF", s.Run("tap scan.png", "toggle 5"));
            // With auto scan off, a camera read leaves the scanner screen in place. After SCAN,
            // the next read of the same tag plays the found sound and opens the asset with its
            // status set to Found.
            Assert.Contains("== Scan Barcode ==", s.Run("camera 100002"));
            var asset = s.Run("tap SCAN", "camera 100002");
            Assert.Contains("sound: found.mp3", asset);
            Assert.Contains("== Edit Asset ==", asset);
            Assert.Contains("\"Status Picker\": Found", asset);

            var list = s.Run("back");
            // The Found count rises from 0 to 1 and the row for tag 100002 shows Found, so the
            // scan changed the stored status as well as the form.
            Assert.Contains("Found: 1", list);
            Assert.Contains("Monitor 27in | Tag Value: 100002 | Status: Found", list);
        }

        [Fact]
        public void AScannedTagThatMatchesNoAssetOffersANewAssetWithIt()
        {
            using var s = new PhoneSession();
            OpenAssetList(s);
            // 999999 lies outside the sample tags 100001-100032, so the scan matches nothing.
            var offer = s.Run("tap scan.png", "camera 999999");
            Assert.Contains("sound: notfound.mp3", offer);
            Assert.Contains("No asset has the tag 999999", offer);
            var added = s.Run("answer Add");
            Assert.Contains("== Add Asset ==", added);
            Assert.Contains(": 999999", added);
        }

        [Fact]
        public void ScanningAnAddedAssetOpensItAndLeavesItNew()
        {
            using var s = new PhoneSession();
            OpenAssetList(s);
            // Adds an asset with tag 999999, confirms the save and returns to the list before
            // scanning that tag again.
            s.Run("tap scan.png", "camera 999999", "answer Add", "tap Save", "answer OK", "back");
            var asset = s.Run("tap scan.png", "camera 999999");
            Assert.Contains("== Edit Asset ==", asset);
            // Scanning an asset added on the phone opens it but keeps its status New rather than
            // Found, which the counts below confirm.
            Assert.Contains("Status: New", asset);
            var list = s.Run("back");
            Assert.Contains("New: 1", list);
            Assert.Contains("Found: 0", list);
        }

        [Fact]
        public void LaserScanOnAUnitechPhoneMarksTheAssetFound()
        {
            using var s = new PhoneSession();
            try
            {
                // These are set after the session is made and before the app opens its list, so
                // the app acts as the named handheld with a laser scanner.
                Environment.SetEnvironmentVariable("NORRANEX_MANUFACTURER", "Unitech");
                Environment.SetEnvironmentVariable("NORRANEX_MODEL", "PA760");
                OpenAssetList(s);
                // On this phone, tapping scan sends a broadcast that starts the laser instead of
                // opening the camera scanner.
                Assert.Contains("broadcast: unitech.scanservice.software_scankey scan=true", s.Run("tap scan.png"));
                var asset = s.Run("laser 100003");
                Assert.Contains("sound: found.mp3", asset);
                Assert.Contains("\"Status Picker\": Found", asset);
                Assert.Contains("Desk chair | Tag Value: 100003 | Status: Found", s.Run("back"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("NORRANEX_MANUFACTURER", null);
                Environment.SetEnvironmentVariable("NORRANEX_MODEL", null);
            }
        }

        [Fact]
        public void LevelTrackingFieldsGoToTheNextScannedAssetAndStayAfterARestart()
        {
            using var s = new PhoneSession();
            OpenAssetList(s);
            // Sets Building to "HQ North" and Room to "305" and leaves the level tracking screen.
            s.Run("tap Level Tracking Fields", "type Building HQ North", "type Room 305", "back");

            // Asset 100004 was downloaded in HQ South, room 101.
            s.Run("tap scan.png", "camera 100004");
            var levels = s.Run("tap Level Tracking Fields");
            // After the scan the fields still hold the values that were typed, so scanning keeps
            // them for the next asset.
            Assert.Contains(": HQ North", levels);
            Assert.Contains(": 305", levels);

            // After Start, the list is opened again with no new sign-in or download, so the level
            // values must come from what the app stored, not from memory.
            s.Start();
            var again = s.Run("tap HeadOffice", "tap Level Tracking Fields");
            Assert.Contains(": HQ North", again);
            Assert.Contains(": 305", again);
        }

        [Fact]
        public void ALaserScanAfterTheAppIsClosedAndOpenedAgainIsHandledOnce()
        {
            using var s = new PhoneSession();
            try
            {
                Environment.SetEnvironmentVariable("NORRANEX_MANUFACTURER", "Unitech");
                Environment.SetEnvironmentVariable("NORRANEX_MODEL", "PA760");
                OpenAssetList(s);
                // Two backs leave the app, and the phone reports it is no longer running; launch
                // then starts it again before the laser scan.
                Assert.Contains("the app is not running", s.Run("back", "back"));
                s.Run("launch", "tap HeadOffice", "tap scan.png");
                var asset = s.Run("laser 100003");
                // Exactly one found sound shows that the relaunched app handled the single laser
                // read once, not twice.
                Assert.Single(Regex.Matches(asset, "sound: found.mp3"));
                Assert.Contains("== Edit Asset ==", asset);
            }
            finally
            {
                Environment.SetEnvironmentVariable("NORRANEX_MANUFACTURER", null);
                Environment.SetEnvironmentVariable("NORRANEX_MODEL", null);
            }
        }
    }
}
