/*
 * Shows ecotope area definitions in a read-only table. The constructor builds the designer
 * controls, then wires the table to the binding source and adds five columns. Setting
 * EcotopeAreaDefinitions rebinds that binding source to a fresh list of private wrapper rows
 * copied from the definitions. Because the rows are copies, later changes to the definitions do
 * not show until the property is set again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public partial class EcotopeAreaDefinitionControl : UserControl
    {
        /// <summary>
        /// The collection last assigned, returned by the getter exactly as given, not the wrapper
        /// list shown in the table.
        /// </summary>
        private IEnumerable<EcotopeAreaDefinition> ecotopeAreaDefinitions;

        public EcotopeAreaDefinitionControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it uses the table view and binding source
            // created there.
            InitializeTableView();
        }

        public IEnumerable<EcotopeAreaDefinition> EcotopeAreaDefinitions
        {
            get { return ecotopeAreaDefinitions; }
            set
            {
                ecotopeAreaDefinitionsBindingSource.Clear();

                ecotopeAreaDefinitions = value;
                // The definitions are projected into wrappers so the table shows only these five
                // fields. A null value shows an empty table.
                ecotopeAreaDefinitionsBindingSource.DataSource = ecotopeAreaDefinitions!=null?ecotopeAreaDefinitions.Select(ad => new EcotopeAreaDefinitionWrapper
                                                                                  {
                                                                                      Year = ad.Year,
                                                                                      Area = ad.Area,
                                                                                      MetricType = ad.MetricType,
                                                                                      AType = ad.AType,
                                                                                      Zone = ad.Zone
                                                                                  }).ToList():new List<EcotopeAreaDefinitionWrapper>();
            }
        }

        private void InitializeTableView()
        {
            // The table reads its rows through this binding source, and the property setter swaps
            // the binding source's DataSource.
            ecotopeAreaDefinitionsTableView.Data = ecotopeAreaDefinitionsBindingSource;
            // Each first argument names a property of EcotopeAreaDefinitionWrapper. The designer
            // turns off automatic columns, so only these five columns appear.
            ecotopeAreaDefinitionsTableView.AddColumn("Year", Resources.EcotopeAreaDefinitionControl_InitializeTableView_Year);
            ecotopeAreaDefinitionsTableView.AddColumn("Area", Resources.EcotopeAreaDefinitionControl_InitializeTableView_Area);
            ecotopeAreaDefinitionsTableView.AddColumn("MetricType", Resources.EcotopeAreaDefinitionControl_InitializeTableView_MetricType);
            ecotopeAreaDefinitionsTableView.AddColumn("AType", Resources.EcotopeAreaDefinitionControl_InitializeTableView_AType);
            ecotopeAreaDefinitionsTableView.AddColumn("Zone", Resources.EcotopeAreaDefinitionControl_InitializeTableView_Zone);
        }

        /// <summary>
        /// Row type holding plain copies of five fields. It keeps no Ecotope reference, so the
        /// table has no ecotope column.
        /// </summary>
        private class EcotopeAreaDefinitionWrapper
        {
            public int Year { get; set; }
            public float Area { get; set; }
            public string MetricType { get; set; }
            public string AType { get; set; }
            public string Zone { get; set; }
        }
    }
}
