/*
 * Fills features with a linear gradient from StartValue to StopValue along a direction given by
 * Angle in degrees. OnExecute projects each polygon coordinate onto that direction and caches the
 * projected minimum and maximum. GetValueForFeature then interpolates between these values, and
 * each property setter calls SetDirty.
 */
using System;
using System.Linq;
using ObraZo.Utils.Aop;

namespace SharpMap.SpatialOperations
{
    [Entity]
    public class GradientOperation : ValueOperationBase
    {
        private double cosAngle;
        private double sinAngle;
        private double minXValue;
        private double maxXValue;
        private double angle;
        private double startValue;
        private double stopValue;

        public virtual double Angle
        {
            get { return angle; }
            set
            {
                angle = value;
                SetDirty();
            }
        }

        public virtual double StartValue
        {
            get { return startValue; }
            set
            {
                startValue = value;
                SetDirty();
            }
        }

        public virtual double StopValue
        {
            get { return stopValue; }
            set
            {
                stopValue = value;
                SetDirty();
            }
        }

        protected override void OnExecute()
        {
            // The cached sine and cosine are filled before base.OnExecute, because
            // GetValueForFeature reads them.
            cosAngle = Math.Cos(Math.PI*(Angle%360)/180);
            sinAngle = Math.Sin(Math.PI*(Angle%360)/180);
            // At least one polygon coordinate is needed, since Min and Max throw on an empty list.
            var xValues = Polygons.SelectMany(p => p.Coordinates).Select(c => c.X*cosAngle + c.Y*sinAngle).ToList();
            minXValue = xValues.Min();
            maxXValue = xValues.Max();
            base.OnExecute();
        }

        protected override double GetValueForFeature(double x, double y)
        {
            // With Angle 0 the projection is just x. For polygons spanning x from 0 to 10, x = 5
            // gives a fraction of 0.5, and StartValue 0 with StopValue 100 gives 50.
            var fraction = (x*cosAngle + y*sinAngle - minXValue) / (maxXValue - minXValue);
            return fraction * StopValue + (1 - fraction) * StartValue;
        }
        
    }
}
