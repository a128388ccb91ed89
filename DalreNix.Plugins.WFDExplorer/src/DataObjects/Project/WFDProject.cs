/*
 * Builds a read-only root project folder that, when constructed, fills its evented lists, a fixed
 * catalogue of ecotope water types and a decay override function, and then adds three subfolders:
 * general data, project data and cases. The background map, network and measure cost report are
 * stored as data items inside those subfolders. They are found again by tag through a recursive
 * search, so the tag constants and the folder builders must stay in step. Change events from the
 * project itself and from several of its lists go to static WFDProjectSync methods, which receive
 * the project as context for three of the four event kinds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.Gui;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Periods;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Properties;
using SharpMap;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Project
{
    /// <summary>
    /// Root folder of the project: it is itself the container in which the data items and
    /// subfolders live, and it adds its own lists to the child enumeration on top of what the base
    /// folder reports.
    /// </summary>
    public class WFDProject : Folder, IWFDProject
    {
        #region fields

        /// <summary>
        /// Tag strings that link each data item created below to the property that reads it back.
        /// DefaultMap, WFDNetwork and MeasureCostReport search for exactly these values, so
        /// changing a tag on only one side makes that getter return null.
        /// </summary>
        private const string DefaultMapTag = "DefaultMapTag";
        private const string WFDNetworkTag = "WFDNetworkTag";
        private const string MeasureCostReportTag = "MeasureCostReportTag";

        /// <summary>
        /// Backing field for WorkingDirectory; once set to a non-empty value it always ends with
        /// the directory separator.
        /// </summary>
        private string workingDirectory;
        /// <summary>
        /// Backing fields for lists whose protected setters move this project's event subscriptions
        /// from the old list to the new one.
        /// </summary>
        private IEventedList<Substance> userDefinedSubstances;
        private IEventedList<Ecotope> ecotopes;

        private IEventedList<IMeasureDefinition> measureDefinitions;
        private IEventedList<AreaDivision> areaDivisions;

        /// <summary>
        /// Wrappers around MeasureDefinitions, created on the first read of their properties and
        /// reused after that.
        /// </summary>
        private MeasuresTreeViewItem measureDefinitionsTreeViewItem;
        private MeasuresTreeViewItem measureDefinitionsAsCollectionList;

        #endregion

        #region constructor

        /// <summary>
        /// Uses the resource text as the name; the other constructor applies the same fallback when
        /// it is given null or empty, so new WFDProject("") gets the default name too.
        /// </summary>
        public WFDProject() : this(Resources.WFDProject_WFDProject_WFD_Project) {}

        /// <summary>
        /// Order matters here: the lists and KnowledgeBaseModel exist before InitializeDataItems
        /// adds folders, and the project's own change handlers are attached last, so the folder
        /// additions made during construction are not passed to WFDProjectSync through those
        /// handlers.
        /// </summary>
        public WFDProject(string name)
        {
            ReadOnly = true;

            //setting the base Name
            base.Name = (String.IsNullOrEmpty(name) ? Resources.WFDProject_WFDProject_WFD_Project : name);

            KnowledgeBaseModel = new EcologyKnowledgeModel();

            // Assigning through the properties rather than the fields runs the setters, which hook
            // this project's handlers onto each new list straight away, before the project's own
            // events are hooked further down.
            UserDefinedSubstances = new EventedList<Substance>();
            MeasureDefinitions = new EventedList<IMeasureDefinition>();

            DecayOverridesFunction = CreateDecayOverridesFunction();
            CreateEcotopeWaterTypes();

            PeriodDefinitionSet = new PeriodDefinitionSet();
            SourceEmissionTypes = new EventedList<SourceEmissionType>();
            Temperatures = new EventedList<Temperature>();
            Ecotopes = new EventedList<Ecotope>();
            AreaDivisions = new EventedList<AreaDivision>();
            MetricCollections = new EventedList<MetricCollection>();

            // InitializeDataItems calls the virtual CreateProjectDataFolder and CreateNetwork; an
            // override in a derived class runs here, before that derived class's own constructor
            // body, so it cannot rely on state set there.
            InitializeDataItems();

            //this is for clearing Function data and setting it as not synced
            PropertyChanging += WFDProjectPropertyChanging;
            PropertyChanged += WFDProjectPropertyChanged;
            CollectionChanging += WFDProjectCollectionChanging;
            CollectionChanged += WFDProjectCollectionChanged;
        }

        #endregion

        #region IWFDProject Members

        public virtual string WorkingDirectory
        {
            get
            {
                return workingDirectory;
            }
            set
            {
                // A non-empty path always gets a trailing path separator, so "C:\data" becomes
                // "C:\data\", while "C:\data\" is left as it is. Null and empty values are stored
                // unchanged.
                workingDirectory = value;
                if(!string.IsNullOrEmpty(workingDirectory) && !workingDirectory.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    workingDirectory += System.IO.Path.DirectorySeparatorChar;
                }
            }
        }

        /// <summary>
        /// Set once in the constructor to a new EcologyKnowledgeModel; only this class or a derived
        /// class can replace it.
        /// </summary>
        public virtual IKnowledgeBaseModel KnowledgeBaseModel
        {
            get;
            protected set;
        }

        /// <summary>
        /// Unlike the aggregated lists, Temperatures, SourceEmissionTypes and MetricCollections get
        /// no change handlers from this class, so edits to them are not forwarded to WFDProjectSync
        /// by this code.
        /// </summary>
        public virtual IEventedList<Temperature> Temperatures
        {
            get;
            protected set;
        }

        /// <summary>
        /// For this list the project hooks PropertyChanging and PropertyChanged, not
        /// CollectionChanged as it does for Ecotopes, AreaDivisions and MeasureDefinitions.
        /// </summary>
        [Aggregation]
        public virtual IEventedList<Substance> UserDefinedSubstances
        {
            get
            {
                return userDefinedSubstances;
            }
            // Unhooking before the swap stops the old list from still notifying the project;
            // assigning the same list again unhooks and then rehooks it, leaving exactly one
            // subscription per event. Assigning null just unhooks.
            protected set
            {
                //unhook events
                if(userDefinedSubstances != null)
                {
                    userDefinedSubstances.PropertyChanging -= WFDProjectPropertyChanging;
                    userDefinedSubstances.PropertyChanged -= WFDProjectPropertyChanged;
                }

                userDefinedSubstances = value;

                //hook events
                if(userDefinedSubstances != null)
                {
                    userDefinedSubstances.PropertyChanging += WFDProjectPropertyChanging;
                    userDefinedSubstances.PropertyChanged += WFDProjectPropertyChanged;
                }
            }
        }

        public virtual Function DecayOverridesFunction
        {
            get;
            protected set;
        }

        public virtual IEventedList<SourceEmissionType> SourceEmissionTypes
        {
            get;
            protected set;
        }

        public virtual PeriodDefinitionSet PeriodDefinitionSet
        {
            get;
            protected set;
        }

        /// <summary>
        /// List of all EcotopeWaterTypes the notion understands.
        /// User can only choose these water types as the notion understands them.
        /// </summary>
        public virtual IEnumerable<EcotopeWaterType> SupportedEcotopeWaterTypes
        {
            get;
            protected set;
        }

        /// <summary>
        /// List of all generic ecotopes the user is able to create
        /// </summary>
        [Aggregation]
        public virtual IEventedList<Ecotope> Ecotopes
        {
            get
            {
                return ecotopes;
            }
            // Same unhook-then-hook pattern as UserDefinedSubstances, but only CollectionChanged
            // is forwarded for ecotopes.
            protected set
            {
                //unhook events
                if(ecotopes != null)
                {
                    ecotopes.CollectionChanged -= WFDProjectCollectionChanged;
                }

                ecotopes = value;

                //hook events
                if(ecotopes != null)
                {
                    ecotopes.CollectionChanged += WFDProjectCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Searched again on every read for DefaultMapTag; returns null if no data item carries the
        /// tag or its value is not a Map.
        /// </summary>
        public virtual Map DefaultMap
        {
            get
            {
                return GetDataItemByTag<Map>(DefaultMapTag);
            }
        }

        public virtual IWFDNetwork WFDNetwork
        {
            get
            {
                // The search asks for the concrete WFDNetwork type, so a value stored under the
                // tag that is an IWFDNetwork but not a WFDNetwork would come back as null.
                return GetDataItemByTag<WFDNetwork>(WFDNetworkTag);
            }
        }

        [Aggregation]
        public virtual IEventedList<AreaDivision> AreaDivisions
        {
            get
            {
                return areaDivisions;
            }
            // Hooks CollectionChanged only, as for Ecotopes.
            protected set
            {
                //unhook events
                if(areaDivisions != null)
                {
                    areaDivisions.CollectionChanged -= WFDProjectCollectionChanged;
                }

                areaDivisions = value;

                //hook events
                if(areaDivisions != null)
                {
                    areaDivisions.CollectionChanged += WFDProjectCollectionChanged;
                }
            }
        }

        public virtual IEventedList<MetricCollection> MetricCollections
        {
            get;
            protected set;
        }

        [Aggregation]
        public virtual IEventedList<IMeasureDefinition> MeasureDefinitions
        {
            get
            {
                return measureDefinitions;
            }
            // Replacing this list does not recreate the cached MeasuresTreeViewItem instances;
            // they were constructed with whatever list this property held when they were first
            // read.
            protected set
            {
                //unhook events
                if(measureDefinitions != null)
                {
                    measureDefinitions.CollectionChanged -= WFDProjectCollectionChanged;
                }

                measureDefinitions = value;

                //hook events
                if(measureDefinitions != null)
                {
                    measureDefinitions.CollectionChanged += WFDProjectCollectionChanged;
                }
            }
        }

        public virtual MeasureCostReport MeasureCostReport
        {
            get
            {
                // Returns null until a data item tagged MeasureCostReportTag exists in the folder
                // tree; the constructor creates one under the measures folder.
                return GetDataItemByTag<MeasureCostReport>(MeasureCostReportTag);
            }
        }

        public virtual Folder CaseFolder
        {
            get
            {
                // The lookup uses the literal name "Cases", while CreateCasesFolder names the
                // folder from a resource string. First throws InvalidOperationException when no
                // folder in Folders has that exact name.
                return Folders.First(di => di.Name == "Cases");
            }
        }

        public virtual MeasuresTreeViewItem MeasureDefinitionsTreeViewItem
        {
            get
            {
                // The null-coalescing assignment creates the item on the first read and returns
                // the same instance on every later read.
                return measureDefinitionsTreeViewItem ?? (measureDefinitionsTreeViewItem = new MeasuresTreeViewItem(MeasureDefinitions));
            }
        }

        public virtual MeasuresTreeViewItem MeasureDefinitionsAsCollectionList
        {
            get
            {
                // Same kind of wrapper over MeasureDefinitions as above, but a separate instance
                // flagged with UseAsCollectionList.
                return measureDefinitionsAsCollectionList ??
                       (measureDefinitionsAsCollectionList = new MeasuresTreeViewItem(MeasureDefinitions) { UseAsCollectionList = true });
            }
        }

        #endregion

        public override IEnumerable<object> GetDirectChildren()
        {
            // ToList makes a new list, so appending the project's own children below does not add
            // to the base folder's collection.
            List<Object> list = base.GetDirectChildren().ToList();
            list.Add(Temperatures);
            list.Add(Ecotopes);
            list.Add(SourceEmissionTypes);
            list.Add(AreaDivisions);
            list.Add(MetricCollections);
            // Reads the field directly; it is the same list the MeasureDefinitions property
            // returns.
            list.Add(measureDefinitions);
            // These two are created lazily by their getters, so they are read through the
            // properties here to be sure they exist.
            list.Add(MeasureDefinitionsTreeViewItem);
            list.Add(MeasureDefinitionsAsCollectionList);
            return list;
        }

        #region Private Functions

        /// <summary>
        /// Adds the three top-level folders in a fixed order: general data, project data, then
        /// cases.
        /// </summary>
        private void InitializeDataItems()
        {
            Add(CreateGeneralDataFolder());
            Add(CreateProjectDataFolder());
            Add(CreateCasesFolder());
        }

        /// <summary>
        /// Holds the background map data item tagged DefaultMapTag, whose map may be shared with
        /// other projects through GetAndSetDefaultMap.
        /// </summary>
        private static Folder CreateGeneralDataFolder()
        {
            var generalSettings = new WFDProjectFolder(Resources.WFDProject_CreateGeneralSettingsFolder_General_data){ ReadOnly = true };
            // GetAndSetDefaultMap runs while this folder is built, so any sharing of the map is
            // settled at construction time.
            generalSettings.Add(CreateDataItem(Resources.WFDProject_CreateGeneralSettingsFolder_Background_map, GetAndSetDefaultMap(), DefaultMapTag));
            return generalSettings;
        }

        /// <summary>
        /// Virtual so a derived project can change the project data. It calls the virtual
        /// CreateNetwork, and the network item is registered with typeof(WFDNetwork) because
        /// CreateDataItem takes T from the declared return type, even when an override returns a
        /// subclass.
        /// </summary>
        protected virtual Folder CreateProjectDataFolder()
        {
            WFDProjectFolder projectSettingsFolder = new WFDProjectFolder(Resources.WFDProject_CreateProjectSettingsFolder_Project_data){ ReadOnly = true };

            projectSettingsFolder.Add(CreateDataItem(Resources.WFDProject_CreateProjectSettingsFolder_Network, CreateNetwork(), WFDNetworkTag));

            projectSettingsFolder.Add(CreateMeasuresFolder());

            return projectSettingsFolder;
        }

        /// <summary>
        /// Holds one data item with a new MeasureCostReport tagged MeasureCostReportTag; although
        /// it is nested under project data, the recursive tag search still finds it.
        /// </summary>
        private Folder CreateMeasuresFolder()
        {
            WFDProjectFolder measuresFolder = new WFDProjectFolder(Resources.Measures) { ReadOnly = true };

            measuresFolder.Add(CreateDataItem(Resources.WFDProject_CreateMeasureFolder_Costs, new MeasureCostReport(), MeasureCostReportTag));

            return measuresFolder;
        }

        private Folder CreateCasesFolder()
        {
            // Unlike the other folders, this one is not marked read-only and starts empty; its
            // Parent is set to this project here.
            return new WFDProjectFolder(Resources.WFDProject_InitializeProject_Cases) { Parent = this };
        }

        /// <summary>
        /// Hook for derived projects to supply another network; it is called during construction
        /// from CreateProjectDataFolder.
        /// </summary>
        protected virtual WFDNetwork CreateNetwork()
        {
            return new WFDNetwork();
        }

        /// <summary>
        /// When the GUI plugin and an open application project are available, the first caller
        /// stores its new map in the static SharpMapGisGuiPlugin.DefaultMap and later callers get
        /// that same map, so several projects share one background map. Otherwise each call returns
        /// its own new map.
        /// </summary>
        private static Map GetAndSetDefaultMap()
        {
            var defaultMap = new Map() {Name = Resources.WFDProject_GetAndSetDefaultMap_Default_map};

            // The conditions are checked left to right and stop at the first null, so Gui is only
            // read when Instance exists, and Application only when Gui exists.
            if(SharpMapGisGuiPlugin.Instance != null && SharpMapGisGuiPlugin.Instance.Gui != null && SharpMapGisGuiPlugin.Instance.Gui.Application.Project != null)
            {
                if(SharpMapGisGuiPlugin.DefaultMap == null)
                {
                    SharpMapGisGuiPlugin.DefaultMap = defaultMap;
                }
                else
                {
                    // In this branch the map created above is dropped in favour of the one already
                    // stored.
                    defaultMap = SharpMapGisGuiPlugin.DefaultMap;
                }
            }
            return defaultMap;
        }

        /// <summary>
        /// The function has one SubstanceTagPair argument and two float components, so each
        /// argument value carries a pair of floats.
        /// </summary>
        private static Function CreateDecayOverridesFunction()
        {
            Function function = new Function();
            function.Arguments.Add(new Variable<SubstanceTagPair>());
            function.Components.Add(new Variable<float>());
            function.Components.Add(new Variable<float>());

            return function;
        }

        /// <summary>
        /// Fills a fixed list of 24 water types. The first four carry threshold values and an EQR
        /// classification; the other 20 have only a name and description, and the last is the
        /// Unknown type. The list is built anew for each project, so projects do not share these
        /// objects.
        /// </summary>
        private void CreateEcotopeWaterTypes()
        {
            //create eco water types for project
            SupportedEcotopeWaterTypes = new List<EcotopeWaterType>
                                             {
                                                 new EcotopeWaterTypeChlorophyllTransparency
                                                     {
                                                         // This first type uses the transparency variant,
                                                         // with separate Low and High values for each
                                                         // threshold; the three after it use single values.
                                                         // In every classification the last two constructor
                                                         // arguments chain without gaps: here 6.8, 10.8, 23,
                                                         // 46 and 95 each end one row and start the next, and
                                                         // float.MinValue and float.MaxValue close the outer
                                                         // rows, so any finite value lies within some row.
                                                         Name = Resources.WaterType_M14_Name,
                                                         Description = Resources.WaterType_M14_Description,
                                                         NQ75Low = 37.77778f,
                                                         NQ90Low = 50.33253f,
                                                         PQ75Low = 782.8467f,
                                                         PQ90Low = 1338.797f,
                                                         NQ75High = 13.35904f,
                                                         NQ90High = 18.55311f,
                                                         PQ75High = 251.0294f,
                                                         PQ90High = 412.8769f,
                                                         EqrClassification =
                                                             {
                                                                 Classes =
                                                                     {
                                                                         // score = f(x) = mulitplier * x + cons
                                                                         // maxHighClass - upper bound for high status
                                                                         // minGoodClass - lower bound for good status
                                                                         // minModerateClass - lower bound for moderate status, etc

                                                                         new RangeClassificationClass(1.0f, 0f, float.MinValue, 6.8f),
                                                                         new RangeClassificationClass(1.0f, -0.2f, 6.8f, 10.8f),
                                                                         new RangeClassificationClass(0.8f, -0.2f, 10.8f, 23f),
                                                                         new RangeClassificationClass(0.6f, -0.2f, 23f, 46f),
                                                                         new RangeClassificationClass(0.4f, -0.2f, 46f, 95f),
                                                                         new RangeClassificationClass(0.0f, 0f, 95f, float.MaxValue),
                                                                     }
                                                             }
                                                     },

                                                 new EcotopeWaterTypeChlorophyll
                                                     {
                                                         Name = Resources.WaterType_M20_Name,
                                                         Description = Resources.WaterType_M20_Description,
                                                         NQ75 = 14.82181f,
                                                         NQ90 = 22.42699f,
                                                         PQ75 = 350f,
                                                         PQ90 = 541.2158f,
                                                         EqrClassification =
                                                             {
                                                                 Classes =
                                                                     {
                                                                         // score = f(x) = mulitplier * x + cons
                                                                         // maxHighClass - upper bound for high status
                                                                         // minGoodClass - lower bound for good status
                                                                         // minModerateClass - lower bound for moderate status, etc

                                                                         new RangeClassificationClass(1.0f, 0f, float.MinValue, 3.2f),
                                                                         new RangeClassificationClass(1.0f, -0.2f, 3.2f, 5.8f),
                                                                         new RangeClassificationClass(0.8f, -0.2f, 5.8f, 10f),
                                                                         new RangeClassificationClass(0.6f, -0.2f, 10f, 20f),
                                                                         new RangeClassificationClass(0.4f, -0.2f, 20f, 40f),
                                                                         new RangeClassificationClass(0.0f, 0f, 40f, float.MaxValue),
                                                                     }
                                                             }    
                                                     },

                                                 new EcotopeWaterTypeChlorophyll
                                                     {
                                                         Name = Resources.WaterType_M21_Name,
                                                         Description = Resources.WaterType_M21_Description,
                                                         NQ75 = 27.10943f,
                                                         NQ90 = 30.95338f,
                                                         PQ75 = 521.1779f,
                                                         PQ90 = 783.7538f,
                                                         EqrClassification =
                                                             {
                                                                 Classes =
                                                                     {
                                                                         // score = f(x) = mulitplier * x + cons
                                                                         // maxHighClass - upper bound for high status
                                                                         // minGoodClass - lower bound for good status
                                                                         // minModerateClass - lower bound for moderate status, etc

                                                                         new RangeClassificationClass(1.0f, 0f, float.MinValue, 6.8f),
                                                                         new RangeClassificationClass(1.0f, -0.2f, 6.8f, 10.8f),
                                                                         new RangeClassificationClass(0.8f, -0.2f, 10.8f, 23f),
                                                                         new RangeClassificationClass(0.6f, -0.2f, 23f, 46f),
                                                                         new RangeClassificationClass(0.4f, -0.2f, 46f, 95f),
                                                                         new RangeClassificationClass(0.0f, 0f, 95f, float.MaxValue),
                                                                     }
                                                             }    
                                                     },

                                                 new EcotopeWaterTypeChlorophyll
                                                     {
                                                         Name = Resources.WaterType_O2_Name,
                                                         Description = Resources.WaterType_O2_Description,
                                                         NQ75 = 3.824154f,
                                                         NQ90 = 5.358634f,
                                                         PQ75 = 79.06616f,
                                                         PQ90 = 104.5431f,
                                                         EqrClassification =
                                                             {
                                                                 Classes =
                                                                     {
                                                                         // score = f(x) = mulitplier * x + cons
                                                                         // maxHighClass - upper bound for high status
                                                                         // minGoodClass - lower bound for good status
                                                                         // minModerateClass - lower bound for moderate status, etc

                                                                         new RangeClassificationClass(1.0f, 0f, float.MinValue, 8f),
                                                                         new RangeClassificationClass(1.0f, -0.2f, 8f, 12f),
                                                                         new RangeClassificationClass(0.8f, -0.2f, 12f, 18f),
                                                                         new RangeClassificationClass(0.6f, -0.2f, 18f, 36f),
                                                                         new RangeClassificationClass(0.4f, -0.2f, 36f, 72f),
                                                                         new RangeClassificationClass(0.0f, 0f, 72f, float.MaxValue),
                                                                     }
                                                             }    
                                                     },

                                                new EcotopeWaterType {Name = Resources.WaterType_R7_Name, Description = Resources.WaterType_R7_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_R8_Name, Description = Resources.WaterType_R8_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_R16_Name, Description = Resources.WaterType_R16_Description},

                                                new EcotopeWaterType {Name = Resources.WaterType_M12_Name, Description = Resources.WaterType_M12_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_M23_Name, Description = Resources.WaterType_M23_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_M27_Name, Description = Resources.WaterType_M27_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_M30_Name, Description = Resources.WaterType_M30_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_M31_Name, Description = Resources.WaterType_M31_Description},

                                                new EcotopeWaterType {Name = Resources.WaterType_R4_Name, Description = Resources.WaterType_R4_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_R5_Name, Description = Resources.WaterType_R5_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_R6_Name, Description = Resources.WaterType_R6_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_R8a_Name, Description = Resources.WaterType_R8a_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_R8b_Name, Description = Resources.WaterType_R8b_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_R12_Name, Description = Resources.WaterType_R12_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_R13_Name, Description = Resources.WaterType_R13_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_R14_Name, Description = Resources.WaterType_R14_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_R15_Name, Description = Resources.WaterType_R15_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_R17_Name, Description = Resources.WaterType_R17_Description},
                                                new EcotopeWaterType {Name = Resources.WaterType_R18_Name, Description = Resources.WaterType_R18_Description},

                                                new EcotopeWaterType {Name = Resources.WaterType_Unknown_Name, Description = Resources.WaterType_Unknown_description},
                                            };
        }

        /// <summary>
        /// Walks every item returned by GetAllItemsRecursive, takes the first IDataItem whose Tag
        /// equals the given tag, and casts its value with as. A missing item and a value of the
        /// wrong type both give null. If two items share a tag, the first one found wins. Nothing
        /// is cached, so each property read searches again.
        /// </summary>
        protected virtual T GetDataItemByTag<T>(string tag) where T : class
        {
            var foundDataItem =
                this.GetAllItemsRecursive().OfType<IDataItem>().FirstOrDefault(di => di.Tag == tag);

            return foundDataItem != null ? foundDataItem.Value as T : null;
        }

        /// <summary>
        /// T comes from the static type of item at the call site and is stored as the data item's
        /// value type. The item gets the Input role, a null first argument and the given tag, which
        /// GetDataItemByTag later matches.
        /// </summary>
        protected static DataItem CreateDataItem<T>(string name, T item, string tag)
        {
            return new DataItem(null, name, typeof (T), DataItemRole.Input, tag)
                       {
                           Value = item
                       };
        }

        #endregion

        #region WFDProject events

        /// <summary>
        /// Passes only the sender and the arguments; the other three handlers also pass this
        /// project.
        /// </summary>
        private void WFDProjectPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            WFDProjectSync.SyncPropertyChanging(sender, e);
        }

        /// <summary>
        /// Receives property changes both from the project itself and from the
        /// UserDefinedSubstances list, so WFDProjectSync has to tell them apart by sender.
        /// </summary>
        private void WFDProjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WFDProjectSync.SyncPropertyChanged(this, sender, e);
        }

        /// <summary>
        /// Hooked only on the project's own CollectionChanging event; the aggregated lists forward
        /// CollectionChanged but not CollectionChanging.
        /// </summary>
        private void WFDProjectCollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            WFDProjectSync.SyncCollectionChanging(this, sender, e);
        }

        /// <summary>
        /// Receives CollectionChanged from the project and from the Ecotopes, AreaDivisions and
        /// MeasureDefinitions lists; the sender identifies which one changed.
        /// </summary>
        private void WFDProjectCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            WFDProjectSync.SyncCollectionChanged(this, sender, e);
        }

        #endregion
    }
}
