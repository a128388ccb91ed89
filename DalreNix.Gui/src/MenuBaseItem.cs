/*
 * Wraps a DotNetBar item behind the menu-item interfaces. Name, Text, Tooltip, Category, Enabled,
 * Tag and Shortcut all go through to the item returned by BaseItem, which derived types override.
 * The collection members act on that item's SubItems. Every member that inserts or replaces a
 * sub-item stores the wrapper in that sub-item's Tag, so the indexers hand back the same wrapper
 * later. An untagged sub-item is instead wrapped in a new MenuItem built from toolBarManager.
 * Adding or inserting a child first registers its name with toolBarManager.
 */
using System;
using System.Collections.Generic;
using ObraZo.Controls;
using DevComponents.DotNetBar;
using ICommand=ObraZo.Controls.ICommand;
using ITreeView=ObraZo.Controls.ITreeView;

namespace DalreNix.Gui.Forms
{
    public class MenuBaseItem : IMenuItem, IMenuItemCollection<IMenuItem>, IDisposable
    {
        /// <summary>
        /// Handles name registration for inserted children and is passed to each MenuItem wrapper
        /// that the indexers create.
        /// </summary>
        protected IToolBarManager toolBarManager;

        public virtual DevComponents.DotNetBar.BaseItem BaseItem
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Every collection member depends on this, so BaseItem must return the real item before
        /// any child is added or looked up.
        /// </summary>
        private SubItemsCollection SubItems
        {
            get { return BaseItem.SubItems; }
        }

        #region IMenuItem Members

        public IList<IMenuItem> Items
        {
            get { throw new NotImplementedException(); }
        }

        // IControlItem

        public string Name
        {
            get { return BaseItem.Name; }
            set { BaseItem.Name = value; }
        }

        // IMenuItem
        public string Text
        {
            get { return BaseItem.Text; }
            set { BaseItem.Text = value; }
        }

        public string Tooltip
        {
            get { return BaseItem.Tooltip; }
            set
            {
                BaseItem.Tooltip = value;
            }
        }

        public string Category
        {
            get { return BaseItem.Category; }
            set { BaseItem.Category = value; 
            }
        }

        public bool Enabled {
            get { return BaseItem.Enabled; }
            set { BaseItem.Enabled = value; }
        }

        public object Tag {
            get { return BaseItem.Tag; }
            set { BaseItem.Tag =value; }
        }

        public event EventHandler Click;

        /// <summary>
        /// Shortcut given by the name of an eShortcut value
        /// </summary>
        public string Shortcut
        {
            get { throw new NotImplementedException(); }
            set
            {
                // Names and values are read from the enum in the same order, so the position of a
                // name matches the position of its value.
                var shortcutValues = Enum.GetValues(typeof (eShortcut));
                var shortcutNames = Enum.GetNames(typeof (eShortcut));

                var shortcutsCollection = new ShortcutsCollection(BaseItem);
                // A name that is not in eShortcut gives index -1, and GetValue then throws
                // IndexOutOfRangeException. Each assignment builds a new collection with one
                // shortcut, which replaces all earlier shortcuts.
                shortcutsCollection.Add((eShortcut) shortcutValues.GetValue(Array.IndexOf(shortcutNames, value)));
                BaseItem.Shortcuts = shortcutsCollection;
            }
        }

        #endregion

        #region IMenuItemCollection<IMenuItem> Members

        public IMenuItem this[string name]
        {
            get
            {
                // A sub-item found here that is not a ButtonItem makes the cast in the fallback
                // below throw InvalidCastException.
                var button= SubItems[name];
                if (button.Tag is MenuBaseItem)
                {
                    return (MenuBaseItem)(button.Tag);
                }
                return new MenuItem(toolBarManager, (ButtonItem) SubItems[name]);
            }
            set
            {
                // The value must be a MenuBaseItem, because only its BaseItem can be stored in
                // SubItems.
                SubItems[name] = ((MenuBaseItem) (value)).BaseItem;
                SubItems[name].Tag = value;
            }
        }

        public int IndexOf(string name)
        {
            return SubItems.IndexOf(name);
        }

        /// <summary>
        /// Inserts menuitem after item with provided name
        /// </summary>
        public void InsertAfter(string name, IMenuItem item)
        {
            // RegisterName returning false means the name is already known, and the item is
            // dropped without any error.
            if (!toolBarManager.RegisterName(item.Name))
            {
                return // ignore already existing items
                    ;
            }

            int location = SubItems.IndexOf(name);

            MenuBaseItem menuBaseItem = ((MenuBaseItem) (item));
            // If the named item is not found, the new item is appended at the end. Otherwise it
            // goes one slot past it: a name at index 2 puts the new item at index 3.
            if (-1 == location)
            {
                SubItems.Add(menuBaseItem.BaseItem);
            }
            else 
            {
                SubItems.Add(menuBaseItem.BaseItem, SubItems.IndexOf(name) + 1);
            }
            SubItems[item.Name].Tag = item;
        }

        public void InsertBefore(string name, IMenuItem item)
        {
            if (!toolBarManager.RegisterName(item.Name))
            {
                return; // ignore already existing items
            }

            var location = SubItems.IndexOf(name);
            MenuBaseItem menuBaseItem = ((MenuBaseItem) (item));
            // A missing name falls back to index 0, the same place used when the named item is
            // already first. In other cases the insert takes the named item's slot and pushes that
            // item one place back.
            if (location == 0 || (-1 == location))
            {
                SubItems.Insert(0, menuBaseItem.BaseItem);
            }
            else 
            {
                SubItems.Insert(location, menuBaseItem.BaseItem);
            }
            SubItems[item.Name].Tag = item;
        }

        #endregion

        #region IMenuItemCollection<IMenuItem> Members


        public int IndexOf(IMenuItem item)
        {
            return SubItems.IndexOf(((MenuBaseItem) (item)).BaseItem);
        }

        public void Insert(int index, IMenuItem item)
        {
            // Unlike InsertAfter and InsertBefore, this ignores RegisterName's result, so an item
            // whose name is already registered is still inserted.
            toolBarManager.RegisterName(item.Name);
            SubItems.Insert(index, ((MenuBaseItem) (item)).BaseItem);
            SubItems[item.Name].Tag = item;
        }

        public void RemoveAt(int index)
        {
            SubItems.RemoveAt(index);
        }

        public IMenuItem this[int index]
        {
            get
            {
                var button = SubItems[index];
                if (button.Tag is MenuBaseItem)
                {
                    return (MenuBaseItem)(button.Tag);
                }
                return new MenuItem(toolBarManager, (ButtonItem)SubItems[index]);
            }
            set
            {
                // The tag is set after the replacement so that the getter returns this same
                // wrapper and does not build a new MenuItem.
                SubItems[index] = ((MenuBaseItem)(value)).BaseItem;
                SubItems[index].Tag = value;
            }
        }
          
        public void Add(IMenuItem item)
        {
            toolBarManager.RegisterName(item.Name);
            SubItems.Add(((MenuBaseItem) (item)).BaseItem);
            SubItems[item.Name].Tag = item;
        }

        public void Clear()
        {
            SubItems.Clear();
        }

        public bool Contains(IMenuItem item)
        {
            return (SubItems.Contains(((MenuBaseItem) (item)).BaseItem));
        }

        public void CopyTo(IMenuItem[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        public int Count
        {
            get { return SubItems.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Always reports true, even when the item was not among the sub-items.
        /// </summary>
        public bool Remove(IMenuItem item)
        {
            SubItems.Remove(((MenuBaseItem) (item)).BaseItem);
            return true;
        }

        public IEnumerator<IMenuItem> GetEnumerator()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Returns the live list, so callers fill it with view types by adding to it directly.
        /// </summary>
        public IList<Type> ActiveForViews
        {
            get { return activeForViews; }
        }

        private readonly List<Type> activeForViews = new List<Type>();

        #region Implementation of IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        protected bool disposed;

        /// <summary>
        /// Disposes the wrapped item at most once, and only when called with disposing true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (BaseItem != null)
                    {
                        BaseItem.Dispose();
                    }
                }
            }
            // The flag is set on both paths, so a later call with disposing true no longer
            // disposes BaseItem.
            disposed = true;
        }

        public ObraZo.Controls.ICommand Command
        {
            get { return command; }
            set { command = value; }
        }

        public ObraZo.Controls.IControl Control
        {
            get { return control; }
            set { control = value; }
        }

        private ObraZo.Controls.ICommand command;
        private ObraZo.Controls.IControl control;
    }
}
