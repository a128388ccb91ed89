using System;
using System.Collections;
using System.Collections.Generic;

namespace ObraZo.Functions
{
    /// <summary>
    /// The values of a parent array at the selected indexes of each dimension (null or a missing
    /// entry selects the whole dimension), e.g. a few rows and columns of a slab read from a file.
    /// The values are taken from the parent when the selection is set.
    /// </summary>
    public class MultiDimensionalArrayView : MultiDimensionalArray
    {
        private int[][] selectedIndexes;

        public MultiDimensionalArrayView(IMultiDimensionalArray parent)
        {
            Parent = parent;
            DefaultValue = parent.DefaultValue;
            TakeSelection();
        }

        public IMultiDimensionalArray Parent { get; private set; }

        public int[][] SelectedIndexes
        {
            get { return selectedIndexes; }
            set
            {
                selectedIndexes = value;
                TakeSelection();
            }
        }

        private void TakeSelection()
        {
            var parentShape = Parent.Shape;
            var parentStride = Parent.Stride;
            var selections = new int[parentShape.Length][];
            var shape = new int[parentShape.Length];
            for (var i = 0; i < parentShape.Length; i++)
            {
                var selection = selectedIndexes != null && i < selectedIndexes.Length ? selectedIndexes[i] : null;
                if (selection == null)
                {
                    selection = new int[parentShape[i]];
                    for (var j = 0; j < selection.Length; j++)
                    {
                        selection[j] = j;
                    }
                }
                selections[i] = selection;
                shape[i] = selection.Length;
            }

            var storage = CreateStorage(MultiDimensionalArrayHelper.GetTotalLength(shape));
            var index = new int[shape.Length];
            var parentIndex = new int[shape.Length];
            var hasPlaces = MultiDimensionalArrayHelper.GetTotalLength(shape) > 0;
            while (hasPlaces)
            {
                for (var i = 0; i < index.Length; i++)
                {
                    parentIndex[i] = selections[i][index[i]];
                }
                storage.Add(Parent[MultiDimensionalArrayHelper.GetIndex(parentIndex, parentStride)]);
                hasPlaces = MultiDimensionalArrayHelper.IncrementIndex(index, shape);
            }
            SetStorage(storage, shape);
        }
    }
}
