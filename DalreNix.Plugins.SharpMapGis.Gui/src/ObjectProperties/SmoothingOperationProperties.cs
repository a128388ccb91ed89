/*
 * Wraps a SmoothingOperation held in data so its overwrite method, iteration count and inverse
 * distance weighting exponent can be read and edited, with display names, categories and order
 * supplied by attributes. Each getter reads the matching member of data. The two numeric setters
 * first run a static SmoothingOperation check and assign only when it passes; otherwise they show
 * a warning dialog and leave data unchanged.
 */
using System.Windows.Forms;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.SpatialOperations;
using MessageBox = ObraZo.Controls.Swf.MessageBox;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
	/// <summary>
	/// Properties of <see cref="SmoothingOperation"/>.
	/// </summary>
	[ResourcesDisplayName(typeof(Resources), "SmoothingOperationProperties_DisplayName")]
	public class SmoothingOperationProperties : SpatialOperationProperties<SmoothingOperation>
	{
	    /// <summary>
		/// Gets or sets the smoothing operation's methods overwrite type.
		/// </summary>
		[ResourcesCategory(typeof(Resources), "Categories_Operation_Parameters")]
		[PropertyOrder(3)]
		[ResourcesDisplayName(typeof(Resources), "SmoothingOperation_Method_Displayname")]
		public SmoothingOperation.OverwriteType Method
		{
			get { return data.OperationType; }
            // Unlike the numeric properties, any OverwriteType value is written straight through
            // without a check.
            set { data.OperationType = value; }
        }

		/// <summary>
		/// Gets or sets the amount of iterations the smoothing operation is to perform.
		/// </summary>
		[PropertyOrder(3)]
		[ResourcesDisplayName(typeof(Resources), "SmoothingOperation_Iterations_Displayname")]
		[ResourcesDescription(typeof(Resources), "SmoothingOperation_Iterations_Description")]
		[ResourcesCategory(typeof(Resources), "Categories_Operation_Parameters")]
		public int Iterations
		{
			get { return data.IterationCount; }
		    set
		    {
		        // The check runs before assignment, so a rejected count never reaches data and
		        // IterationCount keeps its previous value.
		        if (SmoothingOperation.ValidateIterationCount(value))
		            data.IterationCount = value;
		        else
		        {
		            // The setter reports the rejection with a dialog instead of throwing, so the
		            // caller gets no exception and reading Iterations afterwards returns the old
		            // count.
		            MessageBox.Show(
		                Resources.SmoothingOperationProperties_Iterations_Invalid_value__Please_insert_nonnegative_value,
		                Resources.SmoothingOperationProperties_Iterations_Number_of_iterations,
		                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		            return;
		        }
		    }
		}

		/// <summary>
		/// Gets or sets the inverse distance weighting exponent.
		/// </summary>
		[PropertyOrder(4)]
		[ResourcesCategory(typeof(Resources), "Categories_Operation_Parameters")]
		[ResourcesDisplayName(typeof(Resources), "SmoothingOperation_Exponent_Displayname")]
		[ResourcesDescription(typeof(Resources), "SmoothingOperation_Exponent_Description")]
		public double Exponent
		{
			get { return data.InverseDistanceWeightExponent; }
		    set
		    {
		        // This follows the same pattern as Iterations: ValidateExponent decides, and a
		        // rejected value leaves InverseDistanceWeightExponent untouched.
		        if (SmoothingOperation.ValidateExponent(value))
		            data.InverseDistanceWeightExponent = value;
		        else
		        {
		            // After the dialog is dismissed, nothing has changed and the getter still
		            // returns the prior exponent.
		            MessageBox.Show(
		                Resources.SmoothingOperationProperties_Exponent_Invalid_value__Please_insert_a_value_between_0_and_10,
		                Resources.SmoothingOperationProperties_Exponent_Inverse_distance_weighting_exponent,
		                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		            return;
		        }
		    }
		}
    }
}
