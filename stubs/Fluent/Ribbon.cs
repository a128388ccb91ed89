// Stand-in for Fluent.Ribbon (outside WPF library): the ribbon with its tabs, tab groups, group
// boxes and toggle buttons, as far as a ribbon declared in XAML uses them.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Fluent
{
    /// <summary>
    /// Size of a ribbon button.
    /// </summary>
    public enum RibbonControlSize
    {
        Small,
        Middle,
        Large
    }

    /// <summary>
    /// The ribbon: tabs, shown in a tab control, and the contextual groups tabs belong to.
    /// </summary>
    [ContentProperty("Tabs")]
    public class Ribbon : ContentControl
    {
        private readonly TabControl tabControl = new TabControl();

        public Ribbon()
        {
            Tabs = new ObservableCollection<RibbonTabItem>();
            ContextualGroups = new ObservableCollection<RibbonContextualTabGroup>();
            Tabs.CollectionChanged += (s, e) =>
                                          {
                                              tabControl.Items.Clear();
                                              foreach (var tab in Tabs)
                                              {
                                                  tabControl.Items.Add(tab);
                                              }
                                          };
            Content = tabControl;
        }

        public ObservableCollection<RibbonTabItem> Tabs { get; set; }

        public ObservableCollection<RibbonContextualTabGroup> ContextualGroups { get; set; }
    }

    /// <summary>
    /// A group of contextual tabs, shown only when the tabs are needed.
    /// </summary>
    public class RibbonContextualTabGroup : Control
    {
        public string Header { get; set; }
    }

    /// <summary>
    /// A tab of the ribbon holding group boxes.
    /// </summary>
    [ContentProperty("Groups")]
    public class RibbonTabItem : TabItem
    {
        private readonly StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };

        public static readonly DependencyProperty GroupProperty =
            DependencyProperty.Register("Group", typeof(RibbonContextualTabGroup), typeof(RibbonTabItem));

        public RibbonTabItem()
        {
            Groups = new ObservableCollection<RibbonGroupBox>();
            Groups.CollectionChanged += (s, e) =>
                                            {
                                                panel.Children.Clear();
                                                foreach (var group in Groups)
                                                {
                                                    panel.Children.Add(group);
                                                }
                                            };
            Content = panel;
        }

        public ObservableCollection<RibbonGroupBox> Groups { get; set; }

        /// <summary>
        /// The contextual group of the tab; none for a tab always shown.
        /// </summary>
        public RibbonContextualTabGroup Group
        {
            get { return (RibbonContextualTabGroup) GetValue(GroupProperty); }
            set { SetValue(GroupProperty, value); }
        }
    }

    /// <summary>
    /// A captioned group of controls in a ribbon tab.
    /// </summary>
    public class RibbonGroupBox : HeaderedItemsControl
    {
    }

    /// <summary>
    /// A ribbon button that stays pressed (checked) until pressed again.
    /// </summary>
    public class ToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
        public object Header
        {
            get { return Content; }
            set { Content = value; }
        }

        public RibbonControlSize Size { get; set; }
    }
}
