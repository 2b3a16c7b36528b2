/*
 * Adds a Fisher–Yates shuffle extension for arrays that returns a shuffled copy and leaves the
 * input array as it was.
 */
using System;

namespace Solleren
{
    public static class Utility
    {
        public static T[] Shuffle<T>(this T[] array)
        {
            // 配列の長さを取得
            int arrayLength = array.Length;

            // 返却用の配列を生成
            T[] shuffledArray = new T[arrayLength];

            // 返却用の配列に要素をコピー
            Array.Copy(array, shuffledArray, arrayLength);

            Random r = new Random();

            var length = arrayLength;
            // Each pass swaps the last unshuffled slot with a random index from 0 to that slot
            // inclusive. For 3 elements, slot 2 swaps with 0–2, then slot 1 swaps with 0–1. Arrays
            // of length 0 or 1 come back as unchanged copies.
            while (1 < length)
            {
                length--;

                var index = r.Next(length + 1);

                var tmpArray = shuffledArray[index];
                shuffledArray[index] = shuffledArray[length];
                shuffledArray[length] = tmpArray;
            }
            return shuffledArray;
        }
    }
}
