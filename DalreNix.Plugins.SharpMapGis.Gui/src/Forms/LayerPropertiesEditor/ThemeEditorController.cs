/*
 * Backs a layer theme editor: it holds the layer, the attribute to theme on and the generation
 * settings, and builds gradient, categorial, quantity or custom themes from them through
 * ThemeFactory. A theme assigned through Theme is cloned into a per-type field and its items are
 * copied into the matching item list. GetCurrentTheme reads the state back out as a theme. Many
 * setters call GenerateTheme straight away when the layer's AutoScaleTheme flag is on.
 * GenerateTheme rebuilds the active theme type's theme and item list, then raises ThemeChanged so
 * the view can refresh. Changing the layer or the theme type re-reads the attribute list, because
 * the theme type decides which attributes qualify.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls.Swf;
using ObraZo.Functions;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Reflection;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Features;
using NetTopologySuite.Index.Bintree;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;
using MessageBox = ObraZo.Controls.Swf.MessageBox;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.LayerPropertiesEditor
{
    /// <summary>
    /// Keeps one stored theme per theme type, so switching the type does not discard a theme built
    /// earlier for another type.
    /// </summary>
    public class ThemeEditorController
    {
        private QuantityTheme quantityTheme;
        private GradientTheme gradientTheme;
        private CategorialTheme categorialTheme;
        private CustomTheme customTheme;
        private LayerAttribute layerAttribute;
        private ColorBlend colorBlend;
        private bool sizeEnabled;
        private int minThemeItemSize;
        private int maxThemeItemSize;
        /// <summary>
        /// Starts with empty item lists, 10 classes, colors on and both item sizes at 1; Layer must
        /// be set before attributes or themes can be produced.
        /// </summary>
        public ThemeEditorController()
        {
            QuantityThemeItems = new List<QuantityThemeItem>();
            CategorialThemeItems = new List<CategorialThemeItem>();
            GradientThemeItems = new List<GradientThemeItem>();
            numberOfClasses = 10;
            ColorsEnabled = true;
            maxThemeItemSize = 1;
            minThemeItemSize = 1;
        }

        public bool AutoScaleTheme
        {
            // The flag lives on the layer, not in the controller, so without a layer it reads
            // false.
            get { return Layer != null && Layer.AutoUpdateThemeOnDataSourceChanged; }
            set
            {
                if (Layer == null) return;
                // Turning the flag on regenerates the theme at once; turning it off leaves the
                // current items as they are.
                Layer.AutoUpdateThemeOnDataSourceChanged = value;
                if (value)
                {
                    GenerateTheme();
                }
            }
        }

        public bool CanGenerateTheme
        {
            get
            {
                // True when the autoscale box is hidden, when autoscale is off, or when the theme
                // type is gradient.
                var canGenerateTheme = !ShowAutoScaleCheckBox ||
                                       ((!AutoScaleTheme) || CurrentThemeType == ThemeType.Gradient);

                return canGenerateTheme;
            }
        }

        /// <summary>
        /// Only enable autoscale checkbox when theme is generated (dependent on theme+layer type):
        /// </summary>
        public bool ShowAutoScaleCheckBox
        {
            get { return ((CurrentThemeType == ThemeType.Gradient)); }
        }

        public LayerAttribute LayerAttribute
        {
            get
            {
                return layerAttribute;
            }
            set
            {
                // An actual change marks the custom range for refresh, so the next gradient
                // generation without UseCustomRange resets CustomRangeFrom/To to the new
                // attribute's range.
                if (!Equals(layerAttribute, value))
                {
                    layerAttribute = value;
                    refreshCustomRange = true;
                }
            }
        }

        public bool UseCustomRange { get; set; }

        public double CustomRangeFrom { get; set; }

        public double CustomRangeTo { get; set; }

        private List<LayerAttribute> layerAttributes;
        public List<LayerAttribute> LayerAttributes
        {
            // Built lazily and cached; when CreateLayerAttributes returns null, a fresh empty list
            // is returned without being cached, so the next read tries again.
            get { return layerAttributes ?? (layerAttributes = CreateLayerAttributes()) ?? new List<LayerAttribute>(); }
        }

        private List<LayerAttribute> CreateLayerAttributes()
        {
            // Vector layers need a data source; coverage layers take their attributes from the
            // coverage function instead.
            if (Layer == null || (IsCoverageLayer == false && Layer.DataSource == null))
            {
                return null;
            }
            if (IsCoverageLayer)
            {
                var gridCoverage = ((ICoverageLayer) (Layer));
                var function = ((IFunction) gridCoverage.Coverage);
                // One attribute per component of the coverage function, whatever the theme type.
                return function.Components.Select(v => new LayerAttribute(Layer, v.Name)).ToList();
            }

            //first collect the feature attribute fields:
            var featureType = Layer.DataSource.FeatureType;

            // Categorial themes accept attributes of any type; every other theme type keeps only
            // numeric feature-type properties.
            var onlyNumerical = CurrentThemeType != ThemeType.Categorial;
            var attributeFields = from a in featureType.GetFeatureProperties()
                                  where (!onlyNumerical || a.PropertyType.IsNumericalType())
                                  select a.Name;

            //then check the features (mixed type features not supported in Map => exception.)
            var firstFeatureWithAttributes = Layer.DataSource.Features
                .OfType<IFeature>().FirstOrDefault(f => f.Attributes != null);

            if (firstFeatureWithAttributes != null)
            {
                // Keys of the first feature that has attributes are added without the numeric
                // filter; Union drops names already taken from the feature type.
                attributeFields = attributeFields.Union(firstFeatureWithAttributes.Attributes.Select(a => a.Key));
            }

            return attributeFields.Select(a => new LayerAttribute(Layer, a)).ToList();
        }

        public QuantityThemeIntervalType IntervalType { get; set; }

        public ColorBlend ColorBlend
        {
            get { return colorBlend; }
            set
            {
                // Equal blends return early, so reassigning the same blend does not regenerate.
                if (colorBlend.Equals(value))
                    return;

                colorBlend = value;
                if (AutoScaleTheme)
                {
                    GenerateTheme();
                }
            }
        }

        public bool ColorsEnabled { get; set; }

        public bool Sizeable
        {
            get
            {
                var vectorLayer = Layer as VectorLayer;
                var vectorLayerWithMultiPolygonStyle = !ReferenceEquals(vectorLayer, null)
                                                       && ((vectorLayer.Style.GeometryType != typeof(IPolygon))
                                                       || (vectorLayer.Style.GeometryType != typeof(IMultiPolygon)));
                // A non-vector layer that is not a coverage also counts as sizeable.
                return vectorLayerWithMultiPolygonStyle || !(IsCoverageLayer);
            }
        }

        public bool SizeEnabled
        {
            get { return sizeEnabled; }
            set
            {
                // Ignores a repeated value so the theme is not regenerated needlessly.
                if (sizeEnabled == value) return;
                sizeEnabled = value;
                if (AutoScaleTheme)
                {
                    GenerateTheme();
                }
            }
        }

        public int MinThemeItemSize
        {
            get { return minThemeItemSize; }
            set
            {
                // Unlike SizeEnabled, assigning the same value again still regenerates when
                // autoscale is on.
                minThemeItemSize = value;
                if (AutoScaleTheme)
                {
                    GenerateTheme();
                }
            }
        }

        public int MaxThemeItemSize
        {
            get { return maxThemeItemSize; }
            set
            {
                maxThemeItemSize = value;
                if (AutoScaleTheme)
                {
                    GenerateTheme();
                }
            }
        }

        private ObraZo.Utils.Tuple<int, int> GetCurrentThemeItemSize()
        {
            // Only gradient themes give a size range, taken from the min and max styles; other
            // types return null and SetThemeInController then keeps the current sizes.
            switch (CurrentThemeType)
            {
                case ThemeType.Gradient:
                    //Note: We should not be only looking at the min and the max style. We should be looking at the sizes of all the theme items
                    // (For example, the style of the first few theme items can use the same size)
                    var maxThemeItemSize = GetItemSize(gradientTheme.MaxStyle);
                    var minThemeItemSize = GetItemSize(gradientTheme.MinStyle);
                    return new ObraZo.Utils.Tuple<int, int>(minThemeItemSize, maxThemeItemSize);
            }

            return null;
        }

        private int GetItemSize(IStyle itemStyle)
        {
            // Only IStyle not SharpMap.Styles.VectorStyle has made it to the IThemeItem.Style property.
            // The values we are searching for are in VectorStyle.
            var vectorStyle = itemStyle as VectorStyle;

            // Non-vector styles give 0, as do polygon and other geometry types below.
            if (vectorStyle == null) return 0;

            if (vectorStyle.GeometryType == typeof(IPoint))
            {
                return vectorStyle.ShapeSize;
            }
            if ((vectorStyle.GeometryType == typeof(ILineString)) || (vectorStyle.GeometryType == typeof(IMultiLineString)))
            {
                // Convert.ToInt32 rounds half to even, so a width of 2.5 gives 2 and 3.5 gives 4.
                return Convert.ToInt32(vectorStyle.Line.Width);
            }

            return 0;
        }

        private int numberOfClasses;
        public int NumberOfClasses
        {
            get { return numberOfClasses; }
            set
            {
                // Values feed AddIntervalsForNumberOfClasses and the factory calls, and
                // CheckQuantityThemeParameters may lower this value to the number of attribute
                // values.
                numberOfClasses = value;
                if (AutoScaleTheme)
                {
                    GenerateTheme();
                }
            }
        }

        public List<CategorialThemeItem> CategorialThemeItems
        {
            get { return categorialThemeItems; }
            private set { categorialThemeItems = value; }
        }

        public List<GradientThemeItem> GradientThemeItems { get; private set; }

        public List<QuantityThemeItem> QuantityThemeItems { get; private set; }

        public static IList<ColorBlend> StandardColorBlends
        {
            get
            {
                // Builds a new list on each read; the first entry is the default blend Layer
                // assigns.
                return new List<ColorBlend>
                           {
                               ColorBlend.Rainbow5Reverse,
                               ColorBlend.Rainbow5,
                               ColorBlend.Rainbow7Reverse,
                               ColorBlend.Rainbow7,
                               ColorBlend.Elevation,
                               ColorBlend.BlueToRed,
                               ColorBlend.BlueToGreen,
                               ColorBlend.RedToBlue,
                               ColorBlend.RedToGreen,
                               ColorBlend.GreenToBlue,
                               ColorBlend.GreenToRed,
                               ColorBlend.WhiteToBlack,
                               ColorBlend.BlackToWhite,
                           };
            }
        }

        private bool IsCoverageLayer
        {
            get { return (Layer is ICoverageLayer); }
        }

        public ILayer Layer
        {
            get { return layer; }
            set
            {
                // A null layer is stored, but the attribute, blend and interval type keep their
                // previous values.
                layer = value;
                if (layer == null) return;
                PickLayerAttribute();
                // Assigned to the field, not the property, so a new layer does not trigger
                // GenerateTheme.
                colorBlend = StandardColorBlends[0];
                IntervalType = QuantityThemeIntervalType.EqualInterval;
            }
        }

        private void PickLayerAttribute()
        {
            // Clears the cache so the attribute list is rebuilt for the current layer and theme
            // type.
            layerAttributes = null;
            if (LayerAttributes.Count > 0)
            {
                refreshCustomRange = true;
                // Prefers the attribute the layer's theme already uses; when the layer has no
                // theme name, a previously picked attribute is kept.
                if (layer.Theme != null && !string.IsNullOrEmpty(layer.Theme.AttributeName))
                {
                    layerAttribute = LayerAttributes.FirstOrDefault(a => a.AttributeName == layer.Theme.AttributeName);
                }
                // Also covers a theme attribute that is not in the list: FirstOrDefault gives null
                // and the first attribute is taken.
                if (layerAttribute == null)
                {
                    layerAttribute = LayerAttributes.First();
                }
            }
        }

        public ThemeType CurrentThemeType
        {
            set
            {
                currentThemeType = value;

                // check whether we have to change to a different attribute for the current theme:
                if (layer != null)
                {
                    // Re-picks because the attribute list depends on the theme type, e.g.
                    // switching away from categorial drops non-numeric feature properties.
                    PickLayerAttribute();
                }

                // if the changed theme has no items (e.g. ThemeType.Custom) then create new ones. (if we have a valid attribute to theme on)
                if (AutoScaleTheme && GetCurrentTheme() == null && LayerAttribute != null)
                {
                    // Fills an empty type only when autoscale is on; with autoscale off the user
                    // has to call GenerateTheme.
                    GenerateTheme();
                }
            }
            get { return currentThemeType; }
        }

        private IList CurrentThemeItems
        {
            get
            {
                // Custom themes have no editable item list, so they and unknown types give null.
                switch (CurrentThemeType)
                {
                    case ThemeType.Gradient:
                        return GradientThemeItems;
                    case ThemeType.Categorial:
                        return CategorialThemeItems;
                    case ThemeType.Quantity:
                        return QuantityThemeItems;
                    default:
                        return null;
                }
            }
        }

        public static bool SupportEditing(ILayer layer)
        {
            return true;
        }

        private ThemeType currentThemeType;
        private bool refreshCustomRange;

        private void SetThemeInController(ITheme theme)
        {
            if (theme == null) return;

            // The field is set first so the switch below reads the new type through
            // CurrentThemeType without running the property setter.
            currentThemeType = GetThemeType(theme);
            switch (CurrentThemeType)
            {
                case ThemeType.Gradient:
                    // Each branch stores a clone, so editing the controller's theme does not
                    // change the caller's instance.
                    gradientTheme = (GradientTheme)theme.Clone();
                    GradientThemeItems = ((Theme)gradientTheme).ThemeItems.OfType<GradientThemeItem>().ToList();
                    break;
                case ThemeType.Categorial:
                    categorialTheme = (CategorialTheme)theme.Clone();
                    CategorialThemeItems = ((Theme)categorialTheme).ThemeItems.OfType<CategorialThemeItem>().ToList();
                    break;
                case ThemeType.Quantity:
                    quantityTheme = (QuantityTheme)theme.Clone();
                    QuantityThemeItems = ((Theme)quantityTheme).ThemeItems.OfType<QuantityThemeItem>().ToList();
                    break;
                case ThemeType.Custom:
                    customTheme = (CustomTheme)theme.Clone();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Now goes through the setter so the attribute list is rebuilt for the new type; that
            // setter may call GenerateTheme when autoscale is on and no theme is available.
            CurrentThemeType = GetThemeType(theme);

            var currentThemeItemSize = GetCurrentThemeItemSize();
            if (currentThemeItemSize != null)
            {
                // Fields are written directly so taking over the theme's sizes does not regenerate
                // it.
                minThemeItemSize = currentThemeItemSize.First;
                maxThemeItemSize = currentThemeItemSize.Second;
                
                // Sizing is switched on only when the min and max styles differ; equal sizes leave
                // sizeEnabled as it was.
                if (minThemeItemSize != maxThemeItemSize)
                {
                    sizeEnabled = true;
                }
            }

            // Goes through the property, so a changed attribute marks the custom range for
            // refresh; a name not in the list leaves LayerAttribute null.
            LayerAttribute = LayerAttributes.FirstOrDefault(la => la.AttributeName == theme.AttributeName);

            var newGradientTheme = theme as GradientTheme;

            if (newGradientTheme != null)
            {
                // Fields again, so adopting the theme's class count and blend does not regenerate;
                // a null fill blend keeps the current blend.
                numberOfClasses = newGradientTheme.NumberOfClasses;

                if (newGradientTheme.FillColorBlend != null)
                {
                    colorBlend = newGradientTheme.FillColorBlend;
                }
                UseCustomRange = newGradientTheme.UseCustomRange;
                // The theme's Min and Max become the custom range bounds shown to the user.
                CustomRangeFrom = newGradientTheme.Min;
                CustomRangeTo = newGradientTheme.Max;
            }
        }

        private static ThemeType GetThemeType(ITheme themeParameter)
        {
            // Order of checks decides the type for any class that matches more than one of these.
            if (themeParameter is CategorialTheme) return ThemeType.Categorial;

            if (themeParameter is GradientTheme) return ThemeType.Gradient;

            if (themeParameter is QuantityTheme) return ThemeType.Quantity;

            if (themeParameter is CustomTheme) return ThemeType.Custom;

            throw new NotSupportedException(Properties.Resources.ThemeEditorController_GetThemeType_Theme_not_supported_);
        }

        /// <summary>
        /// Returns a list of quantity themes that are outside the data layer attribute range
        /// </summary>
        /// <returns>list of quantity themes that are outside the data layer attribute range</returns>
        public IEnumerable<IThemeItem> GetInvalidThemeItems()
        {
            // Only numeric attributes under a quantity theme are checked; every other case gives
            // no invalid items.
            if ((LayerAttribute == null) || (LayerAttribute.IsNumerical == false) ||
                (CurrentThemeType != ThemeType.Quantity))
            {
                return Enumerable.Empty<IThemeItem>();
            }
            // Items are checked against the attribute's numeric range from MinNumValue to
            // MaxNumValue.
            return QuantityThemeItemValidator.GetInvalidThemeItems(QuantityThemeItems, LayerAttribute.MinNumValue,
                                                                   LayerAttribute.MaxNumValue);
        }

        /// <summary>
        ///   Notifies the theme editor controller that a new row has been added to the list.
        /// </summary>
        public void NotifyRowAdded()
        {
            // Gives every item, the new row included, the geometry type of the layer's default
            // style.
            foreach (var item in CurrentThemeItems)
            {
                ((VectorStyle)(((ThemeItem)item).Style)).GeometryType =
                    DefaultLayerStyle.GeometryType;
            }
        }

        private ILayer layer;
        private List<CategorialThemeItem> categorialThemeItems;

        /// <summary>
        /// Theme. Getter/setter yield a copy.
        /// </summary>
        public ITheme Theme
        {
            // Reads GetCurrentTheme, so no attribute means a null theme.
            get { return GetCurrentTheme(); }
            // The setter clones the given theme through SetThemeInController; null is ignored.
            set { SetThemeInController(value); }
        }

        private ITheme GetCurrentTheme()
        {
            // No attribute means no theme at all, whatever themes are stored.
            if (LayerAttribute == null)
            {
                return null;
            }
            ITheme themeParameter;
            switch (CurrentThemeType)
            {
                case ThemeType.Gradient:
                    themeParameter = gradientTheme;
                    break;
                case ThemeType.Categorial:
                    themeParameter = categorialTheme;
                    break;
                case ThemeType.Quantity:
                    // With no stored quantity theme, a new empty one on the attribute with the
                    // default layer style is created.
                    themeParameter = quantityTheme ??
                                     new QuantityTheme(LayerAttribute.AttributeName, DefaultLayerStyle);

                    ((Theme)themeParameter).ThemeItems.Clear();
                    // The quantity theme's items are rebuilt from QuantityThemeItems, so row edits
                    // made in that list are what the returned theme carries.
                    themeParameter.ThemeItems.AddRange(QuantityThemeItems.OfType<IThemeItem>());
                    break;
                case ThemeType.Custom:
                    themeParameter = customTheme;
                    break;
                default:
                    return null;
            }

            // No-data values of the current attribute are copied onto any theme deriving from
            // Theme.
            if (themeParameter is Theme)
            {
                ((Theme)themeParameter).NoDataValues = LayerAttribute.NoDataValues;
            }

            return themeParameter;
        }

        /// <summary>
        /// Generate new theme items and store in the theme parameter.
        /// This method is called when the user wants to recreate the ThemeItems.
        /// </summary>
        public void GenerateTheme()
        {
            // Without an attribute nothing is built and ThemeChanged is not raised.
            if (LayerAttribute == null)
            {
                return;
            }
            switch (CurrentThemeType)
            {
                case ThemeType.Gradient:
                    // NaN bounds mean the attribute has no valid values; the user is told and the
                    // method returns without raising ThemeChanged.
                    if (Double.IsNaN(LayerAttribute.MinNumValue) || Double.IsNaN(LayerAttribute.MaxNumValue))
                    {
                        MessageBox.Show(Properties.Resources.ThemeEditorController_GenerateTheme_Can_not_create_theme__No_valid_values_found,
                                                   Properties.Resources.ThemeEditorController_CheckQuantityThemeParameters_Notification,
                                                   MessageBoxButtons.OK,
                                                   MessageBoxIcon.Asterisk);
                        return;
                    }
                    CreateGradientTheme();
                    // The item list is reloaded from the new theme so the editor rows match it.
                    GradientThemeItems = ((Theme)gradientTheme).ThemeItems.OfType<GradientThemeItem>().ToList();
                    break;
                case ThemeType.Categorial:
                    // Categorial themes use the same NaN check even though they are built from
                    // unique values.
                    if (Double.IsNaN(LayerAttribute.MinNumValue) || Double.IsNaN(LayerAttribute.MaxNumValue))
                    {
                        MessageBox.Show(Properties.Resources.ThemeEditorController_GenerateTheme_Can_not_create_theme__No_valid_values_found,
                                                   Properties.Resources.ThemeEditorController_CheckQuantityThemeParameters_Notification,
                                                   MessageBoxButtons.OK,
                                                   MessageBoxIcon.Asterisk);
                        return;
                    }
                    CreateCategorialThemeItems();
                    CategorialThemeItems = ((Theme)categorialTheme).ThemeItems.OfType<CategorialThemeItem>().ToList();
                    break;
                case ThemeType.Quantity:
                    CreateQuantityThemeItems(IntervalType);
                    // When no quantity theme exists the rows are emptied; if
                    // CreateQuantityThemeItems returned early, a theme stored earlier is reloaded
                    // unchanged.
                    if (quantityTheme == null)
                    {
                        QuantityThemeItems.Clear();
                        break;
                    }
                    QuantityThemeItems = ((Theme)quantityTheme).ThemeItems.OfType<QuantityThemeItem>().ToList();
                    break;
                case ThemeType.Custom:
                    //noting to do here, the theme has been set anyway!
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Raised only after a theme type was handled, Custom included.
            if (ThemeChanged != null) ThemeChanged(this, new EventArgs());
        }

        private void CreateQuantityThemeItems(QuantityThemeIntervalType intervalType)
        {
            var attributeValues = LayerAttribute.AttributeValues.ToList();

            // May lower NumberOfClasses to the number of values before intervals are computed.
            if (!CheckQuantityThemeParameters((IList)attributeValues))
            {
                return;
            }

            var intervals = AddIntervalsForNumberOfClasses(LayerAttribute.MinNumValue,
                                                           LayerAttribute.MaxNumValue, intervalType, attributeValues);
            // An empty interval list, e.g. with zero classes, keeps the previous quantity theme.
            if (intervals.Count == 0)
            {
                return;
            }

            // Color and size are passed as "disable" flags, hence the negations.
            quantityTheme = ThemeFactory.CreateQuantityTheme(LayerAttribute.AttributeName, DefaultLayerStyle,
                                                        ColorBlend, NumberOfClasses, intervals,
                                                        minThemeItemSize, maxThemeItemSize,
                                                        !ColorsEnabled, !SizeEnabled);
        }

        /// <summary>
        /// Note: naming is a bit confusing. gradient === radial (all depends on what you call gradient or a 'gradual shift')
        /// We now map it to the OGC EP - style properties of color and width!
        /// </summary>
        private void CreateGradientTheme()
        {
            var defaultLayerStyle = DefaultLayerStyle;
            // SymbolScale is cut to an int; it replaces both sizes when sizing is off.
            var defaultSymbolScale = (int)DefaultLayerStyle.SymbolScale;

            var minThemeItemSize = SizeEnabled ? this.minThemeItemSize : defaultSymbolScale;
            var maxThemeItemSize = SizeEnabled ? this.maxThemeItemSize : defaultSymbolScale;

            var min = LayerAttribute.MinNumValue;
            var max = LayerAttribute.MaxNumValue;
            // The custom range is clipped to the data: data 0..100 with custom -10..50 gives min 0
            // and max 50.
            if (UseCustomRange)
            {
                min = Math.Max(CustomRangeFrom, min);
                max = Math.Min(CustomRangeTo, max);
            }
            else if (refreshCustomRange)
            {
                // Custom range on new attribute
                CustomRangeFrom = min;
                CustomRangeTo = max;
            }
            // Cleared on every generation so the custom range resets only once per attribute
            // change.
            refreshCustomRange = false;

            gradientTheme = ThemeFactory.CreateGradientTheme(LayerAttribute.AttributeName, defaultLayerStyle,
                ColorBlend, min, max,
                minThemeItemSize, maxThemeItemSize,
                !ColorsEnabled, !SizeEnabled,
                NumberOfClasses);
            // Stored on the theme so SetThemeInController can restore the setting later.
            gradientTheme.UseCustomRange = UseCustomRange;

            // Coverage layers keep the factory's shape; vector layers give both end styles their
            // own symbol shape.
            if (!IsCoverageLayer)
            {
                ((VectorStyle)gradientTheme.MinStyle).Shape = ((VectorLayer)layer).Style.Shape;  // default style knows nothing about the layer style
                ((VectorStyle)gradientTheme.MaxStyle).Shape = ((VectorLayer)layer).Style.Shape;  // default style knows nothing about the layer style
            }
        }

        private void CreateCategorialThemeItems()
        {
            var defaultLayerStyle = DefaultLayerStyle;
            var defaultSymbolScale = (int)DefaultLayerStyle.SymbolScale;

            var minThemeItemSize = SizeEnabled ? this.minThemeItemSize : defaultSymbolScale;
            var maxThemeItemSize = SizeEnabled ? this.maxThemeItemSize : defaultSymbolScale;

            // One class per unique value: an attribute with 4 distinct values gives 4 categories,
            // whatever NumberOfClasses holds.
            categorialTheme = ThemeFactory.CreateCategorialTheme(LayerAttribute.AttributeName, defaultLayerStyle, ColorBlend,
                                                 LayerAttribute.UniqueValues.Count, LayerAttribute.UniqueValues,
                                                 null, minThemeItemSize, maxThemeItemSize);
        }

        /// <summary>
        /// Check Quantity Theme Parameters (return messagebox when values are invalid)
        /// </summary>
        /// <param name="attributeValues">attribute values</param>
        /// <returns>Boolean: are the parameters valid?</returns>
        private bool CheckQuantityThemeParameters(ICollection attributeValues)
        {
            // More classes than values is lowered: 10 classes on 6 values shows a message and sets
            // NumberOfClasses to 6, through the setter, which regenerates when autoscale is on.
            if (NumberOfClasses > attributeValues.Count)
            {
                var message = String.Format(Properties.Resources.ThemeEditorController_CheckQuantityThemeParameters_,
                        NumberOfClasses, attributeValues.Count);

                MessageBox.Show(message,
                                           Properties.Resources.ThemeEditorController_CheckQuantityThemeParameters_Notification,
                                           MessageBoxButtons.OK,
                                           MessageBoxIcon.Asterisk);

                NumberOfClasses = attributeValues.Count;
            }

            // Returns true in every case, so the caller always goes on to build intervals.
            return true;
        }

        private VectorStyle DefaultLayerStyle
        {
            get
            {
                // A vector layer gives its own Style instance, not a copy.
                var vectorLayer = layer as VectorLayer;
                if (ReferenceEquals(vectorLayer, null))
                {
                    // Layers without a vector style get a fresh default style on each read.
                    var style = new VectorStyle();
                    if (IsCoverageLayer)
                    {
                        // Normally, when converting the coverage to a virtual layer, we already can determine the style.
                        // For its use in the themes, however, grid is no theme item type:
                        // Hence, LayerWrapper.CreateLayer(mapItem.Function) returns IPolygons
                        // see ThemeFactory.CreateQuantityTheme
                        style.GeometryType = typeof(IPolygon);  
                    }
                    return style;
                }
                return vectorLayer.Style;
            }
        }

        private IList<Interval> AddIntervalsForNumberOfClasses(double lowValue, double highValue,
                                                           QuantityThemeIntervalType type, List<IComparable> attributeValues)
        {
            var index = 0;
            var themeItems = new List<Interval>();

            // Equal bounds are widened so intervals have width: 4..4 becomes 3.8..4.2 (5% of 4),
            // and 0..0 becomes -0.5..0.5.
            if (Math.Abs(highValue - lowValue) < double.Epsilon)
            {
                var delta = Math.Abs(lowValue) > double.Epsilon ? 0.05*Math.Abs(lowValue) : 0.5;
                lowValue -= delta;
                highValue += delta;
            }

            if (type == QuantityThemeIntervalType.EqualCount)
            {
                // Sorts the caller's list in place; equal-count bounds are read from sorted
                // positions.
                attributeValues.Sort();
            }

            for (var i = 0; i < numberOfClasses; i++)
            {
                double interval1;
                double interval2;

                if (type == QuantityThemeIntervalType.EqualInterval)
                {
                    // Equal widths: 0..10 in 5 classes gives 0-2, 2-4, 4-6, 6-8, 8-10.
                    interval1 = lowValue + (i*((highValue - lowValue)/numberOfClasses));
                    interval2 = lowValue + ((i + 1)*((highValue - lowValue)/numberOfClasses));
                }
                else
                {
                    // Each class starts at the previous class's end value, so adjacent intervals
                    // share their bound.
                    interval1 = Convert.ToSingle(attributeValues[index]);
                    //increment the index using an approximated value
                    index = (int) Math.Ceiling(((double) (i + 1)/(double) numberOfClasses)*(attributeValues.Count - 1));
                    // Bounds pass through Convert.ToSingle, so they keep only float precision.
                    interval2 = Convert.ToSingle(attributeValues[index]);
                }
                themeItems.Add(new Interval(interval1, interval2));
            }

            return themeItems;
        }

        /// <summary>
        /// Notify that the theme is changed => update the theme sheet. (The theme controller does not know the view
        /// so it cannot just call the view methods itself!)
        /// </summary>
        public event EventHandler ThemeChanged;
    }
}
