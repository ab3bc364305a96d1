/*
 * Pulls reference data from a web API and mirrors it into local repositories. Api_GetToken fetches
 * a WebApiToken from auth/begin, Api_GetEntities fetches the comma-separated list of entity names
 * to sync, and Api_GetSync fetches the records of those entities that changed since a date; all
 * three send the same Basic authorization header, and the two sync calls also send the token.
 * SyncApp assigns one lazily built repository per entity type to shared static fields. It then
 * resolves each record's model type by name inside one transaction and hands the object to
 * SynchroniseLocalDatabase, which inserts, updates or deletes it through the matching repository.
 * GetVersionNumberAndTAC reads a narrower sync response without writing anything, and CreateTables
 * awaits the creation of one group of repositories.
 */
using MiraDor.Helpers;
using MiraDor.Model;
using MiraDor.Repository;
using MiraDor.Services.Core;
using Newtonsoft.Json;
using Settings = MiraDor.Model.Settings;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace MiraDor
{
    /// <summary>
    /// All members are static, so the repository fields below are shared by every caller in the
    /// process.
    /// </summary>
    public class Synchronisation
    {
        /// <summary>
        /// One lazy repository per synced model type. Each stays null until SyncApp assigns it, and
        /// SynchroniseLocalDatabase reads it, so SynchroniseLocalDatabase can only run after
        /// SyncApp has set these.
        /// </summary>
        private static Lazy<ContentBlocksRepository> _contentBlocksRepository;
        private static Lazy<ContentBlockDetailsRepository> _contentBlockDetailsRepository;
        private static Lazy<ErrorCodeDetailsRepository> _errorCodeDetailsRepository;
        private static Lazy<ErrorCodeIdentifiersRepository> _errorCodeIdentifiersRepository;
        private static Lazy<ErrorCodesRepository> _errorCodesRepository;
        private static Lazy<LanguagesRepository> _languagesRepository;
        private static Lazy<LEDStatusDetailsRepository> _ledStatusDetailsRepository;
        private static Lazy<LEDStatusRepository> _ledStatusRepository;
        private static Lazy<LEDTypeDetailsRepository> _ledTypeDetailsRepository;
        private static Lazy<LEDTypesRepository> _ledTypesRepository;
        private static Lazy<ModelsRepository> _modelsRepository;
        private static Lazy<ModelTypeDetailsRepository> _modelTypeDetailsRepository;
        private static Lazy<ModelTypeLEDTypesRepository> _modelTypeLedTypesRepository;
        private static Lazy<ModelTypesRepository> _modelTypesRepository;
        private static Lazy<PCBTypeDetailsRepository> _pcbTypeDetailsRepository;
        private static Lazy<PCBTypesRepository> _pcbTypesRepository;
        private static Lazy<ModelTypePCBTypesRepository> _modelTypePcbTypesRepository;

        /// <summary>
        /// The second group of seven repositories, used the same way as the fields above;
        /// CreateTables does not create any of them.
        /// </summary>
        private static Lazy<SettingsRepository> _settingsRepository;
        private static Lazy<IndoorUnitCapacitySizesRepository> _indoorUnitCapacitySizesRepository;
        private static Lazy<ModelPipeChargesRepository> _modelPipeChargesRepository;
        private static Lazy<ModelRangesRepository> _modelRangesRepository;
        private static Lazy<ModelRangeCalculationFactorsRepository> _modelRangeCalculationFactorsRepository;
        private static Lazy<PipeSizesRepository> _pipeSizesRepository;
        private static Lazy<SystemTypesRepository> _systemTypesRepository;

        /// <summary>
        /// Asks sync/GetSyncEntitiesOrdered for the entity names to synchronise and joins them with
        /// commas. For example, an ItemList of Languages and Settings gives "Languages,Settings",
        /// which is the form Api_GetSync takes for EntityTypes. A non-success status and a zero
        /// ItemCount both give an empty string, so a caller can't tell them apart by the result.
        /// </summary>
        public static async Task<string> Api_GetEntities(string webApiToken)
        {
            using (var httpClient = new HttpClient(new HttpClientHandler()))
            {
                // ApiUri.Create builds the absolute endpoint. The request below passes an empty
                // relative URI, so it goes to this address itself.
                var fullApiPath = await ApiUri.Create("sync/GetSyncEntitiesOrdered");

                httpClient.BaseAddress = new Uri(fullApiPath);
                // Accept is cleared and then set to application/json. These headers belong to this
                // client alone, and each call builds its own client and disposes it when the using
                // block ends, so no header carries over between calls.
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Authorization = AuthenticationHeader();

                // The token from Api_GetToken travels in a custom WebApiToken header, not in
                // Authorization, which already holds the Basic credentials.
                httpClient.DefaultRequestHeaders.Add("WebApiToken", webApiToken);

                HttpResponseMessage response = httpClient.GetAsync(string.Empty).Result;

                if (response.IsSuccessStatusCode)
                {
                    var result = JsonConvert.DeserializeObject<JsSyncEntitiesOrderedResult>(await response.Content.ReadAsStringAsync());

                    var entityList = string.Empty;
                    // ItemCount, not the length of ItemList, decides whether anything is joined,
                    // so a list reported with a count of zero yields an empty string.
                    if (result.ItemCount>0)
                    {
                        entityList = String.Join(",", result.ItemList);
                    }                    

                    return entityList;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Fetches the records of the listed entity types that changed in the given way since
        /// syncDate. It returns null on any non-success status. SyncApp turns that null into an
        /// HttpRequestException, while GetVersionNumberAndTAC retries once with a fresh token.
        /// </summary>
        public static async Task<JsSyncResult> Api_GetSync(string entityType, SyncTypeEnum syncType, DateTime syncDate, string webApiToken)
        {
            using (var httpClient = new HttpClient(new HttpClientHandler()))
            {
                var fullApiPath = await ApiUri.Create("sync/getsync");

                httpClient.BaseAddress = new Uri(fullApiPath);
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Authorization = AuthenticationHeader();

                httpClient.DefaultRequestHeaders.Add("WebApiToken", webApiToken);


                // Invariant culture keeps the date digits and separators fixed whatever the device
                // locale, and the date is sent in UTC; ToUniversalTime treats a DateTime of
                // unspecified kind as local. The enum formats as its name, so SyncTypeEnum.ALL
                // becomes SyncTypes=ALL and entityType "Languages,Settings" becomes
                // EntityTypes=Languages,Settings.
                var additionalDuration = string.Format(CultureInfo.InvariantCulture, "?EntityTypes={0}&SyncTypes={1}&DateFrom={2:yyyy-MM-dd HH:mm:ss}", entityType, syncType, syncDate.ToUniversalTime());

                // A relative URI that starts with "?" keeps the base path and replaces only the
                // query, so the request goes to sync/getsync with these parameters.
                HttpResponseMessage response = httpClient.GetAsync(additionalDuration).Result;

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<JsSyncResult>(await response.Content.ReadAsStringAsync());
                }
            }

            return null;
        }

        /// <summary>
        /// Requests a fresh WebApiToken from auth/begin using only the Basic credentials, with no
        /// WebApiToken header. It returns an empty string when the status is not a success.
        /// </summary>
        public static async Task<string> Api_GetToken()
        {
            using (var httpClient = new HttpClient(new HttpClientHandler()))
            {
                var fullApiPath = await ApiUri.Create("auth/begin");

                httpClient.BaseAddress = new Uri(fullApiPath);
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Authorization = AuthenticationHeader();


                HttpResponseMessage response = httpClient.GetAsync(string.Empty).Result;

                if (response.IsSuccessStatusCode)
                {
                    var result = JsonConvert.DeserializeObject<WebApiTokenResult>(await response.Content.ReadAsStringAsync());

                    return result.WebApiToken;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Downloads every change type for the entities in entityList since lastSyncDate and
        /// applies them to the local repositories. A null sync response throws HttpRequestException
        /// before any repository is touched. A response with ItemCount zero returns without
        /// creating repositories or opening a transaction.
        /// </summary>
        public static async Task SyncApp(string entityList, DateTime lastSyncDate, string webApiToken)
        {
            Console.WriteLine("Entering SyncApp");
            var syncRecordResult = await Api_GetSync(entityList, SyncTypeEnum.ALL, lastSyncDate, webApiToken)
                                   ?? throw new HttpRequestException("The sync request failed.");
            // The top-level ItemCount gates the whole run, and each record inside is checked again
            // one by one below.
            if (syncRecordResult.ItemCount > 0)
            {
                // The lazies are replaced on every call that has items, so each run gets fresh
                // repository instances. Each CreateAsync runs only when its Value is first read,
                // so a type absent from the response never has its repository built.
                _contentBlocksRepository = new Lazy<ContentBlocksRepository>(() => { return ContentBlocksRepository.CreateAsync().Result; });
                _contentBlockDetailsRepository = new Lazy<ContentBlockDetailsRepository>(() => { return ContentBlockDetailsRepository.CreateAsync().Result; });
                _errorCodeDetailsRepository = new Lazy<ErrorCodeDetailsRepository>(() => { return ErrorCodeDetailsRepository.CreateAsync().Result; });
                _errorCodeIdentifiersRepository = new Lazy<ErrorCodeIdentifiersRepository>(() => { return ErrorCodeIdentifiersRepository.CreateAsync().Result; });
                _errorCodesRepository = new Lazy<ErrorCodesRepository>(() => { return ErrorCodesRepository.CreateAsync().Result; });
                _languagesRepository = new Lazy<LanguagesRepository>(() => { return LanguagesRepository.CreateAsync().Result; });
                _ledStatusDetailsRepository = new Lazy<LEDStatusDetailsRepository>(() => { return LEDStatusDetailsRepository.CreateAsync().Result; });
                _ledStatusRepository = new Lazy<LEDStatusRepository>(() => { return LEDStatusRepository.CreateAsync().Result; });
                _ledTypeDetailsRepository = new Lazy<LEDTypeDetailsRepository>(() => { return LEDTypeDetailsRepository.CreateAsync().Result; });
                _ledTypesRepository = new Lazy<LEDTypesRepository>(() => { return LEDTypesRepository.CreateAsync().Result; });
                _modelsRepository = new Lazy<ModelsRepository>(() => { return ModelsRepository.CreateAsync().Result; });
                _modelTypeDetailsRepository = new Lazy<ModelTypeDetailsRepository>(() => { return ModelTypeDetailsRepository.CreateAsync().Result; });
                _modelTypeLedTypesRepository = new Lazy<ModelTypeLEDTypesRepository>(() => { return ModelTypeLEDTypesRepository.CreateAsync().Result; });
                _modelTypesRepository = new Lazy<ModelTypesRepository>(() => { return ModelTypesRepository.CreateAsync().Result; });
                _pcbTypeDetailsRepository = new Lazy<PCBTypeDetailsRepository>(() => { return PCBTypeDetailsRepository.CreateAsync().Result; });
                _pcbTypesRepository = new Lazy<PCBTypesRepository>(() => { return PCBTypesRepository.CreateAsync().Result; });
                _modelTypePcbTypesRepository = new Lazy<ModelTypePCBTypesRepository>(() => { return ModelTypePCBTypesRepository.CreateAsync().Result; });


                _settingsRepository = new Lazy<SettingsRepository>(() => { return SettingsRepository.CreateAsync().Result; });
                _indoorUnitCapacitySizesRepository = new Lazy<IndoorUnitCapacitySizesRepository>(() => { return IndoorUnitCapacitySizesRepository.CreateAsync().Result; });
                _modelPipeChargesRepository = new Lazy<ModelPipeChargesRepository>(() => { return ModelPipeChargesRepository.CreateAsync().Result; });
                _modelRangesRepository = new Lazy<ModelRangesRepository>(() => { return ModelRangesRepository.CreateAsync().Result; });
                _modelRangeCalculationFactorsRepository = new Lazy<ModelRangeCalculationFactorsRepository>(() => { return ModelRangeCalculationFactorsRepository.CreateAsync().Result; });
                _pipeSizesRepository = new Lazy<PipeSizesRepository>(() => { return PipeSizesRepository.CreateAsync().Result; });
                _systemTypesRepository = new Lazy<SystemTypesRepository>(() => { return SystemTypesRepository.CreateAsync().Result; });

                // The transaction is begun, committed and rolled back through the content blocks
                // repository alone. Any exception from type lookup, deserialization or a
                // repository write triggers the rollback and is then rethrown.
                try
                {
                    // Reading Value here builds the content blocks repository before any other
                    // repository is touched.
                    _contentBlocksRepository.Value.BeingTransaction();

                    // Iterations for each entity in the result list
                    foreach (var syncRecord in syncRecordResult.ItemList)
                    {
                        // A record whose ItemCount is zero is skipped even if its ItemList has
                        // entries. Otherwise each item's string form is deserialized as the model
                        // type named MiraDor.Model plus EntityType and passed on with the record's
                        // SyncType.
                        if (syncRecord.ItemCount>0)
                        {
                            // Iterate through the sync record
                            foreach (object item in syncRecord.ItemList)
                            {
                                // Type Casting using System.Type   
                                Type type = Type.GetType("MiraDor.Model." + syncRecord.EntityType);

                                // Deserialize json to result object
                                object result = JsonConvert.DeserializeObject(item.ToString(), type);

                                // Synchronise with the local database
                                await SynchroniseLocalDatabase(type, result, syncRecord.SyncType);
                            }                            
                        }
                    }

                    // The commit runs only after every item of every record has been applied in
                    // response order.
                    _contentBlocksRepository.Value.CommitTransaction();
                }
                catch (Exception)
                {
                    _contentBlocksRepository.Value.RollbackTransaction();
                    // throw; rethrows the original exception with its stack trace, after the
                    // rollback has run.
                    throw;
                }
            }
        }

        /// <summary>
        /// Picks the repository whose model type equals type and applies the sync type: NEW inserts
        /// the object, UPDATED updates it, and DELETED deletes by its ID. Any other sync type does
        /// nothing, and a type with no branch is ignored without error. The cast in each branch is
        /// to that branch's type, so deserializedObject must be an instance of it, as SyncApp's
        /// deserialization produces.
        /// </summary>
        public static async Task SynchroniseLocalDatabase(Type type, object deserializedObject, SyncTypeEnum syncType)
        {
            // This compares Type objects for equality rather than using is, so an instance of a
            // subclass of a model type matches no branch.
            if (type == typeof(ContentBlocks))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _contentBlocksRepository.Value.Insert((ContentBlocks)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _contentBlocksRepository.Value.Update((ContentBlocks)deserializedObject);
                        break;
                    // Only the ID of a deleted record is used; its other fields are ignored.
                    case SyncTypeEnum.DELETED:
                        await _contentBlocksRepository.Value.Delete(((ContentBlocks)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(ContentBlockDetails))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _contentBlockDetailsRepository.Value.Insert((ContentBlockDetails)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _contentBlockDetailsRepository.Value.Update((ContentBlockDetails)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _contentBlockDetailsRepository.Value.Delete(((ContentBlockDetails)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(ErrorCodeDetails))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _errorCodeDetailsRepository.Value.Insert((ErrorCodeDetails)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _errorCodeDetailsRepository.Value.Update((ErrorCodeDetails)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _errorCodeDetailsRepository.Value.Delete(((ErrorCodeDetails)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(ErrorCodeIdentifiers))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _errorCodeIdentifiersRepository.Value.Insert((ErrorCodeIdentifiers)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _errorCodeIdentifiersRepository.Value.Update((ErrorCodeIdentifiers)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _errorCodeIdentifiersRepository.Value.Delete(((ErrorCodeIdentifiers)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(ErrorCodes))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _errorCodesRepository.Value.Insert((ErrorCodes)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _errorCodesRepository.Value.Update((ErrorCodes)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _errorCodesRepository.Value.Delete(((ErrorCodes)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(Languages))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _languagesRepository.Value.Insert((Languages)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _languagesRepository.Value.Update((Languages)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _languagesRepository.Value.Delete(((Languages)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(LEDStatusDetails))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _ledStatusDetailsRepository.Value.Insert((LEDStatusDetails)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _ledStatusDetailsRepository.Value.Update((LEDStatusDetails)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _ledStatusDetailsRepository.Value.Delete(((LEDStatusDetails)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(LEDStatus))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _ledStatusRepository.Value.Insert((LEDStatus)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _ledStatusRepository.Value.Update((LEDStatus)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _ledStatusRepository.Value.Delete(((LEDStatus)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(LEDTypeDetails))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _ledTypeDetailsRepository.Value.Insert((LEDTypeDetails)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _ledTypeDetailsRepository.Value.Update((LEDTypeDetails)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _ledTypeDetailsRepository.Value.Delete(((LEDTypeDetails)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(LEDTypes))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _ledTypesRepository.Value.Insert((LEDTypes)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _ledTypesRepository.Value.Update((LEDTypes)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _ledTypesRepository.Value.Delete(((LEDTypes)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(Models))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _modelsRepository.Value.Insert((Models)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _modelsRepository.Value.Update((Models)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _modelsRepository.Value.Delete(((Models)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(ModelTypeDetails))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _modelTypeDetailsRepository.Value.Insert((ModelTypeDetails)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _modelTypeDetailsRepository.Value.Update((ModelTypeDetails)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _modelTypeDetailsRepository.Value.Delete(((ModelTypeDetails)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(ModelTypeLEDTypes))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _modelTypeLedTypesRepository.Value.Insert((ModelTypeLEDTypes)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _modelTypeLedTypesRepository.Value.Update((ModelTypeLEDTypes)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _modelTypeLedTypesRepository.Value.Delete(((ModelTypeLEDTypes)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(ModelTypes))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _modelTypesRepository.Value.Insert((ModelTypes)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _modelTypesRepository.Value.Update((ModelTypes)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _modelTypesRepository.Value.Delete(((ModelTypes)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(PCBTypeDetails))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _pcbTypeDetailsRepository.Value.Insert((PCBTypeDetails)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _pcbTypeDetailsRepository.Value.Update((PCBTypeDetails)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _pcbTypeDetailsRepository.Value.Delete(((PCBTypeDetails)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(PCBTypes))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _pcbTypesRepository.Value.Insert((PCBTypes)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _pcbTypesRepository.Value.Update((PCBTypes)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _pcbTypesRepository.Value.Delete(((PCBTypes)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(ModelTypePCBTypes))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _modelTypePcbTypesRepository.Value.Insert((ModelTypePCBTypes)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _modelTypePcbTypesRepository.Value.Update((ModelTypePCBTypes)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _modelTypePcbTypesRepository.Value.Delete(((ModelTypePCBTypes)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(Settings))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _settingsRepository.Value.Insert((Settings)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _settingsRepository.Value.Update((Settings)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _settingsRepository.Value.Delete(((Settings)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(IndoorUnitCapacitySizes))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _indoorUnitCapacitySizesRepository.Value.Insert((IndoorUnitCapacitySizes)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _indoorUnitCapacitySizesRepository.Value.Update((IndoorUnitCapacitySizes)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _indoorUnitCapacitySizesRepository.Value.Delete(((IndoorUnitCapacitySizes)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(ModelPipeCharges))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _modelPipeChargesRepository.Value.Insert((ModelPipeCharges)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _modelPipeChargesRepository.Value.Update((ModelPipeCharges)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _modelPipeChargesRepository.Value.Delete(((ModelPipeCharges)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(ModelRanges))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _modelRangesRepository.Value.Insert((ModelRanges)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _modelRangesRepository.Value.Update((ModelRanges)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _modelRangesRepository.Value.Delete(((ModelRanges)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(ModelRangeCalculationFactors))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _modelRangeCalculationFactorsRepository.Value.Insert((ModelRangeCalculationFactors)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _modelRangeCalculationFactorsRepository.Value.Update((ModelRangeCalculationFactors)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _modelRangeCalculationFactorsRepository.Value.Delete(((ModelRangeCalculationFactors)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(PipeSizes))
            {
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _pipeSizesRepository.Value.Insert((PipeSizes)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _pipeSizesRepository.Value.Update((PipeSizes)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _pipeSizesRepository.Value.Delete(((PipeSizes)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
            else if (type == typeof(SystemTypes))
            {
                // This is the last branch, so a type matching none of the branches leaves the
                // database unchanged.
                switch (syncType)
                {
                    case SyncTypeEnum.NEW:
                        await _systemTypesRepository.Value.Insert((SystemTypes)deserializedObject);
                        break;
                    case SyncTypeEnum.UPDATED:
                        await _systemTypesRepository.Value.Update((SystemTypes)deserializedObject);
                        break;
                    case SyncTypeEnum.DELETED:
                        await _systemTypesRepository.Value.Delete(((SystemTypes)deserializedObject).ID);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the terms-and-conditions texts, the loading text and the data version from a sync
        /// response. If the response holds nothing, every field keeps its default; a request that
        /// fails again after the retry throws.
        /// </summary>
        public static async Task<TACHelper> GetVersionNumberAndTAC(DateTime lastSyncDate, string webApiToken)
        {
            TACHelper tacResult = new TACHelper();

            // Only NEW records of these four entity types are requested, so items reported as
            // updated or deleted since lastSyncDate never reach the text lookups below.
            var syncRecordResult = await Api_GetSync("ContentBlocks,ContentBlockDetails,Settings,Languages", SyncTypeEnum.NEW, lastSyncDate, webApiToken);

            if (syncRecordResult == null)
            {
                // A null response gets one retry with a token from Api_GetToken, and a second null
                // throws. If Api_GetToken fails, it yields an empty string, and that empty string
                // is still sent as the token.
                syncRecordResult = await Api_GetSync("ContentBlocks,ContentBlockDetails,Settings,Languages", SyncTypeEnum.NEW, lastSyncDate, await Api_GetToken())
                                   ?? throw new HttpRequestException("The sync request failed.");
            }

            // These lists only collect objects for the lookups below; this method writes nothing
            // to any repository.
            var syncContentBlocksRecord = new List<ContentBlocks>();
            var syncContentBlockDetailsRecord = new List<ContentBlockDetails>();
            var syncLanguagesRecord = new List<Languages>();

            // Iterations for each entity in the result list
            if (syncRecordResult.ItemCount > 0)
            {
                foreach (var syncRecord in syncRecordResult.ItemList)
                {
                    // Iterate through the sync record
                    if (syncRecord.ItemCount > 0)
                    {
                        foreach (object item in syncRecord.ItemList)
                        {
                            // Type.GetType with a namespace-qualified name and no assembly
                            // searches only the calling assembly and the core library, so the
                            // model types must be defined in this assembly.
                            Type type = Type.GetType(string.Format("MiraDor.Model.{0}", syncRecord.EntityType));
                            object deserializedObject = JsonConvert.DeserializeObject(item.ToString(), type);

                            // The is checks route each object by its runtime type. An object of
                            // any other type is deserialized but then dropped.
                            if (deserializedObject is ContentBlocks)
                            {
                                syncContentBlocksRecord.Add((ContentBlocks)deserializedObject);
                            }
                            else if (deserializedObject is ContentBlockDetails)
                            {
                                syncContentBlockDetailsRecord.Add((ContentBlockDetails)deserializedObject);
                            }
                            else if (deserializedObject is Settings)
                            {
                                // Each Settings item overwrites VersionNumber, so the last one in
                                // the response wins.
                                tacResult.VersionNumber = ((Settings)deserializedObject).Version;
                            }
                            else if (deserializedObject is Languages)
                            {
                                syncLanguagesRecord.Add((Languages)deserializedObject);
                            }
                        }
                    }
                }

                // If no content blocks arrived, all the texts keep their defaults, even when a
                // Settings item has set the version.
                if (syncContentBlocksRecord.Count > 0)
                {
                    // First throws when no block has the code, so once any content block is
                    // present, all five codes must be in this same response.
                    var cbMainText = syncContentBlocksRecord.First(f => f.Code == "TermsAndConditionsPage-MainText");
                    var cbHeader = syncContentBlocksRecord.First(f => f.Code == "TermsAndConditionsPage-Header");
                    var cbAcceptText = syncContentBlocksRecord.First(f => f.Code == "TermsAndConditionsPage-AcceptText");
                    var cbDeclineText = syncContentBlocksRecord.First(f => f.Code == "TermsAndConditionsPage-DeclineText");
                    var cbSyncingText = syncContentBlocksRecord.First(f => f.Code == "LoadingPage-SyncingText");

                    int defaultLangID = 0;
                    // A non-zero App.AppLanguageID wins; otherwise the language flagged IsDefault
                    // is used. For example, languages with IDs 1 and 2 where only 2 is the default
                    // give 2. With no languages in the response the ID stays 0, and First throws
                    // if languages arrive but none is flagged as the default.
                    if (App.AppLanguageID == 0)
                    {
                        if (syncLanguagesRecord.Count > 0)
                        {
                            defaultLangID = syncLanguagesRecord.First(f => f.IsDefault == true).ID;
                        }
                    }
                    else
                    {
                        defaultLangID = App.AppLanguageID;
                    }

                    // Each text needs a detail row for its block's ID in the chosen language, and
                    // a missing row makes First throw. When the language ID has stayed 0, only
                    // details whose LanguageID is 0 match.
                    if (syncContentBlockDetailsRecord.Count > 0)
                    {
                        tacResult.TACText = syncContentBlockDetailsRecord.First(f => f.ContentBlockID == cbMainText.ID && f.LanguageID == defaultLangID).Description;
                        tacResult.TACHeader = syncContentBlockDetailsRecord.First(f => f.ContentBlockID == cbHeader.ID && f.LanguageID == defaultLangID).Description;
                        tacResult.TACAcceptText = syncContentBlockDetailsRecord.First(f => f.ContentBlockID == cbAcceptText.ID && f.LanguageID == defaultLangID).Description;
                        tacResult.TACDeclineText = syncContentBlockDetailsRecord.First(f => f.ContentBlockID == cbDeclineText.ID && f.LanguageID == defaultLangID).Description;
                        tacResult.TACSyncingText = syncContentBlockDetailsRecord.First(f => f.ContentBlockID == cbSyncingText.ID && f.LanguageID == defaultLangID).Description;
                    }
                }
            }

            return tacResult;
        }

        /// <summary>
        /// Awaits CreateAsync on 17 repositories one after another and keeps none of the returned
        /// instances. The seven repositories of the second field group, from Settings to
        /// SystemTypes, are not included.
        /// </summary>
        public static async Task CreateTables()
        {
            await ContentBlockDetailsRepository.CreateAsync();
            await ContentBlocksRepository.CreateAsync();
            await ErrorCodeDetailsRepository.CreateAsync();
            await ErrorCodeIdentifiersRepository.CreateAsync();
            await ErrorCodesRepository.CreateAsync();
            await LanguagesRepository.CreateAsync();
            await LEDStatusDetailsRepository.CreateAsync();
            await LEDStatusRepository.CreateAsync();
            await LEDTypeDetailsRepository.CreateAsync();
            await LEDTypesRepository.CreateAsync();
            await ModelsRepository.CreateAsync();
            await ModelTypeDetailsRepository.CreateAsync();
            await ModelTypeLEDTypesRepository.CreateAsync();
            await ModelTypesRepository.CreateAsync();
            await PCBTypeDetailsRepository.CreateAsync();
            await PCBTypesRepository.CreateAsync();
            await ModelTypePCBTypesRepository.CreateAsync();
        }

        #region Basic Authentication
        /// <summary>
        /// Builds a Basic header from a fixed user name and password joined by a colon, encoded as
        /// UTF-8 and then Base64. A new value is made on each call, and all three API methods set
        /// it on their clients.
        /// </summary>
        internal static AuthenticationHeaderValue AuthenticationHeader()
        {
            return new AuthenticationHeaderValue("Basic",
            Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", "<API_USER>", "<API_PASSWORD>"))));
        }
        #endregion
    }
}
