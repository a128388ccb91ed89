/*
 * Stores a set of functions and their variables in a NetCDF file and hands their values back as
 * multidimensional arrays. The store runs as a small state machine. It stays Closed until Open
 * reads an existing schema (passing through Initializing to Defined) or CreateNew starts an empty
 * file in DefineMode. Functions added in DefineMode only register their argument and component
 * variables. The first write of values, or a Flush, turns them into NetCDF dimensions and
 * variables and fixes the schema as Defined. Reads go through GetVariableValues, which picks a
 * plain, index-range, composed or aggregated read, rebuilds converted types from their stored
 * columns, and caches whole independent variables until they change. BeginChanges, CommitChanges
 * and RollbackChanges redirect structural rewrites to a ".changes" file beside the original and
 * swap files on commit. Min/max values are computed lazily and marked dirty after every write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ObraZo.Functions;
using ObraZo.Functions.ObraZo.Utils.Tuples;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using ObraZo.Shell.Core;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Extensions;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using ObraZo.Utils.IO;
using ObraZo.Utils.NetCdf;
using ObraZo.Utils.Reflection;
using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Coverages;
using log4net;
using DalreNix.Plugins.NetCDF.Builders;
using DalreNix.Plugins.NetCDF.Properties;
using System.Runtime.InteropServices;

namespace DalreNix.Plugins.NetCDF
{
    /// <summary>
    /// Store whose data lives in one NetCDF file at Path, plus a temporary ".changes" file while a
    /// change transaction rewrites it. It sets itself as the Store of every function and variable
    /// added to Functions.
    /// </summary>
    public class NetCdfFunctionStore : Unique<long>, IFunctionStore, IFileBased
    {
        /// <summary>
        /// Width in characters of every stored string row. String columns get an extra "char_array"
        /// dimension of this length, and reads copy exactly this many characters per value back
        /// out.
        /// </summary>
        private const int CharArraySize = 30;
        /// <summary>
        /// One logger shared by all instances, used for version errors, failed overwrites and
        /// failed file switches.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (NetCdfFunctionStore));
        /// <summary>
        /// A single event-args instance reused for every per-value notification in
        /// NotifyFunctionValuesChangedListeners. Its Items, Index and Function are overwritten for
        /// each value, and its Action is always Add.
        /// </summary>
        private readonly FunctionValuesChangingEventArgs changedEvent = new FunctionValuesChangingEventArgs {Action = NotifyCollectionChangeAction.Add};
        /// <summary>
        /// Per-variable dirty flag for the cached min/max. SetMinMaxDirty sets it for every
        /// variable after any write. UpdateMinMaxIfNeeded treats a missing key the same as true.
        /// </summary>
        private readonly IDictionary<IVariable, bool> minMaxDirtyFlags = new Dictionary<IVariable, bool>();
        /// <summary>
        /// Cached (min, max) per variable, with First holding the minimum and Second the maximum.
        /// Only valid while the matching flag in minMaxDirtyFlags is false.
        /// </summary>
        private readonly IDictionary<IVariable, ObraZo.Utils.Tuple<IComparable, IComparable>> minMaxValues = new Dictionary<IVariable, ObraZo.Utils.Tuple<IComparable, IComparable>>();
        /// <summary>
        /// NetCDF variables written or read for dependent variables. Cleared by CreateNewCore and
        /// ReadNetCdfSchema. WriteNetCdfSchema refuses to run while this list or the independent
        /// list is non-empty, so a filled list means the schema already exists.
        /// </summary>
        private readonly IList<NetCdfVariable> ncDependentVariables = new List<NetCdfVariable>();
        /// <summary>
        /// NetCDF variables backing independent variables, one per stored column. They are listed
        /// before the dependent ones when functions are rebuilt from a file, so that argument
        /// variables exist first.
        /// </summary>
        private readonly IList<NetCdfVariable> ncIndependentVariables = new List<NetCdfVariable>();
        /// <summary>
        /// Whole-value arrays of independent variables read without a filter on themselves.
        /// ClearCache removes an entry after a write, a value removal, or a ValuesChanged event
        /// from the variable. Nothing is stored while DisableCaching is set.
        /// </summary>
        private readonly IDictionary<IVariable, IMultiDimensionalArray> variableCache = new Dictionary<IVariable, IMultiDimensionalArray>();

        /// <summary>
        /// Set by Delete during a change transaction. CommitChanges then deletes the files instead
        /// of keeping them, and RollbackChanges just resets it.
        /// </summary>
        private bool deleteFile;
        private bool disposed;
        /// <summary>
        /// Handle of the open NetCDF file, null when closed. Flush and CloseNetCdfFile do nothing
        /// while it is null.
        /// </summary>
        private NetCdfFile ncFile;
        private IEventedList<IFunction> functions;
        private FeatureTypeConverter featureTypeConverter;
        private NetworkLocationTypeConverter networkLocationTypeConverter;

        /// <summary>
        /// When true, GetMinValue and GetMaxValue return default(T), and RemoveFunctionValues
        /// returns early unless the schema is Defined. CreateNewCore and CloseInternal set it.
        /// Writing values, opening a file, switching files or assigning Functions clears it.
        /// </summary>
        private bool isEmpty; 
        /// <summary>
        /// True only while Flush runs. SetIndependentVariableValues skips its duplicate-first-value
        /// check while it is set.
        /// </summary>
        private bool isFlushing;
        /// <summary>
        /// Re-entrancy guard for Open, reset in a finally block so a failed read does not block
        /// later calls.
        /// </summary>
        private bool isOpening;
        private string path;
        /// <summary>
        /// Original file path while a transaction works on the ".changes" copy. While IsChanging,
        /// the Path getter reports this value instead of the working path.
        /// </summary>
        private string pathBeforeChanges;
        private NetCdfState state;
        /// <summary>
        /// Set when the opened file carries an older file version. The upgrade itself runs lazily,
        /// on the next typed GetVariableValues or Clone.
        /// </summary>
        private bool upgradePending;
        private Version versionToUpgradeFrom;

        /// <summary>
        /// Version written into every new or rewritten file. CheckFileVersionAndThrowOnNotSupported
        /// rejects files newer than this.
        /// </summary>
        public static readonly Version DalreNixNetCdfFileVersion = new Version(1, 2, 0, 0);
        /// <summary>
        /// Name of the global attribute that holds the file version string.
        /// </summary>
        public static readonly string DalreNixNetCdfFileVersionAttributeName = "FileVersion_DalreNix";

        /// <summary>
        /// default maximum in mem: 8000000 * 8 bytes = 64mb
        /// </summary>
        public static int ChunkSize = 8000000;

        #region Constructors

        /// <summary>
        /// Opens nothing because the path is null. Open or CreateNew must run before functions are
        /// added, because ThrowWhenChangingStateIsNotAllowed rejects changes while Closed.
        /// </summary>
        public NetCdfFunctionStore() : this(null) {}

        /// <summary>
        /// Sets the defaults and registers the builder and type converters first, because Open and
        /// CreateNew below already depend on them.
        /// </summary>
        private NetCdfFunctionStore(string filePath)
        {
            IsFileCritical = true;
            // Starts Closed, so Functions_CollectionChanged rejects additions until a file is
            // opened or created.
            State = NetCdfState.Closed;
            FireEvents = true;
            // Builders are asked in list order when composite functions are rebuilt from a file.
            // AddCompositeFunctions uses the first one that accepts the variables.
            FunctionBuilders = new List<IFunctionBuilder>();
            
            // Only stored here; nothing in this class reads it back.
            CreateCompositeFunction = true;

            // Supported builders and additional type converters:
            FunctionBuilders.Add(new RegularGridCoverageBuilder());
            // FixateTypeConverters later fetches the network-location and feature converters with
            // First(), so both must stay in this list or schema reads and writes throw.
            TypeConverters = new List<ITypeConverter> {new NetworkLocationTypeConverter(), new FeatureTypeConverter(), new StringToCharArrayTypeConverter()};

            // Assigning through the property subscribes the store to the list's CollectionChanged
            // before any function can be added.
            Functions = new EventedList<IFunction>();
            path = filePath;
            // Without a path the store stays Closed. With one, an existing file is read and a
            // missing one is created empty.
            if (path != null)
            {
                if (File.Exists(path))
                {
                    Open(path);
                }
                else
                {
                    CreateNew(path);
                }
            }
        }

        #endregion
        #region Destructor

        /// <summary>
        /// Runs only when Dispose() was not called. Dispose(false) just marks the store disposed
        /// and closes no file.
        /// </summary>
        ~NetCdfFunctionStore()
        {
            // Passing false skips the managed cleanup, so neither the NetCDF handle nor the
            // changes file is touched from the finalizer.
            Dispose(false);
        }

        #endregion
        #region INotifyCollectionChange implementation

        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;
        
        public virtual event NotifyCollectionChangingEventHandler CollectionChanging;
        
        /// <summary>
        /// Raised once per written value with Action Add, or once with Action Reset when
        /// RemoveFunctionValues rebuilds the file.
        /// </summary>
        public virtual event EventHandler<FunctionValuesChangingEventArgs> FunctionValuesChanged;

        public virtual event EventHandler<FunctionValuesChangingEventArgs> FunctionValuesChanging;

        #endregion
        #region IFunctionStore implementation
        
        public virtual bool CreateCompositeFunction { get; set; }

        /// <summary>
        /// When true, reads never use or fill variableCache, and ClearCache and CacheVariable do
        /// nothing.
        /// </summary>
        public virtual bool DisableCaching { get; set; }

        public bool IsMultiValueFilteringSupported { get { return true; } }

        /// <summary>
        /// When true, AddFunction does not copy the values that newly added variables already hold
        /// into the file.
        /// </summary>
        public bool DoNotAddValuesOnFunctionAdd { get; set; }

        /// <summary>
        /// Gates only the per-value notifications; the reset event from RemoveFunctionValues
        /// ignores it.
        /// </summary>
        public virtual bool FireEvents { get; set; }

        public virtual IList<IFunctionBuilder> FunctionBuilders { get; set; }

        /// <summary>
        /// The list whose CollectionChanged drives the schema. Each Add goes through AddFunction,
        /// which also pulls the function's arguments and components into this same list.
        /// </summary>
        public virtual IEventedList<IFunction> Functions
        {
            get
            {
                return functions;
            }
            set
            {
                // Detaches from the previous list so its later changes no longer reach this store.
                if (functions != null)
                {
                    ((INotifyCollectionChanging)functions).CollectionChanging -= Functions_CollectionChanging;
                    ((INotifyCollectionChanged)functions).CollectionChanged -= Functions_CollectionChanged;
                }
                
                // Assigning null throws when the CollectionChanged handler is attached on the next
                // line.
                functions = value;

                ((INotifyCollectionChanged)functions).CollectionChanged += Functions_CollectionChanged;

                // Also clears isEmpty, so min/max reads go to the file even if no values were
                // written yet.
                isEmpty = false;
            }
        }

        /// <summary>
        /// True from BeginChanges until CommitChanges or RollbackChanges. SwitchTo also clears it
        /// and drops the transaction.
        /// </summary>
        public bool IsChanging { get; private set; }
        
        public virtual bool IsFileCritical { get; set; }

        /// <summary>
        /// True in DefineMode and Defined. Initializing and Closed count as not open, so typed
        /// reads return empty arrays then.
        /// </summary>
        public bool IsOpen { get { return State == NetCdfState.Defined || State == NetCdfState.DefineMode; } }
        
        public virtual DateTime LastChangeTime { get; set; }
        
        /// <summary>
        /// Outside a transaction this is the working file. Inside one it is the original file,
        /// while the working path may point at the ".changes" copy.
        /// </summary>
        public virtual string Path
        {
            get
            {
                if (IsChanging && !string.IsNullOrEmpty(pathBeforeChanges)) 
                {
                    return pathBeforeChanges;
                }
                return path; 
            }
            set 
            {
                // The working and original paths are both managed by the transaction, so renaming
                // mid-transaction is rejected.
                if (IsChanging)
                {
                    throw new NotSupportedException(Resources.NetCdfFunctionStore_Path_Can_not_set_path_while_NetCdfFunctionStore_is_being_changed);
                }

                // Only stores the value and does not open, move or create any file.
                path = value;
            }
        }

        public virtual bool SkipChildItemEventBubbling { get; set; }

        public bool SupportsPartialRemove { get { return false; } }

        /// <summary>
        /// Converters mapping non-primitive value types onto one or more stored NetCDF columns.
        /// GetTypeConverter picks among them.
        /// </summary>
        public virtual IList<ITypeConverter> TypeConverters { get; private set; }

        /// <summary>
        /// Wrapper around the state field; every transition in this class goes through it.
        /// </summary>
        private NetCdfState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }
        #endregion
        public override string ToString()
        {
            return Resources.NetCdfFunctionStore_ToString_NetCdf_function_store;
        }

        /// <summary>
        /// Deletes any existing file first, logging and rethrowing if that fails, so the
        /// constructor then creates a fresh empty file in DefineMode.
        /// </summary>
        public static NetCdfFunctionStore CreateNewNetCdfFunctionStore(string path)
        {
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception e)
                {
                    log.Error(
                        Resources.
                            NetCdfFunctionStore_CreateNewNetCdfFunctionStore_Unable_to_overwrite_existing_NetCDF_file_, e);
                    throw;
                }
            }

            return new NetCdfFunctionStore(path);
        }

        /// <summary>
        /// Reads the file if it exists, otherwise creates it empty.
        /// </summary>
        public static NetCdfFunctionStore CreateOrOpenNetCdfFunctionStore(string path)
        {
            return new NetCdfFunctionStore(path);
        }

        /// <summary>
        /// Fills independent variable with data.
        /// </summary>
        /// <typeparam name="T">Type of the independent variable</typeparam>
        /// <param name="variable">independent variable</param>
        /// <param name="values">values</param>
        public virtual void AddIndependentVariableValues<T>(IVariable variable, IEnumerable<T> values)
        {
            // Goes through the non-generic SetVariableValues, which calls the generic version with
            // the variable's ValueType as the type argument instead of T.
            SetVariableValues(variable, values);
            isEmpty = false;
        }

        /// <summary>
        /// mark start of transaction
        /// </summary>
        public void BeginChanges()
        {
            // Only raises the flag. The ".changes" file is created lazily, when
            // RemoveFunctionValues has to rebuild the file during the transaction.
            if (IsChanging)
            {
                throw new InvalidOperationException(Resources.NetCdfFunctionStore_BeginChanges_Already_started_doing_changes__call_RollbackChanges___or_CommitChanges___first_before_calling_BeginChanges__);
            }

            IsChanging = true;
        }

        /// <summary>
        /// Caches the data using the specified variable.
        /// </summary>
        /// <param name="variable">The variable.</param>
        public virtual void CacheVariable(IVariable variable)
        {
            // Reads every value through GetVariableValues and stores the result under the
            // variable, replacing any earlier entry.
            if (!DisableCaching)
            {
                IMultiDimensionalArray values = GetVariableValues(variable);
                variableCache[variable] = values;
            }
        }

        /// <summary>
        /// Copies the store. Outside the Defined state it returns an in-memory copy. Otherwise it
        /// opens a second NetCDF store on the same file and copies values from each function into
        /// the cloned function of the same type.
        /// </summary>
        public object Clone()
        {
            if (State != NetCdfState.Defined)
            {
                return new MemoryFunctionStore(this);
            }

            // Points the network and feature converters at the current coverages before the clone
            // reads the file through its own converters.
            UpdateTypeConverters();

            // Upgrading first means the clone opens a file that is already in the current format.
            if (upgradePending)
            {
                Upgrade(versionToUpgradeFrom);
            }

            // Both stores read the same path. During a transaction Path returns the original file,
            // not the ".changes" copy.
            var store = new NetCdfFunctionStore {Path = Path };
            // Builders made from this store's first network and feature coverage let the clone
            // rebuild those coverages around the same network and features.
            store.FunctionBuilders.AddRange(CreateFunctionBuildersToReadFromFile());

            // For FeatureCoverages, the type information is not stored in the netcdf,
            // So the empty constructor is called, resetting the speficied SpecificType
            // to the base Type Feature.
            // Therefore we have to make a "destructive copy" here.
            var thisFeatureTypeConverter = TypeConverters.OfType<FeatureTypeConverter>().FirstOrDefault();
            // The clone's own feature converter starts with its default SpecificType, so the
            // configured feature type is copied across before the file is read.
            if (thisFeatureTypeConverter != null)
            {
                var otherFeatureTypeConverter = store.TypeConverters.OfType<FeatureTypeConverter>().FirstOrDefault();
                if (otherFeatureTypeConverter != null)
                {
                    otherFeatureTypeConverter.SpecificType = thisFeatureTypeConverter.SpecificType;
                }
            }
            store.Open(Path);

            // Loops over this store's functions but stops matching once the index reaches the
            // clone's function count.
            for (var i = 0; i < Functions.Count; i++)
            {
                if (i < store.Functions.Count)
                {
                    var currentFunction = Functions[i];
                    
                    // FindMatchingFunction returns the first cloned function with the same runtime
                    // type. For example, two Variable<double> entries both copy into the first
                    // cloned Variable<double>.
                    var matchingFunction = FindMatchingFunction(currentFunction, store.Functions);

                    // only copy values from variables (not from composite functions)
                    if (matchingFunction is IVariable && currentFunction is IVariable)
                    {
                        ((matchingFunction as IVariable)).CopyFrom(currentFunction);
                    }
                    
                    // Arguments and components are copied position by position, and positions the
                    // cloned function lacks are skipped.
                    for (var j = 0; j < currentFunction.Arguments.Count; j++)
                    {
                        // clone all arguments (not functions themselves, but are referred by function)
                        if (j < matchingFunction.Arguments.Count)
                        {
                            matchingFunction.Arguments[j].CopyFrom(currentFunction.Arguments[j]);
                        }
                    }
                    for (var j = 0; j < currentFunction.Components.Count; j++)
                    {
                        if (j < matchingFunction.Components.Count)
                        {
                            matchingFunction.Components[j].CopyFrom(currentFunction.Components[j]);
                        }
                    }
                }
            }
            return store;
        }

        /// <summary>
        /// Returns at most two builders, one for the first NetworkCoverage and one for the first
        /// FeatureCoverage in Functions. The result is empty when neither exists.
        /// </summary>
        private IEnumerable<IFunctionBuilder> CreateFunctionBuildersToReadFromFile()
        {
            var result = new List<IFunctionBuilder>();
            
            var networkCoverage = Functions.OfType<NetworkCoverage>().FirstOrDefault();
            if (networkCoverage != null)
            {
                result.Add(new NetworkCoverageBuilder(networkCoverage.Network));
            }
            var featureCoverage = Functions.OfType<FeatureCoverage>().FirstOrDefault();
            if (featureCoverage != null)
            {
                result.Add(new FeatureCoverageBuilder(featureCoverage.Features));
            }
            return result;
        }

        
        /// <summary>
        /// Performs all pending file edit action (flush to disk) and closes store internally.
        /// </summary>
        public virtual void Close()
        {
            // Flushes even during a transaction. The file then stays open and Functions stays
            // filled, so a later commit or rollback can still switch files.
            Flush();
            if (IsChanging)
            {
                //we cannot really close store
                return;
            }

            CloseInternal();
        }

        /// <summary>
        /// Closes the file handle and empties Functions, leaving the store Closed and marked empty.
        /// </summary>
        private void CloseInternal()
        {
            CloseNetCdfFile();

            // should be cleared after the file is closed... but before the functions, otherwise the functions are still pointing
            // to this store
            State = NetCdfState.Initializing;
            // With the state set to Initializing, Functions_CollectionChanged returns at once, so
            // clearing the list triggers neither AddFunction nor the state checks.
            Functions.Clear();
            State = NetCdfState.Closed;
            // Marks the store empty so min/max reads return defaults until a file is opened again.
            isEmpty = true;
        }

        /// <summary>
        /// See IChangeTransactional
        /// </summary>
        public void CommitChanges()
        {
            // The flush runs before the transaction check, so pending schema and values reach the
            // working file even when no transaction is active.
            Flush();

            if (!IsChanging) return;
            
            // A ".changes" file was used, so the working path points at the rewritten copy and
            // pathBeforeChanges holds the original.
            if (pathBeforeChanges != null && File.Exists(pathBeforeChanges))
            {
                CloseNetCdfFile();

                // The original file is removed first, either to be replaced by the rewritten copy
                // or because Delete was requested.
                DeleteIfExist(pathBeforeChanges);

                // Delete during the transaction: the rewritten copy goes too, and the path reverts
                // to the original name, which no longer exists on disk.
                if (deleteFile)
                {
                    DeleteIfExist(path); // remove temp file
                    path = pathBeforeChanges; // reset path to save
                    pathBeforeChanges = null;
                }
                else // normal commit
                {
                    // switching (because pathBeforeChanges exists) will switch back from changes file
                    // so first switch file to path before changes... or if it doesn't exist, switch it to changes file
                    if (File.Exists(path))
                    {
                        // Renames the rewritten copy to the original name, so SwitchTo below
                        // rereads the committed data from the usual path.
                        File.Move(path, pathBeforeChanges);
                    }

                    // pathBeforeChanges is cleared before SwitchTo, so SwitchTo does not treat the
                    // file as a ".changes" copy and delete it.
                    string oldPath = pathBeforeChanges;
                    pathBeforeChanges = null;
                    SwitchTo(oldPath);
                }
            }
            else if (deleteFile)
            {
                // delete actual files and clean up
                if (IsOpen)
                {
                    // No rewritten copy exists, so the open original is closed before being
                    // deleted.
                    CloseInternal();
                }

                DeleteIfExist(path);

                path = null;
                pathBeforeChanges = null;
            }

            // Both flags reset on every commit, including one with nothing to commit.
            deleteFile = false;
            
            IsChanging = false;
        }

        /// <summary>
        /// Copies contents of current netCDF file to new file
        /// </summary>
        public virtual void CopyTo(string destinationPath)
        {
            // Flush normally writes a pending schema, which moves the store to Defined. If it is
            // still in DefineMode afterwards, nothing is copied. An existing destination file is
            // overwritten.
            Flush();
            if (State == NetCdfState.DefineMode)
            {
                return;
            }

            File.Copy(path, destinationPath, true);
        }

        /// <summary>
        /// Closes store and creates new file
        /// </summary>
        /// <param name="path">path to the new file</param>
        public virtual void CreateNew(string path)
        {
            // Close flushes and empties Functions unless a transaction is active, then any file at
            // the new path is deleted before CreateNewCore starts an empty one there.
            Close();

            DeleteIfExist(path);

            this.path = path;

            CreateNewCore();
        }

        public virtual void Delete()
        {
            // Inside a transaction deletion is only recorded; CommitChanges performs it and
            // RollbackChanges discards it.
            if (IsChanging)
            {
                // if we are changing, the underlying files will be deleted on commit
                deleteFile = true;
                // Bumps the change time so observers see the pending deletion.
                LastChangeTime = DateTime.Now;
            }
            else
            {
                // close file in case it is open
                if (State != NetCdfState.DefineMode)
                {
                    // In DefineMode nothing is deleted. Otherwise an open file is closed (flushed
                    // and emptied) first, so the delete is not blocked by the open handle.
                    if (IsOpen)
                    {
                        Close();
                    }

                    DeleteIfExist(path);
                }
            }
        }

        /// <summary>
        /// Returns all file paths associated with this object
        /// </summary>
        public IEnumerable<string> Paths
        {
            // Yields the working path and, during a transaction, also the original file. A null
            // path is skipped.
            get
            {
                if (path != null) yield return path;
                if (pathBeforeChanges != null) yield return pathBeforeChanges;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        ///  Ensures that all pending edits are written to disk (or memory for memory storage).
        /// </summary>
        public void Flush()
        {
            // A store that was never opened or created has no handle and nothing to write.
            if (ncFile == null) //  freshly CreateNew-ed NetCDF file in memory
                return;
            
            // Lets SetIndependentVariableValues skip its duplicate check while the flush is in
            // progress.
            isFlushing = true;
            if (State == NetCdfState.DefineMode)
            {
                // Writing the schema moves the store to Defined, so no more functions can be added
                // afterwards.
                WriteNetCdfSchema();
            }
            ncFile.Flush();
            isFlushing = false;
        }

        /// <summary>
        /// Gets the maximum value
        /// </summary>
        public T GetMaxValue<T>(IVariable variable)
        {
            // Both min/max getters return default(T) on an empty store without touching the file.
            if (isEmpty)
                return default(T);
            
            UpdateMinMaxIfNeeded(variable);
            // Convert.ChangeType turns the stored IComparable into T. For DateTime variables the
            // pair already holds DateTime values, not the stored milliseconds.
            return (T) Convert.ChangeType(minMaxValues[variable].Second, typeof (T));
        }

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        public T GetMinValue<T>(IVariable variable)
        {
            if (isEmpty)
                return default(T);

            UpdateMinMaxIfNeeded(variable);
            return (T) Convert.ChangeType(minMaxValues[variable].First, typeof (T));
        }

        /// <summary>
        /// Gets the variable values.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="filters">The filters.</param>
        /// <returns></returns>
        public virtual IMultiDimensionalArray GetVariableValues(IVariable variable, params IVariableFilter[] filters)
        {
            // In DefineMode nothing is in the file yet, so an empty storage array from the
            // variable is returned.
            if (State == NetCdfState.DefineMode)
            {
                return CreateValuesArray(variable);
            }

            //handle special case -- if function is independent and nothing set in memory => go to file
            bool cacheable = false;
            if(!DisableCaching)
            {
                // Only an independent variable with no filter on itself is cacheable; filters on
                // other variables do not prevent caching.
                cacheable = filters.All(f => f.Variable != variable) && variable.IsIndependent;

                //complete independent component? let's check the cache
                if (cacheable)
                {
                    IMultiDimensionalArray values;
                    // A cached hit returns the very same array instance that was stored earlier.
                    if (variableCache.TryGetValue(variable, out values))
                    {
                        return values;
                    }
                }
            }

            IMultiDimensionalArray array;

            // Index-range filters take precedence over aggregation filters, and all other filter
            // sets go through CreateComponentArrayFromFilters.
            if(filters.Any(f => f is VariableIndexRangesFilter))
            {
                // aggregated filters, or index range filters
                array = GetComposedArray(filters, variable);
            } else if(filters.Any(f => f is VariableAggregationFilter))
            {
                array = GetAggregatedArray(filters, variable);
            } else {
                //the common case...
                array = CreateComponentArrayFromFilters(variable, filters);
            }

            // Each cache miss on a cacheable read subscribes the handler that drops the entry as
            // soon as the variable reports changed values.
            if(!DisableCaching && cacheable)
            {
                // register cache
                variable.ValuesChanged +=variable_ValuesChanged;
                variableCache[variable] = array;
            }

            return array;
        }

        /// <summary>
        /// Drops the cached array of the variable that raised the event, so the next read goes back
        /// to the file.
        /// </summary>
        void variable_ValuesChanged(object sender, FunctionValuesChangingEventArgs e)
        {
            var variable = (IVariable) sender;
            ClearCache(variable);
        }

        /// <summary>
        /// Returns strongly typed multi dimensional array.
        /// </summary>
        /// <typeparam name="T">type variable</typeparam>
        /// <param name="variable">variable to return</param>
        /// <param name="filters">filters</param>
        /// <returns>array of selected values</returns>
        public virtual IMultiDimensionalArray<T> GetVariableValues<T>(IVariable variable, params IVariableFilter[] filters)
        {
            // A store that is not open returns an empty typed array instead of throwing.
            if (!IsOpen)
                return new MultiDimensionalArray<T>();

            // The pending upgrade runs here, on the first read, instead of when the file is
            // opened.
            if (upgradePending) // upgrade just before we access any information (so it is fast)
                Upgrade(versionToUpgradeFrom);
            
            // Unfiltered dependent variables get a lazy array. The full read happens on first
            // access, and the count comes from GetVariableValuesCount without reading any values.
            if (filters.Length == 0 && !variable.IsIndependent)
            {
                return new LazyMultiDimensionalArray<T>(() => (IMultiDimensionalArray<T>) GetVariableValues(variable), () => GetVariableValuesCount(variable));
            }

            return (IMultiDimensionalArray<T>) GetVariableValues(variable, filters);
        }

        /// <summary>
        /// Gets the count of the variable values.
        /// </summary>
        public int GetVariableValuesCount(IVariable variable)
        {
            // Nothing is written in DefineMode, so the count is zero.
            if (State == NetCdfState.DefineMode)
            {
                return 0;
            }

            // Uses only the first stored column; a converted type with several columns has the
            // same length in each.
            string name = GetNcVariableNames(variable).FirstOrDefault();
            if (name != null)
            {
                NetCdfVariable ncVariable = ncFile.GetVariableByName(name);
                if(ncVariable != null)
                {
                    // Switches off the file's caching for this variable before asking its size.
                    ncFile.SetCaching(ncVariable, false);
                    // GetSize counts rows for string columns, so a [12, 30] character variable
                    // counts 12 values.
                    int size = GetSize(ncVariable); //primitive test

                    if(size == 0)
                    {
                        return 0;
                    }
                    
                    // A fixed-size argument of size zero is stored with a dimension of length 1
                    // (see AddDimension). A size of 1 with such an argument therefore means no
                    // values: for example, FixedSize 0 gives a dimension of 1, GetSize returns 1,
                    // and 0 is reported.
                    if(size == 1)
                    {
                        //test if variable contains values that indicate that its length should be 0
                        if(variable.Arguments.Any(v => v.IsFixedSize && v.FixedSize == 0))
                        {
                            return 0;
                        }
                    }

                    return size;
                 }
            }

            // Reached when the variable has no column in the file, for example when it was renamed
            // after the schema was written.
            throw new InvalidOperationException(Resources.NetCdfFunctionStore_GetVariableValuesCount_Variable_not_found);
        }

        /// <summary>
        /// For character matrices only the first dimension counts, so [N, 30] yields N strings
        /// instead of N*30 characters.
        /// </summary>
        private int GetSize(NetCdfVariable ncVariable)
        {
            if(ncFile.IsCharArray(ncVariable))
            {
                return ncFile.GetShape(ncVariable)[0];
            } else
            {
                return ncFile.GetSize(ncVariable);
            }
        }

        /// <summary>
        /// Opens the specified path.
        /// </summary>
        public virtual void Open(string path)
        {
            // A nested Open, for example one triggered while the schema is being read, returns
            // immediately.
            if(isOpening)
            {
                return;
            }
            isOpening = true;
            // The path is stored before the existence check, so it changes even when the file
            // turns out to be missing.
            this.path = path;

            if (!File.Exists(path))
            {
                // The guard is cleared before throwing, otherwise every later Open would be
                // ignored.
                isOpening = false;
                throw new FileNotFoundException(
                    string.Format(Resources.NetCdfFunctionStore_Open_The_following_file_does_not_exist___0_, path));
            }

            try
            {
                // Reads dimensions and variables and rebuilds Functions. Any exception escapes
                // after the finally block clears the guard.
                ReadSchemaFromFile();
            }
            finally
            {
                isOpening = false;
            }
            // After a successful read, min/max queries go to the file again.
            isEmpty = false;
        }

        public virtual void RemoveFunctionValues(IFunction function, params IVariableValueFilter[] filters)
        {
            // note: we should at least do all this in a changes file...
            foreach (var variable in function.Arguments.Concat(function.Components))
            {
                // Caches are cleared before the filter and type checks, so they are dropped even
                // when this call then throws.
                ClearCache(variable);
            }

            // Only clearing everything is supported; any value filter throws.
            if (filters.Length != 0)
            {
                throw new NotImplementedException(Resources.NetCdfFunctionStore_RemoveFunctionValues_Removing_values_from_NetCDF_is_not_implemented_yet__only_clear_works_for_now);
            }

            // An empty store whose schema is not written has nothing on disk to remove.
            if (isEmpty && State != NetCdfState.Defined)
            {
                return;
            }

            // some function
            if (!(function is IVariable))
            {
                // Removing from a composite function rebuilds the file: the handle is closed so
                // the file can be deleted or left in place.
                CloseNetCdfFile();

                if (IsChanging)
                {
                    // The first structural rewrite in a transaction moves work to
                    // "<original>.changes". Later rewrites reuse that same copy.
                    if (pathBeforeChanges == null)
                    {
                        pathBeforeChanges = path;
                        path = GetChangesFilePath();
                    }
                }
                else
                {
                    // Outside a transaction the file is deleted straight away.
                    DeleteIfExist(path);
                }

                // re-create things
                CreateNewCore();

                // CreateNewCore leaves Functions untouched but clears the NetCDF variable lists,
                // so the schema is written again on the next value write. Listeners receive a
                // single Reset event.
                SendResetEvent();

                LastChangeTime = DateTime.Now;
                return;
            }

            // Values of a single variable cannot be removed; only composite functions can be
            // cleared.
            throw new NotImplementedException(Resources.
                                                  NetCdfFunctionStore_RemoveFunctionValues_Removing_variable_values_is_not_supported_yet);
        }

        /// <summary>
        /// Missing files, and a null path (File.Exists returns false for null), are ignored.
        /// </summary>
        private static void DeleteIfExist(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }

            File.Delete(path);
        }

        /// <summary>
        /// Idempotent: a second call finds a null handle and returns.
        /// </summary>
        private void CloseNetCdfFile()
        {
            if (ncFile == null)
            {
                return;
            }

            ncFile.Close();
            ncFile = null;
        }

        /// <summary>
        /// See IChangeTransactional
        /// </summary>
        public void RollbackChanges()
        {
            // Outside a transaction nothing happened, so there is nothing to undo.
            if (!IsChanging)
            {
                return;
            }
            
            // The original file was never modified, so undoing means deleting the ".changes" copy
            // and reading the original again.
            if (pathBeforeChanges != null)
            {
                CloseNetCdfFile();

                // rollback events occurred
                DeleteIfExist(path); // remove events file

                // pathBeforeChanges is cleared before SwitchTo, so SwitchTo does not try to delete
                // the copy a second time.
                string oldPath = pathBeforeChanges;
                pathBeforeChanges = null;

                SwitchTo(oldPath);
            }

            // Without a ".changes" copy nothing on disk changed; only the deletion request and the
            // flag are reset.
            deleteFile = false;
            
            IsChanging = false;
        }
        
        /// <summary>
        /// Passes the fill mode straight to the file and throws a NullReferenceException when no
        /// file is open.
        /// </summary>
        public void SetFill(bool value)
        {
            ncFile.SetFill(value);
        }

        /// <summary>
        /// Writes values for a variable that must already be in Functions. Writing turns the schema
        /// into Defined on first use. Independent values are appended or written over the whole
        /// fixed dimension; dependent values land at the position given by the filters.
        /// </summary>
        public virtual void SetVariableValues<T>(IVariable variable, IEnumerable<T> values, params IVariableFilter[] filters)
        {
            // Variables outside Functions have no NetCDF column and are rejected with
            // ArgumentOutOfRangeException.
            ThrowIfVariableNotPartOfStore(variable);

            // The first write fixes the schema. After it, adding functions throws because the
            // state is no longer DefineMode.
            if (State != NetCdfState.Defined) //write schema to file
            {
                WriteNetCdfSchema();
            }

            if (variable.IsIndependent)
            {
                SetIndependentVariableValues(variable, values);
            }

            else
            {
                SetDependentVariableValues(variable, values, filters);
            }
            
            // Every variable is marked dirty, not just this one, because dependent values can
            // change when arguments grow.
            SetMinMaxDirty();

            // Both flags update only after a successful write; an exception above leaves them as
            // they were.
            isEmpty = false;
            LastChangeTime = DateTime.Now;
        }

        [EditAction]
        private void ThrowIfVariableNotPartOfStore(IVariable variable)
        {
            // Membership is checked with Functions.Contains on the variable itself, not by name.
            if(!Functions.Contains(variable))
            {
                throw new ArgumentOutOfRangeException("variable",
                                                      Resources.NetCdfFunctionStore_ThrowIfVariableNotPartOfStore_Function_is_not_a_part_of_the_store__add_it_to_the_Functions_first_);
            }
        }

        /// <summary>
        /// Points the store at another file. Any running transaction is dropped and its ".changes"
        /// copy deleted. The new file is then opened from scratch when Closed; otherwise only its
        /// schema is reread.
        /// </summary>
        public virtual void SwitchTo(string newPath)
        {
            if (IsChanging)
            {
                // The handle must be closed before the changes copy can be deleted.
                CloseNetCdfFile();
                
                // note that pathBeforeChanges would be lost!
                if (pathBeforeChanges != null)
                {
                    // Guards the delete below, so it only removes a file named like a changes
                    // copy.
                    if (!path.EndsWith(".changes"))
                    {
                        throw new InvalidOperationException(
                            Resources.
                                NetCdfFunctionStore_SwitchTo_Current_path_not_a___changes__path_as_expected_);
                    }
                    DeleteIfExist(path);
                }

                // do not write any events
                IsChanging = false;
                // Clearing the transaction here means CommitChanges and RollbackChanges can call
                // this without leaving IsChanging set.
                pathBeforeChanges = null;
            }

            path = newPath;
            
            // if store is not initialized, throw no event, but create dummy if needed
            if (State == NetCdfState.Closed)
            {
                // A Closed store rebuilds Functions from the file, because Open goes through
                // ReadSchemaFromFile.
                Open(path);
            }
            else
            {
                // Rereads the schema in every case except an open file in the Initializing state.
                // Functions is kept as it is and only the NetCDF variable lists are refreshed.
                if (ncFile == null || State == NetCdfState.Defined || State == NetCdfState.DefineMode)
                {
                    CloseNetCdfFile();

                    // Initializing while reading, so collection events raised during the read are
                    // ignored.
                    State = NetCdfState.Initializing;

                    try
                    {
                        ReadNetCdfSchema();
                        isEmpty = false;
                        State = NetCdfState.Defined;
                    }
                    catch (Exception e)
                    {
                        // The error is logged with the path and reason instead of being thrown.
                        log.Error(string.Format("{0}: {1}, {2}: {3}",
                                  Resources.NetCdfFunctionStore_SwitchTo_Unable_to_open_file__data_lost_, path, Resources.NetCdfFunctionStore_SwitchTo_reason, e.Message), e);

                        // After a failed read the store starts a new empty file at the same path
                        // in DefineMode.
                        CreateNewCore();
                    }
                }
            }
        }
        #region IEditableObject Members

        /// <summary>
        /// Intentionally empty: sizes follow from the NetCDF dimensions.
        /// </summary>
        public void UpdateVariableSize(IVariable variable)
        {
        }
        #endregion

        #region Private helper functions

        /// <summary>
        /// Turns a raw NetCDF read into a flat list. DateTime columns are converted from stored
        /// numbers, and multi-dimensional primitive arrays are copied row by row into one
        /// dimension. For example, double[2,3] becomes double[6].
        /// </summary>
        protected System.Collections.IList GetValuesList(IVariable variable, Array array)
        {
            if (variable.ValueType == typeof(DateTime))
            {
                return GetDateTimeValues(variable, array);
            }

            // convert to 1d array of appropriate type
            // retrieve values.
            if (array.Rank > 1)
            {
                // Element type of the multi-dimensional array, used to size the flat copy.
                var type = array.GetType().GetElementType();

                // Jagged element types cannot be block-copied, so they are rejected.
                if (type.IsArray)
                {
                    throw new NotImplementedException(Resources.NetCdfFunctionStore_GetValuesList_Expecting_primitive_type_here__is_this_char___);
                }

                var destinationArray = Array.CreateInstance(type, array.Length);

                // Buffer.BlockCopy copies bytes, so the length is the element count times the
                // element size. For double[2,3] that is 6 * 8 = 48 bytes.
                Buffer.BlockCopy(array, 0, destinationArray, 0, array.Length*Marshal.SizeOf(type));

                return destinationArray;
            }
            // One-dimensional arrays are returned as they are, without a copy.
            return array;
        }

        /// <summary>
        /// Adds values of the two origins
        /// </summary>
        private static int[] AddOrigins(int[] chunkOrigin, int[] origin)
        {
            // Adds the two origins element by element into a copy of origin. For example, chunk
            // origin [10, 0] plus write origin [0, 5] gives [10, 5]. The chunk origin must be at
            // least as long as origin.
            var result = (int[]) origin.Clone();
            for (int i = 0; i < result.Length; i++)
            {
                result[i] += chunkOrigin[i];
            }
            return result;
        }

        /// <summary>
        /// Matches by runtime type only. The first cloned function of that type wins, and no match
        /// throws ArgumentException.
        /// </summary>
        private static IFunction FindMatchingFunction(IFunction normalFunction, IEnumerable<IFunction> clonedFunctions)
        {
            foreach (var clonedFunction in clonedFunctions)
            {
                if (clonedFunction.GetType() == normalFunction.GetType())
                {
                    return clonedFunction;
                }
            }
            throw new ArgumentException(Resources.NetCdfFunctionStore_FindMatchingFunction_No_matching_cloned_function);
        }

        /// <summary>
        /// Splits the values of the given shape into chunks through Chunker, using ChunkSize as the
        /// limit.
        /// </summary>
        private static IEnumerable<Chunk<T>> GetChunks<T>(int[] shape, IEnumerable<T> values, IVariableFilter[] filters)
        {
            return Chunker.GetChunks(shape, values, ChunkSize);
        }

        /// <summary>
        /// After a file is read, rebuilds the composite function from its variables, either through
        /// the first builder that accepts them or from the "function_name" attribute written by
        /// WriteNetCdfSchema.
        /// </summary>
        private void AddCompositeFunctions()
        {
            // if multiple matches => always choose first.
            var functionBuilder = FunctionBuilders.FirstOrDefault(
                builder => builder.CanBuildFunction(functions.OfType<IVariable>())
                    );

            // custom function
            if (functionBuilder != null)
            {
                // The builder receives every variable in Functions, independent and dependent
                // alike.
                var customFunction = functionBuilder.CreateFunction(functions.OfType<IVariable>().ToList());
                // The composite is bound to this store before insertion, which runs while the
                // state is still Initializing and so bypasses AddFunction.
                customFunction.Store = this;

                // fix for time series built by dimensions only
                if (!Functions.Any(function => function.Name == customFunction.Name && function.GetType() == customFunction.GetType()))
                {
                    // Inserted at index 0 so the composite comes before its variables, unless one
                    // with the same name and type already exists.
                    Functions.Insert(0,customFunction);
                }
            }

            // Without a builder, dependent variables carrying a "function_name" attribute are
            // grouped into one plain Function.
            if (functionBuilder == null) // create pi-variable derived function (for sobek's his file group)
            {
                var sobekHisVariables = functions.OfType<IVariable>().Where(
                    v => !v.IsIndependent && v.Attributes.ContainsKey("function_name"));
                var firstVariable = sobekHisVariables.FirstOrDefault();
                if (firstVariable != null)
                {
                    // Only the first tagged variable's name is used; every tagged dependent
                    // variable becomes a component of that function.
                    string newFunctionName = firstVariable.Attributes["function_name"];
                    if (!Functions.Any(f => f.Name == newFunctionName && f.GetType() == typeof(Function)))
                    {
                        var newFunction = new Function { Name = newFunctionName };
                        functions.Add(newFunction);
                        newFunction.Store = this;
                        // Arguments are taken from the first tagged variable, which assumes all
                        // components share them.
                        newFunction.Arguments.AddRange(firstVariable.Arguments);
                        newFunction.Components.AddRange(sobekHisVariables);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the dimension named after the variable, creating it when it does not exist yet.
        /// </summary>
        private NetCdfDimension AddDimension(IVariable ivariable)
        {
            var dimension = ncFile.GetDimension(ivariable.Name);
            if (dimension != null)
            {
                return dimension;
            }

            if (ivariable.IsFixedSize)
            {
                // A fixed size of 0 is stored as length 1. GetVariableValuesCount maps that back
                // to 0.
                var fixedSize = ivariable.FixedSize == 0 ? 1 : ivariable.FixedSize;
                dimension = ncFile.AddDimension(ivariable.Name, fixedSize);
            }
            else
            {
                // Non-fixed variables get an unlimited dimension. WriteNetCdfSchema allows only
                // one of these.
                dimension = ncFile.AddUnlimitedDimension(ivariable.Name);
            }

            return dimension;
        }

        /// <summary>
        /// Registers a newly added function and all its arguments and components in Functions,
        /// binds them to this store, and optionally writes the values they already hold. Only
        /// allowed in DefineMode.
        /// </summary>
        private void AddFunction(IFunction function)
        {
            // Functions added while reading a file already describe what is on disk, so nothing is
            // done.
            if (State == NetCdfState.Initializing)
            {
                return; //don't create / fill / etc while we are reading the schema 
            }
            // Throws InvalidOperationException when Closed and NotSupportedException once the
            // schema is written.
            ThrowWhenChangingStateIsNotAllowed();

            // Switching to Initializing makes the nested functions.Add calls below skip
            // Functions_CollectionChanged, so each variable is not processed as a separate
            // function.
            State = NetCdfState.Initializing;

            // Arguments come before components, and the value backup and restore below use this
            // same order.
            List<IVariable> newVariables = function.Arguments.Concat(function.Components).ToList();
            var arrayBackup = new List<IMultiDimensionalArray>();

            if (!DoNotAddValuesOnFunctionAdd)
            {
                //backup values..
                foreach (IVariable variable in newVariables)
                {
                    if (!functions.Contains(variable))
                    {
                        // Values are read while the variable still belongs to its previous store,
                        // before Store is reassigned below.
                        arrayBackup.Add(variable.Values);
                    }
                }
            }

            foreach (IVariable variable in newVariables)
            {
                if (!functions.Contains(variable))
                {
                    functions.Add(variable);
                    // Variables from another store drop their cached values and move here, so
                    // later reads come from this file.
                    if (!object.ReferenceEquals(variable.Store, this))
                    {
                        if (variable.CachedValues != null)
                        {
                            // remove cached values
                            variable.CachedValues = null;
                        }

                        variable.Store = this; //move to other store
                    }
                }
            }

            if (!DoNotAddValuesOnFunctionAdd)
            {
                //restore values
                for (int i = 0; i < arrayBackup.Count; i++)
                {
                    IMultiDimensionalArray variableValues = arrayBackup[i];
                    // Empty value sets are skipped, so variables without data leave the schema
                    // unwritten.
                    if ((variableValues.Count > 0 ) )
                    {
                        // Writing values calls WriteNetCdfSchema, so a function added with data
                        // fixes the schema immediately. Any further function added after it is
                        // rejected.
                        SetVariableValues(newVariables[i], variableValues);
                    }
                }
            }

            //end creating schema..
            if (State != NetCdfState.Defined)
            {
                // If no restore wrote the schema, the store goes back to DefineMode and more
                // functions may be added.
                State = NetCdfState.DefineMode;
            }
        }

        private NetCdfVariable AddNcDependentVariable(IVariable variable)
        {
            // Every dependent variable spans all non-string dimensions in the file, in file order,
            // whatever its own arguments are. It is stored under its own name and ValueType.
            NetCdfVariable variable0 = ncFile.AddVariable(variable.Name, variable.ValueType, GetSharedDimensions().ToArray());
            //dependent variables are typically stored in a single block
            ncFile.SetCaching(variable0, false);

            // Variable attributes, including those set in WriteNetCdfSchema, are copied onto the
            // NetCDF variable.
            foreach (var attribute in NetCdfFunctionStoreHelper.CreateNcAttributes(variable))
            {
                ncFile.AddAttribute(variable0, attribute);
            }

            return variable0;
        }
        
        /// <summary>
        /// Lists all file dimensions except the per-string "char_array" width, which belongs only
        /// to string columns.
        /// </summary>
        private List<NetCdfDimension> GetSharedDimensions()
        {
            var sharedDimensions = new List<NetCdfDimension>();
            // Materialized first, so the loop does not depend on the file's enumerator.
            var dimensions = ncFile.GetAllDimensions().ToList();
            foreach (var dimension in dimensions)
            {
                string dimName = ncFile.GetDimensionName(dimension);
                //skip any measurement dimensions
                if (dimName.Equals("char_array"))
                {
                    continue;
                }

                sharedDimensions.Add(dimension);
            }

            return sharedDimensions;
        }

        /// <summary>
        /// Creates or reuses the variable's dimension, then one NetCDF variable per stored column
        /// on it.
        /// </summary>
        private IEnumerable<NetCdfVariable> AddNcIndependentVariables(IVariable ivariable)
        {
            NetCdfDimension dimension = AddDimension(ivariable);
            return AddNcVariables(ivariable, dimension);
        }

        private IEnumerable<NetCdfVariable> AddNcVariables(IVariable variable, NetCdfDimension dimension)
        {
            // One NetCDF variable per (name, type) column; a converted type with two store types
            // yields two variables on the same dimension.
            return NcVariableNameTypesOfVariable(variable).Select(nameType => AddNcVariable(variable, dimension, nameType.Key, nameType.Value)).ToList();
        }
        
        /// <summary>
        /// Creates one stored column. String columns become two-dimensional character variables,
        /// DateTime columns get CF time attributes, and converted types record their converter and
        /// per-column metadata.
        /// </summary>
        private NetCdfVariable AddNcVariable(IVariable variable, NetCdfDimension dimension, string name, Type type)
        {
            //defining chars don't work nicely, but there is no way around it without a lot of work, so char arrays are written out as immutable byte arrays

            NetCdfVariable newVar;
            if (type == typeof (char[]))
            {
                // Strings need a second dimension of CharArraySize characters per value.
                var charDim = ncFile.AddDimension("char_array", CharArraySize);
                newVar = ncFile.AddVariable(name, typeof (char), new[] {dimension, charDim});
            } else {
                newVar = ncFile.AddVariable(name, type, new[] { dimension });
            }

            foreach(var attribute in NetCdfFunctionStoreHelper.CreateNcAttributes(variable))
            {
                ncFile.AddAttribute(newVar, attribute);
            }

            //add standard_name and unit attributes, if it is a DateTime
            if (type == typeof(DateTime))
            {
                // DateTime values are written as milliseconds since the Unix epoch (see
                // ConvertVariableToNetCdfArrays), and these CF-style attributes record that unit.
                ncFile.AddAttribute(newVar, new NetCdfAttribute("standard_name", "time"));
                ncFile.AddAttribute(newVar, new NetCdfAttribute("units", "milliseconds since 1970-01-01"));
            }

            // Save typeconverter information
            var typeConverter = GetTypeConverter(variable.ValueType);
            if (typeConverter != null)
            {
                // The full name of the converted type is stored so the converter can be identified
                // when the file is read again.
                string converted_type = typeConverter.ConvertedType.ToString();
                ncFile.AddAttribute(newVar, new NetCdfAttribute("converted_type", converted_type));
                // Skip the DateTime converter.. it modifies units (used for CF-convention)
                if (type != typeof (DateTime))
                {
                    //write only vars with corresponding names
                    int i = Array.IndexOf(typeConverter.VariableNames, name);
                    // Metadata is looked up by the column's position in the converter's
                    // VariableNames, so name, standard name and unit lists must stay aligned.
                    string standardName = typeConverter.VariableStandardNames[i];
                    if (standardName != null)
                    {
                        ncFile.AddAttribute(newVar, new NetCdfAttribute("standard_name", standardName));
                    }
                    string unit = typeConverter.VariableUnits[i];
                    if (unit != null)
                    {
                        ncFile.AddAttribute(newVar, new NetCdfAttribute("units", unit));
                    }
                }
            }

            return newVar;
        }

        /// <summary>
        /// Turns one NetCDF variable read from file into a store variable and links its arguments
        /// to the variables of its dimensions.
        /// </summary>
        private void AddVariableFromNcVariable(NetCdfVariable ncVariable)
        {
            // The helper builds the variable from the NetCDF metadata, applying the type
            // converters.
            var variable = NetCdfFunctionStoreHelper.CreateVariable(ncFile, ncVariable, TypeConverters);
            // A variable already built under this name, for example from a dimension seen earlier,
            // is kept and this one is skipped.
            if (functions.Any(f => f.Name == variable.Name))
            {
                return;
            }

            // Added while the state is Initializing, so AddFunction does not run.
            functions.Add(variable);

            variable.Store = this;

            IEnumerable<NetCdfDimension> dimensions = ncFile.GetDimensions(ncVariable);

            foreach (NetCdfDimension dimension in dimensions)
            {
                string dimensionName = ncFile.GetDimensionName(dimension);
                // the characters of stored strings are no argument
                if (dimensionName.Equals("char_array"))
                {
                    continue;
                }

                // Matches a variable named after the dimension other than the variable itself. The
                // cast throws when the match is a function that is not a variable.
                var variableForDimension = (IVariable) functions.FirstOrDefault(f => f.Name == dimensionName && f != variable);

                if (variableForDimension == null) // independent variable not yet created
                {
                    // A variable named after its own dimension is a coordinate variable and gets
                    // no argument for it.
                    if (variable.Name != dimensionName) // ! the variable is independent itself !
                    {
                        // Dimensions without a coordinate variable get an integer variable of the
                        // dimension's length.
                        variableForDimension = CreateVariableFromDimension(dimension);
                        functions.Add(variableForDimension);

                        variable.Arguments.Add(variableForDimension);
                    }
                }
                else // variable for dimension was created before
                {
                    variable.Arguments.Add(variableForDimension);
                }
            }
        }

        /// <summary>
        /// Reads the file version attribute. Returns null when it is missing, throws for versions
        /// outside the supported range, and otherwise returns the version for ReadNetCdfSchema to
        /// compare.
        /// </summary>
        private Version CheckFileVersionAndThrowOnNotSupported()
        {
            NetCdfAttribute attribute = ncFile.GetGlobalAttribute(DalreNixNetCdfFileVersionAttributeName);

            if (attribute == null)
            {
                // Files without the attribute are accepted and are never upgraded.
                return null;
            }

            // Throws when the attribute holds text that is not a valid version.
            var fileVersion = new Version((string) attribute.Value);

            // Only versions from MinSupportedVersion up to DalreNixNetCdfFileVersion are
            // accepted. Anything else is logged and refused.
            if (fileVersion > DalreNixNetCdfFileVersion ||
                    fileVersion < NetCdfFunctionStoreUpgrader.MinSupportedVersion)
            {
                var errorMessage =
                    string.Format(
                        Resources.
                            NetCdfFunctionStore_CheckFileVersionAndThrowOnNotSupported_Error_reading_NetCdf_file__0___File_has_invalid_version___1___Supported___2_____3__,
                        path, fileVersion, NetCdfFunctionStoreUpgrader.MinSupportedVersion, DalreNixNetCdfFileVersion);
                log.Error(errorMessage);
                // Logged and then thrown, so the caller's open or switch fails.
                throw new NotSupportedException(errorMessage);
            }

            return fileVersion;
        }

        /// <summary>
        /// Removes the cached whole-value array so the next read goes to the file.
        /// </summary>
        private void ClearCache(IVariable variable)
        {
            if (!DisableCaching)
            {
                variableCache.Remove(variable);
            }
        }

        /// <summary>
        /// Turns values into one array per stored column. A converter splits each value across its
        /// store types; DateTime becomes milliseconds since the helper's start time, strings become
        /// character arrays, and other types pass through.
        /// </summary>
        private IList<Array> ConvertVariableToNetCdfArrays<T>(IEnumerable<T> values, IVariable variable)
        {
            // Reuses the input when it already is an array; otherwise it is materialized once.
            var valuesArray = values as T[] ?? values.ToArray();

            var netcdfArrays = new List<Array>();

            ITypeConverter typeConverter = GetTypeConverter(variable.ValueType);
            int size = valuesArray.Length;

            // convert to stored types
            if (typeConverter != null)
            {
                // create storage arrays
                var storeArrays = new List<IList>();
                for (int i = 0; i < typeConverter.StoreTypes.Length; i++)
                {
                    // One list per store type, preallocated to the number of values.
                    storeArrays.Add((System.Collections.IList)TypeUtils.CreateGeneric(typeof(List<>), typeConverter.StoreTypes[i], size));
                }

                // fill storage arrays
                if (size > 0)
                {
                    for (var j = 0; j < valuesArray.Length; j++)
                    {
                        // Each value is split into one entry per store type. For example, a
                        // converter with two double store types and 3 values fills two lists of 3
                        // doubles each.
                        var convertedValue = typeConverter.ConvertToStore(valuesArray[j]);

                        for (var i = 0; i < convertedValue.Length; i++)
                        {
                            storeArrays[i].Add(convertedValue[i]);
                        }
                    }
                }

                for (var i = 0; i < typeConverter.StoreTypes.Length; i++)
                {
                    var valueList = storeArrays[i];
                    // Only int, double and char[] store types are turned into arrays; no column
                    // array is produced for any other store type.
                    if (typeConverter.StoreTypes[i] == typeof(int))
                    {
                        var values2 = new int[size];
                        for (var j = 0; j < size; j++)
                        {
                            // The unboxing casts require the converter to return exactly int or
                            // double for these columns.
                            values2[j] = (int) valueList[j];
                        }
                        netcdfArrays.Add(values2);
                    }
                    else if (typeConverter.StoreTypes[i] == typeof(double))
                    {
                        var values2 = new double[size];
                        for (var j = 0; j < size; j++)
                        {
                            values2[j] = (double) valueList[j];
                        }
                        netcdfArrays.Add(values2);
                    }
                    else if (typeConverter.StoreTypes[i] == typeof(char[]))
                    {
                        var values2 = (List<char[]>)valueList;
                        netcdfArrays.Add(values2.ToArray());
                    }
                }
                return netcdfArrays;
            }
            else if (variable.ValueType == typeof(DateTime))
            {
                // Stored as a double: the difference from the helper's start time in milliseconds.
                var difValues = valuesArray.Select(t => ((DateTime)(object)t).Subtract(NetCdfFunctionStoreHelper.StartTime).TotalMilliseconds).ToArray();
                netcdfArrays.Add(difValues);
            }
            else
            {
                // 1-1 type conversion
                if(variable.ValueType == typeof(string))
                {
                    // Each string becomes its own character array; the fixed CharArraySize width
                    // applies when the file write stores it.
                    var values2 = valuesArray.Select(s => ((string) (object) s).ToCharArray()).ToArray();
                    netcdfArrays.Add(values2);
                } else
                {
                    netcdfArrays.Add(valuesArray);
                }
                
            }

            return netcdfArrays;
        }

        /// <summary>
        /// Creates an empty array of the variable's storage type, then applies the shape and values
        /// when they are given.
        /// </summary>
        private IMultiDimensionalArray CreateValuesArray(IVariable variable,int[] shape = null, IList values = null)
        {
            var result = ((MultiDimensionalArray)variable.CreateStorageArray());
            
            if (shape != null && result != null)
            {
                result.Shape = shape;
            }

            if (values != null && result != null)
            {
                result.SetValues(values);
            }
            return result;
        }
        /// <summary>
        /// Reads a variable's values for the given filters. It turns filters into index ranges per
        /// argument, reads each stored column as a whole, a single hyperslab or a bounding slab,
        /// then recombines the columns. Multi-range requests come back as an index view.
        /// </summary>
        private IMultiDimensionalArray CreateComponentArrayFromFilters(IVariable variable, IEnumerable<IVariableFilter> filters)
        {
            // Reading needs an open file; Closed or Initializing throws.
            if(!IsOpen)
            {
                throw new InvalidOperationException(Resources.NetCdfFunctionStore_CreateComponentArrayFromFilters_NetCDF_file_is_closed_);
            }
            // shape/count: assume full dimensions
            int[] shape=null;

            // Zero-size fixed variables are stored with one placeholder slot, so an empty array is
            // returned without reading. Its rank is the argument count, or 1 when there are no
            // arguments.
            if(variable.IsFixedSize && variable.FixedSize == 0)
            {
                shape = new int[variable.Arguments.Count==0 ? 1 : variable.Arguments.Count]; 
                return CreateValuesArray(variable, shape);
            }

            var netCdfVariables = GetNcVariables(variable).ToList();

            IList values = null;
            var typeConverter = GetTypeConverter(variable.ValueType);
            // Element type of the index view created for multi-range reads.
            Type converedType = typeConverter != null ? typeConverter.ConvertedType : variable.ValueType;

            //determine complex ranges:
            // - returns for each argument of [function?] list of ranges (list(int,int))
            // - an empty range per argument means read all, 
            // - a list with multiple ranges indicates non-continuous subsetting (strides, slices, fancy-indexed)

            IList<IList<Pair<int, int>>> argumentRanges = NetCdfFunctionStoreHelper.GetArgumentRanges(variable, filters);
            
            // check if there are any filters that do not select anything
            if (argumentRanges.Any(r => r.Any(rr => rr.First < 0 || rr.Second < 0)))
            {
                // A negative bound from the helper means a filter matched nothing, so an empty
                // array is returned.
                return CreateValuesArray(variable, null);
            }

            int[][] indices = null;
            var values2 = new List<IList>();

            //allow reading etc 
            lock (ncFile)
            {
                // write data for each netcdf variable
                for (var j = 0; j < netCdfVariables.Count; j++)
                {
                    // Reads inside the lock cannot interleave with writes, which lock the same
                    // file object.
                    var netCdfVariable = netCdfVariables[j];

                    // - if sliced: split ranges in simple and complicated.. $ they end up in seperate functions anyway
                    if (argumentRanges.All(dim => dim.Count == 0))
                    {
                        // No ranges on any argument: the whole column is read.
                        Array array = ncFile.Read(netCdfVariable);
                        values = GetValuesList(variable, array);
                        shape = array.GetShape();
                    }
                    else if (argumentRanges.All(dim => dim.Count <= 1))
                    {
                        // filters contain no multiple ranges per argument. We do not have to check for tiling/replication
                        // therefore we can use NetCDF.Read(int[] origin, int[] shape)
                        values = GetValuesSimpleRanges(variable, argumentRanges, netCdfVariable, out shape);
                    }
                    else
                    {
                        //must be the complex scenario.. hide implementation that slabs are replicated by changing something here (GetValuesSpanningComplexRanges)
                        values = GetValuesSpanningComplexRanges(variable, argumentRanges, netCdfVariable, out shape, out indices);
                    }
                    // One value list per stored column, in converter column order.
                    values2.Add(values);
                }
            }

            //convert to 1 function from netcdf variables (for example x and y should be combined to Location)
            //convert to bytes arrays, etc
            var result = GetMultiDimensionalArray(values2, variable, shape);

            //now apply complex ranges if there are any
            if(indices != null)
            {
                // The view keeps the full bounding slab and exposes only the requested indices.
                var viewType = typeof (MultiDimensionalArrayView<>);
                var multiDimensionalArrayView =
                    (MultiDimensionalArrayView)TypeUtils.CreateGeneric(viewType, converedType, 
                                                                       result);
                multiDimensionalArrayView.SelectedIndexes = indices;
                return multiDimensionalArrayView;
            }

            // The shape from the last column read is used; all columns of one variable share it.
            return result;
        }

        /// <summary>
        /// Reads the netCDF variables and creates new functions from those variables.
        /// </summary>
        private void CreateFunctionsFromNcVariables()
        {
            // Reads independent variables before the dependent variables..
            foreach (NetCdfVariable netCdfVariable in ncIndependentVariables.Concat(ncDependentVariables))
            {
                // Independent variables come first, so each dependent variable finds its argument
                // variables already built.
                AddVariableFromNcVariable(netCdfVariable);
            }

            // Composite functions are built only after all variables exist.
            AddCompositeFunctions();
        }

        /// <summary>
        /// Starts an empty file at the current path in DefineMode. Functions is left as it is,
        /// while the NetCDF variable lists are cleared so WriteNetCdfSchema can run again.
        /// </summary>
        private void CreateNewCore()
        {
            ncFile = NetCdfFile.CreateNew(path);
            // Clearing both lists is what allows WriteNetCdfSchema to define the variables anew.
            ncDependentVariables.Clear();
            ncIndependentVariables.Clear();

            // Marks the file as following the CF 1.0 metadata conventions.
            ncFile.AddGlobalAttribute(new NetCdfAttribute("Conventions", "CF-1.0"));

            SetNetCdfDalreNixFileVersionAttribute();

            // A new file is written in the current format, so no upgrade is pending.
            upgradePending = false;

            State = NetCdfState.DefineMode;
            
            // Min/max reads return defaults until values are written.
            isEmpty = true;
        }

        /// <summary>
        /// Builds an integer variable for a dimension without its own coordinate variable. It is
        /// resized to the dimension length and bound to this store.
        /// </summary>
        private IVariable CreateVariableFromDimension(NetCdfDimension ncDimension)
        {
            var dimensionName = ncFile.GetDimensionName(ncDimension);
            var length = ncFile.GetDimensionLength(ncDimension);

            // since this is a dimension, it must be an integer..
            var variable = new Variable<int>(dimensionName);
            // Only resized; the values are not read from the file.
            variable.Values.Resize(new[] { length });
            variable.Store = this;

            return variable;
        }

        /// <summary>
        /// Runs only once. Managed cleanup closes the file and, during a transaction, deletes the
        /// ".changes" copy.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                CloseNetCdfFile();
                if (IsChanging)
                {
                    // During a transaction Path returns the original file, so this yields
                    // "<original>.changes", the same path RemoveFunctionValues uses.
                    string changesFilePath = GetChangesFilePath();
                    DeleteIfExist(changesFilePath);
                }
            }
            disposed = true;
        }
        /// <summary>
        /// Forwards the list's CollectionChanging to this store's subscribers.
        /// </summary>
        private void Functions_CollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (CollectionChanging != null)
            {
                CollectionChanging(sender, e);
            }
        }

        /// <summary>
        /// Handles additions to Functions. Changes are ignored while Initializing and otherwise
        /// allowed only in DefineMode. Additions go through AddFunction, and the event is forwarded
        /// afterwards.
        /// </summary>
        private void Functions_CollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Changes made by the store itself while reading, registering or clearing run in this
            // state and are not processed again.
            if (State == NetCdfState.Initializing)
            {
                return; //don't create / fill / etc while we are reading the schema 
            }
            // Checked before the action is inspected, so removals outside DefineMode throw too.
            ThrowWhenChangingStateIsNotAllowed();

            var function = ((IFunction) e.Item);

            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Remove:
                    // Removing a function from the list does not change the file.
                    break;
                case NotifyCollectionChangeAction.Add:
                    AddFunction(function);
                    break;
            }

            // Runs after AddFunction, so Store is guaranteed to be this store even for functions
            // added directly.
            Function_CollectionChangedEditAction(e);
            if (CollectionChanged != null)
            {
                CollectionChanged(sender, e);
            }
        }

        [EditAction]
        private void Function_CollectionChangedEditAction(NotifyCollectionChangingEventArgs e)
        {
            var function = ((IFunction)e.Item);

            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    
                    // Only reassigned when it differs, so setting it does not fire needlessly.
                    if (!object.ReferenceEquals(function.Store, this))
                    {
                        function.Store = this; // make sure value is set                        
                    }

                    
                    break;
            }
        }
        
        /// <summary>
        /// Reads one strided hyperslab for aggregation filters. FilteredArrayInfo supplies origin,
        /// size, stride and the result shape. Only the first stored column is read.
        /// </summary>
        private IMultiDimensionalArray GetAggregatedArray(IEnumerable<IVariableFilter> filters, IVariable variable)
        {
            IEnumerable<NetCdfVariable> ncVars = GetNcVariables(variable);

            var info = new FilteredArrayInfo(variable, filters.ToList());

            IMultiDimensionalArray results;

            lock (ncFile) // do not allow others to write to the file while reading, or we get buggorum
            {
                // The lock keeps writers from modifying the file during the read.
                Array array = ncFile.Read(ncVars.First(), info.Origin, info.Size, info.Stride);

                var values = GetValuesList(variable, array);
                results = CreateValuesArray(variable, info.Shape, values);
            }

            return results;
        }

        /// <summary>
        /// During a transaction Path returns the original file, so the copy always sits next to it.
        /// </summary>
        private string GetChangesFilePath()
        {
            return Path + ".changes";
        }

        /// <summary>
        /// Reads data selected by an index-ranges filter. Each range is read on its own with a
        /// single-range filter and the results are appended along the filtered dimension. It is
        /// only called when such a filter exists.
        /// </summary>
        private IMultiDimensionalArray GetComposedArray(IVariableFilter[] filters, IVariable variable)
        {
            //index filter to indicate which dimension should be "sliced"
            var indexRangesFilter = filters.OfType<VariableIndexRangesFilter>().FirstOrDefault();
            
            //argument length counts
            var shape = variable.Arguments.Select(v => v.Values.Count).ToArray();

            //the dimension we are subsetting
            var subSetDimensionIndex = variable.Arguments.IndexOf(indexRangesFilter.Variable);

            //VariableIndexRangesFilter with itself are used to set the shape automatically, so we use
            //a single dimension "subSetDimensionIndex" and let the normal index filters do the shape.
            if(indexRangesFilter.Variable == variable)
            {
                // A ranges filter on the variable itself is treated as one flat dimension, and the
                // other filters decide the rest.
                shape = new int[1];
                // The flat case always subsets dimension 0.
                subSetDimensionIndex = 0;
            }

           
            //build the values containing the right types
            var values = TypeUtils.GetTypedList(variable.ValueType);

            //check if same variable contains a value filter, and update shape
            foreach (var valueFilter in filters.OfType<IVariableValueFilter>())
            {
                // -1 means the filter targets something that is not an argument of this variable,
                // and it is ignored for the shape.
                var dimensionIndex = variable.Arguments.IndexOf(valueFilter.Variable);
                if (dimensionIndex!=-1)
                {
                    // a filter is also selecting dimension:
                    shape[dimensionIndex] = valueFilter.Values.Count;
                }
              
            }

            //aggrate along dimension "subSetDimensionIndex" => replicate(tile) values of other dimensions
            var someVarvalueFilter = filters.OfType<IVariableValueFilter>().FirstOrDefault(f => f.Variable == indexRangesFilter.Variable);
            // A value filter on the same variable as the ranges filter bypasses the tiling and
            // reads everything through the normal filtered path.
            if(filters.Any(f => f is IVariableValueFilter &&  f.Variable == indexRangesFilter.Variable))
            {
                //this is hideous, we cannot kill the tiling functionality as it does good things
                //but we want to support this -> data= netcdf[0], something like that (select all values)
                shape[subSetDimensionIndex] = someVarvalueFilter.Values.Count;
                
                // The shape adjusted just above is not passed on; the normal path computes its
                // own.
                return CreateComponentArrayFromFilters(variable, filters);
            }

            // aggregate over dimension: replicate other dimensiond'ce values
            if (subSetDimensionIndex != -1)
            {
                //then do old tiling function where ranges are inserted one by one
                shape[subSetDimensionIndex] = 0;
                // Each range contributes its inclusive length. For example, ranges (0,2) and (5,6)
                // add 3 + 2 = 5 entries to the subset dimension.
                foreach (var pair in indexRangesFilter.IndexRanges) // for each range..
                {
                    shape[subSetDimensionIndex] += Math.Abs(pair.Second - pair.First) + 1;
                    
                    //set range to this range only
                    var newFilters = new List<IVariableFilter>();
                    //other filters:
                    foreach (var filter in filters.Where(f => !(f is VariableIndexRangesFilter) ))
                    {
                        newFilters.Add(filter);
                    }
                    // The multi-range filter is replaced by a single-range filter for this one
                    // range, keeping all other filters.
                    newFilters.Add(new VariableIndexRangeFilter(indexRangesFilter.Variable, pair.First, pair.Second));

                    // Values of each range are appended in range order, so they end up in the
                    // order the ranges are listed.
                    foreach (var o in (IEnumerable) CreateComponentArrayFromFilters(variable, newFilters.ToArray()))
                    {
                        values.Add(o);
                    }
                }
            }
            else // no dimension grouping, just get all values
            {
                // The filter variable is not an argument, so everything is read without filters.
                values = (System.Collections.IList)CreateComponentArrayFromFilters(variable, Enumerable.Empty<IVariableFilter>());
            }

            //replicate everything
            //and create values array..
            return CreateValuesArray(variable, shape, values);

        }

        /// <summary>
        /// Converts one stored number back into a DateTime using the "units" attribute of the
        /// variable's first column.
        /// </summary>
        private DateTime GetDateTimeValue(IVariable variable, double value)
        {
            NetCdfVariable netCdfVariable = GetNcVariables(variable).FirstOrDefault();
            var unitString = ncFile.GetAttributeValue(netCdfVariable, "units");
            
            return NetCdfFunctionStoreHelper.GetDateTime(value, unitString);
        }

        /// <summary>
        /// Turns a stored time column into DateTime values. It takes a fast path for the Unix-epoch
        /// milliseconds written by this store and the units attribute otherwise.
        /// </summary>
        private System.Collections.IList GetDateTimeValues(IVariable variable, Array array)
        {
            var values = new List<DateTime>();
            NetCdfVariable netCdfVariable = GetNcVariables(variable).FirstOrDefault();
            // A column with no stored values yields an empty list without reading the units.
            if (ncFile.GetSize(netCdfVariable) == 0)
            {
                return values;
            }
            var unitString = ncFile.GetAttributeValue(netCdfVariable, "units");
            
            // Exact text match with the unit that AddNcVariable writes.
            bool isUnixEpoch = unitString == "milliseconds since 1970-01-01";
            // Only double and int storage can hold times; any other element type throws
            // NotImplementedException.
            if (array.GetType().GetElementType() == typeof(Double) || array.GetType().GetElementType() == typeof(int))
            {
                // Only the first dimension is walked, so one value per row is produced.
                for (int i = 0; i < array.GetLength(0); i++)
                {
                    DateTime val = isUnixEpoch ? NetCdfFunctionStoreHelper.GetDateTimeUnixEpoch(Convert.ToDouble(array.GetValue(i)))
                                               : NetCdfFunctionStoreHelper.GetDateTime(Convert.ToDouble(array.GetValue(i)), unitString);
                    values.Add(val);
                }
                return values;
            }
            throw new NotImplementedException(string.Format(Resources.NetCdfFunctionStore_GetDateTimeValues_Invalid_array_type_for_datetime___0_, array.GetType().GetElementType()));
        }

        /// <summary>
        /// Computes min and max for a block of raw stored values. The value type must be
        /// IComparable and may have at most one no-data value. DateTime results are converted back
        /// from stored numbers.
        /// </summary>
        private ObraZo.Utils.Tuple<IComparable, IComparable> GetMinMaxValues(IVariable variable, Array array)
        {
            if (!TypeUtils.Implements<IComparable>(variable.ValueType))
                throw new ArgumentException(Resources.NetCdfFunctionStore_GetMinMaxValues_Cannot_compare_value_type_which_is_not_IComparable);

            if (variable.NoDataValues.Count > 1)
                throw new NotImplementedException(Resources.NetCdfFunctionStore_GetMinMaxValues_Multiple_nodatavalues_is_not_yet_implemented__hint__hint);
            
            // The single no-data value is excluded from the scan.
            var minMax = GetMinMax(array, variable.NoDataValue as IComparable);
            if(variable.ValueType == typeof(DateTime))
            {
                // The raw extremes are milliseconds, so each is turned back into a DateTime
                // through the units attribute.
                minMax = new ObraZo.Utils.Tuple<IComparable, IComparable>(GetDateTimeValue(variable, Convert.ToDouble(minMax.First)), GetDateTimeValue(variable, Convert.ToDouble(minMax.Second)));
            }

            return minMax;
        }

        /// <summary>
        /// Scans a flat copy of the array, skipping NaN and no-data entries. If every entry is
        /// skipped, both results are the no-data value. For example, [3, NaN, 1, 7] without a
        /// no-data value gives (1, 7).
        /// </summary>
        private static ObraZo.Utils.Tuple<IComparable, IComparable> GetMinMax(Array array, IComparable noDataValue = null)
        {
            var type = array.GetType().GetElementType();
            var destinationArray = Array.CreateInstance(type, array.Length);

            // Byte-wise copy into a one-dimensional array, which is why the length is multiplied
            // by the element size.
            Buffer.BlockCopy(array, 0, destinationArray, 0, array.Length*Marshal.SizeOf(type));

            bool hasNanEntries = type == typeof(float);
            bool hasDoubleNanEntries = type == typeof(double);
            IComparable min = noDataValue;
            IComparable max = noDataValue;
            // The first valid value seeds both bounds, so a no-data value never becomes min or max
            // when any valid value exists.
            var initialValue = true;

            for (int i = 0; i < destinationArray.Length; i++)
            {
                var value = (IComparable)destinationArray.GetValue(i);

                // NaN never equals anything, so it is filtered explicitly before comparison.
                if (hasNanEntries) //separately: Nan != Nan always (NaN acts like infinity)
                {
                    if (float.IsNaN((float)value))
                        continue;
                }

                if (hasDoubleNanEntries) //separately: Nan != Nan always (NaN acts like infinity)
                {
                    if (double.IsNaN((double)value))
                        continue;
                }

                // Equals(null) is false, so with no no-data value every non-NaN value counts.
                if (value.Equals(noDataValue))
                {
                    continue;
                }

                if (initialValue)
                {
                    min = value;
                    max = value;
                    initialValue = false;
                }
                // Tracing [3, NaN, 1, 7]: 3 seeds both bounds, NaN is skipped, 1 lowers min, and 7
                // raises max.
                if (value.IsSmaller(min))
                {
                    min = value;
                }
                else if (value.IsBigger(max))
                {
                    max = value;
                }
            }
            return new ObraZo.Utils.Tuple<IComparable, IComparable>(min, max);
        }

        /// <summary>
        /// Rebuilds typed values from the per-column lists. With a converter, entry z of every
        /// column is combined into one value; without one, the first column is used as it is.
        /// String results drop the character dimension from the shape.
        /// </summary>
        private IMultiDimensionalArray GetMultiDimensionalArray(IList<System.Collections.IList> componentValues, IVariable variable, int[] shape)
        {
            //now convert the components to the actual type
            ITypeConverter typeConverter = GetTypeConverter(variable.ValueType);
            if (typeConverter != null)
            {
                var converted = (System.Collections.IList)TypeUtils.CreateGeneric(typeof(List<>), typeConverter.ConvertedType);
                
                // Builds shape[0] values, so each column must hold at least that many entries.
                for (int i = shape[0], z = 0; z < i; z++) // note: shape[0] * strides => shape[0] ( so shape[0] should equal count )
                {
                    var values = new object[componentValues.Count];
                    for (var i2 = 0; i2 < componentValues.Count; i2++)
                    {
                        if(typeConverter.StoreTypes[i2] == typeof(char[])) {
                            var charValues = (char[][]) componentValues[i2];
                            var transformedCharValues = new char[CharArraySize];
                            // Each stored string row is copied into a fresh CharArraySize buffer
                            // before conversion.
                            Array.Copy(charValues[z], 0, transformedCharValues, 0, CharArraySize);
                            values[i2]=transformedCharValues;
                        } else
                        {
                            values[i2] = componentValues[i2][z];
                        }
                    }
                    // The converter receives one object per store column, in column order.
                    converted.Add(typeConverter.ConvertFromStore(values));
                }

                if(variable.ValueType == typeof(string))
                {
                    // A [5, 30] character read becomes shape [5] of strings.
                    shape = new[] { shape[0] }; //for string (which is an array), we must remove one dimension level..
                }

                return CreateValuesArray(variable, shape, converted);
            }

            // The first column is used as it is, shaped by the read.
            return CreateValuesArray(variable, shape, componentValues[0]);
        }

        /// <summary>
        /// Yields the stored column names: the converter's VariableNames, one per store type, or
        /// else just the variable's own name.
        /// </summary>
        private IEnumerable<string> GetNcVariableNames(IVariable variable)
        {
            ITypeConverter typeConverter = GetTypeConverter(variable.ValueType);
            if (typeConverter != null)
            {
                for (int z = 0; z < typeConverter.StoreTypes.Length; z++)
                {
                    yield return typeConverter.VariableNames[z];
                }
            }
            else
            {
                yield return variable.Name;
            }
        }

        /// <summary>
        /// Yields the NetCDF variable for each stored column, lazily, and switches off the file's
        /// caching for each.
        /// </summary>
        private IEnumerable<NetCdfVariable> GetNcVariables(IVariable variable)
        {
            var varNames = GetNcVariableNames(variable);
            foreach(var name in varNames)
            {
                NetCdfVariable ncVariable = ncFile.GetVariableByName(name);

                // A missing column throws, which happens for example when the variable was renamed
                // after the schema was written.
                if (ncVariable == null)
                {
                    throw new InvalidOperationException(
                        Resources.
                            NetCdfFunctionStore_GetNcVariables_Variable_not_found__Did_you_rename_a_variable_after_writing_the_NetCdf_file__);
                }

                ncFile.SetCaching(ncVariable, false);

                yield return ncVariable;
            }
        }

        /// <summary>
        /// Chooses the order of independent variables, and so the order of dimensions in the file:
        /// the arguments of the first dependent function that are in Functions, or else all
        /// independent variables in list order.
        /// </summary>
        private IEnumerable<IVariable> GetSortedIndependVariables(IEnumerable<IFunction> list)
        {
            //"sort" variables
            var function = list.FirstOrDefault(f => !f.IsIndependent);
            if (function != null)
            {
                // Arguments not in Functions are dropped.
                return function.Arguments.Where(a => functions.Contains(a));
            }

            return functions.Where(f => f.IsIndependent).OfType<IVariable>();
        }

        /// <summary>
        /// Finds the converter for a value type. Exact matches are preferred, then a single
        /// converter whose type the value type can be assigned to. Several assignable candidates
        /// throw NotSupportedException, and none returns null.
        /// </summary>
        private ITypeConverter GetTypeConverter(Type valueType)
        {
            // Links converters to the current coverages before matching; this relies on
            // FixateTypeConverters having filled the converter fields whenever a coverage is
            // present.
            UpdateTypeConverters();

            var exactMatch = TypeConverters.FirstOrDefault(i => i.ConvertedType == valueType);

            if (exactMatch != null)
                return exactMatch;

            // Covers subclasses, such as specific feature types under a feature converter.
            IEnumerable<ITypeConverter> typeConverter = TypeConverters.Where(i => i.ConvertedType.IsAssignableFrom(valueType));

            if (typeConverter.Count() > 1)
            {
                throw new NotSupportedException(
                    string.Format(Resources.NetCdfFunctionStore_GetTypeConverter_Multiple_typeconverters_found_for_type__0___unable_to_choose_, valueType));
            }

            return typeConverter.FirstOrDefault();
        }

        /// <summary>
        /// Reads one hyperslab when each argument has at most one index range. Each range becomes
        /// an origin and count, and unfiltered arguments use count -1 to read from start to end.
        /// For example, range (2,4) gives origin 2 and count 3.
        /// </summary>
        private System.Collections.IList GetValuesSimpleRanges(IVariable variable, IList<IList<Pair<int, int>>> argumentRanges, NetCdfVariable ncVariable, out int[] shape)
        {
            var origin = new List<int>();
            var count = new List<int>();

            foreach (var ranges in argumentRanges)
            {
                //maybe there are no filters for some argument in the variable
                if (ranges.Count > 1)
                {
                    // A second guard that repeats the caller's selection rule.
                    throw new NotImplementedException(
                        Resources.
                            NetCdfFunctionStore_GetValuesSimpleRanges_Multiple_ranges_per_slice_is_currently_not_supported__);
                }
                if (ranges.Count == 1)
                {
                    // Only ascending ranges can be read.
                    if (ranges[0].First > ranges[0].Second)
                    {
                        throw new NotImplementedException(
                            Resources.
                                NetCdfFunctionStore_GetValuesSimpleRanges_NetCDF_reading_does_currently_not_support_descending_indices);
                    }
                    origin.Add(ranges[0].First);
                    count.Add((ranges[0].Second - ranges[0].First) + 1);
                }
                else // reset dim, read start to end
                {
                    origin.Add(0);
                    count.Add(-1);
                }
            }

            //strip off last dimension reading directly from array ([Nx30 chars] => [N strings]
            if (ncFile.IsCharArray(ncVariable))
            {
                // String columns also need the full character width on their last dimension.
                origin.Add(0);
                count.Add(CharArraySize);
            }

            Array array = ncFile.Read(ncVariable, origin.ToArray(), count.ToArray());

            // The read's actual shape is passed back for building the result array.
            shape = array.GetShape();
            return GetValuesList(variable, array);
        }
       
        /// <summary>
        /// Handles several index ranges per argument, for at most two arguments. It reads the
        /// smallest slab that covers all ranges and returns, per argument, the indices within that
        /// slab. For example, ranges (1,2) and (5,6) read origin 1, count 6 and select indices
        /// [0,1,4,5].
        /// </summary>
        private System.Collections.IList GetValuesSpanningComplexRanges(IVariable variable, IList<IList<Pair<int, int>>> argumentRanges, NetCdfVariable ncVariable, out int[] shape, out int[][] indices)
        {
            // Three or more arguments with multi-range filters throw.
            if (argumentRanges.Count > 2)
            {
                throw new NotImplementedException(Resources.NetCdfFunctionStore_GetValuesSpanningComplexRanges_Multiple_filters_per_argument_is_only_supported_up_to_2_arguments_);
            }
            // Reversed ranges cannot be combined into a bounding slab, so they are rejected.
            if (argumentRanges.Any(ranges => ranges.Any(range => range.First > range.Second)))
            {
                throw new NotImplementedException(Resources.NetCdfFunctionStore_GetValuesSpanningComplexRanges_Reversed_ranges_combined_with_multiple_filters_per_argument_is_not_supported_);
            }


            // 0: calculate largest continues slab that will hold the requested data => load these values => use the complex indexing function of multidimensional array to access temp data..
            var offsets = new int[argumentRanges.Count];
            var origin = new List<int>();
            var count = new List<int>();
            for (int i = 0; i < argumentRanges.Count; i++)
            {
                var ranges = argumentRanges[i];
                if (ranges.Count > 0)
                {
                    var min = ranges.Min(r => r.First);
                    var max = ranges.Max(r => r.Second);
                    origin.Add(min);
                    count.Add((max - min)+1);

                    // The slab's start is remembered so requested indices can be made relative to
                    // it.
                    offsets[i] = min;
                }
                else // reset dim, read start to end
                {
                    // if no filters on this variable
                    origin.Add(0);
                    // Unfiltered arguments read fully and keep an offset of 0.
                    count.Add(-1);
                    //do nothing with offset.. assume everything is from 0
                }
            }

            //strip off last dimensions reading direct
            if (ncFile.IsCharArray(ncVariable))
            {
                origin.Add(0);
                count.Add(CharArraySize);
            }

            Array array = ncFile.Read(ncVariable, origin.ToArray(), count.ToArray());

            var values = GetValuesList(variable, array);
            shape = array.GetShape();

            // Index lists are sized by the array's rank; only argument dimensions are filled
            // below.
            indices = new int[array.Rank][];
            for (int i = 0; i < argumentRanges.Count; i++)
            {
                if (argumentRanges[i].Count == 0)
                {
                    // Unfiltered dimensions select every index of the slab.
                    indices[i] = Enumerable.Range(0, shape[i]).ToArray();
                }
                else
                {
                    // A local copy, so each lambda uses this loop's offset.
                    var iLocal = i;
                    var argRanges =
                        argumentRanges[i].Select(
                            r => new Pair<int, int>(r.First - offsets[iLocal], r.Second - offsets[iLocal])).ToList();
                    // Overlapping ranges are de-duplicated, keeping the order of first appearance.
                    indices[i] = argRanges.SelectMany(r => Enumerable.Range(r.First, 1 + (r.Second - r.First))).Distinct().ToArray();
                }
            }

            return values;
        }

        /// <summary>
        /// Maps each stored column name to its type. A converter gives one entry per store type and
        /// a plain variable gives one entry under its own name. Duplicate names throw from
        /// Dictionary.Add.
        /// </summary>
        private Dictionary<string, Type> NcVariableNameTypesOfVariable(IVariable variable)
        {
            var nameTypes = new Dictionary<string, Type>();
            ITypeConverter typeConverter = GetTypeConverter(variable.ValueType);
            var variableNames = GetNcVariableNames(variable).ToArray();
            if (typeConverter != null)
            {
                for (int j = 0; j < typeConverter.StoreTypes.Length; j++)
                {
                    Type type = typeConverter.StoreTypes[j];
                    string name = variableNames[j];
                    nameTypes.Add(name, type);
                }
            }
            else
            {
                Type type = variable.ValueType;
                string name = variable.Name;
                nameTypes.Add(name, type);
            }
            return nameTypes;
        }

        /// <summary>
        /// Raises FunctionValuesChanged once per written value when FireEvents is on and someone
        /// listens. Independent values get indexes 0, 1, 2, …; dependent values all get index 0.
        /// </summary>
        private void NotifyFunctionValuesChangedListeners<T>(IVariable variable, IEnumerable<T> values, bool isIndependent)
        {
            if (FireEvents && FunctionValuesChanged != null)
            {
                // All-zero stride with one entry per argument.
                var indexes = new int[variable.Arguments.Count];
                changedEvent.OldIndex = -1;
                changedEvent.Stride = indexes;
                // Each notification describes a single value.
                changedEvent.Shape = new[] {1};
                changedEvent.Function = variable;

                int counter = 0;
                foreach (T value in values)
                {
                    changedEvent.Items = new object[] {value};
                    // The counter restarts at 0 on every call, whatever position the appended
                    // values have in the file.
                    changedEvent.Index = isIndependent ? counter++ : 0;
                    FunctionValuesChanged(this, changedEvent);
                }
            }
        }

        /// <summary>
        /// Opens the file at path, checks its version, records a pending upgrade, and sorts its
        /// variables into independent and dependent lists. Functions is not touched here.
        /// </summary>
        private void ReadNetCdfSchema()
        {
            // Converter fields must be filled before anything else runs that reads them.
            FixateTypeConverters();

            //read file to memory
            ncFile = NetCdfFile.OpenExisting(path);

            // An unsupported version throws after the file was opened, leaving the handle
            // assigned.
            var version = CheckFileVersionAndThrowOnNotSupported();

            if(version != null && version < DalreNixNetCdfFileVersion)
            {
                // Older files are marked for upgrade here and upgraded on first typed read or
                // Clone.
                upgradePending = true;
                versionToUpgradeFrom = version;
            }

            // Fresh lists, so WriteNetCdfSchema's emptiness check reflects this file.
            ncDependentVariables.Clear();
            ncIndependentVariables.Clear();
            
            IEnumerable<NetCdfVariable> netCdfVariables = ncFile.GetVariables();
            
            foreach (NetCdfVariable netCdfVariable in netCdfVariables)
            {
                //variables with zero dimension, no dimension variables.
                if (ncFile.GetShape(netCdfVariable).Length == 0)
                {
                    continue;
                }

                // The helper decides from the file's metadata which variables are independent.
                if (NetCdfFunctionStoreHelper.IsIndependentVariable(ncFile, netCdfVariable))
                {
                    ncIndependentVariables.Add(netCdfVariable);
                }
                else
                {
                    ncDependentVariables.Add(netCdfVariable);
                }
            }
        }

        /// <summary>
        /// TypeConverters that are not specified as part of this datastore are fixated before reading/writing schemas
        /// 
        /// This is a poor man's version of a type converter provider
        /// </summary>
        private void FixateTypeConverters()
        {
            // First() throws InvalidOperationException when either converter was removed from
            // TypeConverters.
            networkLocationTypeConverter = TypeConverters.OfType<NetworkLocationTypeConverter>().First();
            featureTypeConverter = TypeConverters.OfType<FeatureTypeConverter>().First();
        }

        /// <summary>
        /// When set, a pending upgrade is dropped without touching the file.
        /// </summary>
        internal bool SkipUpgrade { get; set; }

        /// <summary>
        /// Rewrites an older file to the current format, then rereads its schema. Functions keeps
        /// its current contents.
        /// </summary>
        private void Upgrade(Version version)
        {
            // Cleared first, so the upgrade runs at most once even when it is skipped or fails.
            upgradePending = false;

            if(SkipUpgrade)
            {
                return;
            }

            // Without a file on disk there is nothing to upgrade.
            if (!File.Exists(path))
                return;

            // The file is closed so the upgrader can rewrite it.
            CloseNetCdfFile();

            // Combines the configured builders with ones for the current network and feature
            // coverages.
            IList<IFunctionBuilder> functionBuilders = FunctionBuilders
                .Concat(CreateFunctionBuildersToReadFromFile()).ToList();

            // Zero-size fixed variables are named explicitly, because they are stored with one
            // placeholder slot.
            NetCdfFunctionStoreUpgrader.Upgrade(path, version, functionBuilders,
                                                GetSpecificFeatureType(),
                                                functions.OfType<IVariable>()
                                                         .Where(v => v.IsFixedSize && v.FixedSize == 0)
                                                         .Select(v => v.Name));

            // Reopens the rewritten file; its version is now current, so no upgrade is pending
            // afterwards.
            ReadNetCdfSchema();
        }

        /// <summary>
        /// Feature type configured on the first feature converter, or null when there is none.
        /// </summary>
        private Type GetSpecificFeatureType()
        {
            var featureTypeConverter = TypeConverters.OfType<FeatureTypeConverter>().FirstOrDefault();
            if (featureTypeConverter != null)
            {
                return featureTypeConverter.SpecificType;
            }
            return null;
        }

        /// <summary>
        /// Reads the file's schema and rebuilds Functions from it. Runs in the Initializing state
        /// so list changes skip AddFunction, and ends Defined.
        /// </summary>
        private void ReadSchemaFromFile()
        {
            State = NetCdfState.Initializing;

            // A second existence check, since this can run after Open's check.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(Resources.NetCdfFunctionStore_ReadSchemaFromFile_File_not_found__ + path);
            }

            ReadNetCdfSchema();

            CreateFunctionsFromNcVariables();

            // Structure is now fixed: adding functions throws from here on.
            State = NetCdfState.Defined;
        }

        /// <summary>
        /// Unlike the per-value events, the reset event ignores FireEvents.
        /// </summary>
        private void SendResetEvent()
        {
            if (FunctionValuesChanged != null)
            {
                FunctionValuesChanged(this, new FunctionValuesChangingEventArgs{Action = NotifyCollectionChangeAction.Reset});
            }
        }

        /// <summary>
        /// Writes a dependent variable's values at the origin and shape derived from the filters,
        /// then flushes, drops the cache and notifies listeners.
        /// </summary>
        private void SetDependentVariableValues<T>(IVariable variable, IEnumerable<T> values, IVariableFilter[] filters)
        {
            int[] origin;
            int[] shape;

            SetShapeAndOrigin(variable, filters, out origin, out shape);
            
            // The helper receives the total element count of the target region. For example, shape
            // [1, 4] gives 4.
            IEnumerable<T> valuesThatAreExpanded = NetCdfFunctionStoreHelper.ExpandValuesWhenNeeded(values,  MultiDimensionalArrayHelper.GetTotalLength(shape));

            // Looked up under the variable's own name, matching AddNcDependentVariable, which uses
            // no converter column names.
            NetCdfVariable ncVariable = ncFile.GetVariableByName(variable.Name);
            lock (ncFile) // do not allow others to write to the file while reading, or we get buggorum
            {
                WriteValues(ncVariable,  valuesThatAreExpanded, filters, shape, origin);
                // Flushed at once so the data is on disk before the lock is released.
                ncFile.Flush();//write values
            }

            ClearCache(variable);

            // Listeners receive the values after expansion, each with index 0.
            NotifyFunctionValuesChangedListeners(variable, valuesThatAreExpanded, false);
        }

        /// <summary>
        /// Writes an independent variable. Non-fixed variables are appended at the end of their
        /// unlimited dimension; fixed ones are written over their whole dimension and must match
        /// its size exactly.
        /// </summary>
        private void SetIndependentVariableValues<T>(IVariable variable, IEnumerable<T> values)
        {
            // Materialized once, because it is indexed and counted below.
            IList<T> valuesArray = values as T[] ?? values.ToArray();

            var variables = GetNcVariables(variable).ToList();
            // One array per stored column, in the same order as the NetCDF variables above.
            IList<Array> netcdfArrays = ConvertVariableToNetCdfArrays(valuesArray, variable);

            if (!variable.IsFixedSize)
            {
                // Empty input for a variable that is not fixed size throws here, because the first
                // value is read.
                object firstValue = valuesArray[0];
                if(variable.ValueType == typeof(DateTime))
                {
                    // Storage keeps whole milliseconds, so the first value is truncated the same
                    // way before the duplicate check.
                    firstValue = NetCdfFunctionStoreHelper.StartTime.AddMilliseconds((long)((DateTime)firstValue - NetCdfFunctionStoreHelper.StartTime).TotalMilliseconds);
                }

                // Only the first new value is compared with existing values. For example,
                // appending [t1, t2] after [t0, t1] throws, because t1 is already present.
                if (variable.IsIndependent && !isFlushing && !variable.SkipUniqueValuesCheck &&
                    variable.Values.Contains(firstValue))
                {
                    throw new NotImplementedException(Resources.NetCdfFunctionStore_SetIndependentVariableValues_Replacing_existing_values_in_NetCDF_is_not_supported_yet);
                }
            }
            lock(ncFile) // do not allow others to write to the file while reading, or we get buggorum
            {
                // Append position: the current length of the first column, or 0 for fixed sizes.
                // For example, 4 stored values plus 3 new ones give origin [4] and shape [3].
                var shapeDim = variable.IsFixedSize ? 0 : GetSize(variables[0]);

                for (var i = 0; i < variables.Count; i++)
                {
                    NetCdfVariable netCdfVariable = variables[i];
                    Array array = netcdfArrays[i];

                    // Fixed-size columns must be written in full; a count different from the
                    // stored size throws.
                    if (variable.IsFixedSize && valuesArray.Count != GetSize(netCdfVariable))
                    {
                        throw new ArgumentOutOfRangeException("values", Resources.NetCdfFunctionStore_SetIndependentVariableValues_Number_of_argument_values_does_not_match_with_fixed_size_of_the_variable_);
                    }

                    int[] shape = GetStorageShape(netCdfVariable, valuesArray.Count);
                    int[] storageOrigin = GetStorageOrigin(netCdfVariable, shapeDim);

                    // Each column is written at the same origin and shape.
                    ncFile.Write(netCdfVariable, storageOrigin, shape, array);
                }

                ncFile.Flush();
            }
            // Cache and min/max state are only invalidated after the lock is released.
            ClearCache(variable);

            NotifyFunctionValuesChangedListeners(variable, valuesArray, true);
        }

        /// <summary>
        /// Start position for a column write. String columns also start at character 0.
        /// </summary>
        private int[] GetStorageOrigin(NetCdfVariable variable, int dimensionZeroOrigin=0)
        {
            if(ncFile.IsCharArray(variable))
            {
                return new[] { dimensionZeroOrigin, 0 }; //zero for matrix columns..
            }

            return new[] { dimensionZeroOrigin };
        }

        /// <summary>
        /// netcdf needs fully specified shape.
        /// </summary>
        /// <returns></returns>
        private int[] GetStorageShape(NetCdfVariable ncVariable, int valuesCount)
        {
            // A string column needs [count, CharArraySize], for example [3, 30] for three strings.
            if(ncFile.IsCharArray(ncVariable)) //dim+x num chars (unlimited+30)=> 30 chars per string => append
            {
                return new[] {valuesCount, CharArraySize};
            }

            return new[] { valuesCount};
        }

        /// <summary>
        /// Marks every variable, since writing one argument can change what its dependents cover.
        /// </summary>
        private void SetMinMaxDirty()
        {
            foreach (var variable in functions.OfType<IVariable>())
            {
                minMaxDirtyFlags[variable] = true;
            }
        }

        /// <summary>
        /// Adds the current format version as a global attribute of the file.
        /// </summary>
        private void SetNetCdfDalreNixFileVersionAttribute()
        {
            ncFile.AddGlobalAttribute(new NetCdfAttribute(DalreNixNetCdfFileVersionAttributeName,
                                                          DalreNixNetCdfFileVersion.ToString()));
        }

        /// <summary>
        /// Computes where a dependent write goes, one origin and size per argument. A single-value
        /// value filter targets the argument's last index, an index-range filter gives its own
        /// bounds, and anything else covers the whole argument.
        /// </summary>
        private void SetShapeAndOrigin(IVariable function, IVariableFilter[] filters, out int[] origin, out int[] shape)
        {
            origin = new int[function.Arguments.Count];
            shape = new int[function.Arguments.Count];

            for (var i = 0; i < function.Arguments.Count; i++)
            {
                // Filters are matched to arguments by object reference.
                IVariable argument = function.Arguments[i];
                //VariableValueFilter.Variable == Argument
                foreach (var valueFilter in filters.Where(f => f is IVariableValueFilter && f.Variable == argument).Cast<IVariableValueFilter>())
                {
                    // The NetCDF variable of the filtered argument's first stored column.
                    string name = GetNcVariableNames(valueFilter.Variable).FirstOrDefault();
                    NetCdfVariable ncVariable = ncFile.GetVariableByName(name);

                    if (valueFilter.Values.Count == 1) //ugh, NetCdf api demands this
                    {
                        // One filter value writes at index count - 1 whatever that value is. For
                        // example, a time argument with 5 values gives origin 4 and shape 1.
                        origin[i] = GetVariableValuesCount(argument) - 1;
                        shape[i] = 1;
                    }
                    else
                    {
                        // Several filter values cover the whole stored argument.
                        origin[i] = 0;
                        shape[i] = GetSize(ncVariable);
                    }
                }

                foreach (var indexRangeFilter in filters.Where(f => f is VariableIndexRangeFilter && f.Variable == argument))
                {
                    origin[i] = ((VariableIndexRangeFilter)indexRangeFilter).MinIndex;
                    // Inclusive bounds: MinIndex 2 and MaxIndex 4 give origin 2 and shape 3.
                    shape[i] = ((VariableIndexRangeFilter)indexRangeFilter).MaxIndex - ((VariableIndexRangeFilter)indexRangeFilter).MinIndex + 1;
                }

                // Still zero means no filter matched, so the whole argument length is used.
                if (shape[i] == 0 && origin[i] == 0) // read everything
                {
                    shape[i] = GetVariableValuesCount(function.Arguments[i]);
                }
            }
        }

        private void SetVariableValues(IVariable variable, System.Collections.IEnumerable values, params IVariableFilter[] filters)
        {
            // The generic method is looked up by name at runtime with the variable's ValueType as
            // type argument.
            TypeUtils.CallGenericMethod(GetType(), "SetVariableValues", variable.ValueType, this,
                                   new object[] {variable, values, filters});
        }

        /// <summary>
        /// Allows schema changes only in DefineMode. Closed throws InvalidOperationException and
        /// every other state NotSupportedException.
        /// </summary>
        private void ThrowWhenChangingStateIsNotAllowed()
        {
            if (State == NetCdfState.Closed)
            {
                throw new InvalidOperationException(
                    Resources.
                        NetCdfFunctionStore_ThrowWhenChangingStateIsNotAllowed_Store_is_closed_or_not_created_yet__call_Open_or_CreateNew);
            }

            if (State != NetCdfState.DefineMode)
            {
                throw
                    new NotSupportedException(
                        Resources.
                            NetCdfFunctionStore_ThrowWhenChangingStateIsNotAllowed_NetCDF_file_structure_can_t_be_changed_anymore_once_file_was_created);
            }
        }

        /// <summary>
        /// Recomputes min and max when the flag is missing or dirty. Values at or below ChunkSize
        /// are read in one go; larger ones are read in slabs along the first dimension and the
        /// results merged.
        /// </summary>
        private void UpdateMinMaxIfNeeded(IVariable variable)
        {
            if (!minMaxDirtyFlags.ContainsKey(variable) || minMaxDirtyFlags[variable])
            {
                Array array = null;
                
                // The lock keeps writes out while the column is read.
                lock(ncFile)
                {
                    // Only the first stored column is scanned.
                    NetCdfVariable netCdfVariable = GetNcVariables(variable).FirstOrDefault();
                    int theShape = 0;
                    int[] shapes = ncFile.GetShape(netCdfVariable);
                    
                    for (int i = 0; i < shapes.Length; i++)
                    {
                        int shape = shapes[0];
                        if (i == 0)
                        {
                            theShape = shape;
                        } else
                        {
                            theShape *= shape;
                        }
                    }

                    // For a one-dimensional column of 20,000,000 values: 20,000,000 / 8,000,000 =
                    // 2 slabs, so each slab holds 10,000,000 values and two reads cover
                    // everything.
                    if (theShape > ChunkSize)
                    {
                        // if data is bigger than chunks.. handle min and max in chunks
                        ObraZo.Utils.Tuple<IComparable, IComparable> range = null;
                        var origin = 0;
                        var totalSize = shapes[0];
                        var index = new int[ncFile.GetShape(netCdfVariable).Length];
                        // Integer division sets the slab length on the first dimension; the other
                        // dimensions are read in full.
                        shapes[0] = totalSize/(theShape/ChunkSize);
                        for (; origin < totalSize; )
                        {
                            // The last slab is shortened so it ends at the last row.
                            if (origin+shapes[0] >= totalSize) //do not go outside range
                            {
                                shapes[0] = totalSize - origin;
                            }
                            index[0] = origin;
                            array = ncFile.Read(netCdfVariable, index, shapes);
                            // Each slab gives its own min/max, which is merged into the running
                            // range below.
                            ObraZo.Utils.Tuple<IComparable, IComparable> chunkValues = GetMinMaxValues(variable, array);
                            if (range == null)
                            {
                                range = chunkValues;
                            }
                            else
                            {
                                if (chunkValues.First.IsSmaller(range.First))
                                {
                                    range.First = chunkValues.First;
                                }
                                if (chunkValues.Second.IsBigger(range.Second))
                                {
                                    range.Second = chunkValues.Second;
                                }
                            }
                            // Moves to the next slab start.
                            origin += shapes[0];
                        }
                        minMaxValues[variable] = range;
                    }
                    else  // normal situation: read entire variable
                    {
                        // Small enough to read the whole column at once.
                        array = ncFile.Read(netCdfVariable);
                        minMaxValues[variable] = GetMinMaxValues(variable, array);
                    }
                }

                // Cleared only after a successful computation, so a failed read leaves the
                // variable dirty.
                minMaxDirtyFlags[variable] = false;
            }
        }

        /// <summary>
        /// Links the shared converters to the first network coverage and the first feature coverage
        /// in Functions, so conversions use their current network and features.
        /// </summary>
        private void UpdateTypeConverters()
        {
            // update mapping to latest network/coverage
            if (functions.Any(f => f is INetworkCoverage))
            {
                // Both the network and the coverage are passed to the converter.
                var networkCoverage = (INetworkCoverage) functions.First(f => f is INetworkCoverage);
                networkLocationTypeConverter.Network = networkCoverage.Network;
                networkLocationTypeConverter.Coverage = networkCoverage;
            }

            if (functions.Any(f => f is IFeatureCoverage))
            {
                // The feature converter resolves features through this coverage.
                var featureCoverage = (IFeatureCoverage) functions.First(f => f is IFeatureCoverage);
                featureTypeConverter.FeatureCoverage = featureCoverage;
            }
        }

        /// <summary>
        /// Writes default-valued arrays of FixedSize rows into every column of a fixed-size
        /// variable, so the fixed dimension holds data as soon as the header exists.
        /// </summary>
        private void WriteFixedSizeVariableArrays(IVariable variable)
        {
            //use write variable value type converter
            foreach (KeyValuePair<string, Type> nameType in NcVariableNameTypesOfVariable(variable))
            {
                NetCdfVariable netCdfVariable = ncFile.GetVariableByName(nameType.Key);
                // Full storage shape; string columns include the character width.
                var shape = GetStorageShape(netCdfVariable, variable.FixedSize);
                var storageOrigin = GetStorageOrigin(netCdfVariable, 0);

                NetCdfDataType netCdfDataType = ncFile.GetVariableDataType(netCdfVariable);
                // A freshly created array holds only default values of the column's CLR type.
                Array array = Array.CreateInstance(NetCdfConstants.GetClrDataType(netCdfDataType), shape);

                ncFile.Write(netCdfVariable, storageOrigin, shape, array);
            }
        }

        private void WriteHeader()
        {
            // Creates the file structure, after which fixed-size variables get their initial
            // arrays.
            ncFile.Create();

            foreach (var variable in functions.OfType<IVariable>()
                .Where(v => v.IsIndependent && v.IsFixedSize))
            {
                WriteFixedSizeVariableArrays(variable);
            }
        }

        /// <summary>
        /// Writes the schema. Variable attributes are stamped, independent variables become
        /// dimensions and columns in argument order, and dependent variables span all dimensions.
        /// The header is then created and the store becomes Defined. Runs once per file.
        /// </summary>
        private void WriteNetCdfSchema()
        {
            // No file handle means neither CreateNew nor Open ran.
            if (ncFile == null)
            {
                throw new NotImplementedException(
                    Resources.
                        NetCdfFunctionStore_WriteNetCdfSchema_File_not_defined_);
            }

            // Converter fields must be filled before columns are named through them.
            FixateTypeConverters();

            //write version
            SetNetCdfDalreNixFileVersionAttribute();

            // The first function that is not a variable, usually the composite, gives every
            // variable the type and name used to rebuild it later.
            IFunction firstFunctionThatIsNotVariable = functions.FirstOrDefault(f => !TypeUtils.Implements<IVariable>(f.GetType()));
            foreach (var variable in functions.OfType<IVariable>())
            {
                //make new properties serializable.. 
                if (firstFunctionThatIsNotVariable != null) // top level function
                {
                    // AddCompositeFunctions reads "function_name" back to rebuild a plain function
                    // when no builder applies.
                    variable.Attributes["function_type"] =
                        firstFunctionThatIsNotVariable.GetType().ToString();
                    variable.Attributes["function_name"] =
                        firstFunctionThatIsNotVariable.Name;
                }
                // Stored so the independent/dependent split can be recovered when the file is
                // read.
                variable.Attributes["is_independent"] = variable.IsIndependent.ToString();
                variable.Attributes["interpolation_type"] = variable.InterpolationType.ToString();
                variable.Attributes["extrapolation_type"] = variable.ExtrapolationType.ToString();
            }


            // The order here fixes the dimension order of every dependent variable.
            var netcdfVars = GetSortedIndependVariables(functions).ToArray(); //independent variables

            // all dependent variables should not has been defined at this point..
            // or this store should be executed after all dependent functions have been created.
            if (ncDependentVariables.Any() || ncIndependentVariables.Any())
            {
                // Already filled lists mean the schema was written before, so a second definition
                // is rejected.
                throw new Exception(Resources.
                                        NetCdfFunctionStore_WriteNetCdfSchema_NetCDF_dependent_variable_came_unexpected);
            }

            // Only one non-fixed independent variable is allowed, because only one unlimited
            // dimension is supported.
            if (netcdfVars.Count(v => !v.IsFixedSize) > 1)
            {
                throw new NotSupportedException(
                    Resources.
                        NetCdfFunctionStore_WriteNetCdfSchema_NetCDF_currently_supports_only_1_unlimited_dimension);
            }

            foreach (var netcdfVar in netcdfVars)
            {
                // Each independent variable adds its dimension and one column per store type.
                foreach (NetCdfVariable ncVar in AddNcIndependentVariables(netcdfVar))
                {
                    ncIndependentVariables.Add(ncVar);
                }
            }

            foreach (var variable in functions.OfType<IVariable>().Where(f => !f.IsIndependent))
            {
                // Created after all dimensions exist, so each dependent variable spans all of
                // them.
                ncDependentVariables.Add(AddNcDependentVariable(variable));
            }

            // Creates the structure and fills fixed-size arrays before the state changes.
            WriteHeader();

            // From here on, value writes go straight to the file and adding functions throws.
            State = NetCdfState.Defined; //schema is defined and written to disk
        }

        /// <summary>
        /// Writes a block of values at origin with the given shape. Blocks larger than ChunkSize
        /// are written chunk by chunk, each at the block origin plus its own offset.
        /// </summary>
        private void WriteValues<T>(NetCdfVariable ncVariable, IEnumerable<T> values, IVariableFilter[] filters,
                                    int[] shape, int[] origin)
        {
            // Total element count, for example 4 for shape [2, 2].
            int size = MultiDimensionalArrayHelper.GetTotalLength(shape);
            if (size > ChunkSize)
            {
                // read chunk, write chunk, etc
                foreach (Chunk<T> chunk in GetChunks(shape, values, filters))
                {
                    // clone arrays, fixup origin
                    var origin2 = AddOrigins(chunk.Origin, origin);
                    // Chunk origins are relative to the block, so they are shifted by the write
                    // origin.
                    ncFile.Write(ncVariable, origin2, chunk.Shape, chunk.Array);
                }
            }
            else
            {
                // A small block is written in one call, materialized as an array when needed.
                ncFile.Write(ncVariable, origin, shape, values as T[] ?? values.ToArray());
            }
        }

        #endregion

        /// <summary>
        /// Lifecycle of the store's file. Schema changes are allowed only in DefineMode, and
        /// collection events are ignored in Initializing.
        /// </summary>
        private enum NetCdfState
        {
            /// <summary>
            /// No file is open; adding functions throws InvalidOperationException.
            /// </summary>
            Closed = 0,
            /// <summary>
            /// A file exists but its schema is not written yet, so functions may still be added.
            /// </summary>
            DefineMode = 1,
            /// <summary>
            /// Transient state used while reading a schema, registering variables or clearing
            /// functions; list changes made in this state are ignored.
            /// </summary>
            Initializing = 2,
            /// <summary>
            /// Schema written to the file: values can be read and written, but functions can no
            /// longer be added.
            /// </summary>
            Defined = 3
        }
    }
}
