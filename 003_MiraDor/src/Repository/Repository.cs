/*
 * Generic data access over a sqlite-net async connection. Each subclass fixes the row type and
 * must await Init before any other member is used, because every method reads _db. Besides the
 * basic CRUD for T, it holds read queries across the whole schema. Most join a base row to its
 * detail table filtered on App.AppLanguageID and map the columns, by alias, into display helper
 * classes. The transaction methods act on the connection returned by GetConnection.
 */
using MiraDor.Interfaces;
using MiraDor.Model;
using MiraDor.ViewModels;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MiraDor.Repository
{
    /// <summary>
    /// T is the mapped row type and Tkey is the key type for Get and Delete. sqlite-net needs new()
    /// to build result rows.
    /// </summary>
    public abstract class Repository<T, Tkey> where T : class, new()
    {
        /// <summary>
        /// Only Update takes this lock, and it applies to this instance only.
        /// </summary>
        private readonly AsyncLock _lock = new AsyncLock();

        /// <summary>
        /// Stays null until Init runs. Every data method uses it.
        /// </summary>
        private SQLiteAsyncConnection _db;

        /// <summary>
        /// Returns true when at least one row was written. For example, inserting a BaseModel with
        /// ID 5 twice returns true the first time and false the second, because the existing row is
        /// found and left alone.
        /// </summary>
        public async Task<bool> Insert(T newitem)
        {
            var rows = 0;

            // For BaseModel rows, an existing ID is skipped rather than breaking the primary key.
            // Other types are inserted without that check.
            if (newitem is BaseModel)
            {
                // FindAsync returns null when the key is absent, so a missing row is not an error
                // here.
                var item = await _db.FindAsync<T>((newitem as BaseModel).ID);
                if (item == null)
                    rows = await _db.InsertAsync(newitem);    
            }
            else
            {
                rows = await _db.InsertAsync(newitem);
            }
            
            return rows > 0;
        }

        /// <summary>
        /// Unlike the FindAsync calls in Insert and Delete, GetAsync throws when no row has this
        /// key.
        /// </summary>
        public async Task<T> Get(Tkey id)
        {
            var item = await _db.GetAsync<T>(id);

            return item;
        }

        public async Task<List<T>> GetAll()
        {
            var list = await _db.Table<T>().ToListAsync();
            return list;
        }

        /// <summary>
        /// Does nothing when the key is unknown, because the delete runs only after FindAsync finds
        /// the row.
        /// </summary>
        public async Task Delete(Tkey id)
        {
            var item = await _db.FindAsync<T>(id);

            if (item != null)
            {
                // The table name is T's class name, which is the default sqlite-net mapping when
                // no table name is set. For example, Repository<SystemTypes, int>.Delete(3) runs
                // delete from "SystemTypes" where "Id" = ? with 3 bound. SQLite matches "Id" to
                // the ID column without regard to case.
                var typeTest = typeof(T);
                var tableName = typeTest.Name;
                var sql = $"delete from \"{tableName}\" where \"Id\" = ?";
                await _db.ExecuteAsync(sql, id);
            }
        }

        /// <summary>
        /// UpdateAsync matches the stored row by primary key. The lock is released when the using
        /// block disposes it, even if the update throws.
        /// </summary>
        public async Task Update(T item)
        {
            using (await _lock.LockAsync())
            {
                await _db.UpdateAsync(item).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Active model types as ID plus Description in the current language, in SortOrder. The
        /// inner join drops any type that has no detail row for that language.
        /// </summary>
        public async Task<List<DisplayHelper>> GetModelTypes()
        {
            var sql = $" select mt.ID as ID, mtd.Description as Description from ModelTypes mt " +
            $" inner join ModelTypeDetails mtd on mt.ID = mtd.ModelTypeID where mtd.LanguageID = {App.AppLanguageID} and mt.IsActive=1 " +
            $" order by mt.SortOrder ";

            var list = await _db.QueryAsync<DisplayHelper>(sql);
            return list;
        }

        /// <summary>
        /// Same as GetModelTypes, but limited to types flagged IsEligibleForRefrigerantCalculator.
        /// </summary>
        public async Task<List<DisplayHelper>> GetModelTypesApplicableToRefrigerant()
        {
            var sql = $" select mt.ID as ID, mtd.Description as Description from ModelTypes mt " +
            $" inner join ModelTypeDetails mtd on mt.ID = mtd.ModelTypeID where mtd.LanguageID = {App.AppLanguageID} and mt.IsActive=1 and mt.IsEligibleForRefrigerantCalculator=1 " +
            $" order by mt.SortOrder ";

            var list = await _db.QueryAsync<DisplayHelper>(sql);
            return list;
        }

        /// <summary>
        /// Returns the error codes of one model type, with the code text aliased as Description so
        /// it fits DisplayHelper.
        /// </summary>
        public async Task<List<DisplayHelper>> GetErrorCodes(int modelTypeID)
        {
            var sql = $"select ID as ID,Code as Description from ErrorCodes where ModelTypeID = {modelTypeID}";

            var list = await _db.QueryAsync<DisplayHelper>(sql);
            return list;
        }

        /// <summary>
        /// Takes a comma-separated string of error code IDs and returns each code's localised fault
        /// text.
        /// </summary>
        public async Task<List<ErrorDisplayHelper>> GetErrorDescriptionList(string where)
        {
            // Drops empty entries and trims each ID. For example, " 3, 7,,9" gives "3", "7" and
            // "9", and null or empty input gives no IDs.
            var ids = (where ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(id => (object)id.Trim()).ToArray();
            // Builds one ? per ID, so the example above becomes "?,?,?". The ID values are then
            // bound as parameters and never pasted into the SQL.
            var placeholders = string.Join(",", ids.Select(id => "?"));

            // Each row carries the code, its fault description and, through a scalar subquery, the
            // label text of the 'ErrorCodeDetailPage-DescriptionOfFaultText' content block. All
            // three are in the current language, and the label is repeated on every row.
            var sql = $" select ec.Code as Code ," +
                $"ecd.FaultDescription as Description, " +
            $" (select cbd.Description from ContentBlocks cb " +
                $" inner join ContentBlockDetails cbd on cb.ID = cbd.ContentBlockID and cb.Code = 'ErrorCodeDetailPage-DescriptionOfFaultText' " +
                $" and cbd.LanguageID={App.AppLanguageID}) as DescriptionOfFaultText " +
            $" from ErrorCodes ec " +
            $" inner join ErrorCodeDetails ecd on ecd.ErrorCodeID = ec.ID " +
            $" where ec.ID in ({placeholders}) and ecd.LanguageID = {App.AppLanguageID}";

            var list = await _db.QueryAsync<ErrorDisplayHelper>(sql, ids);
            return list;
        }


        /// <summary>
        /// Returns each primary and secondary LED type pair for a model type and PCB type. LEDTypes
        /// and LEDTypeDetails are each joined twice, once per role, and both detail joins are
        /// filtered to the current language. The localised text goes into PrimaryDesc and
        /// SecondaryDesc, and the base Description into the …English columns.
        /// </summary>
        public async Task<List<ModelLEDTypeDisplayHelper>> GetModelLEDTypeList(int modelTypeId, int pcbTypeId)
        {
            var sql = $" select   prm.ID as PrimaryID,  prmd.Description as PrimaryDesc,  prm.Description as PrimaryDescEnglish,  scnd.ID as SecondaryID,  scndd.Description as SecondaryDesc,  scnd.Description as SecondaryDescEnglish " +
                        $" from ModelTypeLEDTypes mtlt" +
                        $" inner join LEDTypes prm on mtlt.PrimaryLEDTypeID = prm.ID" +
                        $" inner join LEDTypeDetails prmd on prm.ID = prmd.LEDTypeID" +
                        $" inner join LEDTypes scnd on mtlt.SecondaryLEDTypeID = scnd.ID" +
                        $" inner join LEDTypeDetails scndd on scnd.ID = scndd.LEDTypeID" +
                        $" where ModelTypeID = {modelTypeId} and mtlt.PCBTypeID = {pcbTypeId} and prmd.LanguageID = {App.AppLanguageID} and scndd.LanguageID = {App.AppLanguageID} ";


            var list = await _db.QueryAsync<ModelLEDTypeDisplayHelper>(sql);
            return list;
        }

        /// <summary>
        /// Returns the PCB types linked to a model type in the current language. The UNION adds one
        /// more row with ID 0 and the 'PCBTypesPage-EnterErrorCode' text, but only when that model
        /// type's IsErrorCodesShown is 1. UNION also removes duplicate rows.
        /// </summary>
        public async Task<List<DisplayHelper>> GetPCBTypes(int modelTypeId)
        {
            var sql = $" select mtpt.PCBTypeID as ID, ptd.Description as Description from ModelTypePCBTypes mtpt " +
                $" inner join PCBTypeDetails ptd on ptd.PCBTypeID = mtpt.PCBTypeID "+
                $" where mtpt.ModelTypeID = {modelTypeId} and " +
                $" ptd.LanguageID = {App.AppLanguageID} " +
            $" union " +
            $" select 0, cbd.Description from ContentBlocks cb " +
                $" inner join ContentBlockDetails cbd on cbd.ContentBlockID = cb.ID " +
            $" where Code = 'PCBTypesPage-EnterErrorCode' and " +
                $" cbd.LanguageID = {App.AppLanguageID} and " +
                $" (select IsErrorCodesShown from ModelTypes where ID = {modelTypeId}) = 1";
            var list = await _db.QueryAsync<DisplayHelper>(sql);
            return list;
        }

        /// <summary>
        /// Distinct primary LED statuses found in ErrorCodeIdentifiers for the model type and PCB
        /// type. Each is described in the current language and sorted by that text.
        /// </summary>
        public async Task<List<DisplayHelper>> GetPrimaryIdentifiers(int modelTypeId, int pcbTypeId)
        {
            var sql = $" select distinct ls.ID as ID,lst.Description as Description from ErrorCodeIdentifiers eci " +
            $" inner join LEDStatus ls on ls.id = eci.PrimaryLEDStatusID " +
            $" inner join LEDStatusDetails lst on lst.LEDStatusID = ls.ID " +
            $" where eci.ModelTypeID = {modelTypeId} and eci.PCBTypeID = {pcbTypeId} and lst.LanguageID = {App.AppLanguageID} order by lst.Description";

            var list = await _db.QueryAsync<DisplayHelper>(sql);
            return list;
        }

        /// <summary>
        /// Same lookup for the secondary status, limited to identifier rows that have the given
        /// primary status.
        /// </summary>
        public async Task<List<DisplayHelper>> GetSecondaryIdentifiers(int modelTypeId, int pcbTypeId, int primaryLedStatusId)
        {
            var sql = $" select distinct ls.ID as ID,lst.Description as Description from ErrorCodeIdentifiers eci " +
            $" inner join LEDStatus ls on ls.id = SecondaryLEDStatusID " +
            $" inner join LEDStatusDetails lst on lst.LEDStatusID = ls.ID "
                     + $" where eci.ModelTypeID = {modelTypeId} and eci.PCBTypeID = {pcbTypeId} and eci.PrimaryLEDStatusID = {primaryLedStatusId} and lst.LanguageID = {App.AppLanguageID} order by lst.Description";

            var list = await _db.QueryAsync<DisplayHelper>(sql);
            return list;
        }

        /// <summary>
        /// Content blocks whose Code starts with the given prefix plus a hyphen, in the current
        /// language. For example, 'PCBTypesPage' matches 'PCBTypesPage-EnterErrorCode'.
        /// </summary>
        public async Task<List<ContentBlockHelper>> GetContenBlocks(string likeQuery)
        {
            var sql = $" select cb.Code as Code, cbd.Description as Description from ContentBlocks cb " +
                $" inner join ContentBlockDetails cbd on cbd.ContentBlockID = cb.ID " +
                $" where cb.Code like ? and cbd.LanguageID = {App.AppLanguageID} ";

            // The prefix is bound as a parameter, but any % or _ inside it still acts as a LIKE
            // wildcard.
            var list = await _db.QueryAsync<ContentBlockHelper>(sql, likeQuery + "-%");
            return list;
        }

        /// <summary>
        /// Returns as a list, which is empty when the model type has no row for the current
        /// language.
        /// </summary>
        public async Task<List<ModelTypeDetails>> GetModelTypeDetail(int modelTypeId)
        {
            var sql = $" select * from ModelTypeDetails where ModelTypeID = {modelTypeId} and LanguageID = {App.AppLanguageID} ";

            var list = await _db.QueryAsync<ModelTypeDetails>(sql);
            return list;
        }

        /// <summary>
        /// Maps the full choice of model type, PCB type, primary status and secondary status to the
        /// matching error code IDs. None, one or several may match.
        /// </summary>
        public async Task<List<ErrorCodesDisplayHelper>> GetErrorCodesWithPrimaryAndSeconday(int modelTypeId, int pcbTypeId, int primaryLedStatusId, int secondaryLedStatusId)
        {
            var sql = $" select eci.ErrorCodeID as ErrorCodeID from ErrorCodeIdentifiers eci " +
                $" where eci.ModelTypeID = {modelTypeId} and eci.PCBTypeID = {pcbTypeId} and eci.PrimaryLEDStatusID = {primaryLedStatusId} and eci.SecondaryLEDStatusID = {secondaryLedStatusId} ";

            var list = await _db.QueryAsync<ErrorCodesDisplayHelper>(sql);
            return list;
        }

        /// <summary>
        /// Finds the localised type details for an active model with exactly this Name, through the
        /// model's ModelTypeID.
        /// </summary>
        public async Task<List<ModelTypeDetails>> GetModelTypeDetailFromModelName(string modelName)
        {
            var sql = $" select mtd.* from Models m " +
                $" inner join ModelTypeDetails mtd on mtd.ModelTypeID = m.ModelTypeID " +
                $" where Name = ? and m.IsActive = 1 and mtd.LanguageID = {App.AppLanguageID} ";
            // A null name is bound as an empty string, not as NULL.
            var list = await _db.QueryAsync<ModelTypeDetails>(sql, modelName ?? string.Empty);
            return list;
        }

        /// <summary>
        /// Active models of a type that have either an OutdoorUnitCapacity or at least one
        /// ModelPipeCharges row, sorted by name.
        /// </summary>
        public async Task<List<DisplayHelper>> GetModelsForRefrigerant(int modelTypeId)
        {
            // The left join gives one row per pipe charge, so DISTINCT collapses a model with
            // several charges into one entry.
            var sql = $" SELECT DISTINCT m.ID AS ID, m.Name AS Description " +
                $" FROM Models m " +
                $" LEFT JOIN ModelPipeCharges mpd ON mpd.ModelID = m.ID " +
                $" WHERE m.IsActive = 1 AND m.ModelTypeID = {modelTypeId} AND " +
                $" (m.OutdoorUnitCapacity IS NOT NULL OR mpd.ID IS NOT NULL)" +
                $" ORDER BY m.Name ";

            var list = await _db.QueryAsync<DisplayHelper>(sql);
            return list;
        }

        /// <summary>
        /// Returns as a list, empty when no model has this ID. IsActive is not checked.
        /// </summary>
        public async Task<List<Models>> GetModel(int modelId)
        {
            var sql = $" SELECT * FROM Models " +
                $" WHERE ID = {modelId}";

            var list = await _db.QueryAsync<Models>(sql);
            return list;
        }

        /// <summary>
        /// All active pipe-charge rows of one model.
        /// </summary>
        public async Task<List<ModelPipeCharges>> GetModelPipeCharges(int modelId)
        {
            var sql = $" SELECT * FROM ModelPipeCharges " +
                $" WHERE ModelID = {modelId} AND IsActive = 1";

            var list = await _db.QueryAsync<ModelPipeCharges>(sql);
            return list;
        }

        /// <summary>
        /// Returns the active system type with this ID as ID and Description from the base table.
        /// The list is empty when the type is missing or inactive.
        /// </summary>
        public async Task<List<DisplayHelper>> GetSystemType(int systemTypeId)
        {
            var sql = $" SELECT ID, Description FROM SystemTypes " +
                $" WHERE ID = {systemTypeId} AND IsActive = 1 ORDER BY SortOrder";

            var list = await _db.QueryAsync<DisplayHelper>(sql);
            return list;
        }

        /// <summary>
        /// Active factors for one model range, ordered by PipeSizeID.
        /// </summary>
        public async Task<List<ModelRangeCalculationFactors>> GetCalculationFactors(int modelRangeId)
        {
            var sql = $" SELECT * FROM ModelRangeCalculationFactors " +
                $" WHERE ModelRangeID = {modelRangeId} AND IsActive = 1 ORDER BY PipeSizeID";

            var list = await _db.QueryAsync<ModelRangeCalculationFactors>(sql);
            return list;
        }

        /// <summary>
        /// The only synchronous lookup here. It returns the first active model with exactly this
        /// Name, or null.
        /// </summary>
        public Models GetModelFromModelName(string modelName)
        {
            var sql = $" select * from Models " +
                $" where Name = ? and IsActive = 1 ";

            var item = _db.QueryAsync<Models>(sql, modelName ?? string.Empty);
            // Reading Result blocks the calling thread until the query task completes.
            var result = item?.Result;
            return result?.FirstOrDefault();
        }


        /// <summary>
        /// Must be awaited before any other member. Later calls return at once. The first call gets
        /// the platform's ISQLite from DependencyService, takes its async connection and creates
        /// T's table if it does not exist.
        /// </summary>
        protected async Task Init()
        {
            if (_db != null)
                return;

            var dependencyService = DependencyService.Get<ISQLite>();

            _db = dependencyService.GetAsyncConnection();
            await _db.CreateTableAsync<T>().ConfigureAwait(false);
        }

        /// <summary>
        /// Starts a transaction on the connection behind _db. It needs Init to have run and should
        /// be ended by CommitTransaction or RollbackTransaction.
        /// </summary>
        protected internal void BeingTransaction()
        {
            _db.GetConnection().BeginTransaction();
        }

        /// <summary>
        /// Commits the transaction started by BeingTransaction.
        /// </summary>
        protected internal void CommitTransaction()
        {
            _db.GetConnection().Commit();
        }

        /// <summary>
        /// Undoes the changes made since BeingTransaction.
        /// </summary>
        protected internal void RollbackTransaction()
        {
            _db.GetConnection().Rollback();
        }
    }
}
