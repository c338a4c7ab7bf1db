/*
 * Wraps Microsoft Graph calls on OneDrive and turns each DriveItem into an OneDriveFileItem.
 * Methods without a drive id work on the signed-in user's own drive (Me.Drive); the SharedWithMe
 * methods take a parentDriveId and address another user's drive through Drives[...]. The class
 * keeps no state, and every call gets its client from AuthenticationHelper.GetAuthenticatedClient.
 * A shared folder is first found by name and owner through GetSharedWithMeDriveItemMetadataAsync,
 * whose result carries the DriveId that the later shared calls need as parentDriveId. Uploads
 * below 4 MiB use one PUT; larger ones go through an upload session in UploadBigFileAsync. Error
 * handling differs by method: most rethrow, while some return null, false, an empty string or an
 * empty list instead.
 */
using Microsoft.Graph;
using NorraNex.Helpers;
using NorraNex.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace NorraNex.Helpers
{
    public class OneDriveFileHelper
    {
        /// <summary>
        /// Returns the signed-in user's display name, or an empty string when Graph returns no
        /// user; every exception goes back to the caller.
        /// </summary>
        public async Task<string> GetMeAsync()
        {
            string userName = string.Empty;
            try
            {
                User user = await AuthenticationHelper.GetAuthenticatedClient().Me.Request().GetAsync();
                if (user != null)
                {
                    userName = user.DisplayName;
                }

                return userName;
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Reads the root folder of the user's own drive. Every exception is caught, so a failure
        /// returns null instead of throwing.
        /// </summary>
        public async Task<OneDriveFileItem> GetRootMetadataAsync()
        {
            OneDriveFileItem dataFile = null;

            try
            {
                DriveItem driveRoot = await AuthenticationHelper.GetAuthenticatedClient().Me.Drive.Root.Request().GetAsync();

                if (driveRoot != null)
                {
                    // IsFolder is fixed to true for the root. Description holds the creation time
                    // as text, which is an empty string when CreatedDateTime is null.
                    dataFile = new OneDriveFileItem
                    {
                        Id = driveRoot.Id,
                        FileName = driveRoot.Name == null ? "" : driveRoot.Name,
                        Description = driveRoot.CreatedDateTime.ToString(),
                        IsFolder = true
                    };
                }

                return dataFile;
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                System.Console.WriteLine(e.Message);
                // Stops only under a debugger; without one the error returns null as stated above.
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }
            catch (Exception)
            {
            }

            // Reached only through one of the catches, since a successful read returns inside the
            // try.
            return null;
        }

        /// <summary>
        /// Reads one item of the user's drive by id. Description is the creation time as text, and
        /// Convert.ToString turns a null time into an empty string. Failures propagate.
        /// </summary>
        public async Task<OneDriveFileItem> GetDriveItemMetadataAsync(string id)
        {
            // Created before the request, but returned only after a successful read, because every
            // catch rethrows.
            OneDriveFileItem dataFile = new OneDriveFileItem();
            GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
            try
            {
                DriveItem driveItem = await graphClient.Me.Drive.Items[id].Request().GetAsync();
                dataFile.Id = driveItem.Id;
                dataFile.FileName = driveItem.Name;
                dataFile.Description = Convert.ToString(driveItem.CreatedDateTime);
                // Graph sets the Folder facet only on folders, so a null facet means a file.
                dataFile.IsFolder = driveItem.Folder != null;
                // An item without a parent reference (the drive root) keeps ParentId null.
                if (driveItem.ParentReference != null)
                {
                    dataFile.ParentId = driveItem.ParentReference.Id;
                }

                return dataFile;
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Like GetDriveItemMetadataAsync, but finds the item by a path relative to the drive root,
        /// such as "Folder/Sub/file.txt". A missing path surfaces as a ServiceException to the
        /// caller.
        /// </summary>
        public async Task<OneDriveFileItem> GetDriveItemMetadataByPathAsync(string path)
        {
            OneDriveFileItem dataFile = null;
            GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
            try
            {
                DriveItem driveItem = await graphClient.Me.Drive.Root.ItemWithPath(path).Request().GetAsync();
                dataFile = new OneDriveFileItem();
                dataFile.Id = driveItem.Id;
                dataFile.FileName = driveItem.Name;
                dataFile.Description = Convert.ToString(driveItem.CreatedDateTime);
                dataFile.IsFolder = driveItem.Folder != null;
                if (driveItem.ParentReference != null)
                {
                    dataFile.ParentId = driveItem.ParentReference.Id;
                }

                return dataFile;
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Lists every direct child of a folder in the user's drive as one list, joining all result
        /// pages. Unlike the metadata methods, Description here copies the item's own Description
        /// and not its creation time. A null name becomes an empty string.
        /// </summary>
        public async Task<List<OneDriveFileItem>> GetFilesAsync(string folderId)
        {
            List<OneDriveFileItem> dataFileList = new List<OneDriveFileItem>();
            try
            {
                IDriveItemChildrenCollectionPage dataFiles = await AuthenticationHelper.GetAuthenticatedClient().Me.Drive.Items[folderId].Children.Request().GetAsync();

                // Graph returns the children a page at a time; each next page is read in turn.
                while (dataFiles != null)
                {
                    foreach (DriveItem dataFile in dataFiles)
                    {
                        string name = dataFile.Name;

                        // Both branches build the same item and differ only in IsFolder, which
                        // follows the Folder facet.
                        if (dataFile.Folder == null)
                        {
                            dataFileList.Add(new OneDriveFileItem
                            {
                                Id = dataFile.Id,
                                FileName = dataFile.Name == null ? "" : dataFile.Name,
                                Description = dataFile.Description,
                                IsFolder = false
                            });
                        }
                        else
                        {
                            dataFileList.Add(new OneDriveFileItem
                            {
                                Id = dataFile.Id,
                                FileName = dataFile.Name == null ? "" : dataFile.Name,
                                Description = dataFile.Description,
                                IsFolder = true
                            });
                        }
                    }
                    // The loop ends when Graph gives no next page. For example, pages of 200 and
                    // 50 children produce one list of 250.
                    dataFiles = dataFiles.NextPageRequest == null ? null : await dataFiles.NextPageRequest.GetAsync();
                }
                return dataFileList;
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Downloads a file's content from the user's drive. An id that does not exist already
        /// fails at the first, metadata-only request, before any download starts. The helper does
        /// not dispose the returned stream.
        /// </summary>
        public async Task<Stream> GetFileAsync(string fileId)
        {
            try
            {
                // Both requests use this same client.
                GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
                var requestName = graphClient.Me.Drive.Items[fileId].Request().Select("id, Name");
                DriveItem remoteDriveItem = await requestName.GetAsync();
                return await graphClient.Me.Drive.Items[fileId].Content.Request().GetAsync();
            }
            catch (Microsoft.Graph.ServiceException msex)
            {
                throw msex;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes the item with this id from the user's drive; DeleteFolderAsync makes the same
        /// request.
        /// </summary>
        public async Task DeleteFileAsync(string fileId)
        {
            try
            {
                await AuthenticationHelper.GetAuthenticatedClient().Me.Drive.Items[fileId].Request().DeleteAsync();
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Uploads a stream as a file named filename in the given folder. The size test uses the
        /// caller's fileLength and does not measure the stream.
        /// </summary>
        public async Task<bool> CreateFileAsync(string folderId, string filename, Stream contentStream, long fileLength)
        {
            // Stays false unless the upload session reports success; the small-file path returns
            // true directly.
            bool ret = false;
            try
            {
                GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
                // Cannot upload file >= 4mb in a single request

                if (fileLength < (4 * 1024 * 1024))
                {
                    // The path is the file name under the folder id, so the new file lands
                    // directly in that folder.
                    DriveItem newDriveItem = await graphClient.Me.Drive.Items[folderId].ItemWithPath(filename).Content.Request().PutAsync<DriveItem>(contentStream);
                    if (newDriveItem != null)
                    {
                        return true;
                    }
                }
                else
                {
                    // UploadBigFileAsync catches its own errors, so a failed large upload comes
                    // back as false and not as an exception.
                    ret = await UploadBigFileAsync(folderId, filename, contentStream);
                }
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                // Graph errors reach the caller, but any other exception falls through to return
                // false.
                throw e;
            }
            catch (Exception)
            {

            }
            return ret;
        }

        /// <summary>
        /// Uploads a byte array in one PUT with no size check, so the whole array goes in a single
        /// request.
        /// </summary>
        public async Task<bool> CreateFileAsync(string folderId, string filename, byte[] byteArray)
        {
            try
            {
                GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
                // The memory stream is disposed when the upload ends, whether it succeeded or
                // failed.
                using (System.IO.MemoryStream fileContentStream = new System.IO.MemoryStream(byteArray))
                {
                    DriveItem newDriveItem = await graphClient.Me.Drive.Items[folderId].ItemWithPath(filename).Content.Request().PutAsync<DriveItem>(fileContentStream);
                    if (newDriveItem != null)
                    {
                        return true;
                    }
                }
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception)
            {

            }
            // Reached when Graph returns no item, or after a non-Graph exception has been
            // swallowed.
            return false;
        }

        /// <summary>
        /// Replaces the content of an existing file, addressed by id and not by folder and name.
        /// True means Graph returned the updated item, and every exception is rethrown.
        /// </summary>
        public async Task<bool> UpdateFileContentAsync(string fileId, byte[] byteArray)
        {

            try
            {
                GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
                using (System.IO.MemoryStream fileContentStream = new System.IO.MemoryStream(byteArray))
                {
                    DriveItem newDriveItem = await graphClient.Me.Drive.Items[fileId].Content.Request().PutAsync<DriveItem>(fileContentStream);
                    if (newDriveItem != null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uploads a stream of any size through a Graph upload session in fixed-size slices. With
        /// parentDriveId null the target is the user's own drive; otherwise it is the drive with
        /// that id. The result is true unless the upload reports failure or any exception occurs,
        /// and every exception is swallowed.
        /// </summary>
        public async Task<bool> UploadBigFileAsync(string folderId, string filename, System.IO.Stream fileContentStream, string parentDriveId = null)
        {
            // Starts true and is only ever set to false.
            bool result = true;
            try
            {
                GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
                // Use properties to specify the conflict behavior
                // in this case, replace
                var uploadProps = new DriveItemUploadableProperties
                {
                    ODataType = null,
                    AdditionalData = new Dictionary<string, object>
                {
                    { "@microsoft.graph.conflictBehavior", "replace" }
                }
                };

                UploadSession uploadSession = null;
                // Null selects the user's own drive; the shared wrapper passes the other user's
                // drive id here.
                if (parentDriveId == null)
                {
                    uploadSession = await graphClient.Me.Drive.Items[folderId].ItemWithPath(filename).CreateUploadSession(uploadProps).Request().PostAsync();
                }
                else
                {
                    uploadSession = await graphClient.Drives[parentDriveId].Items[folderId].ItemWithPath(filename).CreateUploadSession(uploadProps).Request().PostAsync();
                }

                // Max slice size must be a multiple of 320 KiB
                int maxSliceSize = 320 * 1024 * 3;         // 983040

                // With 983040-byte slices, a 5 MiB file (5242880 bytes) goes up as 5 full slices
                // plus one of 327680 bytes.
                var fileUploadTask = new LargeFileUploadTask<DriveItem>(uploadSession, fileContentStream, maxSliceSize);

                IProgress<long> progress = new Progress<long>(prog =>
                {
                });

                // The result is checked below instead of relying only on exceptions, because the
                // task can return without having uploaded the file.
                UploadResult<DriveItem> uploadResult = await fileUploadTask.UploadAsync(progress, 3);
                // Check that upload succeeded
                if (!uploadResult.UploadSucceeded)
                {
                    result = false;
                }
            }
            catch (Microsoft.Graph.ServiceException)
            {
                result = false;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same as UploadBigFileAsync on another user's drive. Note that the argument order here
        /// puts the drive id first.
        /// </summary>
        public async Task<bool> UploadSharedWithMeBigFileAsync(string parentDriveId, string folderId, string filename, System.IO.Stream fileContentStream)
        {
            return await UploadBigFileAsync(folderId, filename, fileContentStream, parentDriveId);
        }

        /// <summary>
        /// Looks up a child of a folder in the user's drive by relative name. A Graph error, such
        /// as a missing item, returns null instead of throwing, while other exceptions propagate.
        /// IsFolder reflects the item found, so a file with that name is returned too.
        /// </summary>
        public async Task<OneDriveFileItem> GetSubFolderAsync(string id, string subFolderName)
        {
            try
            {
                DriveItem driveItem = await AuthenticationHelper.GetAuthenticatedClient().Me.Drive.Items[id].ItemWithPath(subFolderName).Request().GetAsync();
                if (driveItem != null)
                {
                    return new OneDriveFileItem
                    {
                        Id = driveItem.Id,
                        FileName = driveItem.Name,
                        Description = Convert.ToString(driveItem.CreatedDateTime),
                        IsFolder = driveItem.Folder != null,
                        ParentId = driveItem?.ParentReference?.Id
                    };
                }
            }
            catch (Microsoft.Graph.ServiceException)
            {
                return null;
            }
            catch (Exception e)
            {
                throw e;
            }

            return null;
        }

        /// <summary>
        /// Creates a folder named subFolderName under the given folder of the user's drive and
        /// returns it; every exception is rethrown.
        /// </summary>
        public async Task<OneDriveFileItem> CreateSubFolderAsync(string id, string subFolderName)
        {
            try
            {
                GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
                // The empty Folder facet is what makes Graph create a folder and not a file.
                DriveItem newFolder = new DriveItem
                {
                    Name = subFolderName,
                    Folder = new Folder
                    {
                    }
                };
                DriveItem driveItem = await graphClient.Me.Drive.Items[id].Children.Request().AddAsync(newFolder);
                OneDriveFileItem item = new OneDriveFileItem
                {
                    Id = driveItem.Id,
                    FileName = driveItem.Name,
                    Description = Convert.ToString(driveItem.CreatedDateTime),
                    IsFolder = driveItem.Folder != null,
                    ParentId = driveItem?.ParentReference?.Id
                };
                // The item is built before this check, so a null response would already have
                // failed while reading its Id.
                if (driveItem != null)
                {
                    return item;
                }
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }

            return null;
        }

        /// <summary>
        /// Deletes the item with this id from the user's drive; DeleteFileAsync makes the same
        /// request.
        /// </summary>
        public async Task DeleteFolderAsync(string folderId)
        {
            try
            {
                await AuthenticationHelper.GetAuthenticatedClient().Me.Drive.Items[folderId].Request().DeleteAsync();
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Collects the owners of every folder shared with the user whose name matches folderName,
        /// ignoring case. For example, "data" matches shared items "Data" from A and "DATA" from B
        /// and gives ["A", "B"]. The same owner can appear twice, and any exception is swallowed,
        /// returning whatever was gathered so far.
        /// </summary>
        public async Task<List<string>> GetSharedWithMeFolderOwnersAsync(string folderName)
        {
            List<string> owners = new List<string>();
            try
            {
                IDriveSharedWithMeCollectionPage sharedDriveItems = await AuthenticationHelper.GetAuthenticatedClient().Me.Drive.SharedWithMe().Request().GetAsync();
                // Graph returns the shared items a page at a time; each next page is read in turn.
                while (sharedDriveItems != null)
                {
                    foreach (DriveItem folder in sharedDriveItems)
                    {
                        // Shared entries point to the real item through RemoteItem; entries
                        // without one are skipped.
                        if (folder.RemoteItem != null && string.Compare(folder.RemoteItem.Name, folderName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            string owner = string.Empty;
                            // Uses the creator's display name, or the last modifier's when no
                            // creator user is given.
                            if (folder.RemoteItem.CreatedBy != null && folder.RemoteItem.CreatedBy.User != null)
                            {
                                owner = folder.RemoteItem.CreatedBy.User.DisplayName;
                            }
                            else if (folder.RemoteItem.LastModifiedBy != null && folder.RemoteItem.LastModifiedBy.User != null)
                            {
                                owner = folder.RemoteItem.LastModifiedBy.User.DisplayName;
                            }
                            // Matches with no known owner are left out, so the list can be shorter
                            // than the number of matching folders.
                            if (!string.IsNullOrEmpty(owner))
                            {
                                owners.Add(owner);
                            }
                        }
                    }
                    sharedDriveItems = sharedDriveItems.NextPageRequest == null ? null : await sharedDriveItems.NextPageRequest.GetAsync();
                }
            }
            catch (Exception)
            {
            }

            return owners;
        }

        /// <summary>
        /// Returns the user principal name of whoever created the item in the given drive.
        /// Elsewhere the owner is a display name, so the two values are not comparable. Any
        /// failure, including missing creator data, yields an empty string.
        /// </summary>
        public async Task<string> GetSharedWithMeFolderOwnerAsync(string parentDriveId, string folderId)
        {
            string owner = string.Empty;
            try
            {
                GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
                var drive = await graphClient.Drives[parentDriveId].Request().GetAsync();

                var folder = await graphClient.Drives[parentDriveId].Items[folderId].Request().GetAsync();
                // When CreatedBy or its User is null this throws, and the catch turns it into an
                // empty owner.
                string userid = folder.CreatedBy.User.Id;
                var user = await graphClient.Users[userid].Request().GetAsync();
                owner = user.UserPrincipalName;
            }
            catch (Microsoft.Graph.ServiceException)
            {
            }
            catch (Exception)
            {
            }

            return owner;
        }

        /// <summary>
        /// An empty owner filter makes the search accept the first matching shared folder from any
        /// owner.
        /// </summary>
        public async Task<OneDriveFileItem> GetSharedWithMeDriveItemMetadataAsync(string folderName, string subFolderName)
        {
            return await GetSharedWithMeDriveItemMetadataAsync(string.Empty, folderName, subFolderName);
        }

        /// <summary>
        /// Finds a subfolder named subFolderName inside a shared folder named folderName,
        /// optionally limited to the owner whose display name equals selectedOwner (case ignored).
        /// The returned item carries DriveId, the sharer's drive, which the SharedWithMe methods
        /// need as parentDriveId. The result is null when nothing matches, and exceptions are
        /// rethrown.
        /// </summary>
        public async Task<OneDriveFileItem> GetSharedWithMeDriveItemMetadataAsync(string selectedOwner, string folderName, string subFolderName)
        {
            GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
            try
            {
                IDriveSharedWithMeCollectionPage sharedDriveItems = await graphClient.Me.Drive.SharedWithMe().Request().GetAsync();
                // Graph returns the shared items a page at a time; each next page is read in turn.
                while (sharedDriveItems != null)
                {
                    foreach (DriveItem folder in sharedDriveItems)
                    {
                        if (folder.RemoteItem != null && string.Compare(folder.RemoteItem.Name, folderName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Owner is worked out as in GetSharedWithMeFolderOwnersAsync, so
                            // selectedOwner must be one of that method's display names to match.
                            string owner = string.Empty;
                            if (folder.RemoteItem.CreatedBy != null && folder.RemoteItem.CreatedBy.User != null)
                            {
                                owner = folder.RemoteItem.CreatedBy.User.DisplayName;
                            }
                            else if (folder.RemoteItem.LastModifiedBy != null && folder.RemoteItem.LastModifiedBy.User != null)
                            {
                                owner = folder.RemoteItem.LastModifiedBy.User.DisplayName;
                            }

                            // An empty selectedOwner accepts every matching folder; otherwise only
                            // the owner matching while ignoring case is searched.
                            if (string.IsNullOrEmpty(selectedOwner) || string.Compare(selectedOwner, owner, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // The shared folder's id is valid only inside the sharer's drive,
                                // so its children are read there through the parent reference's
                                // DriveId.
                                IDriveItemChildrenCollectionPage subFolderDriveItems = await graphClient.Drives[folder.RemoteItem.ParentReference.DriveId].Items[folder.RemoteItem.Id].Children.Request().GetAsync();
                                // The children come a page at a time as well.
                                while (subFolderDriveItems != null)
                                {
                                    foreach (DriveItem subFolder in subFolderDriveItems)
                                    {
                                        // Unlike the folder name, the subfolder name is compared
                                        // case-sensitively, so "Photos" does not match "photos".
                                        if (string.Compare(subFolderName, subFolder.Name) == 0)
                                        {
                                            // IsSharedWithMe and DriveId mark the item so that
                                            // later calls send it to the shared methods with the
                                            // right drive.
                                            OneDriveFileItem item = new OneDriveFileItem
                                            {
                                                Id = subFolder.Id,
                                                FileName = subFolder.Name,
                                                Description = Convert.ToString(subFolder.CreatedDateTime),
                                                IsFolder = subFolder.Folder != null,
                                                ParentId = subFolder.ParentReference.Id,
                                                DriveId = folder.RemoteItem.ParentReference.DriveId,
                                                IsSharedWithMe = true
                                            };
                                            // The first match wins; the remaining children and
                                            // shared pages are not read.
                                            return item;
                                        }
                                    }
                                    subFolderDriveItems = subFolderDriveItems.NextPageRequest == null ? null : await subFolderDriveItems.NextPageRequest.GetAsync();
                                }
                            }
                        }
                    }
                    sharedDriveItems = sharedDriveItems.NextPageRequest == null ? null : await sharedDriveItems.NextPageRequest.GetAsync();
                }

            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Reached only when no shared folder and subfolder match the names and owner.
            return null;
        }

        /// <summary>
        /// Lists every child of a folder in another user's drive across all pages, like
        /// GetFilesAsync. Each item is stamped with the drive id and IsSharedWithMe so it can be
        /// passed back to the shared methods. Failures propagate.
        /// </summary>
        public async Task<List<OneDriveFileItem>> GetSharedWithMeFilesAsync(string parentDriveId, string folderId)
        {
            List<OneDriveFileItem> dataFileList = new List<OneDriveFileItem>();
            try
            {
                IDriveItemChildrenCollectionPage dataFiles = await AuthenticationHelper.GetAuthenticatedClient().Drives[parentDriveId].Items[folderId].Children.Request().GetAsync();

                // Graph returns the children a page at a time; each next page is read in turn.
                while (dataFiles != null)
                {
                    foreach (DriveItem dataFile in dataFiles)
                    {
                        string name = dataFile.Name;

                        if (dataFile.Folder == null)
                        {
                            dataFileList.Add(new OneDriveFileItem
                            {
                                Id = dataFile.Id,
                                FileName = dataFile.Name == null ? "" : dataFile.Name,
                                Description = dataFile.Description,
                                IsFolder = false,
                                DriveId = parentDriveId,
                                IsSharedWithMe = true
                            });
                        }
                        else
                        {
                            dataFileList.Add(new OneDriveFileItem
                            {
                                Id = dataFile.Id,
                                FileName = dataFile.Name == null ? "" : dataFile.Name,
                                Description = dataFile.Description,
                                IsFolder = true,
                                DriveId = parentDriveId,
                                IsSharedWithMe = true
                            });
                        }
                    }
                    // The loop ends when Graph gives no next page.
                    dataFiles = dataFiles.NextPageRequest == null ? null : await dataFiles.NextPageRequest.GetAsync();
                }
                return dataFileList;
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Downloads a file's content from another user's drive. As in GetFileAsync, a missing id
        /// fails at the metadata request before the download, and the stream is not disposed here.
        /// </summary>
        public async Task<Stream> GetSharedWithMeFileAsync(string parentDriveId, string fileId)
        {
            try
            {
                GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
                var requestName = graphClient.Drives[parentDriveId].Items[fileId].Request().Select("id, Name");
                DriveItem remoteDriveItem = await requestName.GetAsync();
                return await graphClient.Drives[parentDriveId].Items[fileId].Content.Request().GetAsync();
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Looks up a child by name inside a folder of another user's drive. A Graph error returns
        /// null, while other exceptions propagate. The result carries the drive id for later shared
        /// calls.
        /// </summary>
        public async Task<OneDriveFileItem> GetSharedWithMeSubFolderAsync(string parentDriveId, string id, string subFolderName)
        {
            try
            {
                DriveItem driveItem = await AuthenticationHelper.GetAuthenticatedClient().Drives[parentDriveId].Items[id].ItemWithPath(subFolderName).Request().GetAsync();
                if (driveItem != null)
                {
                    return new OneDriveFileItem
                    {
                        Id = driveItem.Id,
                        FileName = driveItem.Name,
                        Description = Convert.ToString(driveItem.CreatedDateTime),
                        IsFolder = driveItem.Folder != null,
                        ParentId = driveItem?.ParentReference?.Id,
                        IsSharedWithMe = true,
                        DriveId = parentDriveId
                    };
                }
            }
            catch (Microsoft.Graph.ServiceException)
            {
                return null;
            }
            catch (Exception e)
            {
                throw e;
            }

            return null;
        }

        /// <summary>
        /// Creates a folder under a folder of another user's drive and returns it marked as shared,
        /// with the drive id. Every exception is rethrown.
        /// </summary>
        public async Task<OneDriveFileItem> CreateSharedWithMeSubFolderAsync(string parentDriveId, string id, string subFolderName)
        {
            try
            {
                GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
                DriveItem newFolder = new DriveItem
                {
                    Name = subFolderName,
                    Folder = new Folder
                    {
                    }
                };
                DriveItem driveItem = await graphClient.Drives[parentDriveId].Items[id].Children.Request().AddAsync(newFolder);
                OneDriveFileItem item = new OneDriveFileItem
                {
                    Id = driveItem.Id,
                    FileName = driveItem.Name,
                    Description = Convert.ToString(driveItem.CreatedDateTime),
                    IsFolder = driveItem.Folder != null,
                    ParentId = driveItem?.ParentReference?.Id,
                    IsSharedWithMe = true,
                    DriveId = parentDriveId
                };
                if (driveItem != null)
                {
                    return item;
                }
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }

            return null;
        }

        /// <summary>
        /// Deletes an item by id in another user's drive; DeleteSharedWithMeFolderAsync makes the
        /// same request.
        /// </summary>
        public async Task DeleteSharedWithMeFileAsync(string parentDriveId, string fileId)
        {
            try
            {
                await AuthenticationHelper.GetAuthenticatedClient().Drives[parentDriveId].Items[fileId].Request().DeleteAsync();
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Deletes an item by id in another user's drive; DeleteSharedWithMeFileAsync makes the
        /// same request.
        /// </summary>
        public async Task DeleteSharedWithMeFolderAsync(string parentDriveId, string folderId)
        {
            try
            {
                await AuthenticationHelper.GetAuthenticatedClient().Drives[parentDriveId].Items[folderId].Request().DeleteAsync();
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Like CreateFileAsync but on another user's drive, using the same 4194304-byte split
        /// between one PUT and an upload session. Unlike CreateFileAsync, Graph errors are
        /// swallowed too, so every failure shows only as false.
        /// </summary>
        public async Task<bool> CreateSharedWithMeFileAsync(string parentDriveId, string folderId, string filename, Stream contentStream, long fileLength)
        {
            bool ret = false;
            try
            {
                GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
                // Cannot upload file >= 4mb in a single request

                if (fileLength < (4 * 1024 * 1024))
                {
                    DriveItem newDriveItem = await graphClient.Drives[parentDriveId].Items[folderId].ItemWithPath(filename).Content.Request().PutAsync<DriveItem>(contentStream);
                    if (newDriveItem != null)
                    {
                        return true;
                    }
                }
                else
                {
                    // This wrapper swaps in the drive id and catches its own errors, so a failed
                    // large upload returns false.
                    ret = await UploadSharedWithMeBigFileAsync(parentDriveId, folderId, filename, contentStream);
                }
            }
            catch (Microsoft.Graph.ServiceException)
            {
            }
            catch (Exception)
            {

            }
            return ret;
        }

        /// <summary>
        /// Uploads a byte array in one PUT into a folder of another user's drive, with no size
        /// check. Every exception is swallowed, so a failure shows only as false.
        /// </summary>
        public async Task<bool> CreateSharedWithMeFileAsync(string parentDriveId, string folderId, string filename, byte[] byteArray)
        {
            try
            {
                GraphServiceClient graphClient = AuthenticationHelper.GetAuthenticatedClient();
                using (System.IO.MemoryStream fileContentStream = new System.IO.MemoryStream(byteArray))
                {
                    DriveItem newDriveItem = await graphClient.Drives[parentDriveId].Items[folderId].ItemWithPath(filename).Content.Request().PutAsync<DriveItem>(fileContentStream);
                    if (newDriveItem != null)
                    {
                        return true;
                    }
                }
            }
            catch (Microsoft.Graph.ServiceException)
            {
            }
            catch (Exception)
            {

            }
            // Reached when Graph returns no item or after any exception.
            return false;
        }
    }
}
