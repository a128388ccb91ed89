/*
 * Validates one table row of a network coverage, reading the branch from the first cell and the
 * chainage from the second. The checks run in order, and the first failure returns a result naming
 * column 0 or column 1. A chainage past the branch end is not rejected. It is clamped to the
 * branch length, written back to the bound row and logged as a warning. The duplicate check then
 * uses the clamped value.
 */
using System;
using System.Linq;
using ObraZo.Controls.Swf.Table;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Networks;
using log4net;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.CoverageViews
{
    /// <summary>
    /// Checks a row of a network coverage table (branch, chainage, values): the branch must be one
    /// of the network, the chainage on the branch, and no other location the same.
    /// </summary>
    public class NetworkLocationTableValidator
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NetworkLocationTableValidator));

        private readonly TableView tableView;
        private readonly INetworkCoverage networkCoverage;

        public NetworkLocationTableValidator(TableView tableView, INetworkCoverage networkCoverage)
        {
            this.tableView = tableView;
            this.networkCoverage = networkCoverage;
        }

        /// <summary>
        /// rowValues[0] may hold an IBranch or a branch name, and the network must already have
        /// branches.
        /// </summary>
        public IRowValidationResult ValidateRow(int rowIndex, object[] rowValues)
        {
            var network = networkCoverage.Network;
            if (network == null || network.Branches.Count == 0)
            {
                return new RowValidationResult(0, Resources.NetworkLocationTableValidator_ValidateRow_Network_has_no_branches__add_branches_to_the_network_first_);
            }
            if (rowValues[0] == null)
            {
                return new RowValidationResult(0, Resources.NetworkLocationTableValidator_ValidateRow_Select_a_branch_first_);
            }

            var branch = rowValues[0] as IBranch;
            if (branch == null)
            {
                var branchName = rowValues[0] as string;
                if (branchName == null)
                {
                    return new RowValidationResult(0, Resources.NetworkLocationTableValidator_ValidateRow_First_column_of_the_table_is_not_of_type_Branch__not_supported);
                }
                // A name is matched exactly against the network's branch names, and the first
                // match is used.
                branch = network.Branches.FirstOrDefault(b => b.Name == branchName);
                if (branch == null)
                {
                    return new RowValidationResult(0, string.Format(Resources.NetworkLocationTableValidator_ValidateRow_No_branch_found_named__0__, branchName));
                }
            }

            var chainage = Convert.ToDouble(rowValues[1]);
            if (chainage < 0)
            {
                return new RowValidationResult(1, string.Format(Resources.NetworkLocationTableValidator_ValidateRow_Offset__0____0_, chainage));
            }
            // For example, a chainage of 120 on a branch of length 100 becomes 100, both in the
            // row and for the duplicate check below.
            if (chainage > branch.Length)
            {
                log.WarnFormat(Resources.NetworkLocationTableValidator_ValidateRow_Offset__0____branch_length__1___Chainage_changed_to_branch_length, chainage, branch.Length);
                var row = GetRow(rowIndex);
                if (row != null)
                {
                    row.SetNetworkLocation(new NetworkLocation(branch, branch.Length));
                }
                chainage = branch.Length;
            }

            // The limit is a count above 1 because the row being checked is itself one of the
            // coverage's locations. The branch is compared by reference and the chainage exactly.
            if (networkCoverage.Locations.Values.Count(l => l.Branch == branch && l.Chainage == chainage) > 1)
            {
                return new RowValidationResult(1, string.Format(Resources.NetworkLocationTableValidator_ValidateRow_Networklocation_at__0__offset__1__already_exists_, branch.Name, chainage));
            }
            return new RowValidationResult("");
        }

        private NetworkCoverageBindingListRow GetRow(int rowIndex)
        {
            var rows = tableView.Data as NetworkCoverageBindingList;
            // The row index is first converted to an index in the bound list. Null is returned
            // when the table is not bound to a NetworkCoverageBindingList or when that index lies
            // past its end.
            var index = tableView.GetDataSourceIndexByRowIndex(rowIndex);
            return rows != null && index < rows.Count ? (NetworkCoverageBindingListRow) rows[index] : null;
        }
    }
}
