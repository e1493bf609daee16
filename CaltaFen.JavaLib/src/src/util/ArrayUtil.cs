/*
 * Static helpers that fill a caller-supplied array in place, with one value, with each element
 * repeated in a row, or with a whole group repeated; a last helper turns integers into their
 * strings. The fill methods check no sizes, so the target must be long enough for what they write.
 */
using System.Collections.Generic;

namespace CaltaFen.JavaLib.src.util
{
    /// <summary>
    /// 数组填充与转换。
    /// </summary>
    public static class ArrayUtil
    {
        /// <summary>
        /// 数组的每一项都填为value。
        /// </summary>
        public static void FillArray<T>(T[] array, T value)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = value;
            }
        }

        /// <summary>
        /// 逐个元素连续重复times次：{A,B}、2 得 {A,A,B,B}。
        /// </summary>
        public static void FillArrayByElement<T>(T[] array, T[] elements, int times)
        {
            for (int i = 0; i < elements.Length; i++)
            {
                for (int j = 0; j < times; j++)
                {
                    // Element i fills slots i*times up to i*times+times-1: with times 2, B (i=1)
                    // goes to slots 2 and 3. The array needs at least elements.Length*times slots,
                    // or this throws IndexOutOfRangeException.
                    array[i * times + j] = elements[i];
                }
            }
        }

        /// <summary>
        /// 整组重复times次：{10,20}、2 得 {10,20,10,20}。
        /// </summary>
        public static void FillArrayByGroup<T>(T[] array, T[] group, int times)
        {
            for (int j = 0; j < times; j++)
            {
                for (int i = 0; i < group.Length; i++)
                {
                    // Copy j starts at slot j*group.Length: the second copy of {10,20} fills slots
                    // 2 and 3; the array needs group.Length*times slots.
                    array[j * group.Length + i] = group[i];
                }
            }
        }

        public static List<string> Int2String(IEnumerable<int> values)
        {
            List<string> result = new List<string>();
            foreach (int value in values)
            {
                // int.ToString uses the current culture, for example for the minus sign.
                result.Add(value.ToString());
            }
            return result;
        }
    }
}
