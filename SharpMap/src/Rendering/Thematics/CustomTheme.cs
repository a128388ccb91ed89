/*
 * Picks a drawing style for each map feature by calling a caller-supplied delegate, and falls back
 * to a default style when it can't. GetStyle(feature) runs the delegate and uses DefaultStyle
 * whenever the delegate is unset or returns null. This makes DefaultStyle the shared fallback for
 * both GetStyle overloads. The value-based GetStyle overload ignores the delegate. Clone keeps the
 * same delegate but gives the copy its own cloned default style.
 */
using System;
using System.Drawing;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using GeoAPI.Extensions.Feature;
using SharpMap.Api;

namespace SharpMap.Rendering.Thematics
{
    [Entity(FireOnCollectionChange = false)]
    public class CustomTheme : ITheme
    {
        private string attributeName;
        public IStyle DefaultStyle
        {
            get
            {
                return _DefaultStyle;
            }
            set
            {
                _DefaultStyle = value;
            }
        }
        private IStyle _DefaultStyle;
        public GetStyleMethod StyleDelegate
        {
            get
            {
                return _getStyleDelegate;
            }
            set
            {
                _getStyleDelegate = value;
            }
        }
        private GetStyleMethod _getStyleDelegate;
        /// <summary>
        /// Method representing a method which returns a style for a given feature
        /// </summary>
        public delegate IStyle GetStyleMethod(IFeature feature);
        /// <summary>
        /// The delegate may be null, in which case the feature overload of GetStyle always returns
        /// DefaultStyle.
        /// </summary>
        public CustomTheme(GetStyleMethod getStyleMethod)
        {
            _getStyleDelegate = getStyleMethod;
        }
        #region ITheme Members
        public object Clone()
        {
            // The delegate reference is shared, so the original and the clone compute styles with
            // the same method.
            CustomTheme clone = new CustomTheme(_getStyleDelegate);
            // A non-null DefaultStyle must implement ICloneable or the cast throws; a null default
            // stays null in the clone.
            if (DefaultStyle != null)
                clone.DefaultStyle = (IStyle)((ICloneable)DefaultStyle).Clone();
            return clone;
        }
        public IStyle GetStyle(IFeature feature)
        {
            if (_getStyleDelegate == null)
                return _DefaultStyle;
            IStyle style = _getStyleDelegate(feature);
            // Example: if the delegate returns null for a feature, this check fails and
            // DefaultStyle is returned, which may itself be null.
            if (style != null) return style;
            return _DefaultStyle;
        }
        /// <summary>
        /// Only the feature overload consults the delegate; every value maps to DefaultStyle.
        /// </summary>
        public IStyle GetStyle<T>(T value) where T : IComparable<T>, IComparable
        {
            return _DefaultStyle;
        }
        public virtual IEventedList<IThemeItem> ThemeItems
        {
            get
            {
                // Each get builds a new empty list, so items added to it are not kept by the
                // theme.
                return new EventedList<IThemeItem>();
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }
        public Color GetFillColor<T>(T value) where T : IComparable
        {
            throw new NotImplementedException();
        }
        public unsafe void GetFillColors<T>(int* colors, int length, T[] values) where T : IComparable
        {
            throw new NotImplementedException();
        }
        public virtual string AttributeName
        {
            get
            {
                return attributeName;
            }
            set
            {
                attributeName = value;
            }
        }
        public void ScaleTo(double min, double max)
        {

        }
        #endregion
    }
}
