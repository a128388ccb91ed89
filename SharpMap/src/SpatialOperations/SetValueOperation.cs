/*
 * Supplies one constant, Value, to ValueOperationBase for every point through GetValueForFeature,
 * so the chosen PointwiseOperationType is applied with the same operand everywhere. The Value and
 * OperationType setters guard each other against a zero divisor. A rejected assignment logs an
 * error and keeps the previous setting without throwing. An accepted one calls SetDirty so the
 * result is recomputed.
 */
using log4net;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;


namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// Spatial operation which sets all the values of an input coverage into a specified <see cref="Value"/>.
    /// </summary>
    public class SetValueOperation : ValueOperationBase
    {
        private readonly ILog logger;
        private double valueToSet;

        public SetValueOperation()
        {
            logger = LogManager.GetLogger(typeof(SetValueOperation));
        }

        public virtual double Value 
        { 
            get 
            { 
                return valueToSet; 
            }
            set
            {
                // With Divide selected, setting Value to 0 is refused and the old value stays.
                if (OperationType == PointwiseOperationType.Divide && value == 0)
                {
                    logger.Error("Cannot set value to 0, because the operator is set to division. This will cause a divide by 0 error.");
                    return;
                }

                valueToSet = value;
                // operators reference valuetoset, so outputproperties must redo execute
                SetDirty(); 
            }
        }

        public override PointwiseOperationType OperationType
        {
            get
            {
                return base.OperationType;
            }
            set
            {
                // Value starts at 0, so choosing Divide before assigning a nonzero Value is
                // refused.
                if (Value == 0 && value == PointwiseOperationType.Divide)
                {
                    logger.Error("Cannot set operator to division, because the value to set is 0. This will cause a divide by 0 error.");
                    return;
                }

                base.OperationType = value;
                SetDirty();
            }
        }

        protected override double GetValueForFeature(double x, double y)
        {
            // The coordinates are ignored, which makes the operand uniform across the coverage.
            return Value;
        }

        public override string ToString()
        {
            // For example, a Name of "Set" with Value 5 gives "Set : 5".
            return Name + " : " + Value;
        }
    }
}
