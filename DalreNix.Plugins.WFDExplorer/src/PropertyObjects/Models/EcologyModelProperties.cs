/*
 * Presents an EcologyModel's run settings in a property grid, under separate Ecology and Ecotopes
 * categories. Each property reads from, and where it has a setter writes straight to, the wrapped
 * data object from the base class. The two method choices are read-only. The Ecology method falls
 * back to a configured default when the model has none.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Services.Configuration;
using ObraZo.Utils;
using EcologyRunner = DalreNix.Plugins.WFDExplorer.Models.EcologyRunner;
using QbwatRunner = DalreNix.Plugins.WFDExplorer.Models.QbwatRunner;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Models
{
	[DisplayName("Ecology model")]
	public class EcologyModelProperties : ObraZo.Shell.Gui.ObjectProperties<EcologyModel>
	{
		public EcologyModelProperties()
		{
			
		}

		[TypeConverter(typeof(EnumDescriptionAttributeTypeConverter))]
		[Category("Ecology")]
		[DisplayName("Method")]
        [Description("The method used to provide classification scores for Ecology model")]
		public EcologyRunner.EcologyMethodType? EcologyMethod
		{
			get
			{
				// we have to make sure that we don't run nothing because we don't have a method selected
				if (!data.EcologyMethodType.HasValue)
				{
					// Only the returned value is replaced; the getter does not store the default
					// in data, so the model's own value stays null.
					return WFDExplorerConfigurationHelper.EcologyMethod;
				}

				return data.EcologyMethodType;
			}
		}

        [DisplayName("Method")]
        [Category("Ecotopes")]
        [Description("The method used to provide classification scores for Ecotopes model")]
        [TypeConverter(typeof(EnumDescriptionAttributeTypeConverter))]
        public QbwatRunner.EcotopesMethodType EcotopesMethod
        {
            // This value is non-nullable, so it is shown as stored, with no configured fallback.
            get { return data.EcotopesMethodType; }
        }

		[Description("Run the model for nodes with the selected Ecology method")]
		[DisplayName("Run method")]
		[Category("Ecology")]
		public bool RunEcologyMethod
		{
			get { return data.RunEcologyMethod; }
			set { data.RunEcologyMethod = value; }
		}

		[DisplayName("Run method")]
		[Description("Run the model for nodes with the selected Ecotopes method")]
		[Category("Ecotopes")]
		public bool RunEcotopesMethod
		{
			get { return data.RunEcotopesMethod; }
			set { data.RunEcotopesMethod = value; }
		}

		[Category("Ecology")]
		[DisplayName("Time out [ms]")]
        [Description("Time out before external Ecology model is terminated. Set to 0 to wait indefinitely")]
		public int EcologyTimeOut
		{
			get { return data.EcologyTimeOut; }
			// The value is passed to the model unchanged; this setter does no range check and
			// accepts negative numbers.
			set { data.EcologyTimeOut = value; }
		}

        [Description("Time out before external Ecotopes model is terminated. Set to 0 to wait indefinitely")]
        [Category("Ecotopes")]
        [DisplayName("Time out [ms]")]
        public int EcotopesTimeOut
        {
            get { return data.EcotopesTimeOut; }
            set { data.EcotopesTimeOut = value; }
        }

		public override string ToString()
		{
			// An empty string gives this object no text of its own wherever it is shown as a
			// string.
			return "";
		}
	}
}
