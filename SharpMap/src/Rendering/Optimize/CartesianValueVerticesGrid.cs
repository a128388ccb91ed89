using System;
using System.Collections.Generic;
using GeoAPI.Extensions.Coverages;
using SharpMap.Api;
using SharpMap.Properties;

namespace SharpMap.Rendering.Optimize
{
    /// <summary>
    /// The cells of a regular grid coverage with their values (one per cell, row by row from the
    /// lower left) and the theme that colours them.
    /// </summary>
    internal class CartesianValueVerticesGrid : CartesianVerticesGrid
    {
        private readonly IList<double> values;

        public CartesianValueVerticesGrid(IRegularGridCoverage coverage, IList<double> values, ITheme theme) : base(coverage)
        {
            if (values.Count != CellCountX * CellCountY)
            {
                throw new ArgumentException(string.Format(Resources.IndexedRectilinearValueGrid_IndexedRectilinearValueGrid_Number_of_values_mismatch__Expected__0__values_but_received__1__values,
                                                          CellCountX * CellCountY, values.Count));
            }
            this.values = values;
            Theme = theme;
        }

        public ITheme Theme { get; private set; }

        public double GetValue(int cellIndex)
        {
            return values[cellIndex];
        }
    }
}
