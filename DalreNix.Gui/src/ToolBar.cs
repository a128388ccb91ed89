/*
 * Presents a DotNetBar Bar as an editable list of IMenuItem wrappers. Each item lives in bar.Items
 * as a BaseItem whose Tag holds its MenuBaseItem wrapper, so index and name lookups can return
 * that same wrapper. The add and insert methods first pass the item's name to the IToolBarManager,
 * then add the BaseItem and set its Tag. Dispose releases the wrapped Bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using DevComponents.DotNetBar;

namespace DalreNix.Gui.Forms
{
    public class ToolBar : IToolBar
    {
        private readonly IToolBarManager toolBarManager;
        /// <summary>
        /// Exposed directly through ActiveForViews, so callers change this list in place.
        /// </summary>
        private readonly List<Type> activeForViews = new List<Type>();
        private Bar bar;
        private bool disposed;

        public ToolBar(IToolBarManager toolBarManager, Bar bar)
        {
            this.toolBarManager = toolBarManager;
            this.bar = bar;
        }

        /// <summary>
        /// Builds a Bar docked at the top in Office2003 style. Its Tag points back to this wrapper,
        /// so code holding only the Bar can reach the ToolBar.
        /// </summary>
        public ToolBar(IToolBarManager toolBarManager)
        {
            this.toolBarManager = toolBarManager;
            bar = new Bar();
            bar.AccessibleDescription = "DotNetBar Bar";
            bar.AccessibleName = "DotNetBar Bar";
            bar.AccessibleRole = AccessibleRole.ToolBar;
            bar.CanHide = true;
            bar.DockLine = 1;
            bar.DockSide = eDockSide.Top;
            bar.GrabHandleStyle = eGrabHandleStyle.ResizeHandle;
            bar.Location = new Point(0, 25);
            bar.Size = new Size(43, 25);
            bar.Style = eDotNetBarStyle.Office2003;
            bar.TabIndex = 1;
            bar.TabStop = false;
            bar.ThemeAware = true;
            bar.Tag = this;
        }

        public Bar Bar
        {
            // Replaces the reference without disposing the previous Bar.
            set { bar = value; }
            get { return bar; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public string Name
        {
            get { return bar.Name; }
            set { bar.Name = value; }
        }

        public string Text
        {
            get { return bar.Text; }
            set { bar.Text = value; }
        }

        public IList<Type> ActiveForViews
        {
            get { return activeForViews; }
        }
        
        public bool CanHide
        {
            get { return bar.CanHide; }
            set { bar.CanHide = value; }
        }

        public IMenuItem this[string name]
        {
            get
            {
                // Returns the stored wrapper when the Tag has one. Otherwise it wraps the item in
                // a new MenuItem each call, which needs the item to be a ButtonItem or the cast
                // throws InvalidCastException.
                BaseItem baseItem = bar.Items[name];
                if (baseItem.Tag is MenuBaseItem)
                {
                    return (MenuBaseItem) baseItem.Tag;
                }

                return new MenuItem(toolBarManager, (ButtonItem) bar.Items[name]);
            }
            set
            {
                // The Tag is set after the replacement so that later reads return this wrapper
                // rather than building a new one.
                bar.Items[name] = ((MenuBaseItem) value).BaseItem;
                bar.Items[name].Tag = value;
            }
        }

        public int IndexOf(string name)
        {
            return bar.Items.IndexOf(name);
        }

        public void InsertAfter(string name, IMenuItem item)
        {
            toolBarManager.RegisterName(item.Name);
            int index = bar.Items.IndexOf(name);

            MenuBaseItem item2 = (MenuBaseItem) item;
            // An unknown name appends the item at the end instead of failing.
            if (-1 == index)
            {
                bar.Items.Add(item2.BaseItem);
            }
            else
            {
                // Places the item just past the anchor. If the anchor is at index 2, the new item
                // goes to index 3.
                bar.Items.Add(item2.BaseItem, bar.Items.IndexOf(name) + 1);
            }

            // Finds the newly added BaseItem by the wrapper's name and stores the wrapper in its
            // Tag, so the indexers return this object.
            bar.Items[item.Name].Tag = item;
        }

        public void InsertBefore(string name, IMenuItem item)
        {
            toolBarManager.RegisterName(item.Name);
            int index = bar.Items.IndexOf(name);

            MenuBaseItem item2 = (MenuBaseItem) item;
            if (-1 == index)
            {
                bar.Items.Add(item2.BaseItem);
            }
            else
            {
                // Inserting at the anchor's own index pushes the anchor one place later, so the
                // new item sits right before it.
                bar.Items.Add(item2.BaseItem, index);
            }

            bar.Items[item.Name].Tag = item;
        }

        public int IndexOf(IMenuItem item)
        {
            return bar.Items.IndexOf(((MenuBaseItem) item).BaseItem);
        }

        public void Insert(int index, IMenuItem item)
        {
            toolBarManager.RegisterName(item.Name);
            bar.Items.Insert(index, ((MenuBaseItem) item).BaseItem);
            bar.Items[item.Name].Tag = item;
        }

        public void RemoveAt(int index)
        {
            bar.Items.RemoveAt(index);
        }

        public IMenuItem this[int index]
        {
            get
            {
                BaseItem baseItem = bar.Items[index];
                if (baseItem.Tag is MenuBaseItem)
                {
                    return (MenuBaseItem) baseItem.Tag;
                }

                return new MenuItem(toolBarManager, (ButtonItem) bar.Items[index]);
            }
            set
            {
                bar.Items[index] = ((MenuBaseItem) value).BaseItem;
                bar.Items[index].Tag = value;
            }
        }

        public void Add(IMenuItem item)
        {
            toolBarManager.RegisterName(item.Name);
            bar.Items.Add(((MenuBaseItem) item).BaseItem);
            bar.Items[item.Name].Tag = item;
        }

        public void Clear()
        {
            // Removes every BaseItem from the bar. The ActiveForViews list is left unchanged.
            bar.Items.Clear();
        }

        public bool Contains(IMenuItem item)
        {
            return bar.Items.Contains(((MenuBaseItem)item).BaseItem);
        }

        public void CopyTo(IMenuItem[] array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException("array");

            // Copies Count entries starting at arrayIndex. An array without room for all of them
            // throws IndexOutOfRangeException partway through the copy.
            for (int i = 0; i < Count; i++)
            {
                array[arrayIndex + i] = this[i];
            }
        }

        public int Count
        {
            get { return bar.Items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(IMenuItem item)
        {
           if (item == null)
                throw new ArgumentNullException("item");
           
            // Returns true without checking whether the item was in the bar.
            bar.Items.Remove(((MenuBaseItem) item).BaseItem);
            return true;
        }

        public IEnumerator<IMenuItem> GetEnumerator()
        {
            // Reads Count and the indexer on every step, so each item comes back as its tagged
            // wrapper or a fresh MenuItem.
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected virtual void Dispose(bool disposing)
        {
            // The Bar is disposed only on an explicit Dispose call and only once. It is then set
            // to null, and the wrapper no longer holds it.
            if (!disposed && disposing)
            {
                if (bar != null)
                {
                    bar.Dispose();
                    bar = null;
                }
            }

            // Set on every call, so a later call does nothing.
            disposed = true;
        }
    }
}
