namespace SharpFFTPACK
{
    using System;

    /// <summary>
    /// fast Fourier transform of n real values, unscaled
    /// </summary>
    public class RealDoubleFFT
    {
        /// <summary>The length n: a forward and a backward transform together scale by it</summary>
        public int NormFactor;

        /// <summary>
        /// a transform of n points
        /// </summary>
        /// <param name="n">Number of points</param>
        public RealDoubleFFT(int n)
        {
            this.NormFactor = n;
        }

        /// <summary>
        /// forward transform
        /// </summary>
        /// <param name="x">The n real values</param>
        /// <param name="y">The n/2+1 terms of non-negative frequency</param>
        public void ft(double[] x, out Complex[] y)
        {
            var values = new Complex[this.NormFactor];
            for (var i = 0; i < this.NormFactor; i++)
            {
                values[i].Re = x[i];
            }
            new ComplexDoubleFFT(this.NormFactor).ft(values);
            y = new Complex[this.NormFactor / 2 + 1];
            Array.Copy(values, y, y.Length);
        }

        /// <summary>
        /// backward transform of the conjugate-symmetric spectrum that the terms of non-negative
        /// frequency define; missing terms count as zero
        /// </summary>
        /// <param name="x">The terms of non-negative frequency</param>
        /// <param name="y">The n real values</param>
        public void bt(Complex[] x, out double[] y)
        {
            var n = this.NormFactor;
            var values = new Complex[n];
            for (var k = 0; k < n; k++)
            {
                // Term k above n/2 is the conjugate of term n - k.
                var j = k <= n / 2 ? k : n - k;
                if (j < x.Length)
                {
                    values[k] = x[j];
                    if (j != k) values[k].Conjugate();
                }
            }
            new ComplexDoubleFFT(n).bt(values);

            // The real part leaves out the imaginary parts of term 0 and, for an even n, of term
            // n/2, which have no conjugate to cancel them.
            y = new double[n];
            for (var i = 0; i < n; i++)
            {
                y[i] = values[i].Re;
            }
        }
    }
}
