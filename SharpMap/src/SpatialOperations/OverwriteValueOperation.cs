/*
 * Overwrites the value at the coverage point nearest to (X, Y) with Value, working on a clone of
 * the main input's first feature and publishing the clone through a new CoverageFeatureProvider.
 * X, Y and Value mark the operation dirty when set. If InputCoordinateSystem differs from the
 * operation's CoordinateSystem, the point is transformed into that system before the overwrite. If
 * that transformation throws, the error is logged and the clone is output unchanged.
 */
using System;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Geometries;
using GeoAPI.Extensions.Coverages;
using log4net;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;
using GeoAPI.Extensions.CoordinateSystems;

namespace SharpMap.SpatialOperations
{
	public class OverwriteValueOperation : SpatialOperation
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof (OverwriteValueOperation));

		private double valueToSet;
		private double x;
		private double y;
        private ICoordinateSystem inputCoordinateSystem;

        public OverwriteValueOperation()
		{
			Inputs.Add(new SpatialOperationData(this){ Name = MainInputName, FeatureType=typeof(ICoverage)});
		}

		public virtual double X 
		{
			get 
			{
				return x;
			}
			set
			{
                x = value;
                SetDirty();
            }
		}

		public virtual double Y 
		{
			get 
			{
				return y;
			}
			set
            {
                y = value;
                SetDirty();
            }
		}

        public virtual double Value 
		{
			get 
			{
				return valueToSet; 
			}
			set
            {
                valueToSet = value;
                SetDirty();
            }
		}

		public virtual ICoordinateSystem InputCoordinateSystem
		{
            get 
			{
				return inputCoordinateSystem;
			}
			set
            {
                // This setter does not call SetDirty, unlike the X, Y and Value setters.
                inputCoordinateSystem = value;
            }
		}

		protected override void OnExecute()
		{
			var coverage = MainInput.Provider.GetFeature(0) as ICoverage;
			if (coverage != null)
			{
				// Only the clone is modified, so the input coverage keeps its original values.
				var coverageClone = (ICoverage) coverage.Clone();
				var inputX = X;
				var inputY = Y;
				// The systems are compared by reference, and the point is left as given when
				// either system is null.
				if(InputCoordinateSystem != null && CoordinateSystem != null && InputCoordinateSystem != CoordinateSystem)
				{
					var transformation = Map.CoordinateSystemFactory.CreateTransformation(InputCoordinateSystem, CoordinateSystem);
					if (transformation != null)
					{
						try
						{
							// Transform takes and returns an [x, y] array, so elements 0 and 1 are
							// the projected coordinates.
							var transformPoint = transformation.MathTransform.Transform(new[] { X, Y });
							inputX = transformPoint[0];
							inputY = transformPoint[1];
						}
						catch (Exception ex)
						{
							Log.ErrorFormat("Could not apply coordinate transformation from {0} to {1} to point ({2},{3}): {4}", InputCoordinateSystem.Name, CoordinateSystem.Name, X, Y, ex.Message);
							// The clone is still published, without the overwrite, before
							// returning.
							Output.Provider = new CoverageFeatureProvider
							{
								Coverage = coverageClone,
								CoordinateSystem = CoordinateSystem,
							};
							return;
						}
					}
				}
				
				// For example, with X = 10.4 and Y = 3.6 and no transformation, the point of
				// coverageClone nearest to (10.4, 3.6) receives Value.
				FeatureProviderMask.SetNearestPointValue(coverageClone, new Coordinate(inputX, inputY), Value, CoordinateSystem);

				Output.Provider = new CoverageFeatureProvider
				{
					Coverage = coverageClone,
					CoordinateSystem = CoordinateSystem,
				};
			}
		}
	}
}
