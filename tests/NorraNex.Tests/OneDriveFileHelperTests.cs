/*
 * Calls OneDriveFileHelper directly against the drive server that PhoneSession starts, checking
 * results both through the helper and through the files left under the session's drive folder. The
 * SignedIn fixture is built once for the class. It sets a token and an expiry on
 * AuthenticationHelper, so the helper needs no sign-in flow, and it owns the single session that
 * all tests share. State written by one test therefore stays visible to the next. The
 * shared-with-me calls address items by drive id plus item id, while the own-drive calls take item
 * ids alone.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Graph;
using NorraNex.Helpers;
using Xunit;

namespace NorraNex.Tests
{
    /// <summary>
    /// OneDriveFileHelper's calls, signed in as alice, against the OneDrive stand-in. The Graph
    /// client is built once per process, so the class keeps one server for all its tests.
    /// </summary>
    public class OneDriveFileHelperTests : IClassFixture<OneDriveFileHelperTests.SignedIn>
    {
        public sealed class SignedIn : IDisposable
        {
            public readonly PhoneSession Session = new PhoneSession();

            public SignedIn()
            {
                // The expiry is an hour ahead, so the token counts as current for the whole run.
                AuthenticationHelper.TokenForUser = "norranex.alice@contoso.com";
                AuthenticationHelper.expiration = DateTimeOffset.UtcNow.AddHours(1);
            }

            public void Dispose() => Session.Dispose();
        }

        private readonly PhoneSession s;
        /// <summary>
        /// A new helper is made for each test instance, but every instance talks to the fixture's
        /// one server.
        /// </summary>
        private readonly OneDriveFileHelper helper = new OneDriveFileHelper();

        public OneDriveFileHelperTests(SignedIn signedIn)
        {
            s = signedIn.Session;
        }

        [Fact]
        public async Task OwnDriveCallsReadWriteAndDeleteTheSignedInUsersFiles()
        {
            Assert.Equal("Alice", await helper.GetMeAsync());
            var root = await helper.GetRootMetadataAsync();
            Assert.True(root.IsFolder);

            var prepared = await helper.GetDriveItemMetadataByPathAsync(App.OneDriveInventoryFolder + "/" + App.OneDriveInventoryPreparedFolder);
            // Looking the folder up again by its id returns the same item.
            Assert.Equal(prepared.Id, (await helper.GetDriveItemMetadataAsync(prepared.Id)).Id);
            var file = (await helper.GetFilesAsync(prepared.Id)).Single();
            Assert.Equal(PhoneSession.HeadOffice, file.FileName);
            using (var reader = new StreamReader(await helper.GetFileAsync(file.Id)))
                Assert.Contains("\"HeadOffice\"", reader.ReadToEnd());

            var inventory = await helper.GetDriveItemMetadataByPathAsync(App.OneDriveInventoryFolder);
            // Creates the completed folder under the inventory folder, then finds it again by
            // name.
            var completed = await helper.CreateSubFolderAsync(inventory.Id, App.OneDriveInventoryCompleteFolder);
            Assert.Equal(completed.Id, (await helper.GetSubFolderAsync(inventory.Id, App.OneDriveInventoryCompleteFolder)).Id);
            Assert.True(await helper.CreateFileAsync(completed.Id, "a.json", Encoding.UTF8.GetBytes("one")));
            var written = (await helper.GetFilesAsync(completed.Id)).Single();
            Assert.True(await helper.UpdateFileContentAsync(written.Id, Encoding.UTF8.GetBytes("two")));
            // The file on disk holds the second content, so the update replaced the first rather
            // than appending to it.
            Assert.Equal("two", File.ReadAllText(Path.Combine(s.Completed("alice@contoso.com"), "a.json")));

            await helper.DeleteFileAsync(written.Id);
            Assert.Empty(await helper.GetFilesAsync(completed.Id));
            await helper.DeleteFolderAsync(completed.Id);
            // Once the folder is deleted, the lookup by name returns null instead of throwing.
            Assert.Null(await helper.GetSubFolderAsync(inventory.Id, App.OneDriveInventoryCompleteFolder));
        }

        [Fact]
        public async Task SharedCallsWorkOnTheOwnersDrive()
        {
            // Owners of shared folders with this name are returned by display name.
            Assert.Equal(new[] { "Bob" }, await helper.GetSharedWithMeFolderOwnersAsync(App.OneDriveInventoryFolder));
            var prepared = await helper.GetSharedWithMeDriveItemMetadataAsync("Bob", App.OneDriveInventoryFolder, App.OneDriveInventoryPreparedFolder);
            Assert.True(prepared.IsSharedWithMe);
            // The owner lookup by drive and item returns the account address, not the display
            // name.
            Assert.Equal("bob@contoso.com", await helper.GetSharedWithMeFolderOwnerAsync(prepared.DriveId, prepared.Id));

            var file = (await helper.GetSharedWithMeFilesAsync(prepared.DriveId, prepared.Id)).Single();
            using (var reader = new StreamReader(await helper.GetSharedWithMeFileAsync(prepared.DriveId, file.Id)))
                Assert.Contains("\"Warehouse\"", reader.ReadToEnd());

            // The new folder is created beside Prepared, under its parent in the owner's drive.
            var folder = await helper.CreateSharedWithMeSubFolderAsync(prepared.DriveId, prepared.ParentId, "Done");
            Assert.Equal(folder.Id, (await helper.GetSharedWithMeSubFolderAsync(prepared.DriveId, prepared.ParentId, "Done")).Id);
            Assert.True(await helper.CreateSharedWithMeFileAsync(prepared.DriveId, folder.Id, "b.json", Encoding.UTF8.GetBytes("bee")));
            var done = Path.Combine(s.Drive, "bob@contoso.com", App.OneDriveInventoryFolder, "Done");
            Assert.Equal("bee", File.ReadAllText(Path.Combine(done, "b.json")));

            await helper.DeleteSharedWithMeFileAsync(prepared.DriveId, (await helper.GetSharedWithMeFilesAsync(prepared.DriveId, folder.Id)).Single().Id);
            await helper.DeleteSharedWithMeFolderAsync(prepared.DriveId, folder.Id);
            // Deleting the file and then the folder removes the directory from the owner's drive.
            Assert.False(Directory.Exists(done));
        }

        [Fact]
        public async Task BigFileGoesUpInSlicesToEitherDrive()
        {
            // Gives 2,457,600 bytes, seven and a half times 320 KiB, so the upload cannot end on a
            // whole multiple of that size. Byte i holds i modulo 256, so any misplaced slice
            // changes the compared content.
            var content = Enumerable.Range(0, 320 * 1024 * 3 * 5 / 2).Select(i => (byte)i).ToArray();
            var inventory = await helper.GetDriveItemMetadataByPathAsync(App.OneDriveInventoryFolder);
            Assert.True(await helper.UploadBigFileAsync(inventory.Id, "big.bin", new MemoryStream(content)));
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(s.Drive, "alice@contoso.com", App.OneDriveInventoryFolder, "big.bin")));

            var shared = await helper.GetSharedWithMeDriveItemMetadataAsync("Bob", App.OneDriveInventoryFolder, App.OneDriveInventoryPreparedFolder);
            Assert.True(await helper.UploadSharedWithMeBigFileAsync(shared.DriveId, shared.Id, "big.bin", new MemoryStream(content)));
            // The shared upload lands in the owner's prepared folder.
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(s.Prepared("bob@contoso.com"), "big.bin")));
        }

        [Fact]
        public async Task ListingsLongerThanAPageAreReadToTheEnd()
        {
            // Graph pages 200 items: alice gets a folder of 201 files; bob shares 200 other folders
            // before his inventory folder, which holds 200 folders named before Prepared.
            var many = Directory.CreateDirectory(Path.Combine(s.Drive, "alice@contoso.com", "Many")).FullName;
            var bob = Path.Combine(s.Drive, "bob@contoso.com");
            var shares = Path.Combine(bob, ".shared");
            // The .shared file lists bob's shares; its text is kept so finally can restore it.
            var sharedBefore = File.ReadAllText(shares);
            // Produces names A000 to A199. Zero-padding keeps them in numeric order, and all of
            // them sort before Prepared.
            var names = Enumerable.Range(0, 200).Select(i => "A" + i.ToString("000")).ToList();
            try
            {
                // Writes 201 files, one more than a page.
                foreach (var name in names.Append("A200"))
                    File.WriteAllText(Path.Combine(many, name), "");
                foreach (var name in names)
                {
                    Directory.CreateDirectory(Path.Combine(bob, name));
                    Directory.CreateDirectory(Path.Combine(bob, App.OneDriveInventoryFolder, name));
                }
                // The new share lines come before the existing ones, so the inventory folder's
                // share only appears after the first page.
                File.WriteAllText(shares, string.Concat(names.Select(n => n + ": alice@contoso.com\n")) + sharedBefore);

                var folder = await helper.GetDriveItemMetadataByPathAsync("Many");
                Assert.Equal(201, (await helper.GetFilesAsync(folder.Id)).Count);
                Assert.Equal(new[] { "Bob" }, await helper.GetSharedWithMeFolderOwnersAsync(App.OneDriveInventoryFolder));
                var prepared = await helper.GetSharedWithMeDriveItemMetadataAsync("Bob", App.OneDriveInventoryFolder, App.OneDriveInventoryPreparedFolder);
                Assert.Equal(App.OneDriveInventoryPreparedFolder, prepared.FileName);
                // The parent holds the 200 added folders plus Prepared, which makes 201 entries,
                // so this listing counts folders too.
                Assert.Equal(201, (await helper.GetSharedWithMeFilesAsync(prepared.DriveId, prepared.ParentId)).Count);
            }
            finally
            {
                // The cleanup runs in finally so a failed assertion does not leave extra shares
                // and folders behind for later tests.
                File.WriteAllText(shares, sharedBefore);
                Directory.Delete(many, true);
                foreach (var name in names)
                {
                    Directory.Delete(Path.Combine(bob, name));
                    Directory.Delete(Path.Combine(bob, App.OneDriveInventoryFolder, name));
                }
            }
        }

        [Fact]
        public async Task AMissingItemIsTheResourceCouldNotBeFoundError()
        {
            // A missing path on the own drive throws ServiceException, while the shared lookup of
            // a missing folder returns null.
            var error = await Assert.ThrowsAsync<ServiceException>(() => helper.GetDriveItemMetadataByPathAsync("Missing/" + App.OneDriveInventoryPreparedFolder));
            Assert.Contains("resource could not be found", error.Error.Message);
            Assert.Null(await helper.GetSharedWithMeDriveItemMetadataAsync("Bob", "Missing", App.OneDriveInventoryPreparedFolder));
        }
    }
}
