/*
 * Squares a float and takes its square root through double Math.Sqrt, so a negative value gives
 * NaN.
 */
using System;

namespace PrireLio
{
    public static class FloatExtensions
    {
        public static float Sq(this float value)
        {
            return value * value;
        }

        public static float Sqrt(this float value)
        {
            return (float)Math.Sqrt(value);
        }
    }
}
