/*
 * Splits a flat sequence of values over a shape into chunks along the first dimension, each
 * holding at most maxChunkSize values where possible. GetChunks lazily yields full chunks and then
 * one remainder chunk, advancing the origin of the first dimension. Values come from one
 * enumerator in order, so the sequence must have the first dimension outermost. If a single index
 * of the first dimension already exceeds the limit, everything goes into one chunk instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions;

namespace DalreNix.Plugins.NetCDF
{
    public class Chunker
    {
        public static IEnumerable<Chunk<T>> GetChunks<T>(int[] shape, IEnumerable<T> enumerable, int maxChunkSize)
        {
            // When one slice is larger than the limit, no split along dimension 0 can meet it, and
            // chunkExtent below would be 0.
            if (GetSliceSize(shape, 0) > maxChunkSize) 
            {
                yield return GetOneBigChunk<T>(shape, enumerable);
                yield break;
            }

            var origin = new int[shape.Length];
            var chunkedDimension = 0;

            var totalLength = MultiDimensionalArrayHelper.GetTotalLength(shape);
            var sliceSize = GetSliceSize(shape, chunkedDimension);
            // Example: shape {20, 10} with maxChunkSize 45 gives sliceSize 10, chunkExtent 45/10 =
            // 4, so 40 values per chunk.
            var chunkExtent = maxChunkSize/sliceSize;
 
            var chunkElementCount = chunkExtent*sliceSize;
            
            // Continuing the example, 200 values give 5 full chunks of 40 values and no
            // remainder chunk.
            var fullChunkCount = totalLength / chunkElementCount;

            int[] chunkShape = (int[])shape.Clone();
            
            chunkShape[chunkedDimension] = chunkExtent;
            
            var valueSource = enumerable;
            var valueEnumerator = valueSource.GetEnumerator();
            // The first MoveNext positions on the first value. The enumerator advances after each
            // copy, so the final MoveNext past the last value only returns false.
            valueEnumerator.MoveNext(); // move next acts true the first time

            for (var chunkIndex = 0; chunkIndex < fullChunkCount; chunkIndex++)
            {
                var chunkData = new T[chunkElementCount];

                for (var i = 0; i < chunkElementCount; i++)
                {
                    chunkData[i] = valueEnumerator.Current;
                    valueEnumerator.MoveNext();
                }

                // Origin and shape are cloned because origin is advanced after this yield and
                // chunkShape is changed for the remainder.
                yield return new Chunk<T>
                                 {
                                     Array = chunkData,     
                                     Origin = (int[])origin.Clone(),
                                     Shape = (int[])chunkShape.Clone()    
                                 };

                origin[chunkedDimension] += chunkExtent;
            }

            var totalCut = fullChunkCount*chunkElementCount;
            if (totalLength == totalCut)
                yield break;

            var remainderLength = totalLength - totalCut;

            // totalLength and totalCut are both multiples of sliceSize, so the division is exact;
            // shape {22, 10} leaves 20 values, extent 2, origin {20, 0}.
            var remainderExtent = remainderLength/sliceSize;
            chunkShape[chunkedDimension] = remainderExtent;

            var remainderData = new T[remainderLength];
            for (var i = 0; i < remainderLength; i++)
            {
                remainderData[i] = valueEnumerator.Current;
                valueEnumerator.MoveNext();
            }

            // This is the last chunk, so the working arrays are handed over without cloning.
            yield return new Chunk<T>
                             {
                                 Array = remainderData,
                                 Origin = origin,
                                 Shape = chunkShape
                             };

        }

        /// <summary>
        /// The chunk's Shape is the caller's shape array itself, and its Origin is all zeros.
        /// </summary>
        private static Chunk<T> GetOneBigChunk<T>(int[] shape, IEnumerable enumerable)
        {
            var chunk = new Chunk<T>();
            var enumerator = enumerable.Cast<T>().GetEnumerator();
            enumerator.MoveNext();

            var totalLength = MultiDimensionalArrayHelper.GetTotalLength(shape);
            var data = new T[totalLength];

            for (var i = 0; i < totalLength; i++)
            {
                data[i] = enumerator.Current;
                enumerator.MoveNext();
            }

            chunk.Array = data;
            chunk.Shape = shape;
            chunk.Origin = new int[shape.Length];


            return chunk;
        }

        private static int GetBiggestDimensionIndex(int[] shape)
        {
            var index = 0;
            var biggest = shape[0];

            for (var i = 1; i < shape.Length; i++)
            {
                if (shape[i] > biggest)
                {
                    biggest = shape[i];
                    index = i;            
                }
            }

            return index;
        }

        /// <summary>
        /// Product of every extent except the given index; {20, 10} with index 0 gives 10, and a
        /// one-dimensional shape gives 1.
        /// </summary>
        private static int GetSliceSize(int[] shape, int chunkedDimensions)
        {
            var sliceSize = 1;

            for (var i = 0; i < shape.Length; i++)
            {
                if (i == chunkedDimensions) continue;

                sliceSize *= shape[i];
            }

            return sliceSize;
        }
    }
}
