/*
 * Concatenates bytes: returns a new array with a's elements followed by the first addLength bytes
 * of addArray.
 */
using System;

namespace BraroTec
{
    public static class ArrayExtension
    {
        public static byte[] Add(this Array a, byte[] addArray, int addLength)
        {
            byte[] result = new byte[a.Length + addLength];
            Array.Copy(a, result, a.Length);
            Array.Copy(addArray, 0, result, a.Length, addLength);
            return result;
        }
    }
}
