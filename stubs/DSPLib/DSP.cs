// Stand-in for DSPLib's DSP helpers (window coefficients, element-wise arithmetic, complex-to-magnitude conversion).
using System;
using System.Numerics;

namespace DSPLib
{
    public static class DSP
    {
        public static class Window
        {
            /// <summary>
            /// Only Hanning is offered by this stub, unlike DSPLib, whose Window.Type also lists
            /// other windows such as Hamming and Blackman.
            /// </summary>
            public enum Type
            {
                Hanning,
            }

            public static double[] Coefficients(Type windowType, uint points)
            {
                double[] coefficients = new double[points];
                if (points == 1)
                {
                    coefficients[0] = 1;
                    return coefficients;
                }
                switch (windowType)
                {
                    case Type.Hanning:
                        // Symmetric Hann window: zero at both ends, one in the middle.
                        for (uint i = 0; i < points; i++)
                        {
                            coefficients[i] = 0.5 - 0.5 * global::System.Math.Cos(2 * global::System.Math.PI * i / (points - 1));
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("windowType");
                }
                return coefficients;
            }
        }

        public static class Math
        {
            public static double[] Multiply(double[] a, double[] b)
            {
                if (a.Length != b.Length)
                {
                    throw new ArgumentException("arrays differ in length: " + a.Length + " and " + b.Length);
                }
                double[] result = new double[a.Length];
                for (int i = 0; i < a.Length; i++)
                {
                    result[i] = a[i] * b[i];
                }
                return result;
            }
        }

        public static class ConvertComplex
        {
            public static float[] ToMagnitude_F(Complex[] values)
            {
                float[] magnitudes = new float[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    magnitudes[i] = (float)values[i].Magnitude;
                }
                return magnitudes;
            }
        }
    }
}
