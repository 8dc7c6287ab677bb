/*
 * Tests SharpFFTPACK transforms with xUnit. Complex forward and backward transforms, run on both
 * Complex arrays and interleaved doubles, are compared with Calls.Dft for the matching sign, and a
 * real forward-then-backward round trip must return the input scaled by NormFactor.
 */
using System.Linq;
using SharpFFTPACK;
using Xunit;
using NComplex = System.Numerics.Complex;

namespace FFTPACK.Tests
{
    public class SharpFFTPACKTests
    {
        [Theory]
        [InlineData(7)]
        [InlineData(12)]
        public void ComplexDoubleFFTMatchesThePlainSum(int n)
        {
            // For j = 3 the input is 9 % 5 − 1.5 = 2.5 with imaginary part 0.
            var x = Enumerable.Range(0, n).Select(j => new NComplex(j * j % 5 - 1.5, 3 - j)).ToArray();
            foreach (var sign in new[] { -1, 1 })
            {
                var values = x.Select(v => new Complex(v.Real, v.Imaginary)).ToArray();
                var interleaved = x.SelectMany(v => new[] { v.Real, v.Imaginary }).ToArray();
                var fft = new ComplexDoubleFFT(n);
                // Sign −1 pairs with ft and sign +1 with bt; each is checked against Calls.Dft
                // with that sign.
                if (sign < 0)
                {
                    fft.ft(values);
                    fft.ft(interleaved);
                }
                else
                {
                    fft.bt(values);
                    fft.bt(interleaved);
                }
                var expected = Calls.Dft(x, sign);
                for (var k = 0; k < n; k++)
                {
                    Assert.True(NComplex.Abs(new NComplex(values[k].Re, values[k].Im) - expected[k]) < 1e-9);
                    // Interleaved layout keeps the real part of term k at 2k and the imaginary
                    // part at 2k+1.
                    Assert.True(NComplex.Abs(new NComplex(interleaved[2 * k], interleaved[2 * k + 1]) - expected[k]) < 1e-9);
                }
            }
        }

        [Theory]
        [InlineData(9)]
        [InlineData(10)]
        public void RealDoubleFFTBackwardUndoesForwardUpToNormFactor(int n)
        {
            var x = Enumerable.Range(0, n).Select(j => (double)(j * 7 % n) - 2.5).ToArray();
            var fft = new RealDoubleFFT(n);
            Complex[] terms;
            fft.ft(x, out terms);
            // Nine samples give 5 terms and ten give 6.
            Assert.Equal(n / 2 + 1, terms.Length);
            double[] y;
            fft.bt(terms, out y);
            Assert.Equal(n, y.Length);
            for (var i = 0; i < n; i++)
                Assert.Equal(x[i] * fft.NormFactor, y[i], 9);
        }
    }
}
