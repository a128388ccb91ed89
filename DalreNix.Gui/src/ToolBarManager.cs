/*
 * Adapts a DevComponents DotNetBarManager to the shell's IToolBarManager collection of toolbars.
 * Each bar is exposed through a ToolBar wrapper kept in the bar's Tag, or through a new wrapper
 * when the Tag holds none. A name registry, seeded from the bars present at construction, keeps
 * toolbar and item names unique. ValidateToolBars is the refresh pass: it shows or hides bars and
 * items by the active view type. It also copies command state into buttons and binds combo boxes
 * to their controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using ObraZo.Controls;
using log4net;

namespace DalreNix.Gui.Forms
{
    /// <summary>
    /// DevComponents.DotNetBar.DotNetBarManager wrapper
    /// </summary>
    public class ToolBarManager : IToolBarManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ToolBarManager));
        private readonly DotNetBarManager barManager;
        /// <summary>
        /// Set of names in use; the value is always 1 and only the keys matter.
        /// </summary>
        private readonly Dictionary<string, int> usedNames = new Dictionary<string, int>();

        public ToolBarManager(DotNetBarManager barManager)
        {
            this.barManager = barManager;
            
            // Registers names of bars already present, so plugin items cannot reuse them.
            BuildUsedNames();
        }

        #region IList<IToolBar> Members

        public int IndexOf(IToolBar item)
        {
            return barManager.Bars.IndexOf(((ToolBar)item).Bar);
        }

        public void Insert(int index, IToolBar item)
        {
            throw new Exception("The method or operation is not implemented use Add(IToolBar).");
        }

        public void RemoveAt(int index)
        {
            // The name is removed before the bar, because afterwards the index refers to a
            // different bar.
            usedNames.Remove(barManager.Bars[index].Name);
            barManager.Bars.RemoveAt(index);
        }

        public IToolBar this[int index]
        {
            get
            {
                Bar bar = barManager.Bars[index];
                // Returns the wrapper stored on the bar when there is one, so repeated lookups
                // return the same ToolBar and its ActiveForViews.
                var toolBar = bar.Tag as ToolBar;
                if (toolBar != null)
                {
                    return toolBar;
                }
                return new ToolBar((IToolBarManager) this, barManager.Bars[index]);
            }
            set
            {
                throw new NotSupportedException("The method or operation is not implemented.");
            }
        }

        #endregion

        #region ICollection<IToolBar> Members

        public void Add(IToolBar item)
        {
            // A duplicate name is logged but the bar is still docked, since the return value is
            // not checked. An empty name throws before anything is added.
            RegisterName(item.Name);
            barManager.ToolbarTopDockSite.Controls.Add( ((ToolBar)item).Bar);
            ((ToolBar)item).Bar.ThemeAware = true;
        }

        public void Clear()
        {
            barManager.Bars.Clear();
        }

        public bool Contains(IToolBar item)
        {
            return barManager.Bars.Contains(((ToolBar)item).Bar);
        }

        public void CopyTo(IToolBar[] array, int arrayIndex)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }

        public int Count
        {
            get { return barManager.Bars.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(IToolBar item)
        {
            usedNames.Remove(item.Name);
            barManager.Bars.Remove(((ToolBar)item).Bar);
            return true;
        }

        #endregion

        #region IEnumerable<IToolBar> Members

        public IEnumerator<IToolBar> GetEnumerator()
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return barManager.Bars.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Registers the names of an item and its sub items.
        /// </summary>
        private void BuildUsedNames(BaseItem baseItem)
        {
            // Registers the item and its direct sub items; deeper levels are not visited.
            RegisterName(baseItem.Name);

            foreach (BaseItem subitem in baseItem.SubItems)
            {
                RegisterName(subitem.Name);
            }
        }

        private void BuildUsedNames()
        {
            foreach (Bar baseItem in barManager.Bars)
            {
                RegisterName(baseItem.Name);

                foreach (BaseItem subItem in baseItem.Items)
                {
                    BuildUsedNames(subItem);
                }
            }
        }

        /// <summary>
        /// Register usage of a name / return false if name already registered.
        /// </summary>
        public bool RegisterName(string name)
        {
            // Items without a name cannot be tracked, so they are rejected outright.
            if(string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Unable to add item without name as menuitem.", "name");
            }

            if (usedNames.ContainsKey(name))
            {
                log.ErrorFormat("The following name is in use for a toolbar item: '{0}'", name);
                return false;
            }
            usedNames[name] = 1;
            return true;
        }

        public IMenuItem CreateMenuItem()
        {
            return new MenuItem(this);
        }

        public IToolBar CreateToolBar()
        {
            return new ToolBar(this);
        }

        public IToolBar GetToolBar(string name)
        {
            var bar = barManager.Bars[name];
            if(bar == null)
            {
                return null;
            }

            // Same wrapper reuse as the indexer, but by bar name; an unknown name gives null.
            var toolBar = bar.Tag as ToolBar;
            if (toolBar != null)
            {
                return toolBar;
            }
            return new ToolBar(this, bar);
        }

        private void ValidateSubToolBar(Type activeViewType, BaseItem baseItem)
        {
            // Only items whose Tag holds a shell IMenuItem are synchronized; other items are just
            // descended into.
            if (baseItem.Tag is IMenuItem)
            {
                IMenuItem menuItem = (IMenuItem) baseItem.Tag;
                ICommand command = menuItem.Command;
                IControl control = menuItem.Control;
                if (command!=null)
                {
                    if (baseItem is ButtonItem)
                    {
                        (baseItem as ButtonItem).Checked = command.Checked;
                    }                    
                    baseItem.Enabled = command.Enabled;
                }

                // Each validation pass points the combo's Tag at the control and rebinds the data.
                // This re-arms the selection handler, which clears the Tag after one change.
                if (control != null && control is IComboBoxControl)
                {
                    var comboBoxItem = (ComboBoxItem) baseItem;
                    IComboBoxControl comboBox = (IComboBoxControl) control;
                    comboBoxItem.ComboBoxEx.Tag = control;
                    comboBoxItem.ComboBoxEx.Tag = comboBox;
                    // Detaching before attaching keeps repeated validation passes from subscribing
                    // the handler more than once.
                    comboBoxItem.ComboBoxEx.SelectedIndexChanged -= ComboBoxEx_SelectedIndexChanged;
                    comboBoxItem.ComboBoxEx.DataBindings.Clear();
                    comboBoxItem.ComboBoxEx.DataSource = ((IView) comboBox).Data;
                    comboBoxItem.ComboBoxEx.DataBindings.Add("SelectedIndex", comboBox, "SelectedIndex");
                    comboBoxItem.ComboBoxEx.SelectedIndexChanged += ComboBoxEx_SelectedIndexChanged;
                    comboBoxItem.ComboWidth = 120;
                    comboBoxItem.Tooltip = "Select Network Coverage";
                }

                // An empty or null view set means always visible. A hidden item skips its sub
                // items.
                if (menuItem.ActiveForViews != null && menuItem.ActiveForViews.Count > 0)
                {
                    if (menuItem.ActiveForViews.Contains((activeViewType)))
                    {
                        baseItem.Visible = true;
                    }
                    else
                    {
                        baseItem.Visible = false;
                        return;
                    }
                }
            }

            foreach (BaseItem subSubItem in baseItem.SubItems)
            {
                ValidateSubToolBar(activeViewType, subSubItem);
            }
        }

        /// <summary>
        /// Copies the combo selection into its control once. The Tag is then cleared, so further
        /// events do nothing until the next validation pass sets it again.
        /// </summary>
        private static void ComboBoxEx_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox) sender;
            IComboBoxControl control = (IComboBoxControl)comboBox.Tag;
            if (control != null)
            {
                control.SelectedIndex = comboBox.SelectedIndex;
                comboBox.Tag = null;
            }
        }

        public void ValidateToolBars(IView activeView)
        {
            // Stays null when there is no active view, so a bar or item restricted to views is
            // hidden unless its set contains null.
            Type activeViewType = null;
            if (activeView != null)
            {
                activeViewType = activeView.GetType();
            }

            if (barManager == null || barManager.Bars == null)
            {
                return;
            }

            foreach (Bar bar in barManager.Bars)
            {
                var toolBar = bar.Tag as IToolBar;
 
                // Hidden bars skip item validation; unrestricted bars and bars whose set contains
                // the active view type are processed.
                if (toolBar != null && toolBar.ActiveForViews != null && toolBar.ActiveForViews.Count > 0)
                {
                    if (toolBar.ActiveForViews.Contains((activeViewType)))
                    {
                        bar.Show();
                    }
                    else
                    {
                        bar.Hide();
                        continue;
                    }
                }
                
                foreach (BaseItem menuItem in bar.Items)
                {
                    ValidateSubToolBar(activeViewType, menuItem);
                }
            }
        }
    }
}
