using System;
using System.Drawing;

namespace ObraZo.Controls
{
    /// <summary>
    /// Tells which view type shows data of a type, and how the view is named and set up.
    /// </summary>
    public class ViewInfo
    {
        public ViewInfo()
        {
            AdditionalDataCheck = o => true;
        }

        public Type DataType { get; set; }

        public Type ViewType { get; set; }

        public string Description { get; set; }

        public Image Image { get; set; }

        /// <summary>
        /// Only data for which it returns true is shown by the view.
        /// </summary>
        public Func<object, bool> AdditionalDataCheck { get; set; }

        /// <summary>
        /// Title of a view made for the data.
        /// </summary>
        public Func<IView, object, string> GetViewName { get; set; }

        /// <summary>
        /// Runs after a view was made for the data and its Data set.
        /// </summary>
        public Action<IView, object> AfterCreate { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }

    /// <summary>
    /// A view info for data of type TData shown in a view of type TView.
    /// </summary>
    public class ViewInfo<TData, TView> : ViewInfo where TView : IView
    {
        private Func<TData, bool> additionalDataCheck;
        private Func<TView, TData, string> getViewName;
        private Action<TView, TData> afterCreate;

        public ViewInfo()
        {
            DataType = typeof(TData);
            ViewType = typeof(TView);
        }

        public new Func<TData, bool> AdditionalDataCheck
        {
            get { return additionalDataCheck; }
            set
            {
                additionalDataCheck = value;
                base.AdditionalDataCheck = value == null ? (Func<object, bool>) (o => true) : o => value((TData) o);
            }
        }

        public new Func<TView, TData, string> GetViewName
        {
            get { return getViewName; }
            set
            {
                getViewName = value;
                base.GetViewName = value == null ? (Func<IView, object, string>) null : (v, o) => value((TView) v, (TData) o);
            }
        }

        public new Action<TView, TData> AfterCreate
        {
            get { return afterCreate; }
            set
            {
                afterCreate = value;
                base.AfterCreate = value == null ? (Action<IView, object>) null : (v, o) => value((TView) v, (TData) o);
            }
        }
    }
}
