// Stand-in for DSPLib's FFT (a radix-2 fast Fourier transform of real samples).
using System;
using System.Numerics;

namespace DSPLib
{
    public class FFT
    {
        private uint mInputLength;
        private uint mLength;

        /// <summary>
        /// Execute then takes inputDataLength samples and appends zeroPaddingLength zeros; the
        /// sum must be a power of two.
        /// </summary>
        public void Initialize(uint inputDataLength, uint zeroPaddingLength)
        {
            uint length = inputDataLength + zeroPaddingLength;
            if (length == 0 || (length & (length - 1)) != 0)
            {
                throw new ArgumentException("FFT length " + length + " is not a power of two");
            }
            mInputLength = inputDataLength;
            mLength = length;
        }

        /// <summary>
        /// The single-sided spectrum: bins 0 .. N/2 - 1 of the N-point transform, scaled so that a
        /// sine of amplitude A falling on a bin gives magnitude A there (DC scaled by 1/N).
        /// </summary>
        public Complex[] Execute(double[] timeSeries)
        {
            if (mLength == 0)
            {
                throw new InvalidOperationException("Initialize was not called");
            }
            if (timeSeries == null || timeSeries.Length != mInputLength)
            {
                throw new ArgumentException("expected " + mInputLength + " samples");
            }
            int n = (int)mLength;
            Complex[] data = new Complex[n];
            for (int i = 0; i < timeSeries.Length; i++)
            {
                data[i] = new Complex(timeSeries[i], 0);
            }
            Transform(data);

            Complex[] spectrum = new Complex[n / 2];
            for (int k = 0; k < spectrum.Length; k++)
            {
                spectrum[k] = data[k] * ((k == 0 ? 1.0 : 2.0) / n);
            }
            return spectrum;
        }

        /// <summary>
        /// In-place iterative Cooley-Tukey: bit-reversal permutation, then butterflies of doubling size.
        /// </summary>
        private static void Transform(Complex[] data)
        {
            int n = data.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                {
                    j ^= bit;
                }
                j ^= bit;
                if (i < j)
                {
                    Complex swap = data[i];
                    data[i] = data[j];
                    data[j] = swap;
                }
            }
            for (int size = 2; size <= n; size <<= 1)
            {
                double angle = -2 * Math.PI / size;
                Complex step = new Complex(Math.Cos(angle), Math.Sin(angle));
                for (int start = 0; start < n; start += size)
                {
                    Complex twiddle = Complex.One;
                    for (int k = 0; k < size / 2; k++)
                    {
                        Complex even = data[start + k];
                        Complex odd = data[start + k + size / 2] * twiddle;
                        data[start + k] = even + odd;
                        data[start + k + size / 2] = even - odd;
                        twiddle *= step;
                    }
                }
            }
        }
    }
}
