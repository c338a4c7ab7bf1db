/*
 * Keeps one SQLite connection, obtained from the platform's ISQLite service, and builds most
 * inventory, asset, field, selection and level-field-value reads and writes on a small set of
 * generic wrappers. The wrappers swallow exceptions and return 0, null or default, so callers see
 * a failure as an empty or zero result. Save methods update when the id is above zero and insert
 * otherwise; SaveInventory and SaveAsset then read the new id with last_insert_rowid on the same
 * connection. Callers needing several writes to land together bracket them with BeginTransaction
 * and CommitTransaction or RollbackTransaction; DeleteInventory(int) opens its own transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SQLite;
using Xamarin.Forms;

using NorraNex.Models.DBEntities;
using NorraNex.Models.Conversion;

namespace NorraNex.Services
{
    public class DataAccess
    {
        /// <summary>
        /// The single connection every method uses; transactions and last_insert_rowid are scoped
        /// to it.
        /// </summary>
        private SQLiteConnection dbConn;

        /// <summary>
        /// CreateTable leaves an existing table in place, so running this on every construction is
        /// harmless for tables.
        /// </summary>
        public DataAccess()
        {
            dbConn = DependencyService.Get<ISQLite>().GetConnection();

            dbConn.CreateTable<Inventory>();
            dbConn.CreateTable<Asset>();
            dbConn.CreateTable<Field>();
            dbConn.CreateTable<Selection>();
            dbConn.CreateTable<LevelFieldValue>();
            dbConn.CreateTable<LogEntry>();

            // The index statements have no IF NOT EXISTS, so on a database that already has them
            // the first statement throws and the empty catch skips the rest; on a fresh database
            // all four run.
            try
            {
                dbConn.Execute("CREATE INDEX Field_InvField ON Field (InventoryId, FieldId)");
                dbConn.Execute("CREATE INDEX Asset_InvAsset ON Asset (InventoryId, AssetId)");
                dbConn.Execute("CREATE INDEX Selection_InvFieldSelection ON Selection (InventoryId, FieldId, SelectionId)");
                dbConn.Execute("CREATE INDEX LevelFieldValue_InvField ON LevelFieldValue (InventoryId, FieldId, LevelFieldValueId)");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike the wrappers, exceptions from the connection reach the caller; the result is
        /// always true. Writes made through this class until CommitTransaction or
        /// RollbackTransaction belong to the transaction.
        /// </summary>
        public bool BeginTransaction()
        {
            dbConn.BeginTransaction();

            return true;
        }

        public bool CommitTransaction()
        {
            dbConn.Commit();

            return true;
        }

        public bool RollbackTransaction()
        {
            dbConn.Rollback();

            return true;
        }

        //******************************************* GENERIC OPERATIONS ********************************************//

        public int Update(Object obj)
        {
            // Returns the number of rows updated; 0 means no row matched the object's primary key
            // or the update threw.
            try
            {
                return dbConn.Update(obj);
            }
            catch (Exception ex)
            {
            }

            return 0;
        }

        /// <summary>
        /// Returns the number of rows added (0 if the insert threw), not the new id; read that with
        /// GetLastInsertedID.
        /// </summary>
        public int Insert(Object obj)
        {
            try
            {
                return dbConn.Insert(obj);
            }
            catch (Exception ex)
            {
            }

            return 0;
        }

        /// <summary>
        /// Deletes by the object's primary key; 0 covers both no matching row and an exception.
        /// </summary>
        public int Delete(Object obj)
        {
            try
            {
                return dbConn.Delete(obj);
            }
            catch (Exception ex)
            {
            }

            return 0;
        }

        /// <summary>
        /// Runs SQL text built by the caller. Returns null, not an empty list, when the query
        /// throws, so callers must check for null before counting or indexing.
        /// </summary>
        public List<T> Query<T>(string sql) where T : new()
        {
            try
            {
                return dbConn.Query<T>(sql);
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        /// <summary>
        /// Binds each ? to the next argument in order, so values go in as parameters instead of
        /// being spliced into the SQL text.
        /// </summary>
        private List<T> QueryWithParams<T>(string sql, params object[] args) where T : new()
        {
            try
            {
                return dbConn.Query<T>(sql, args);
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Reads the first column of the first row; if the query throws the result is default(T),
        /// which for int is 0 and looks like an empty count.
        /// </summary>
        public T ExecuteScalar<T>(string sql)
        {
            try
            {
                return dbConn.ExecuteScalar<T>(sql);
            }
            catch(Exception ex)
            {
            }

            return default(T);
        }

        private T ExecuteScalarWithParams<T>(string sql, params object[] args)
        {
            try
            {
                return dbConn.ExecuteScalar<T>(sql, args);
            }
            catch (Exception)
            {
            }

            return default(T);
        }

        /// <summary>
        /// A missing row and an exception both give default(T), which is null for a class type.
        /// </summary>
        public T Find<T>(object pk) where T : new()
        {
            try
            {
                return dbConn.Find<T>(pk);
            }
            catch (Exception ex)
            {
            }

            return default(T);
        }

        //******************************************* INVENTORYITEM OPERATIONS ********************************************//

        public List<Inventory> GetAllInventories()
        {
            return Query<Inventory>("Select * From [Inventory]");
        }

        public int GetNumOfInventories()
        {
            return ExecuteScalar<int>("Select Count(*) From [Inventory]");
        }

        /// <summary>
        /// A null status is sent as an empty string, so it counts rows whose Status is empty, not
        /// rows where it is NULL.
        /// </summary>
        public int GetNumOfInventoriesByStatus(string status)
        {
            return ExecuteScalarWithParams<int>("Select Count(*) From [Inventory] Where Status = ?", status ?? "");
        }

        /// <summary>
        /// True when at least one inventory has exactly this name; null is checked as the empty
        /// string.
        /// </summary>
        public bool IsInventoryNameExist(string name)
        {
            return (ExecuteScalarWithParams<int>("Select Count(*) From [Inventory] Where Name = ?", name ?? "") > 0);
        }

        public Inventory GetInventory(int inventoryId)
        {
            return Find<Inventory>(inventoryId);
        }

        /// <summary>
        /// Ids of zero or below skip the query and give 0; otherwise this is the same count as
        /// GetNumOfAssets.
        /// </summary>
        public int GetInvAssetCount(int inventoryId)
        {
            int assetCount = 0;

            if (inventoryId > 0)
            {
                assetCount = ExecuteScalar<int>(string.Format("Select Count(*) from [Asset] Where InventoryId = {0}", inventoryId));
            }

            return assetCount;
        }

        /// <summary>
        /// An id above zero means the row exists and is updated; otherwise it is inserted. The new
        /// id is read with last_insert_rowid, so no other insert on this connection may happen in
        /// between. Returns 0 when the update or insert fails.
        /// </summary>
        public int SaveInventory(Inventory inventory)
        {
            if (inventory.InventoryId > 0)
            {
                if (Update(inventory) > 0)
                {
                    return inventory.InventoryId;
                }
            }
            else
            {
                if (Insert(inventory) > 0)
                {
                    return GetLastInsertedID();
                }
            }

            return 0;
        }

        /// <summary>
        /// Deletes only the Inventory row by its key; the overload taking an id also removes rows
        /// in the other tables that carry the same InventoryId.
        /// </summary>
        public int DeleteInventory(Inventory inventory)
        {
            return Delete(inventory);
        }

        //Delete all Assets and Fields associated with the specified InventoryId; a statement that
        //fails rolls all of them back and returns false
        public bool DeleteInventory(int inventoryId)
        {
            // Uses dbConn.Execute directly so that a failing statement throws into the catch,
            // which undoes the deletes already run.
            dbConn.BeginTransaction();

            try
            {
                dbConn.Execute(string.Format("Delete from [Asset] Where InventoryId = {0}", inventoryId));
                dbConn.Execute(string.Format("Delete from [Selection] Where InventoryId = {0}", inventoryId));
                dbConn.Execute(string.Format("Delete from [LevelFieldValue] Where InventoryId = {0}", inventoryId));
                dbConn.Execute(string.Format("Delete from [Field] Where InventoryId = {0}", inventoryId));
                dbConn.Execute(string.Format("Delete from [Inventory] Where InventoryId = {0}", inventoryId));

                dbConn.Commit();
            }
            catch (Exception)
            {
                dbConn.Rollback();
                return false;
            }

            return true;
        }

        public int EditInventory(Inventory inventory)
        {
            return Update(inventory);
        }

        //******************************************* ASSET OPERATIONS ********************************************//

        public List<Asset> GetAllAssets(int inventoryId)
        {
            return Query<Asset>(string.Format("Select * From [Asset] Where InventoryId = {0}", inventoryId));
        }

        /// <summary>
        /// LIMIT and OFFSET select one page: limit 20 with offset 40 returns the 41st to 60th
        /// matching rows. No ORDER BY is given, so pages follow SQLite's own row order.
        /// </summary>
        public List<Asset> GetPaginateAssets(int inventoryId, int limit, int offset)
        {
            return Query<Asset>(string.Format("Select * From [Asset] Where InventoryId = {0} LIMIT {1} OFFSET {2}", inventoryId, limit, offset));
        }

        /// <summary>
        /// The generated condition is wrapped in parentheses so its ORs stay under the InventoryId
        /// filter: "x" gives Where InventoryId = 3 And ([TagValueUpdated] Like '%x%' OR ...).
        /// </summary>
        public List<Asset> SearchForAssets(int inventoryId, string searchText)
        {
            string searchSql = GetSearchForAssetsSql(searchText);
            StringBuilder sqlStr = new StringBuilder(string.Format("Select * from [Asset] Where InventoryId = {0} And ({1})", inventoryId, searchSql));

            return Query<Asset>(sqlStr.ToString()); 
        }

        /// <summary>
        /// Same filter as SearchForAssets with LIMIT and OFFSET appended after the closing
        /// parenthesis, so the pages together cover what GetNumOfSearchForAssets counts.
        /// </summary>
        public List <Asset> SearchForPaginateAssets(int inventoryId, string searchText, int limit, int offset)
        {
            string searchSql = GetSearchForAssetsSql(searchText);
            StringBuilder sqlStr = new StringBuilder(string.Format("Select * from [Asset] Where InventoryId = {0} And ({1})", inventoryId, searchSql));
            sqlStr.Append(string.Format("LIMIT {0} OFFSET {1}", limit, offset));

            return Query<Asset>(sqlStr.ToString());
        }

        public int GetNumOfAssets(int inventoryId)
        {
            return ExecuteScalar<int>(string.Format("Select Count(*) From [Asset] Where InventoryId = {0}", inventoryId));
        }

        public int GetNumOfSearchForAssets(int inventoryId, string searchText)
        {
            string searchSql = GetSearchForAssetsSql(searchText);
            StringBuilder sqlStr = new StringBuilder(string.Format("Select Count(*) from [Asset] Where InventoryId = {0} And ({1})", inventoryId, searchSql));

            return ExecuteScalar<int>(sqlStr.ToString());
        }

        /// <summary>
        /// One row per distinct Status; the aliases Name and Count fill the NameCountPair
        /// properties by column name. Two assets with status A and one with B give (A, 2) and (B,
        /// 1).
        /// </summary>
        public List<NameCountPair> GetNumOfAssetsByStatus(int inventoryId)
        {
            return Query<NameCountPair>(string.Format("Select Status As Name, Count(AssetId) As Count From [Asset] Where InventoryId = {0} Group By Status", inventoryId));
        }

        /// <summary>
        /// An id above zero is updated and returned; otherwise the asset is inserted and
        /// last_insert_rowid is returned. 0 means the update matched no row or a step failed.
        /// </summary>
        public int SaveAsset(Asset asset)
        {
            if (asset.AssetId > 0)
            {
                if (Update(asset) > 0)
                {
                    return asset.AssetId;
                }
            }
            else
            {
                if (Insert(asset) > 0)
                {
                    return GetLastInsertedID();
                }
            }

            return 0;
        }

        /// <summary>
        /// last_insert_rowid belongs to the connection and reports the latest successful insert, so
        /// it must be read straight after the insert it belongs to; 0 if nothing was inserted yet
        /// or the query failed.
        /// </summary>
        public int GetLastInsertedID()
        {
            return ExecuteScalar<int>("Select last_insert_rowid()");
        }

        /// <summary>
        /// Loads the row first so Delete gets a full object; false when no asset has this id or
        /// nothing was deleted.
        /// </summary>
        public bool DeleteAsset(int assetId)
        {
            Asset asset = GetAsset(assetId);

            if (asset != null)
            {
                return Delete(asset) > 0;
            }

            return false;
        }

        public int DeleteAsset(Asset asset)
        {
            return Delete(asset);
        }

        public int EditAsset(Asset asset)
        {
            return Update(asset);
        }

        public Asset GetAsset(int id)
        {
            return Find<Asset>(id);
        }

        /// <summary>
        /// Matches the updated tag value exactly; when several assets share it, the first row
        /// SQLite returns is used.
        /// </summary>
        public Asset GetAssetByTagValue(int inventoryId, string tagValue)
        {
            string searchStr = "Select * From [Asset] Where InventoryId = ? And TagValueUpdated = ?";

            List<Asset> assetList = QueryWithParams<Asset>(searchStr, inventoryId, tagValue ?? "");

            if (assetList == null || assetList.Count <= 0)
            {
                return null; // Not found
            }

            return assetList[0];
        }

        /// <summary>
        /// Counts other assets in the inventory holding this tag, leaving out assetID so re-saving
        /// an asset with its own tag passes. Tag "A1" on asset 7 gives true for assetID 7 and false
        /// for assetID 9. A failing query returns 0 and reads as unique.
        /// </summary>
        public bool IsTagValueUnique(int inventoryID, string tagValueToCheck, int assetID)
        {
            string searchStr = "Select Count(*) From [Asset] Where InventoryId = ? And TagValueUpdated = ? And AssetId <> ?";
            if (ExecuteScalarWithParams<int>(searchStr, inventoryID, tagValueToCheck ?? "", assetID) <= 0)
            {
                return true;
            }

            return false;
        }

        //Private function to generate search sql based on searchText
        private string GetSearchForAssetsSql(string searchText)
        {
            // Builds only the condition, without Where. Status names come from
            // AssetStatus.TranslateDescriptionToName; an empty result there adds no status test.
            StringBuilder sqlStr = new StringBuilder();

            // An exact, case-sensitive "Status: ..." string filters on status alone, with no text
            // search.
            if (searchText == "Status: New" || searchText == "Status: Found" || searchText == "Status: Not Found")
            {
                string assetStatus = "";

                if ( searchText == "Status: New" )
                {
                    assetStatus = AssetStatus.TranslateDescriptionToName("New");
                }
                else if (searchText == "Status: Found")
                {
                    assetStatus = AssetStatus.TranslateDescriptionToName("Found");
                }
                else if (searchText == "Status: Not Found")
                {
                    assetStatus = AssetStatus.TranslateDescriptionToName("Not Found");
                }

                if (assetStatus.Length > 0)
                {  
                    sqlStr.Append(string.Format("[Status] = '{0}'", assetStatus));
                }
            }
            else
            {
                string assetStatus = "";

                // Free text equal to a status description, ignoring case, also matches assets in
                // that status: "found" gives [Status] = '<name>' OR followed by the text tests.
                if (searchText.ToUpper() == "Not Found".ToUpper())
                {
                    assetStatus = AssetStatus.TranslateDescriptionToName("Not Found");
                }
                else if (searchText.ToUpper() == "Found".ToUpper())
                {
                    assetStatus = AssetStatus.TranslateDescriptionToName("Found");
                }
                else if (searchText.ToUpper() == "New".ToUpper())
                {
                    assetStatus = AssetStatus.TranslateDescriptionToName("New");
                }

                if (assetStatus.Length > 0)
                {
                    sqlStr.Append(string.Format("[Status] = '{0}' OR ", assetStatus));
                }

                // Doubling each single quote keeps the text inside the SQL literal: O'Brien
                // becomes O''Brien.
                string escapedText = searchText.Replace("'", "''");

                // Substring match on the tag and the twelve updated value columns; the last term
                // has no OR, and its trailing space separates it from anything the caller appends.
                sqlStr.Append(string.Format("[TagValueUpdated] Like '%{0}%' OR ", escapedText));
                sqlStr.Append(string.Format("[Value1Updated] Like '%{0}%' OR ", escapedText));
                sqlStr.Append(string.Format("[Value2Updated] Like '%{0}%' OR ", escapedText));
                sqlStr.Append(string.Format("[Value3Updated] Like '%{0}%' OR ", escapedText));
                sqlStr.Append(string.Format("[Value4Updated] Like '%{0}%' OR ", escapedText));
                sqlStr.Append(string.Format("[Value5Updated] Like '%{0}%' OR ", escapedText));
                sqlStr.Append(string.Format("[Value6Updated] Like '%{0}%' OR ", escapedText));
                sqlStr.Append(string.Format("[Value7Updated] Like '%{0}%' OR ", escapedText));
                sqlStr.Append(string.Format("[Value8Updated] Like '%{0}%' OR ", escapedText));
                sqlStr.Append(string.Format("[Value9Updated] Like '%{0}%' OR ", escapedText));
                sqlStr.Append(string.Format("[Value10Updated] Like '%{0}%' OR ", escapedText));
                sqlStr.Append(string.Format("[Value11Updated] Like '%{0}%' OR ", escapedText));
                sqlStr.Append(string.Format("[Value12Updated] Like '%{0}%' ", escapedText));
            }

            return sqlStr.ToString();
        }

        //******************************************* FIELD OPERATIONS ********************************************//

        public List<Field> GetAllFields(int inventoryId)
        {
            return Query<Field>(string.Format("Select * From [Field] Where InventoryId = {0}", inventoryId));
        }

        /// <summary>
        /// FieldType is matched exactly as a parameter; null becomes the empty string.
        /// </summary>
        public List<Field> GetFieldsByFieldType(int inventoryId, string fieldType)
        {
            string searchStr = "Select * From [Field] Where InventoryId = ? And FieldType = ?";

            return QueryWithParams<Field>(searchStr, inventoryId, fieldType ?? "");
        }


        public int GetNumOfFields(int inventoryId)
        {
            return ExecuteScalar<int>(string.Format("Select Count(*) From [Field] Where InventoryId = {0}", inventoryId));
        }

        /// <summary>
        /// After an update this returns 0 whatever the update did; after an insert it returns
        /// Insert's row count, not the new FieldId.
        /// </summary>
        public int SaveField(Field field)
        {
            if (field.FieldId > 0)
            {
                Update(field);

                return 0;
            }

            return Insert(field);
        }

        public int DeleteField(Field field)
        {
            return Delete(field);
        }

        public int EditField(Field field)
        {
            return Update(field);
        }

        public List<Selection> GetAllSelections(int inventoryId, int fieldId)
        {
            return Query<Selection>(string.Format("Select * From [Selection] Where InventoryId = {0} And FieldId = {1}", inventoryId, fieldId));
        }

        public List<Selection> GetAllSelectionsOrderBySelectionId(int inventoryId, int fieldId)
        {
            return Query<Selection>(string.Format("Select * From [Selection] Where InventoryId = {0} And FieldId = {1} ORDER BY SelectionId", inventoryId, fieldId));
        }

        public int GetNumOfSelections(int inventoryId, int fieldId)
        {
            return ExecuteScalar<int>(string.Format("Select Count(*) From [Selection] Where InventoryId = {0} And FieldId = {1}", inventoryId, fieldId));
        }

        /// <summary>
        /// Same shape as SaveField: 0 after an update, Insert's row count after an insert.
        /// </summary>
        public int SaveSelection(Selection selection)
        {
            if (selection.SelectionId > 0)
            {
                Update(selection);

                return 0;
            }

            return Insert(selection);
        }

        public int DeleteSelection(Selection selection)
        {
            return Delete(selection);
        }

        public int EditSelection(Selection selection)
        {
            return Update(selection);
        }

        //******************************************* LEVEL FIELD VALUE OPERATIONS ********************************************//

        public LevelFieldValue GetLevelFieldValue(int inventoryId, int fieldId)
        {
            // The scalar takes the id from the first matching row, 0 when none matches or the
            // query fails; Find then loads that row, so null means no value is stored for this
            // field.
            int id = ExecuteScalar<int>(string.Format("Select LevelFieldValueId From [LevelFieldValue] Where InventoryId = {0} And FieldId = {1}", inventoryId, fieldId));

            if (id > 0)
            {
                return Find<LevelFieldValue>(id);
            }

            return null;
        }

        /// <summary>
        /// Upsert keyed on inventory and field: an existing row gets the new LevelValue and its id
        /// is returned; otherwise a row is inserted and Insert's row count is returned. Because it
        /// reads first, a second call for the same pair updates instead of adding a row.
        /// </summary>
        public int SaveLevelFieldValue(int inventoryId, int fieldId, string value)
        {
            LevelFieldValue levelFldValue = GetLevelFieldValue(inventoryId, fieldId);

            if (levelFldValue != null)
            {
                levelFldValue.LevelValue = value;

                Update(levelFldValue);

                return levelFldValue.LevelFieldValueId;
            }
            else
            {
                LevelFieldValue levelFieldVal = new LevelFieldValue
                {
                    InventoryId = inventoryId,
                    FieldId = fieldId,
                    LevelValue = value
                };

                return Insert(levelFieldVal);
            }
        }
    }
}
