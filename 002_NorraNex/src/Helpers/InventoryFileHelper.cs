/*
 * Copies inventories between OneDrive and the phone's SQLite database in both directions.
 * LoadInventory downloads a JSON file from the Prepared folder. LoadInventoryFromStreamReader then
 * saves its header, fields, selections and assets inside one transaction, so a failed load leaves
 * nothing behind. UploadInventory rebuilds the same JSON shape from the database, writes it to a
 * temporary file and uploads it with the assets' photos. Both directions share one
 * OneDriveFileHelper and the inventory's recorded FolderId and DriveId, so the upload goes to the
 * drive the file came from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NorraNex.Models;
using NorraNex.Models.Conversion;
using NorraNex.Models.DBEntities;
using NorraNex.Models.FileEntities;
using NorraNex.Services;
using Xamarin.Forms;

namespace NorraNex.Helpers
{
    /// <summary>
    /// Moves inventories between OneDrive and the phone: LoadInventory downloads a prepared file
    /// into SQLite; UploadInventory writes the inventory back as a file, with its photos, into the
    /// Completed folder of the drive it came from.
    /// </summary>
    public static class InventoryFileHelper
    {
        /// <summary>
        /// One helper instance serves every load and upload.
        /// </summary>
        private static readonly OneDriveFileHelper _fileHelper = new OneDriveFileHelper();

        /// <summary>
        /// Downloads the file from the own drive or, when IsSharedWithMe, from the item's drive, and
        /// loads it. False when the content is not an inventory the app can load; Graph service
        /// errors reach the caller.
        /// </summary>
        public static async Task<bool> LoadInventory(OneDriveInventoryItem fileitem)
        {
            // The inventory folder (parent of Prepared) is recorded so the upload finds its
            // Completed folder on the same drive, whatever Settings say by then.
            OneDriveFileItem preparedFolder;
            Stream stream;
            if (fileitem.IsSharedWithMe)
            {
                // For a shared file, the Prepared folder is looked up on the selected owner's
                // drive rather than by a path on the own drive.
                preparedFolder = await _fileHelper.GetSharedWithMeDriveItemMetadataAsync(App.GetCurrentPropertyAsString("SelectedOwner"), App.OneDriveInventoryFolder, App.OneDriveInventoryPreparedFolder);
                stream = await _fileHelper.GetSharedWithMeFileAsync(fileitem.DriveId, fileitem.FileId);
            }
            else
            {
                preparedFolder = await _fileHelper.GetDriveItemMetadataByPathAsync(App.OneDriveInventoryFolder + "/" + App.OneDriveInventoryPreparedFolder);
                stream = await _fileHelper.GetFileAsync(fileitem.FileId);
            }

            // A missing download or folder returns false before any database work starts.
            if (stream == null || preparedFolder == null)
            {
                return false;
            }

            // A null DriveId marks the own drive, and GetCompletedFolder relies on that to choose
            // the own-drive calls.
            var ainv = new Inventory
            {
                FileIdentifier = fileitem.FileId,
                DownloadFileName = fileitem.FileName,
                DriveId = fileitem.IsSharedWithMe ? fileitem.DriveId : null,
                FolderId = preparedFolder.ParentId
            };

            // Disposing the reader also closes the downloaded stream.
            using (var sr = new StreamReader(stream))
            {
                try
                {
                    // The false results from the loader have either rolled back themselves or
                    // returned before the transaction began.
                    return LoadInventoryFromStreamReader(sr, ainv);
                }
                catch (Exception ex)
                {
                    // A file with missing or unknown values throws part way; nothing of it stays.
                    App.DAUtil.RollbackTransaction();
                    // The method name goes in as the event's key and the exception message as its
                    // text.
                    LogHelper.LogEvent(CALVITORNamedConstants.ExceptionInventoryLoadFail, "LoadInventory", ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads the whole stream as one InventoryFileItem, ignoring JSON members the type lacks.
        /// Malformed JSON, or a result that deserializes to null, gives false with invOut left
        /// null.
        /// </summary>
        private static bool ImportDataFile(StreamReader sr, out InventoryFileItem invOut)
        {
            invOut = null;

            if (sr == null)
            {
                return false;
            }

            JsonSerializer serializer = new JsonSerializer
            {
                MissingMemberHandling = MissingMemberHandling.Ignore
            };

            try
            {
                invOut = (InventoryFileItem)serializer.Deserialize(sr, typeof(InventoryFileItem));
            }
            catch
            {
                return false;
            }

            if (invOut == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills ainv (which already holds where the file came from) from the file's header and
        /// saves it with its fields, selections and assets.
        /// </summary>
        private static bool LoadInventoryFromStreamReader(StreamReader sr, Inventory ainv)
        {
            if (!ImportDataFile(sr, out var invItem))
            {
                return false;
            }

            if (invItem == null)
            {
                return false;
            }

            ainv.FasInventoryId = invItem.TrackingID;
            ainv.Name = invItem.Name;
            ainv.InventoryType = InventoryType.ConvertFileValueToReaderValue(invItem.InventoryType);
            // A loaded inventory always starts as "Not-begun", whatever the file's own state.
            ainv.Status = "Not-begun";
            ainv.CreationDate = invItem.CreationDate;
            ainv.UpdateDate = invItem.UpdateDate;
            ainv.User = invItem.User;
            ainv.UserId = invItem.UserId;

            // The transaction starts only after the header is mapped, so a conversion that throws
            // above happens outside it.
            App.DAUtil.BeginTransaction();

            // save inventory
            var invId = App.DAUtil.SaveInventory(ainv);
            // The children's id is read back from ainv after the save, not taken from the returned
            // value.
            invId = ainv.InventoryId;

            // save fields
            var arrfield = new List<Field>();
            // cnt picks out the first field, clevel numbers the Level slots (1 to 2) and cvfield
            // numbers the asset data slots (1 to 11).
            var cnt = 0;
            var clevel = 1;
            var cvfield = 1;

            // A null FieldList throws here, and LoadInventory catches it and rolls back.
            foreach (var fvField in invItem.FieldList)
            {
                var afield = new Field
                {
                    InventoryId = invId,
                    FieldName = fvField.FieldName,
                    DataType = FieldDataType.ConvertFileValueToReaderValue(fvField.FieldType),
                    HasSelection = fvField.SelectionList != null && fvField.SelectionList.Count > 0 ? true : false,
                    Mask = Mask.ConvertFileValueToReaderValue(fvField.Mask, FieldDataType.ConvertFileValueToReaderValue(fvField.FieldType)),
                    Prompt = fvField.FieldName
                };

                // The first field always becomes the tag, whatever its flags say.
                if (cnt == 0)
                {
                    afield.FieldType = "Tag";
                    afield.AssetFieldOriginalIdentifier = (int)Asset.GetTagValueOriginalIdentifier();
                    afield.AssetFieldUpdatedIdentifier = (int)Asset.GetTagValueUpdatedIdentifier();
                    afield.AssetFieldOriginalName = Asset.GetAssetFieldNameFromIdentifier((Asset.AssetValueFields)afield.AssetFieldOriginalIdentifier);
                    afield.AssetFieldUpdatedName = Asset.GetAssetFieldNameFromIdentifier((Asset.AssetValueFields)afield.AssetFieldUpdatedIdentifier);
                }
                else if (fvField.IsLevelField == true && clevel < 3 && ainv.InventoryType == "Baseline")
                {
                    afield.FieldType = "Level";
                    afield.AssetFieldOriginalIdentifier = (int)Asset.GetTrackingLevelOriginalIdentifier(clevel);
                    afield.AssetFieldUpdatedIdentifier = (int)Asset.GetTrackingLevelUpdatedIdentifier(clevel);
                    afield.AssetFieldOriginalName = Asset.GetAssetFieldNameFromIdentifier((Asset.AssetValueFields)afield.AssetFieldOriginalIdentifier);
                    afield.AssetFieldUpdatedName = Asset.GetAssetFieldNameFromIdentifier((Asset.AssetValueFields)afield.AssetFieldUpdatedIdentifier);
                    clevel++;
                }
                else if (cvfield < 12)
                {
                    afield.FieldType = "AssetData";
                    afield.AssetFieldOriginalIdentifier = (int)Asset.GetAssetFieldOriginalIdentifier(cvfield);
                    afield.AssetFieldUpdatedIdentifier = (int)Asset.GetAssetFieldUpdatedIdentifier(cvfield);
                    afield.AssetFieldOriginalName = Asset.GetAssetFieldNameFromIdentifier((Asset.AssetValueFields)afield.AssetFieldOriginalIdentifier);
                    afield.AssetFieldUpdatedName = Asset.GetAssetFieldNameFromIdentifier((Asset.AssetValueFields)afield.AssetFieldUpdatedIdentifier);
                    cvfield++;
                }
                else
                {
                    App.DAUtil.RollbackTransaction();
                    return false;
                }

                // The selections below read afield.FieldId after this save.
                App.DAUtil.SaveField(afield);

                // checking selections
                if (afield.HasSelection)
                {
                    foreach (var ss in fvField.SelectionList)
                    {
                        var aselection = new Selection();
                        aselection.InventoryId = afield.InventoryId;
                        aselection.FieldId = afield.FieldId;
                        aselection.SelectionValue = ss;
                        App.DAUtil.SaveSelection(aselection);
                    }
                }

                // arrfield keeps file order, so each asset's values are matched to fields by
                // position.
                arrfield.Add(afield);
                cnt++;
            }

            // saving asset values
            if (invItem.AssetList != null && invItem.AssetList.Count > 0)
            {
                foreach (var assfile in invItem.AssetList)
                {
                    var adata = new Asset
                    {
                        InventoryId = invId,
                        Status = "N"
                    };

                    // Index 0 is the tag field. If assets come with an empty FieldList, this index
                    // throws, and the load is rolled back.
                    var fieldIndex = 0;

                    var tagOriginalIdentifier = (Asset.AssetValueFields)arrfield[fieldIndex].AssetFieldOriginalIdentifier;
                    var tagUpdatedIdentifier = (Asset.AssetValueFields)arrfield[fieldIndex].AssetFieldUpdatedIdentifier;

                    adata.SetOriginalValue(tagOriginalIdentifier, assfile.TagField.Original);
                    // The updated value starts as a copy of the original, for both the tag and
                    // each field.
                    adata.SetUpdatedValue(tagUpdatedIdentifier, assfile.TagField.Original);
                    fieldIndex++;

                    // Values map to fields 1, 2 and so on in order. More values than fields throws
                    // and rolls back the load, while fewer leave the remaining slots unset.
                    foreach (var valueFileItem in assfile.FieldValues)
                    {
                        var originalIdentifier = (Asset.AssetValueFields)arrfield[fieldIndex].AssetFieldOriginalIdentifier;
                        var updatedIdentifier = (Asset.AssetValueFields)arrfield[fieldIndex].AssetFieldUpdatedIdentifier;

                        adata.SetOriginalValue(originalIdentifier, valueFileItem.Original);
                        adata.SetUpdatedValue(updatedIdentifier, valueFileItem.Original);
                        fieldIndex++;
                    }

                    App.DAUtil.SaveAsset(adata);
                }
            }

            // The commit happens only after every field, selection and asset is saved.
            App.DAUtil.CommitTransaction();
            return true;
        }

        /// <summary>
        /// Writes the inventory as an InventoryFileItem (every asset's original and updated values
        /// and status) to the temporary file, uploads it with the assets' photos into the Completed
        /// folder beside the inventory's Prepared folder on the drive it came from (creating
        /// Completed when missing), then marks the inventory Complete. False when a file did not go
        /// up; Graph service errors reach the caller.
        /// </summary>
        public static async Task<bool> UploadInventory(int inventoryId)
        {
            var inv = App.DAUtil.GetInventory(inventoryId);
            // Without a FolderId there is no Completed folder to target, so nothing is written.
            if (inv == null || string.IsNullOrEmpty(inv.FolderId))
            {
                return false;
            }

            var fileOps = DependencyService.Get<IInventoryFileOperations>();
            // The upload keeps the downloaded file's name.
            var uploadFileName = inv.DownloadFileName;
            // Photos are named after the inventory file, so photos of different inventories
            // cannot overwrite each other in the Completed folder.
            var photoPrefix = Path.GetFileNameWithoutExtension(uploadFileName) + "_";

            // Ordering by FieldId puts the field saved first (the tag) at the front, and Skip(1)
            // below relies on that.
            var fields = App.DAUtil.GetAllFields(inventoryId).OrderBy(f => f.FieldId).ToList();
            // Maps each photo's upload name to its local path; a repeated name keeps the last
            // path.
            var photos = new Dictionary<string, string>();
            // Masks are translated back to the file's characters, and fields without selections
            // get a null SelectionList.
            var invFile = new InventoryFileItem
            {
                TrackingID = inv.FasInventoryId,
                Name = inv.Name,
                InventoryType = InventoryType.ConvertReaderValueToFileValue(inv.InventoryType),
                CreationDate = inv.CreationDate,
                UpdateDate = DateTime.Now,
                User = inv.User,
                UserId = inv.UserId,
                FieldList = fields.Select(f => new FieldFileItem
                {
                    FieldName = f.FieldName,
                    FieldType = FieldDataType.ConvertReaderValueToFileValue(f.DataType),
                    IsLevelField = f.FieldType == FieldType.IREADER_LEVEL,
                    Mask = f.Mask?.Replace(Mask.IREADER_GENERALTEXTCHAR, Mask.IFILE_GENERALTEXTCHAR)
                        .Replace(Mask.IREADER_NUMERICCHAR, Mask.IFILE_NUMERICCHAR)
                        .Replace(Mask.IREADER_FORMATTEXTCHAR, Mask.IFILE_FORMATTEXTCHAR),
                    SelectionList = f.HasSelection ? App.DAUtil.GetAllSelectionsOrderBySelectionId(inventoryId, f.FieldId).Select(s => s.SelectionValue).ToList() : null
                }).ToList(),
                AssetList = App.DAUtil.GetAllAssets(inventoryId).Select(a =>
                {
                    string photoName = null;
                    // An asset without an image is written with a null ImagePath and adds no
                    // photo.
                    if (!string.IsNullOrEmpty(a.ImagePath))
                    {
                        // For example, file "Inv42.json" with image ".../IMG_1.jpg" gives
                        // "Inv42_IMG_1.jpg".
                        photoName = photoPrefix + Path.GetFileName(a.ImagePath);
                        photos[photoName] = a.ImagePath;
                    }

                    // Values follow FieldList: the tag first, then the other fields in order.
                    return new AssetFileItem
                    {
                        TagField = new AssetValueFileItem(a.TagValueOriginal, a.TagValueUpdated),
                        Status = a.Status,
                        FieldValues = fields.Skip(1).Select(f => new AssetValueFileItem(a[f.AssetFieldOriginalIdentifier], a[f.AssetFieldUpdatedIdentifier])).ToList(),
                        ImagePath = photoName
                    };
                }).ToList()
            };

            // The writer is disposed before the file is read back, so the JSON is complete on
            // disk.
            using (var writer = fileOps.CreateTemporaryInventoryFile(uploadFileName))
            {
                if (writer == null)
                {
                    return false;
                }
                new JsonSerializer { Formatting = Formatting.Indented }.Serialize(writer, invFile);
            }

            // The folder is found or created after the file is written and before any upload.
            var completed = await GetCompletedFolder(inv);

            using (var stream = fileOps.ReadTemporaryInventoryFile(uploadFileName))
            {
                // The inventory's DriveId goes along with the upload, and it is null for the own
                // drive.
                if (stream == null || !await _fileHelper.UploadBigFileAsync(completed.Id, uploadFileName, stream, inv.DriveId))
                {
                    return false;
                }
            }

            foreach (var photo in photos)
            {
                var bytes = fileOps.ReadImageFile(photo.Value);
                // A photo that can't be read is skipped and doesn't fail the upload.
                if (bytes == null)
                {
                    continue;
                }
                using (var stream = new MemoryStream(bytes))
                {
                    // A failed photo upload returns false after the inventory file is already up,
                    // leaving the inventory not Complete.
                    if (!await _fileHelper.UploadBigFileAsync(completed.Id, photo.Key, stream, inv.DriveId))
                    {
                        return false;
                    }
                }
            }

            // The status changes only after the file and every readable photo have uploaded.
            inv.Status = InventoryStatus.ISTATUS_COMPLETE;
            inv.UploadFileName = uploadFileName;
            App.DAUtil.SaveInventory(inv);

            return true;
        }

        /// <summary>
        /// The Completed folder under the inventory folder, on the own drive or the sharer's.
        /// </summary>
        private static async Task<OneDriveFileItem> GetCompletedFolder(Inventory inv)
        {
            // A null DriveId was set at load for files from the own drive.
            if (inv.DriveId == null)
            {
                // The subfolder is created only when the lookup returns null; the same holds for
                // the shared drive below.
                return await _fileHelper.GetSubFolderAsync(inv.FolderId, App.OneDriveInventoryCompleteFolder)
                    ?? await _fileHelper.CreateSubFolderAsync(inv.FolderId, App.OneDriveInventoryCompleteFolder);
            }

            return await _fileHelper.GetSharedWithMeSubFolderAsync(inv.DriveId, inv.FolderId, App.OneDriveInventoryCompleteFolder)
                ?? await _fileHelper.CreateSharedWithMeSubFolderAsync(inv.DriveId, inv.FolderId, App.OneDriveInventoryCompleteFolder);
        }
    }
}
