/*
 * Groups child models (water flow, water quality, substance mean, ecology and metric models) into
 * one case and keeps the measure definitions of the case's measure collections mirrored into its
 * ecology and water quality children. The case subscribes to its project's measure definition and
 * metric collection lists, so a removal there also drops the matching measure collection, its
 * unused measures or the matching metric model from the case. When a PropertyChanged event reports
 * OutputOutOfSync turning true on a WFDModel, the case marks a fixed chain of children out of
 * sync, guarded by a flag against re-entry. Read-only summary properties take their values from
 * the first child of each model type. Dispose detaches from the project and disposes the WFDModel
 * children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.Properties;
using GeoAPI.Extensions.Coverages;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    public class WFDCase : CompositeModel, IWFDModel, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WFDCase));

        private IWFDProject wfdProject;

        /// <summary>
        /// True only while SetOutputOutOfSync runs; OnPropertyChanged ignores every event while it
        /// is set, so the OutputOutOfSync changes raised by the cascade itself do not start another
        /// cascade.
        /// </summary>
        private bool settingOutputOutOfSync;

        /// <summary>
        /// Measure collections chosen for this case; the definitions they hold are copied into the
        /// ecology and water quality models and removed from them when no collection uses them any
        /// more.
        /// </summary>
        private IEventedList<MeasureCollection> measureCollections;

        [Obsolete("Only added for NHibernate")]
        public WFDCase() : this(null) {}

        public WFDCase(IWFDProject wfdProject, string name = null)
        {
            ReadOnly = true;

            // A null or empty name falls back to the resource default name.
            Name = !string.IsNullOrEmpty(name) ? name : Resources.WFDCase_Name;
            WFDProject = wfdProject;
            // Assigned through the property setter so that the change handler is attached to the
            // new list.
            MeasureCollections = new EventedList<MeasureCollection>();

            PropertyChanged += OnPropertyChanged;
        }

        [Aggregation]
        public IWFDProject WFDProject
        {
            get
            {
                return wfdProject;
            }
            // Handlers are detached from the old project before the new one is stored, so a
            // replaced project no longer triggers removals here; assigning null, as Dispose does,
            // only detaches.
            private set
            {
                if (wfdProject != null)
                {
                    wfdProject.MeasureDefinitions.CollectionChanged -= WFDProjectMeasureDefinitionsCollectionChanged;
                    wfdProject.MetricCollections.CollectionChanged -= WFDProjectMetricCollectionsCollectionChanged;
                }

                wfdProject = value;

                if (wfdProject != null)
                {
                    wfdProject.MeasureDefinitions.CollectionChanged += WFDProjectMeasureDefinitionsCollectionChanged;
                    wfdProject.MetricCollections.CollectionChanged += WFDProjectMetricCollectionsCollectionChanged;
                }
            }
        }

        public IEventedList<IModel> BCModels
        {
            get
            {
                return null;
            }
            // Setting replaces the whole Activities list with a new list holding the given models;
            // a null value leaves Activities unchanged.
            set
            {
                if (value == null)
                {
                    return;
                }

                Activities = new EventedList<IActivity>(value);
            }
        }

        public IEnumerable<ICoverage> InputCoverages
        {
            get
            {
                // Concatenates the input coverages of every IWFDModel child lazily, so the child
                // list is read each time the result is enumerated.
                return Models.OfType<IWFDModel>().SelectMany(m => m.InputCoverages);
            }
        }

        public IEnumerable<ICoverage> OutputCoverages
        {
            get
            {
                return Models.OfType<IWFDModel>().SelectMany(m => m.OutputCoverages);
            }
        }

        [Aggregation]
        public IEventedList<MeasureCollection> MeasureCollections
        {
            get
            {
                return measureCollections;
            }
            // Same detach-then-attach pattern as WFDProject, so only the current list raises
            // MeasureCollectionDefinitionsCollectionChanged.
            private set
            {
                if (measureCollections != null)
                {
                    measureCollections.CollectionChanged -= MeasureCollectionDefinitionsCollectionChanged;
                }

                measureCollections = value;

                if (measureCollections != null)
                {
                    measureCollections.CollectionChanged += MeasureCollectionDefinitionsCollectionChanged;
                }
            }
        }

        public string Type
        {
            get
            {
                // Ecology is the default: both a flow and an ecology model give
                // SubstancesAndEcology, a flow model alone gives Substances, and no flow model
                // gives Ecology even when no ecology model exists either.
                var waterFlowModel = Models.OfType<WaterFlowModel>().FirstOrDefault();
                var ecologyModel = Models.OfType<EcologyModel>().FirstOrDefault();
                var caseType = Forms.CaseWizard.CaseType.Ecology;
                if (waterFlowModel != null && ecologyModel != null)
                {
                    caseType = Forms.CaseWizard.CaseType.SubstancesAndEcology;
                }
                if (waterFlowModel != null && ecologyModel == null)
                {
                    caseType = Forms.CaseWizard.CaseType.Substances;
                }

                return EnumDescriptionAttributeTypeConverter.GetEnumDescription(caseType);
            }
        }

        public int Year
        {
            get
            {
                // The ecology model's year wins; otherwise the start year of the flow model's
                // first calculation period is used, and 0 when there is no flow model or no
                // period.
                var ecologyModel = Models.OfType<EcologyModel>().FirstOrDefault();

                if (ecologyModel != null)
                {
                    return ecologyModel.Year;
                }

                var waterFlowModel = Models.OfType<WaterFlowModel>().FirstOrDefault();

                if (waterFlowModel == null)
                {
                    return 0;
                }

                var currentCalculationPeriod = waterFlowModel.CalculationPeriods.FirstOrDefault();

                if (currentCalculationPeriod != null)
                {
                    return currentCalculationPeriod.StartTime.Year;
                }

                return 0;
            }
        }

        public string Periods
        {
            get
            {
                // Comma-separated names of the flow model's calculation periods, or an empty
                // string without a flow model.
                return ModelNameableCollectionToString<WaterFlowModel>(m => m.CalculationPeriods);
            }
        }

        public string Substances
        {
            get
            {
                return ModelNameableCollectionToString<WaterQualityModel>(m => m.Substances);
            }
        }

        public void LinkDataItems<T>(IDataItem dataItem)
        {
            // The value type must equal T exactly; a derived type does not match, and the call
            // then links nothing.
            if (dataItem.ValueType != typeof(T))
            {
                return;
            }

            // Every input data item of type T found recursively in the case is linked to the given
            // data item.
            var input = this.GetDataItemsRecursive<T>(DataItemRole.Input);
            foreach (IDataItem inputDataItem in input)
            {
                inputDataItem.LinkTo(dataItem);
            }
        }

        public void AddMeasureCollection(MeasureCollection measureCollection)
        {
            // Null and already present collections are ignored, so a collection's definitions are
            // pushed once.
            if (measureCollection == null || MeasureCollections.Contains(measureCollection))
            {
                return;
            }

            // The list's change handler skips MeasureCollection items, so the collection's
            // definitions are pushed to the models explicitly in the loop below.
            MeasureCollections.Add(measureCollection);
            // The first child of each type is looked up once and passed to every
            // AddMeasureDefinitionToModels call.
            var waterQualityModel = Models.OfType<WaterQualityModel>().FirstOrDefault();
            var ecologyModel = Models.OfType<EcologyModel>().FirstOrDefault();

            foreach (var measureDefinition in measureCollection.Definitions)
            {
                AddMeasureDefinitionToModels(measureDefinition, ecologyModel, waterQualityModel);
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (settingOutputOutOfSync)
            {
                return;
            }
            // Only a change of OutputOutOfSync to true from a WFDModel sender starts the cascade;
            // a change back to false is ignored.
            if (e.PropertyName == "OutputOutOfSync" && sender is WFDModel)
            {
                if (((WFDModel)sender).OutputOutOfSync)
                {
                    SetOutputOutOfSync((WFDModel)sender);
                }
            }
        }

        private void SetOutputOutOfSync(WFDModel startingModel)
        {
            // Marks all metric models, then the ecology, substance mean, water quality and water
            // flow models in that order, stopping just after the starting model. Starting from the
            // water quality model marks the metrics, ecology, substance mean and water quality
            // models but not the flow model; starting from the flow model, or from a WFDModel of a
            // type outside the chain, marks all of them. A metric model as the start marks
            // nothing.
            if (startingModel is MetricModel)
            {
                return;
            }

            //Recursive stop cleause:
            settingOutputOutOfSync = true;

            //Set metrics out of sync:
            var metrics = Models.OfType<MetricModel>();
            foreach (var metricModel in metrics)
            {
                metricModel.SetOutputOutOfSync();
            }

            //Set SpatialOperationSet (ecology) out of sync:
            var spatialOperationSet = Models.OfType<EcologyModel>().FirstOrDefault();
            if (spatialOperationSet != null)
            {
                // Stops here when the ecology model started the cascade; the flag is cleared on
                // every return path so later events are handled again.
                spatialOperationSet.SetOutputOutOfSync();

                //Recursive stop cleause:
                if (spatialOperationSet == startingModel)
                {
                    settingOutputOutOfSync = false;
                    return;
                }
            }

            //Set averageSubstanceCollection out of sync
            var averageSubstanceCollection = Models.OfType<SubstanceMeanModel>().FirstOrDefault();
            if (averageSubstanceCollection != null)
            {
                averageSubstanceCollection.SetOutputOutOfSync();

                //Recursive stop cleause:
                if (averageSubstanceCollection == startingModel)
                {
                    settingOutputOutOfSync = false;
                    return;
                }
            }

            //Set Waqsubstancecollection out of sync:
            var waqSubstanceCollection = Models.OfType<WaterQualityModel>().FirstOrDefault();
            if (waqSubstanceCollection != null)
            {
                waqSubstanceCollection.SetOutputOutOfSync();

                //Recursive stop cleause:
                if (waqSubstanceCollection == startingModel)
                {
                    settingOutputOutOfSync = false;
                    return;
                }
            }

            //Set flowcollection out of sync:
            var flowCollection = Models.OfType<WaterFlowModel>().FirstOrDefault();
            if (flowCollection != null)
            {
                flowCollection.SetOutputOutOfSync();
            }

            //Return the out of sync property setting:
            settingOutputOutOfSync = false;
        }

        /// <summary>
        /// Handles only removals from the project's measure definitions whose item is a measure
        /// collection used by this case; any other change is ignored.
        /// </summary>
        private void WFDProjectMeasureDefinitionsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (e.Action != NotifyCollectionChangeAction.Remove)
            {
                return;
            }

            var measureCollection = e.Item as MeasureCollection;

            if (measureCollection == null || !MeasureCollections.Contains(measureCollection))
            {
                return;
            }

            // Removing from MeasureCollections raises
            // MeasureCollectionDefinitionsCollectionChanged with a MeasureCollection item, which
            // that handler ignores, so the model measures are cleaned up below instead.
            MeasureCollections.Remove(measureCollection);
            Log.WarnFormat(Resources.WFDCase_Removed_measure_collection, measureCollection.Name, Name);

            // Evaluated lazily after the removal, so the removed collection's definitions are not
            // counted as in use. Example: removing a collection holding A and B while another
            // holds B and C removes only A from the models.
            var definitionsInUse = MeasureCollections.SelectMany(mc => mc.Definitions).Distinct();

            var definitionsNotInUseAnymore = measureCollection.Definitions.Except(definitionsInUse);

            var waterQualityModel = Models.OfType<WaterQualityModel>().FirstOrDefault();
            var ecologyModel = Models.OfType<EcologyModel>().FirstOrDefault();
            foreach (var measureDefinition in definitionsNotInUseAnymore)
            {
                RemoveMeasureDefinitionFromModels(measureDefinition, ecologyModel, waterQualityModel);
            }
        }

        /// <summary>
        /// Reacts to Add and Remove on MeasureCollections for items that are measure definitions
        /// but not measure collections; other items and other actions do nothing.
        /// </summary>
        private void MeasureCollectionDefinitionsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            var measureDefinition = e.Item as IMeasureDefinition;
            if (measureDefinition == null || measureDefinition is MeasureCollection)
            {
                return;
            }

            var ecologyModel = Models.OfType<EcologyModel>().FirstOrDefault();
            var waterQualityModel = Models.OfType<WaterQualityModel>().FirstOrDefault();
            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    AddMeasureDefinitionToModels(measureDefinition, ecologyModel, waterQualityModel);
                    break;
                case NotifyCollectionChangeAction.Remove:
                    // A definition still held by any remaining collection stays in the models.
                    if (MeasureCollections.Any(mc => mc.Definitions.Contains(measureDefinition)))
                    {
                        return;
                    }

                    RemoveMeasureDefinitionFromModels(measureDefinition, ecologyModel, waterQualityModel);
                    break;
            }
        }

        /// <summary>
        /// Removing a metric collection from the project removes the metric model in this case that
        /// references that same instance; other changes are ignored.
        /// </summary>
        private void WFDProjectMetricCollectionsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (e.Action != NotifyCollectionChangeAction.Remove)
            {
                return;
            }

            var metricCollection = e.Item as MetricCollection;

            if (metricCollection == null)
            {
                return;
            }

            // ReferenceEquals matches the exact collection instance, not an equal one.
            var metricModel = Models.OfType<MetricModel>().FirstOrDefault(mm => ReferenceEquals(mm.MetricCollection, metricCollection));

            if (metricModel == null)
            {
                return;
            }

            //loop all Data items to unwire
            metricModel.DataItems.Where(di => di.Role == DataItemRole.Input).ForEach(di => di.Unlink());

            Activities.Remove(metricModel);

            Log.WarnFormat(Resources.WFDCase_Removed_metric_model, metricCollection.Name, Name);
        }

        private void AddMeasureDefinitionToModels(IMeasureDefinition measureDefinition, EcologyModel ecologyModel, WaterQualityModel waterQualityModel)
        {
            // Ecological measures go to the ecology model; point source, diffuse source and
            // emissions-on-plot measures go to the water quality model. Other types, or a missing
            // target model, add nothing, and the Contains check keeps a measure from being added
            // twice.
            switch (measureDefinition.GetMeasureType())
            {
                case MeasureType.EcologicalMeasure:
                    if (ecologyModel != null && !ecologyModel.Measures.Contains(measureDefinition))
                    {
                        ecologyModel.Measures.Add(measureDefinition);
                        return;
                    }
                    break;
                case MeasureType.PointSourceMeasure:
                case MeasureType.DiffuseSourceMeasure:
                case MeasureType.EmissionsOnPlotMeasure:
                    if (waterQualityModel != null && !waterQualityModel.Measures.Contains(measureDefinition))
                    {
                        waterQualityModel.Measures.Add(measureDefinition);
                    }
                    break;
            }
        }

        private void RemoveMeasureDefinitionFromModels(IMeasureDefinition measureDefinitionToRemove, EcologyModel ecologyModel, WaterQualityModel waterQualityModel)
        {
            // Mirrors AddMeasureDefinitionToModels: the measure type selects the model, and
            // nothing happens when that model is missing or does not hold the measure.
            switch (measureDefinitionToRemove.GetMeasureType())
            {
                case MeasureType.EcologicalMeasure:
                    if (ecologyModel != null && ecologyModel.Measures.Contains(measureDefinitionToRemove))
                    {
                        ecologyModel.Measures.Remove(measureDefinitionToRemove);
                        return;
                    }
                    break;
                case MeasureType.PointSourceMeasure:
                case MeasureType.DiffuseSourceMeasure:
                case MeasureType.EmissionsOnPlotMeasure:
                    if (waterQualityModel != null && waterQualityModel.Measures.Contains(measureDefinitionToRemove))
                    {
                        waterQualityModel.Measures.Remove(measureDefinitionToRemove);
                    }
                    break;
            }
        }

        private string ModelNameableCollectionToString<T>(Func<T, IEnumerable> collectionFunction) where T : class,IModel
        {
            // Only the first child of type T is read; without one the result is an empty string.
            var model = Models.OfType<T>().FirstOrDefault();
            if (model == null)
            {
                return "";
            }

            // Cast throws InvalidCastException if an element does not implement INameable.
            var entities = collectionFunction(model).Cast<INameable>();

            // Appends each name followed by a comma and a space, then trims trailing commas and
            // spaces. Example: "P1" and "P2" give "P1, P2"; an empty collection gives "". A
            // trailing comma or space in the last name itself is trimmed too.
            return entities.Aggregate("", (current, nameable) => current + nameable.Name + ", ").TrimEnd(',', ' ');
        }
        #region IDisposable Members

        /// <summary>
        /// Release references owned by this object
        /// </summary>
        public void Dispose()
        {
            //release our references to case structure objects
            WFDProject = null;

            //models two phase dispose
            foreach (var wfdModel in Models.OfType<WFDModel>())
            {
                // Only children that are WFDModel are disposed; other activities in Models are
                // left untouched.
                wfdModel.Dispose();
            }
        }
        #endregion
    }
}
