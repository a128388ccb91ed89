/*
 * Builds SharpMap themes that colour coverage features on a map. The theme is chosen by the
 * coverage's runtime type and, for WFDNetworkCoverage, by its ThemeType. Substance and ecology
 * coverages get QuantityThemes whose value bands come from a reference concentration or an
 * ecological legend. Normal metrics get a fixed five-class CategorialTheme, and WaterFlowCoverage
 * gets a blue-to-red GradientTheme drawn as arrowed lines. Each builder returns null when the
 * data, variable or legend it needs is absent, so a theme may be null. ApplyThemeToCoverageView
 * puts the result on the first FeatureCoverageLayer of a CoverageView's map.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.CoverageViews;
using DalreNix.Plugins.SharpMapGis.Gui.Forms;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using Geometries = GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Rendering;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;
using WFDExplorer.EcologyKnowledgeBase;
using NetTopologySuite.Index.Bintree;
using SharpMap.Layers;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    public static class CoverageThemeBuilder
    {
        /// <summary>
        /// Builds a <see cref="ITheme"/> for the specified coverage, depending on its type and theme type.
        /// </summary>
        /// <param name="coverage">Coverage to build a theme for</param>
        /// <returns>Feature theme (<see cref="ITheme"/>), <c>null</c> when the theme cannot be built.</returns>
        public static ITheme BuildTheme(GeoAPI.Extensions.Coverages.ICoverage coverage)
        {
            // Passing null makes each builder create its own default style instead of cloning a
            // caller's one.
            return BuildTheme(coverage, null);
        }

        public static ITheme BuildTheme(GeoAPI.Extensions.Coverages.ICoverage coverage, VectorStyle defaultStyle)
        {
            // Only WFDNetworkCoverage and WaterFlowCoverage get a theme; any other coverage, or a
            // ThemeType not listed in the switch, yields null.
            var wfdNetworkCov = coverage as WFDNetworkCoverage;
            if (wfdNetworkCov != null)
            {
                var wfdCov = wfdNetworkCov;
                switch (wfdCov.ThemeType)
                {
                    case WFDNetworkCoverageThemeType.ReferenceConcentration:
                        return GetSubstanceFeatureCoverageTheme(coverage as WFDNetworkCoverage, defaultStyle);
                    case WFDNetworkCoverageThemeType.NaturalMetric:
                        return GetEcologyFeatureCoverageTheme(coverage as WFDNetworkCoverage, defaultStyle);
                    case WFDNetworkCoverageThemeType.NormalMetric:
                        // The coverage's values are not read here, because the classes are the
                        // fixed values 1 to 5 plus the n/a value.
                        return GetNormalMetricTheme(defaultStyle);
                    default:
                        return null;
                }
            }

            if(coverage is WaterFlowCoverage)
            {
                return GetWfdLinkCoverageTheme(coverage);
            }
            return null;
        }

        private static ITheme GetSubstanceFeatureCoverageTheme(WFDNetworkCoverage coverage, VectorStyle defaultStyle)
        {
            // A double-valued first component with at least one value is required, because its
            // MinValue and MaxValue stretch the outer bands below.
            if (coverage.Components.Count == 0 || !(coverage.Components[0] is ObraZo.Functions.Generic.IVariable<double>)
                || coverage.Components[0].Values.Count == 0)
            {
                return null;
            }
           float referenceConcentration = ((ISubstance)coverage.WFDVariable).ReferenceConcentration;
            // A reference concentration of 0 gives four equal limits, so there are no classes.
            if (referenceConcentration == 0)
            {
                return null;
            }

            double minValue = ((ObraZo.Functions.Generic.IVariable<double>)coverage.Components[0]).MinValue;
            double maxValue = ((ObraZo.Functions.Generic.IVariable<double>) coverage.Components[0]).MaxValue;

            Color emptyColor = Color.LightCyan;

            // The limits are 0.5, 1, 2 and 5 times the reference concentration. Equal keys would
            // make this initializer throw an ArgumentException, which the zero check above
            // prevents.
            Dictionary<float, Color> typedThemeDictionary = new Dictionary<float, Color>
                                                                {
                                                                    {0.5f*referenceConcentration, Color.LightBlue},
                                                                    {referenceConcentration, Color.SteelBlue},
                                                                    {2*referenceConcentration, Color.Blue},
                                                                    {5*referenceConcentration, Color.MidnightBlue}
                                                                };
                

            // Create all necessary themes
            QuantityTheme quantityTheme = new QuantityTheme("", new SharpMap.Styles.VectorStyle { GeometryType = typeof(Geometries.IPoint) });

            List<float> keys = typedThemeDictionary.Keys.ToList();

            VectorStyle style = defaultStyle;
            if (defaultStyle == null)
            {
                style = new VectorStyle()
                        {
                            Shape = ShapeType.Ellipse,
                            Outline = new Pen(Color.Black, (float) (0.0)),
                            ShapeSize = 20
                        };
            }

            // Example with reference 2 and data from 0.3 to 15: limits 1, 2, 4 and 10 give
            // LightCyan [0.3,1] labelled "<= 01.00", then LightBlue [1,2], SteelBlue [2,4], Blue
            // [4,10], and MidnightBlue [10,15] labelled "> 10.00". When the data do not reach past
            // the outer limits, those outer bands collapse onto the limit itself.
            foreach (var key in keys)
            {
                float limit = key;
                // Each pass clones the style, so every band owns its style object. Setting Fill on
                // one shared object would recolour every earlier band, and cloning also leaves the
                // caller's defaultStyle unchanged.
                style = (VectorStyle)style.Clone();
                style.Fill = new SolidBrush(typedThemeDictionary[limit]);
                float minItemValue = keys[0];
                if (limit == minItemValue)
                {
                    // The extra bottom band is cloned from the style that already has the first
                    // limit's colour and is then refilled with emptyColor.
                    VectorStyle prevLimitStyle = (VectorStyle)style.Clone();
                    prevLimitStyle.Fill = new SolidBrush(emptyColor);
                    float minThemeItemValue = minValue < minItemValue ? (float)minValue : minItemValue;
                    // This keeps the bottom band from starting at -999.9, which is where the
                    // trailing n/a item starts.
                    float updatedMinThemeItemValue = minThemeItemValue == -999.9f ? -999.8f : minThemeItemValue;
                    AddItemToQuantityTheme(updatedMinThemeItemValue, minItemValue, prevLimitStyle, quantityTheme, string.Format("<= {0,0:00.00}", minItemValue));
                }
                float maxItemValue = keys[keys.Count - 1];
                // The first limit is not the last, so it also reaches the else branch and gets its
                // own band next to the extra bottom band.
                if (limit == maxItemValue)
                {
                    float updatedMaxThemeItemValue = maxValue > maxItemValue ? (float)maxValue : maxItemValue;
                    AddItemToQuantityTheme(limit, updatedMaxThemeItemValue, style, quantityTheme, string.Format("> {0,0:00.00}", maxItemValue));
                }
                else
                {
                    // An inner band runs from its limit up to the next limit in the key list.
                    float maxThemeItemValue = keys[keys.IndexOf(limit) + 1];
                    AddItemToQuantityTheme(limit, maxThemeItemValue, style, quantityTheme, "");
                }
            }
            // The top band still holds the current style object, so cloning before setting the
            // transparent fill keeps its colour.
            style = (VectorStyle)style.Clone();
            style.Fill = new SolidBrush(Color.Transparent);
            AddItemToQuantityTheme(-999.9f, -999.8f, (VectorStyle)style.Clone(), quantityTheme, "n/a");

            
            return quantityTheme;
        }

        private static void AddItemToQuantityTheme(float minThemeItemValue, float maxThemeItemValue, VectorStyle style, QuantityTheme quantityTheme, string label)
        {
            // The float bounds are widened to double for the Interval. An empty label is not
            // assigned, so such items keep whatever label the item has by default.
            QuantityThemeItem themeAdd = new QuantityThemeItem(new Interval(Convert.ToDouble(minThemeItemValue), Convert.ToDouble(maxThemeItemValue)), style);
            if (!string.IsNullOrEmpty(label))
                themeAdd.Label = label;
            ((VectorStyle)themeAdd.Style).GeometryType = typeof(Geometries.IPoint);
            quantityTheme.ThemeItems.Add(themeAdd);
        }

        private static ITheme GetNormalMetricTheme(VectorStyle defaultStyle)
        {
            // defaultStyle may be null here; GetStyleCopy then gives each item its own default
            // rectangle style.
            var categorialTheme = new CategorialTheme("variable", defaultStyle);

            categorialTheme.AddThemeItem(CreateCategorialThemeItem("High", Color.Blue, 1, defaultStyle));
            categorialTheme.AddThemeItem(CreateCategorialThemeItem("Good", Color.Green, 2, defaultStyle));
            categorialTheme.AddThemeItem(CreateCategorialThemeItem("Moderate", Color.Yellow, 3, defaultStyle));
            categorialTheme.AddThemeItem(CreateCategorialThemeItem("Poor", Color.Orange, 4, defaultStyle));
            categorialTheme.AddThemeItem(CreateCategorialThemeItem("Bad", Color.Red, 5, defaultStyle));
            // This item catches the value -999.9, shown as "n/a" with a transparent fill.
            categorialTheme.AddThemeItem(CreateCategorialThemeItem("n/a", Color.Transparent, -999.9f, defaultStyle));

            return categorialTheme;
        }

        private static CategorialThemeItem CreateCategorialThemeItem(string label, Color color, float value, VectorStyle defaultStyle)
        {
            // Every item gets its own style copy, so the colours set on items do not overwrite one
            // another.
            VectorStyle style = GetStyleCopy(defaultStyle, color);
            return new CategorialThemeItem(label, style, style.Symbol, Convert.ToDouble(value));
        }

        private static VectorStyle GetStyleCopy(VectorStyle defaultStyle, Color color)
        {
            // With no default, a black-outlined rectangle for polygons is built. Otherwise the
            // caller's style is cloned and left untouched.
            VectorStyle style = (defaultStyle != null)
                                    ? (VectorStyle)defaultStyle.Clone()
                                    : new VectorStyle
                                          {
                                              GeometryType = typeof (Geometries.IPolygon), 
                                              Shape = ShapeType.Rectangle,
                                              Outline = new Pen(Color.Black, (float)(0.0))
                                          };
           
            style.Fill = new SolidBrush(color);
         

            return style;
        }

        private static ITheme GetWfdLinkCoverageTheme(GeoAPI.Extensions.Coverages.ICoverage coverage)
        {
            if (coverage.Components.Count == 0 || !(coverage.Components[0] is ObraZo.Functions.Generic.IVariable<double>))
            {
                return null;
            }
            if (coverage.Components[0].Values.Count == 0)
            {
                return null;
            }
            // The gradient spans exactly the data range of the first component.
            double minValue = ((ObraZo.Functions.Generic.IVariable<double>) coverage.Components[0]).MinValue;
            double maxValue = ((ObraZo.Functions.Generic.IVariable<double>) coverage.Components[0]).MaxValue;

            var style = new VectorStyle { GeometryType = typeof(Geometries.ILineString) };

            GradientTheme theme =
                ThemeFactory.CreateGradientTheme("variable", style, ColorBlend.BlueToRed, (float)minValue, (float)maxValue, 5, 10, false, false, 8);

            // Items whose style is not a VectorStyle are left without line caps.
            foreach (var themeItem in theme.ThemeItems)
            {
                var itemStyle = themeItem.Style as VectorStyle;
                if(itemStyle != null)
                {
                    // Each line is drawn with an arrow at its end point and a round cap at its
                    // start point.
                    itemStyle.Line.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                    itemStyle.Line.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                }
            }
            
            return theme;
        }
        
        /// <summary>
        /// Without a legend this returns null. Each legend item becomes a black-outlined triangle
        /// band, and two fixed items follow for invalid and n/a values.
        /// </summary>
        public static ITheme GetControlVariableTheme(IEcologicalVariable variable)
        {
            var legend = variable.EcoLegend;
            if (legend == null)
            {
                return null;
            }

            var theme = new QuantityTheme("Value", new VectorStyle() {   Fill = new SolidBrush(Color.Transparent) });

            foreach (var controlLegendItem in legend)
            {
                var vectorStyle = CreatePointStyle(ShapeType.Triangle, controlLegendItem.Color, Color.Black);

                // A NaN bound leaves the band open on that side. For example, Min NaN and Max 0.6
                // become the interval [float.MinValue, 0.6].
                float min = !float.IsNaN(controlLegendItem.Min) ? controlLegendItem.Min : float.MinValue;
                float max = !float.IsNaN(controlLegendItem.Max) ? controlLegendItem.Max : float.MaxValue;

                var themeItem = new QuantityThemeItem(new Interval(Convert.ToDouble(min), Convert.ToDouble(max)), vectorStyle);

                themeItem.Label = controlLegendItem.Name;
                ((VectorStyle)themeItem.Style).GeometryType = typeof (Geometries.IPoint);
                theme.ThemeItems.Add(themeItem);
            }

            // For not valid data
            var vectorStyleInvalidData = new VectorStyle()
            {
                Symbol = Properties.Resources.exclamation
            };
            // The missing-data item has a transparent fill, so only its black triangle outline
            // shows. The invalid-data item above uses the exclamation image as its symbol instead
            // of a filled shape.
            VectorStyle vectorStyleMissingData = CreatePointStyle(ShapeType.Triangle, Color.Transparent, Color.Black);
            var themeInvalidData = new QuantityThemeItem(new Interval(Convert.ToDouble(-997.9f), Convert.ToDouble(-998.1f)), vectorStyleInvalidData);

            theme.ThemeItems.Add(themeInvalidData);
            themeInvalidData.Label = "No (valid) data";
            // The n/a band covers -999.9 to -999.
            var themeItemMissing = new QuantityThemeItem(new Interval(Convert.ToDouble(-999.9f), Convert.ToDouble(-999f)), vectorStyleMissingData);

            themeItemMissing.Label = "n/a";
            theme.ThemeItems.Add(themeItemMissing);
            return theme;
        }

        private static ITheme GetEcologyFeatureCoverageTheme(WFDNetworkCoverage coverage, VectorStyle defaultStyle)
        {
            // This returns null unless WFDVariable is an IEcologicalVariable that has a legend.
            var ecologicalVariable = coverage.WFDVariable as IEcologicalVariable;
            if (ecologicalVariable == null)
            {
                return null;
            }
            var legend = ecologicalVariable.EcoLegend;
            if (legend == null)
            {
                return null;
            }

            // The style here, whether the caller's or a transparent point style, is the theme
            // default and the base that every item clones.
            var style = defaultStyle ?? new VectorStyle
                    {
                        Fill = new SolidBrush(Color.Transparent),
                        GeometryType = typeof (Geometries.IPoint)
                    };

            var theme = new QuantityTheme("", style);
            foreach (var legendItem in legend)
            {
                var vectorStyle = (VectorStyle)style.Clone();
                vectorStyle.Fill = new SolidBrush(legendItem.Color);

                // NaN bounds become open ends, as in GetControlVariableTheme.
                float min = !float.IsNaN(legendItem.Min) ? legendItem.Min : float.MinValue;
                float max = !float.IsNaN(legendItem.Max) ? legendItem.Max : float.MaxValue;

                theme.ThemeItems.Add(new QuantityThemeItem(new Interval(Convert.ToDouble(min), Convert.ToDouble(max)), vectorStyle) { Label = legendItem.Name });
            }

            var vectorStyleMissing = (VectorStyle)style.Clone();
            vectorStyleMissing.Fill = new SolidBrush(Color.Transparent);
            // The transparent item for -999.9 to -999 is labelled "n/a".
            theme.ThemeItems.Add(new QuantityThemeItem(new Interval(Convert.ToDouble(-999.9f), Convert.ToDouble(-999f)), vectorStyleMissing) { Label = "n/a" });

            return theme;
        }

        public static VectorStyle CreatePointStyle(ShapeType shapeType, Color color, Color lineColor)
        {
            // The shape is 20 in size with an outline of width 2, and it is meant for point
            // geometries.
            return new VectorStyle
                       {
                           Fill = new SolidBrush(color),
                           Shape = shapeType,
                           Outline = new Pen(lineColor, 2),
                           ShapeSize = 20,
                           GeometryType = typeof (Geometries.IPoint)
                       };
        }

        
        public static void ApplyThemeToCoverageView(CoverageView coverageView)
        {
            // Only the first MapView child and the first FeatureCoverageLayer in its map are used.
            // If either is missing, nothing changes.
            var mapView = coverageView.ChildViews.OfType<MapView>().FirstOrDefault();

            ILayer featureCoverageLayer = mapView != null ? 
                mapView.Map.Layers.FirstOrDefault(l => l is FeatureCoverageLayer) : null;

            if (featureCoverageLayer == null) return;

            var wfdThemeIsSuitable = coverageView.Coverage is WFDNetworkCoverage ||
                (coverageView.Coverage is WaterFlowCoverage);

            if (!wfdThemeIsSuitable)
                return;

            // BuildTheme may return null, and that null replaces any theme the layer had before.
            featureCoverageLayer.Theme = BuildTheme(coverageView.Coverage);
            if(featureCoverageLayer is FeatureCoverageLayer)
                (featureCoverageLayer as FeatureCoverageLayer).SnappingMode = ObraZo.Utils.SnappingMode.Nodes;

            // The map is zoomed to all layers' extents after each theme change.
            featureCoverageLayer.Map.ZoomToExtents();
        }
    }
}
