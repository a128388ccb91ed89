/*
 * Keeps one NetCDF file open from construction until Dispose and reads whole variables from it by
 * name. Every value read is converted with Convert.ChangeType, so T must be a type the stored
 * values convert to, or the read throws. Values come in the enumeration order of the returned
 * array, which is row-major for multidimensional arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.NetCdf;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Reads the variables of a NetCDF file (opened read-only) by name: one-dimensional variables as
    /// lists, two-dimensional ones as arrays, converted to the asked type; a missing variable gives
    /// null.
    /// </summary>
    public class NetCdfFileWrapper : IDisposable
    {
        private NetCdfFile file;

        public NetCdfFileWrapper(string path)
        {
            file = NetCdfFile.OpenExisting(path, false);
        }

        public IEnumerable<string> VariableNames
        {
            // ToList runs the query at once, so the names are read while the file is open.
            get { return file.GetVariables().Select(v => file.GetVariableName(v)).ToList(); }
        }

        public IList<T> GetValues1D<T>(string variableName)
        {
            var variable = file.GetVariableByName(variableName);
            if (variable == null)
            {
                return null;
            }
            // A variable of any rank is flattened here, e.g. a 2 by 3 variable gives six values in
            // row-major order.
            return file.Read(variable).Cast<object>().Select(v => (T) Convert.ChangeType(v, typeof(T))).ToList();
        }

        public T[,] GetValues2D<T>(string variableName)
        {
            var variable = file.GetVariableByName(variableName);
            if (variable == null)
            {
                return null;
            }
            var shape = file.GetShape(variable);
            if (shape.Length != 2)
            {
                throw new InvalidOperationException(string.Format("Variable {0} has {1} dimensions, not 2", variableName, shape.Length));
            }
            var values = file.Read(variable);
            var result = new T[shape[0], shape[1]];
            // A two-dimensional array from Read is copied index by index.
            if (values.Rank == 2)
            {
                for (var i = 0; i < shape[0]; i++)
                {
                    for (var j = 0; j < shape[1]; j++)
                    {
                        result[i, j] = (T) Convert.ChangeType(values.GetValue(i, j), typeof(T));
                    }
                }
                return result;
            }
            // Otherwise the values are taken as a flat row-major sequence: with shape [2, 3], k =
            // 5 lands at [5 / 3, 5 % 3] = [1, 2].
            var k = 0;
            foreach (var value in values)
            {
                result[k / shape[1], k % shape[1]] = (T) Convert.ChangeType(value, typeof(T));
                k++;
            }
            return result;
        }

        public void Dispose()
        {
            // A second Dispose does nothing, because file is null by then.
            if (file != null)
            {
                file.Close();
                file = null;
            }
        }
    }
}
