/*
 * Connects three schematic network editing commands to the ribbon's buttons. A click runs its
 * command, and ValidateItems copies each command's Enabled and Checked state onto its button.
 * Commands hands the host the same three instances the buttons use.
 */
namespace DalreNix.Plugins.WFDExplorer
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using ObraZo.Controls;
    using ObraZo.Shell.Gui.Forms;
    using DalreNix.Plugins.WFDExplorer.Commands;

    public partial class Ribbon : UserControl, IRibbonCommandHandler
    {
        private readonly ICommand addSurfaceWaterUnitCommand;
        private readonly ICommand addDrainageBasinCommand;
        private readonly ICommand addLinkCommand;

        public Ribbon()
        {
            // InitializeComponent must run first because it creates the buttons and RibbonControl
            // that the other members use.
            InitializeComponent();

            addSurfaceWaterUnitCommand = new SchematicNetworkAddSurfaceWaterUnitCommand();
            addDrainageBasinCommand = new SchematicNetworkAddDrainageBasinCommand();
            addLinkCommand = new SchematicNetworkAddLinkCommand();
        }

        /// <summary>
        /// Yields the commands in a fixed order: surface water unit, drainage basin, link. Each
        /// enumeration starts over.
        /// </summary>
        public IEnumerable<ICommand> Commands
        {
            get
            {
                yield return addSurfaceWaterUnitCommand;
                yield return addDrainageBasinCommand;
                yield return addLinkCommand;
            }
        }

        /// <summary>
        /// Clicks do not refresh the buttons themselves, so a state change caused by Execute only
        /// shows after this is called again.
        /// </summary>
        public void ValidateItems()
        {
            ButtonAddSurfaceWaterUnit.IsEnabled = addSurfaceWaterUnitCommand.Enabled;
            ButtonAddSurfaceWaterUnit.IsChecked = addSurfaceWaterUnitCommand.Checked;

            ButtonAddDrainageBasin.IsEnabled = addDrainageBasinCommand.Enabled;
            ButtonAddDrainageBasin.IsChecked = addDrainageBasinCommand.Checked;

            ButtonAddLink.IsEnabled = addLinkCommand.Enabled;
            ButtonAddLink.IsChecked = addLinkCommand.Checked;
        }

        /// <summary>
        /// Both arguments are ignored, so every tab gets the same answer. For example, if all three
        /// commands are disabled, it returns false.
        /// </summary>
        public bool IsContextualTabVisible(string tabGroupName, string tabName)
        {
            // The Map tab of the Geospatial group, the ribbon's one contextual tab, is shown while
            // its tools can be used: in the active schematic network editor.
            return Commands.Any(command => command.Enabled);
        }

        public object GetRibbonControl()
        {
            return RibbonControl;
        }

        private void ButtonAddSurfaceWaterUnit_Click(object sender, RoutedEventArgs e)
        {
            addSurfaceWaterUnitCommand.Execute();
        }

        private void ButtonAddDrainageBasin_Click(object sender, RoutedEventArgs e)
        {
            addDrainageBasinCommand.Execute();
        }

        private void ButtonAddLink_Click(object sender, RoutedEventArgs e)
        {
            addLinkCommand.Execute();
        }
    }
}
