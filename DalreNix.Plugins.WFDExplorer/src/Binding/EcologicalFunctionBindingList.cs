/*
 * Presents an EcologicalFunction as a bindable list in which each row stands for one year and each
 * column after a leading year column stands for one ecological variable. Setting
 * EcologicalFunction rebuilds the rows from the function's Years. GetItemProperties builds the
 * column descriptors, filtered through the knowledge base when a WaterType is set, and caches them
 * so GetEcologicalVariable can map a column index back to a variable. Cell reads and writes go
 * through the variable descriptors to the row, which reads or writes the function at (year,
 * variable). Adding or removing rows also adds or removes the year in the function's Years, which
 * keeps the list and the function in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Functions.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.Properties;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Binding
{
    public class EcologicalFunctionBindingList : BindingList<EcologicalFunctionBindingListRow>, IBindingList, ITypedList
    {
        /// <summary>
        /// Set only while CancelNew runs its own RemoveItem call, so a CancelNew reached during
        /// that call returns at once.
        /// </summary>
        private bool removingNew;
        private EcologicalFunction ecologicalFunction;
        /// <summary>
        /// Column descriptors from the latest GetItemProperties call, with the year descriptor at
        /// index 0 and variable columns from index 1. It stays null until that first call, which
        /// GetEcologicalVariable checks for.
        /// </summary>
        private List<PropertyDescriptor> yearPropertyDescriptors;
        /// <summary>
        /// May be null, in which case IsEcologicalVariableSupported accepts every variable.
        /// </summary>
        private readonly IKnowledgeBaseModel knowledgeBaseModel;

        public EcologicalFunctionBindingList(IKnowledgeBaseModel knowledgeBaseModel)
        {
            this.knowledgeBaseModel = knowledgeBaseModel;
        }

        public EcologicalFunction EcologicalFunction
        {
            get
            {
                return ecologicalFunction;
            }
            set
            {
                // Rows are rebuilt on every assignment, including null, which leaves the list
                // empty.
                ecologicalFunction = value;
                CreateEcologicalFunctionBindingListRows();
            }
        }

        /// <summary>
        /// Only GetItemProperties reads this, so a change takes effect the next time the columns
        /// are requested.
        /// </summary>
        public IWaterType WaterType { get; set; }

        #region Implementation of ITypedList

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return Resources.EcologicalFunctionBindingList_GetListName_Ecological_variables;
        }

        /// <summary>
        /// Requires EcologicalFunction to be set. Variable columns follow the function's variable
        /// order and are named by each variable's ToString. For example, three variables with a
        /// water type whose control variables include two of them give three descriptors: the year
        /// and those two.
        /// </summary>
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            yearPropertyDescriptors = new List<PropertyDescriptor>
                                          {
                                              new EcologicalFunctionBindingListYearPropertyDescriptor()
                                          };

            // With no water type nothing is filtered, just as IsEcologicalVariableSupported would
            // pass everything for a null water type.
            IEnumerable<IEcologicalVariable> availableEcologicalVariables = WaterType == null
                                                                                ? ecologicalFunction.
                                                                                      EcologicalVariables
                                                                                : ecologicalFunction.
                                                                                      EcologicalVariables.Where(
                                                                                          ev =>
                                                                                          IsEcologicalVariableSupported
                                                                                              (WaterType, ev));
            yearPropertyDescriptors.AddRange(
                availableEcologicalVariables.Select(
                    ev => new EcologicalFunctionBindingListEcologicalVariablePropertyDescriptor(ev, ev.ToString())));

            // The same cached list is what GetEcologicalVariable indexes into.
            return new PropertyDescriptorCollection(yearPropertyDescriptors.ToArray());
        }

        #endregion



        public override void CancelNew(int itemIndex)
        {
            if (removingNew)
            {
                // When removing a new row, RemoveItem is called first, then CancelNew is called
                // that won't work because RemoveItem if for existing indexes (ignores the pending new row)
                // => the next row is removed instead.
                return;
            }

            // Count is taken before the base call so the code can tell afterwards whether the base
            // call removed a row.
            int count = Count;
            base.CancelNew(itemIndex);

            // An unchanged count means the base call removed nothing, so no further removal is
            // made.
            if (count == Count)
            {
                return;
            }

            removingNew = true;
            RemoveItem(itemIndex);
            removingNew = false;
        }

        /// <summary>
        /// The row's year is taken out of the function's Years before the row itself, so a deleted
        /// row also drops its year from the function. The cast needs Years to be a mutable
        /// ICollection&lt;int&gt;.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            EcologicalFunctionBindingListRow row = this[index];
            // Skips the removal when the year is already absent from Years.
            if(ecologicalFunction.Years.Contains(row.Year))
            { 
                ((ICollection<int>)ecologicalFunction.Years).Remove(row.Year);
            
            }
            base.RemoveItem(index);
        }

        /// <summary>
        /// Because the class lists IBindingList again in its base list, calls made through that
        /// interface reach this method rather than BindingList's own AddNew. Starting from the last
        /// row's year, it takes the first year not yet in Years. For example, a last row of 2010
        /// with Years {2008, 2010, 2011} gives 2012. With no rows the year stays 0 and is added
        /// without checking Years.
        /// </summary>
        public object AddNew()
        {
            // Create a new year value from the last used value in the grid
            // Assume that EcologicalFunction already contains years in chronological order

            var year = 0;
            EcologicalFunctionBindingListRow lastRow = this.LastOrDefault();
            if (lastRow != null)
            {
                year = lastRow.Year;
                while (ecologicalFunction.Years.Contains(year))
                {
                    // Keep going until a year value is found that we can use
                    ++year;
                }
            }
            ((ICollection<int>)ecologicalFunction.Years).Add(year);

            // Add a new default row to the grid
            var row = new EcologicalFunctionBindingListRow(ecologicalFunction, year);
            Add(row);
            
            return row;
        }

        /// <summary>
        /// Returns null for a negative or too large index, before the first GetItemProperties call,
        /// and for the year column at index 0. For example, index 2 gives the second variable
        /// column's variable.
        /// </summary>
        public IEcologicalVariable GetEcologicalVariable(int columnIndex)
        {
            if (columnIndex >= 0 && yearPropertyDescriptors != null && columnIndex < yearPropertyDescriptors.Count)
            {
                var propertyDescriptor = yearPropertyDescriptors[columnIndex] as
                                         EcologicalFunctionBindingListEcologicalVariablePropertyDescriptor;
                return propertyDescriptor == null ? null : propertyDescriptor.EcologicalVariable;
            }
            return null;
        }

        /// <summary>
        /// True when there is no knowledge base or no water type. Otherwise true only if the
        /// knowledge base lists the variable among the control variables for that water type.
        /// </summary>
        public bool IsEcologicalVariableSupported(IWaterType waterType, IEcologicalVariable ecologicalVariable)
        {
            return knowledgeBaseModel == null || waterType == null ||
                   knowledgeBaseModel.GetControlVariablesForWaterType(waterType).Contains(ecologicalVariable);
        }

        #region Private methods

        private void CreateEcologicalFunctionBindingListRows()
        {
            // Clear goes through ClearItems rather than the RemoveItem override, so rebuilding
            // does not strip years from the old function.
            Clear();

            // Without a function the grid stays empty.
            if (ecologicalFunction == null) return;

            // Rows follow the order of the function's Years.
            foreach (var year in ecologicalFunction.Years)
            {
                Add(new EcologicalFunctionBindingListRow(ecologicalFunction, year));
            }
        }

        #endregion
    }

    /// <summary>
    /// One row bound to a single year of a shared function. The row stores no values; every cell
    /// reads from or writes to the function.
    /// </summary>
    public class EcologicalFunctionBindingListRow
    {
        private int year;
        private readonly EcologicalFunction ecologicalFunction;

        public EcologicalFunctionBindingListRow(EcologicalFunction ecologicalFunction, int year)
        {
            this.ecologicalFunction = ecologicalFunction;
            this.year = year;
        }

        public int Year
        {
            get { return year; }
            set
            {
                // The new year is written into the old year's slot in Years, so its position is
                // kept. This relies on oldYear being present there.
                int oldYear = year;
                year = value;

                IMultiDimensionalArray<int> years = (IMultiDimensionalArray<int>)ecologicalFunction.Years;
                years[years.IndexOf(oldYear)] = year;
            }
        }
        /// <summary>
        /// NaN when the year or variable is not in the function. A missing stored value already
        /// comes back from the function's indexer as its error value rather than null.
        /// </summary>
        public float GetColumnValue(IEcologicalVariable ecologicalVariable)
        {
            if (ecologicalFunction.Years.Contains(year) && ecologicalFunction.EcologicalVariables.Contains(ecologicalVariable))
            {
                object value = ecologicalFunction[year, ecologicalVariable];
                if (value != null)
                {
                    return (float)value;
                }
            }
            return float.NaN;
        }

        /// <summary>
        /// The text is parsed with float.TryParse under the current culture. Text that fails to
        /// parse, or a year or variable not in the function, leaves the function unchanged.
        /// </summary>
        public void SetColumnValue(IEcologicalVariable ecologicalVariable, String value)
        {
            float parsedValue;

            if (ecologicalFunction.Years.Contains(year) && ecologicalFunction.EcologicalVariables.Contains(ecologicalVariable) &&
                float.TryParse(value, out parsedValue))
            {
                ecologicalFunction[year, ecologicalVariable] = parsedValue;
            }
        }
    }

    /// <summary>
    /// Descriptor for one variable column. It passes reads and writes through to the row, so the
    /// component must be an EcologicalFunctionBindingListRow.
    /// </summary>
    public class EcologicalFunctionBindingListEcologicalVariablePropertyDescriptor : PropertyDescriptor
    {
        private readonly IEcologicalVariable ecologicalVariable;

        public EcologicalFunctionBindingListEcologicalVariablePropertyDescriptor(
            IEcologicalVariable ecologicalVariable, String displayName)
            : base(displayName, null)
        {
            this.ecologicalVariable = ecologicalVariable;
            
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override object GetValue(object component)
        {
            return ((EcologicalFunctionBindingListRow) component).GetColumnValue(ecologicalVariable);
        }

        public override void ResetValue(object component) { }

        /// <summary>
        /// The value is turned into text and parsed again by the row, so a null value throws here.
        /// </summary>
        public override void SetValue(object component, Object value)
        {
            ((EcologicalFunctionBindingListRow) component).SetColumnValue(ecologicalVariable, value.ToString());
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get { return typeof (EcologicalFunctionBindingListRow); }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type PropertyType
        {
            get { return typeof(float); }
        }

        /// <summary>
        /// Used by GetEcologicalVariable to map a column back to its variable.
        /// </summary>
        internal IEcologicalVariable EcologicalVariable
        {
            get { return ecologicalVariable; }
        }
    }
}
