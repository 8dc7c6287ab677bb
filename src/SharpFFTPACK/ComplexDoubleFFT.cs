namespace SharpFFTPACK
{
    using System;

    /// <summary>
    /// fast Fourier transform of n complex values, in place and unscaled
    /// </summary>
    public class ComplexDoubleFFT
    {
        /// <summary>The length n: a forward and a backward transform together scale by it</summary>
        public int NormFactor;

        /// <summary>
        /// a transform of n points
        /// </summary>
        /// <param name="n">Number of points</param>
        public ComplexDoubleFFT(int n)
        {
            this.NormFactor = n;
        }

        /// <summary>
        /// forward transform: X[k] = sum over j of x[j]·e^(−2πi·jk/n)
        /// </summary>
        /// <param name="x">The n values, replaced by their transform</param>
        public void ft(Complex[] x)
        {
            this.Transform(x, -1);
        }

        /// <summary>
        /// backward transform: X[k] = sum over j of x[j]·e^(2πi·jk/n)
        /// </summary>
        /// <param name="x">The n values, replaced by their transform</param>
        public void bt(Complex[] x)
        {
            this.Transform(x, 1);
        }

        /// <summary>
        /// forward transform of n values held as real and imaginary parts interleaved
        /// </summary>
        /// <param name="x">The 2n doubles, replaced by the transform</param>
        public void ft(double[] x)
        {
            this.Transform(x, -1);
        }

        /// <summary>
        /// backward transform of n values held as real and imaginary parts interleaved
        /// </summary>
        /// <param name="x">The 2n doubles, replaced by the transform</param>
        public void bt(double[] x)
        {
            this.Transform(x, 1);
        }

        private void Transform(double[] x, int sign)
        {
            var values = new Complex[this.NormFactor];
            for (var i = 0; i < this.NormFactor; i++)
            {
                values[i] = new Complex(x[2 * i], x[2 * i + 1]);
            }
            this.Transform(values, sign);
            for (var i = 0; i < this.NormFactor; i++)
            {
                x[2 * i] = values[i].Re;
                x[2 * i + 1] = values[i].Im;
            }
        }

        private void Transform(Complex[] x, int sign)
        {
            Array.Copy(Transform(x, 0, 1, this.NormFactor, sign), x, this.NormFactor);
        }

        // Transform of the n values x[offset], x[offset + stride], ...: they are split by the
        // smallest factor p of n into p interleaved parts of n / p values, each transformed the same
        // way, and term k is the sum over parts r of e^(sign·2πi·rk/n) times term k mod n / p of
        // part r. A prime n is split into n single values, which makes that the plain sum.
        private static Complex[] Transform(Complex[] x, int offset, int stride, int n, int sign)
        {
            var p = n;
            for (var f = 2; f * f <= n; f++)
            {
                if (n % f == 0)
                {
                    p = f;
                    break;
                }
            }

            var parts = new Complex[p][];
            for (var r = 0; r < p; r++)
            {
                parts[r] = p == n ? new[] { x[offset + r * stride] } : Transform(x, offset + r * stride, stride * p, n / p, sign);
            }

            var y = new Complex[n];
            for (var k = 0; k < n; k++)
            {
                for (var r = 0; r < p; r++)
                {
                    var angle = sign * 2 * Math.PI * ((long)r * k % n) / n;
                    var cos = Math.Cos(angle);
                    var sin = Math.Sin(angle);
                    var v = parts[r][k % parts[r].Length];
                    y[k].Re += v.Re * cos - v.Im * sin;
                    y[k].Im += v.Re * sin + v.Im * cos;
                }
            }
            return y;
        }
    }
}
