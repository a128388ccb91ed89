using System;
using System.Collections.Generic;

namespace ObraZo.Functions.Generic
{
    /// <summary>
    /// An array whose values are read on first use (e.g. from a file); until then Count comes
    /// from its own function, without reading the values.
    /// </summary>
    public class LazyMultiDimensionalArray<T> : MultiDimensionalArray<T>
    {
        private readonly Func<IMultiDimensionalArray<T>> getValues;
        private readonly Func<int> getCount;
        private bool loaded;

        public LazyMultiDimensionalArray(Func<IMultiDimensionalArray<T>> getValues, Func<int> getCount)
        {
            this.getValues = getValues;
            this.getCount = getCount;
        }

        public override int Count
        {
            get { return loaded ? base.Count : getCount(); }
        }

        protected override void EnsureLoaded()
        {
            if (loaded)
            {
                return;
            }
            loaded = true;
            var source = getValues();
            SetStorage(new List<T>(source), source.Shape);
        }
    }
}
