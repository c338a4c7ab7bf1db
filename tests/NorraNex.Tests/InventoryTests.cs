/*
 * Exercises the inventory lifecycle of the phone app: downloading prepared JSON files from the
 * drive, listing and opening them, deleting them with their photo folders, and uploading a
 * completed file to the folder owner's drive. Each test owns a PhoneSession that its using
 * declaration disposes, and most tests begin with SignedIn and Download. Several tests change
 * state outside the app, such as the device's SQLite file, the prepared folder on disk or the
 * server's lifetime, then check how the screens report it. One test uses reflection on the phone's
 * load context to call import and copy methods that have no page.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorraNex.Tests
{
    /// <summary>
    /// Inventories (issue 5): download, list, open, delete, upload, and the local file calls,
    /// through the app as the phone starts it, against the OneDrive stand-in.
    /// </summary>
    [Collection("Phone")]
    public class InventoryTests
    {
        /// <summary>A prepared file in alice's folder: the sample inventory under another name.</summary>
        private static void AddPrepared(PhoneSession s, string fileName, string name)
        {
            // Copies the sample file and replaces every quoted "HeadOffice" with the new name, so
            // the JSON carries that name. The separate fileName decides how the file is listed.
            var text = File.ReadAllText(Path.Combine(s.Prepared(), PhoneSession.HeadOffice)).Replace("\"HeadOffice\"", "\"" + name + "\"");
            File.WriteAllText(Path.Combine(s.Prepared(), fileName), text);
        }

        [Fact]
        public void DownloadListsOwnFilesAndLoadsOneIntoTheInventoryList()
        {
            // The using declaration disposes the session when the method ends, even if an
            // assertion fails.
            using var s = new PhoneSession().SignedIn();
            var list = s.Download("HeadOffice");
            Assert.Contains("== Inventory List ==", list);
            Assert.Contains("HeadOffice", list);
            // A freshly downloaded inventory's row shows its asset count, its Baseline type and
            // the Not-begun state.
            Assert.Contains("32 assets", list);
            Assert.Contains("Baseline", list);
            Assert.Contains("Not-begun", list);
        }

        [Fact]
        public void PullingTheInventoryListShowsAChangeMadeBehindItsBack()
        {
            using var s = new PhoneSession().SignedIn();
            s.Download("HeadOffice");
            using (var db = new SQLite.SQLiteConnection(Path.Combine(s.DeviceDir, "data", "SQLiteEx.db3")))
                db.Execute("UPDATE Inventory SET Name = ?", "Head Office East");
            Assert.DoesNotContain("Head Office East", s.Run("show"));
            Assert.Contains("Head Office East | 32 assets", s.Run("pull"));
        }

        [Fact]
        public void InventoryListOpensARowAndDeletesItWithItsPhotos()
        {
            using var s = new PhoneSession().SignedIn();
            // An empty list offers DOWNLOAD as its only way forward.
            Assert.Contains("DOWNLOAD", s.Run("show"));
            s.Download("HeadOffice");

            Assert.Contains("Tag Value", s.Run("tap HeadOffice"));
            var list = s.Run("back");
            // Opening the inventory once moves its row from Not-begun to In-progress.
            Assert.Contains("In-progress", list);

            // This photo folder is created by the test itself, so its removal proves the delete
            // also clears the inventory's photos.
            var photos = Path.Combine(s.DeviceDir, "files", "Pictures", "Inventory-1");
            Directory.CreateDirectory(photos);
            File.WriteAllText(Path.Combine(photos, "1.jpg"), "jpg");
            Assert.Contains("Delete Inventory", s.Run("tap icon_permanent_delete_3_x.png"));
            var empty = s.Run("answer Delete");
            Assert.Contains("No Inventories", empty);
            Assert.False(Directory.Exists(photos));
        }

        [Fact]
        public void UploadFromASharedFolderWritesTheCompletedFileAndPhotoToTheOwnersDrive()
        {
            using var s = new PhoneSession();
            var picture = Path.Combine(s.Dir, "camera.jpg");
            Directory.CreateDirectory(s.Dir);
            File.WriteAllText(picture, "a photo");
            Environment.SetEnvironmentVariable("NORRANEX_CAMERA_IMAGE", picture);
            s.SignedIn();
            // Switch 6 turns on the shared folder, and picking the owner makes the download come
            // from that owner's drive.
            s.Run("menu", "tap Settings", "toggle 6", "pick Select Shared Folder Owner Bob");
            s.Download("Warehouse");

            // Asset 200001 is scanned (Found), gets a new description and a photo.
            Assert.Contains("\"Status Picker\": Found", s.Run("tap Warehouse", "tap scan.png", "camera 200001"));
            s.Run("type Description Pallet jack 2t", "tap camera.png", "tap Save", "answer OK", "back", "back");
            Assert.Contains("Upload the inventory", s.Run("tap icon_upload_3_x.png"));
            // Confirming the upload and dismissing its message leaves the row marked Complete with
            // its asset count unchanged.
            Assert.Contains("Warehouse | 12 assets | Baseline | Complete", s.Run("answer Upload", "answer OK"));

            var completed = s.Completed("bob@contoso.com");
            var json = JObject.Parse(File.ReadAllText(Path.Combine(completed, "Warehouse_B_Reader2_12_2025-03-12-14-15.json")));
            var assets = (JArray)json["AssetList"];
            // The asset is found by its updated tag. Slot 2 of FieldValues holds the description,
            // with both the downloaded and edited values.
            var scanned = assets.Single(a => (string)a["TagField"]["Updated"] == "200001");
            Assert.Equal("F", (string)scanned["Status"]);
            Assert.Equal("Pallet jack", (string)scanned["FieldValues"][2]["Original"]);
            Assert.Equal("Pallet jack 2t", (string)scanned["FieldValues"][2]["Updated"]);
            // ImagePath is relative to the completed folder, and the uploaded photo holds the
            // bytes the camera file supplied.
            Assert.Equal("a photo", File.ReadAllText(Path.Combine(completed, (string)scanned["ImagePath"])));
            // The other eleven assets, never scanned, keep status N.
            Assert.Equal(11, assets.Count(a => (string)a["Status"] == "N"));
            // Nothing is written to the signed-in user's own completed folder.
            Assert.False(Directory.Exists(s.Completed("alice@contoso.com")));
        }

        [Fact]
        public void DataImportReadsAFileFromDownloadsAndCopyDatabaseCopiesTheDatabaseThere()
        {
            using var s = new PhoneSession().SignedIn();
            var downloads = Directory.CreateDirectory(Path.Combine(s.DeviceDir, "files", "Download")).FullName;
            File.Copy(Path.Combine(s.Prepared(), PhoneSession.HeadOffice), Path.Combine(downloads, PhoneSession.HeadOffice));

            // DataImport has no page: its calls are made in the phone's app, as the app would.
            var app = AssemblyLoadContext.All.Last(c => c.Name == "phone").Assemblies.Single(a => a.GetName().Name == "NorraNex").GetType("NorraNex.App");
            var dataImport = app.GetProperty("DFUtil").GetValue(null);
            // The second slot receives the method's out value, which is read back from the array
            // after Invoke.
            var args = new object[] { PhoneSession.HeadOffice, null };
            Assert.True((bool)dataImport.GetType().GetMethod("ImportDataFile").Invoke(dataImport, args));
            Assert.Equal("HeadOffice", args[1].GetType().GetProperty("Name").GetValue(args[1]));

            Assert.True((bool)dataImport.GetType().GetMethod("CopyDatabase").Invoke(dataImport, null));
            // The copy must land in Downloads under this name and be non-empty.
            Assert.True(new FileInfo(Path.Combine(downloads, "NorraNexDB.db3")).Length > 0);
        }

        [Fact]
        public void DownloadIsRefusedWithFiveInventoriesInProgress()
        {
            using var s = new PhoneSession().SignedIn();
            // Each inventory is downloaded and opened, so all five count as in progress before the
            // sixth download is tried.
            foreach (var name in new[] { "Site1", "Site2", "Site3", "Site4", "Site5" })
            {
                AddPrepared(s, name + "_B_Reader1_32_2025-03-10-09-30.json", name);
                s.Download(name);
                s.Run("tap " + name, "back");
            }

            Assert.Contains("You cannot have more than five inventories in progress", s.Download("HeadOffice"));
        }

        [Fact]
        public async System.Threading.Tasks.Task ADownloadThatLosesTheConnectionSaysSo()
        {
            using var s = new PhoneSession().SignedIn();
            Assert.Contains("HeadOffice", s.Run("menu", "tap Download Inventory"));
            // The server stops after the file list has loaded, so only the download itself loses
            // the connection.
            await s.Server.App.StopAsync();
            Assert.Contains("Unable to download the inventory file", s.Run("tap HeadOffice", "answer Download"));
        }

        [Fact]
        public void ADeleteThatFailsKeepsTheInventoryAndItsPhotos()
        {
            using var s = new PhoneSession().SignedIn();
            s.Download("HeadOffice");
            var photos = Directory.CreateDirectory(Path.Combine(s.DeviceDir, "files", "Pictures", "Inventory-1")).FullName;
            File.WriteAllText(Path.Combine(photos, "1.jpg"), "jpg");

            // Another connection holds the database's write lock, so the delete cannot go through.
            using (var db = new SQLite.SQLiteConnection(Path.Combine(s.DeviceDir, "data", "SQLiteEx.db3")))
            {
                // Holding the write lock makes the delete fail; ROLLBACK then releases the lock
                // for the checks that follow.
                db.Execute("BEGIN IMMEDIATE");
                Assert.Contains("Unable to delete the inventory", s.Run("tap icon_permanent_delete_3_x.png", "answer Delete"));
                db.Execute("ROLLBACK");
            }

            // After a pull re-reads the database, the inventory is still listed, and the photo
            // survives below.
            Assert.Contains("HeadOffice | 32 assets", s.Run("answer OK", "pull"));
            Assert.True(File.Exists(Path.Combine(photos, "1.jpg")));
        }

        [Fact]
        public void DownloadOfADuplicateNameIsRefused()
        {
            using var s = new PhoneSession().SignedIn();
            s.Download("HeadOffice");
            Assert.Contains("An inventory with the same name exists on this device", s.Download("HeadOffice"));
        }

        [Fact]
        public void AFileWhoseNameDoesNotParseIsNotListed()
        {
            using var s = new PhoneSession().SignedIn();
            // The underscore inside the name keeps this file name from parsing, so only this file
            // is left out of the list.
            AddPrepared(s, "Head_Office_B_Reader1_32_2025-03-10-09-30.json", "Head_Office");
            var files = s.Run("menu", "tap Download Inventory");
            Assert.Contains("HeadOffice", files);
            Assert.DoesNotContain("Head_Office", files);
        }

        [Theory]
        [InlineData("not an inventory")]
        [InlineData("too many fields")]
        public void AFileThatCannotBeLoadedLeavesNothingBehind(string content)
        {
            using var s = new PhoneSession().SignedIn();
            // Covers two failures: content that is not JSON at all, and valid JSON that carries
            // too many fields.
            var text = content == "not an inventory" ? "<html>not json</html>" : TooManyFields(File.ReadAllText(Path.Combine(s.Prepared(), PhoneSession.HeadOffice)));
            File.WriteAllText(Path.Combine(s.Prepared(), "Bad_B_Reader1_1_2025-03-10-09-30.json"), text);

            Assert.Contains("Unable to download the inventory file", s.Download("Bad"));
            // After the failed download the list is empty, so no partial load was kept.
            Assert.Contains("No Inventories", s.Run("answer OK", "menu", "tap Inventory List"));
        }

        /// <summary>The sample file with 14 asset data fields, three more than the eleven slots.</summary>
        private static string TooManyFields(string json)
        {
            var inv = JObject.Parse(json);
            inv["Name"] = "Bad";
            var fields = (JArray)inv["FieldList"];
            // Appends fields until FieldList holds 17 entries, whatever its starting size; i only
            // numbers the names. A list already at 17 or more gets nothing added.
            for (var i = 0; fields.Count < 17; i++)
                fields.Add(new JObject { ["FieldName"] = "Extra" + i, ["FieldType"] = "C", ["IsLevelField"] = false, ["Mask"] = "&&&&" });
            return inv.ToString();
        }
    }
}
