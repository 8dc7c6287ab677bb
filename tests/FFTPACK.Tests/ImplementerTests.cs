/*
 * Checks each worksheet function through the same calls the host makes: the forward and inverse
 * transforms in one and two dimensions, the real-input pair, frequencies, shifts, magnitude and
 * phase. Expected values come from small hand-worked inputs or from Calls.Dft, so the scaling of
 * each function shows directly: fft and fft2 are unscaled, ifft, ifft2, rfft and irfft divide by
 * n, and ortho divides by √n. Other tests pin the optional length and norm arguments, the
 * two-column layout and the exact error messages.
 */
using System;
using System.Linq;
using SMath.Manager;
using SMath.Math.Numeric;
using Xunit;
using static FFTPACK.Tests.Calls;
using NComplex = System.Numerics.Complex;

namespace FFTPACK.Tests
{
    public class ImplementerTests
    {
        private static readonly NComplex I = NComplex.ImaginaryOne;

        [Fact]
        public void RegistersElevenFunctionsAndHandlesOnlyUserCalls()
        {
            var implementer = new Implementer();
            implementer.Initialize();
            var termInfos = implementer.GetTermsHandled(new SessionProfile());
            Assert.Equal(24, termInfos.Length);
            Assert.Equal(
                new[] { "fft", "fft2", "fftfreq", "fftmagnitude", "fftphase", "fftshift", "ifft", "ifft2", "ifftshift", "irfft", "rfft" },
                termInfos.Select(t => t.Text).Distinct().OrderBy(t => t, StringComparer.Ordinal));
            Assert.False(string.IsNullOrEmpty(Assert.Single(implementer.Dependences).Name));

            TNumber value;
            Assert.False(TryCall("fftx", TermType.NotReservedWord, out value, Column(1, 2)));
            Assert.False(TryCall("fft", TermType.Function, out value, Column(1, 2)));
            Assert.False(TryCall("fftshift", TermType.NotReservedWord, out value, Column(1, 2), Column(1, 2)));
        }

        [Fact]
        public void Fft()
        {
            // Unscaled forward sum: term 1 is 1 - 2i - 3 + 4i = -2 + 2i.
            AssertColumn(Call("fft", Column(1, 2, 3, 4)), 10, -2 + 2 * I, -2, -2 - 2 * I);
        }

        [Fact]
        public void Ifft()
        {
            AssertColumn(Call("ifft", Column(10, -2 + 2 * I, -2, -2 - 2 * I)), 1, 2, 3, 4);
        }

        [Fact]
        public void Fft2()
        {
            // Term [0,1] is (1 - 2) + (3 - 4) = -2 and term [1,0] is (1 + 2) - (3 + 4) = -4.
            AssertMatrix(new NComplex[,] { { 10, -2 }, { -4, 0 } }, Call("fft2", Matrix(new NComplex[,] { { 1, 2 }, { 3, 4 } })));
        }

        [Fact]
        public void Ifft2()
        {
            AssertMatrix(new NComplex[,] { { 1, 2 }, { 3, 4 } }, Call("ifft2", Matrix(new NComplex[,] { { 10, -2 }, { -4, 0 } })));
        }

        [Fact]
        public void Rfft()
        {
            // The n/2 + 1 = 3 non-negative frequency terms of fft, divided by n = 4: 10 / 4 = 2.5.
            AssertColumn(Call("rfft", Column(1, 2, 3, 4)), 2.5, -0.5 + 0.5 * I, -0.5);
        }

        [Fact]
        public void Irfft()
        {
            // Three terms give the default even length 2·(3 - 1) = 4; the backward sum 4, 8, 12,
            // 16 is divided by 4.
            AssertColumn(Call("irfft", Column(10, -2 + 2 * I, -2)), 1, 2, 3, 4);
        }

        [Fact]
        public void Fftfreq()
        {
            // Term k is k / (n·d) for k up to (n - 1) / 2 rounded down and (k - n) / (n·d) after
            // it: n = 5, d = 1 gives steps of 0.2, and n = 4, d = 0.5 puts term 2 at -2 / 2 = -1.
            AssertColumn(Call("fftfreq", new TDouble(5)), 0, 0.2, 0.4, -0.4, -0.2);
            AssertColumn(Call("fftfreq", new TDouble(4), new TDouble(0.5)), 0, 0.5, -1, -0.5);
        }

        [Fact]
        public void Fftshift()
        {
            // Rotated right by n / 2 rounded down, so 0 moves from index 0 to index 2.
            AssertColumn(Call("fftshift", Column(0, 1, 2, 3, 4)), 3, 4, 0, 1, 2);
        }

        [Fact]
        public void Ifftshift()
        {
            AssertColumn(Call("ifftshift", Column(3, 4, 0, 1, 2)), 0, 1, 2, 3, 4);
        }

        [Fact]
        public void Fftmagnitude()
        {
            AssertColumn(Call("fftmagnitude", Column(3 + 4 * I, -1)), 5, 1);
        }

        [Fact]
        public void Fftphase()
        {
            AssertColumn(Call("fftphase", Column(3 + 4 * I, -1, -2 * I)), Math.Atan2(4, 3), Math.PI, -Math.PI / 2);
        }

        [Fact]
        public void LengthArgumentCropsPadsOrKeepsTheInput()
        {
            var x = new NComplex[] { 1, 2 - I, 3, 4 * I, 5 };
            // x has 5 values: a length of 3 crops it, 7 pads two zeros and 0 keeps 5; rfft with 6
            // pads one zero and keeps 6 / 2 + 1 = 4 terms, divided by 6.
            AssertColumn(Call("fft", Column(x), new TDouble(3)), Dft(x.Take(3).ToArray(), -1));
            AssertColumn(Call("fft", Column(x), new TDouble(7)), Dft(x.Concat(new NComplex[2]).ToArray(), -1));
            AssertColumn(Call("ifft", Column(x), new TDouble(0)), Scale(Dft(x, 1), 1.0 / 5));
            AssertColumn(Call("rfft", Column(1, 2, 3, 4, 5), new TDouble(6)), Scale(Dft(new NComplex[] { 1, 2, 3, 4, 5, 0 }, -1).Take(4).ToArray(), 1.0 / 6));
        }

        [Fact]
        public void LengthArgumentMustBeANonNegativeWholeNumber()
        {
            foreach (var name in new[] { "fft", "ifft", "rfft", "irfft" })
            {
                Assert.Equal("Length of transformed axis must be positive integer.", Error(name, Column(1, 2), new TDouble(2.5)));
                Assert.Equal("Length of transformed axis must be positive integer.", Error(name, Column(1, 2), new TDouble(-2)));
            }
            foreach (var name in new[] { "fft2", "ifft2" })
            {
                // The 2-D functions take two lengths; a fraction, a negative scalar or three
                // values are rejected.
                Assert.Equal("Length of transformed axes must be positive integers.", Error(name, Column(1, 2), Row(2, 1.5)));
                Assert.Equal("Length of transformed axes must be positive integers.", Error(name, Column(1, 2), new TDouble(-1)));
                Assert.Equal("Use a length value for each transformed axis.", Error(name, Column(1, 2), Row(2, 2, 2)));
            }
            Assert.Equal(Errors.ArgumentMustBeReal1.ToString(), Error("ifft2", Column(1, 2), new TComplex(2, 1)));
        }

        [Fact]
        public void Fft2LengthsSetColumnsThenRowsAsIfft2Does()
        {
            var square = Matrix(new NComplex[,] { { 1, 2 }, { 3, 4 } });
            var row = new NComplex[] { 1, 2, 0 };
            var forward = Dft(row, -1);
            var backward = Scale(Dft(row, 1), 1.0 / 3);
            // Lengths (3, 1) give 3 columns and 1 row: the first row 1, 2 is padded to 1, 2, 0 and
            // transformed, and a row or a column of lengths reads the same.
            AssertMatrix(new NComplex[,] { { forward[0], forward[1], forward[2] } }, Call("fft2", square, Row(3, 1)));
            AssertMatrix(new NComplex[,] { { forward[0], forward[1], forward[2] } }, Call("fft2", square, Column(3, 1)));
            AssertMatrix(new NComplex[,] { { backward[0], backward[1], backward[2] } }, Call("ifft2", square, Row(3, 1)));
            AssertMatrix(new NComplex[,] { { backward[0], backward[1], backward[2] } }, Call("ifft2", square, Column(3, 1)));
            // A length of 0 keeps that axis: (0, 1) keeps both columns of the first row, giving 1
            // + 2 = 3 and 1 - 2 = -1, and a scalar length applies to both axes.
            AssertMatrix(new NComplex[,] { { 3, -1 } }, Call("fft2", square, Row(0, 1)));
            AssertMatrix(new NComplex[,] { { 1 } }, Call("fft2", square, new TDouble(1)));
            // (1 + 2 + 3 + 4) / 4 = 2.5 and (1 - 2 + 3 - 4) / 4 = -0.5.
            AssertMatrix(new NComplex[,] { { 2.5, -0.5 }, { -1, 0 } }, Call("ifft2", square, new TDouble(0)));
        }

        [Fact]
        public void IrfftGivesAnEvenLengthByDefaultOrTheLengthAsked()
        {
            var terms = new NComplex[] { 10, -2 + 2 * I, -2 };
            // Five points take three terms; three points take two, so the last one is cropped.
            var five = new NComplex[] { 10, -2 + 2 * I, -2, -2, -2 - 2 * I };
            // For n = 5, term 3 repeats the real term 2 and term 4 is the conjugate of term 1, -2
            // - 2i.
            AssertColumn(Call("irfft", Column(terms), new TDouble(5)), Scale(Dft(five, 1), 1.0 / 5));
            var three = new NComplex[] { 10, -2 + 2 * I, -2 - 2 * I };
            AssertColumn(Call("irfft", Column(terms), new TDouble(3)), Scale(Dft(three, 1), 1.0 / 3));
            // The imaginary parts of the first and, for an even length, the middle term do not count.
            AssertColumn(Call("irfft", Column(10 + 5 * I, -2 + 2 * I, -2 + 7 * I)), 1, 2, 3, 4);
        }

        [Fact]
        public void TwoColumnLayoutHoldsRealAndImaginaryParts()
        {
            var x = new NComplex[] { 1 + I, 2, -I };
            // Rows (1, 1), (2, 0), (0, -1) read as 1 + i, 2 and -i, and results come back in the
            // same two-column layout.
            var parts = Matrix(new NComplex[,] { { 1, 1 }, { 2, 0 }, { 0, -1 } });
            var forward = Dft(x, -1);
            var backward = Scale(Dft(x, 1), 1.0 / 3);
            AssertMatrix(new NComplex[,] { { forward[0].Real, forward[0].Imaginary }, { forward[1].Real, forward[1].Imaginary }, { forward[2].Real, forward[2].Imaginary } }, Call("fft", parts));
            AssertMatrix(new NComplex[,] { { backward[0].Real, backward[0].Imaginary }, { backward[1].Real, backward[1].Imaginary }, { backward[2].Real, backward[2].Imaginary } }, Call("ifft", parts));
            // rfft reads the first column only and splits its terms the same way.
            AssertMatrix(new NComplex[,] { { 0.75, 0 }, { 0.25, -0.5 }, { -0.25, 0 } }, Call("rfft", Matrix(new NComplex[,] { { 1, 9 }, { 2, 9 }, { 0, 9 }, { 0, 9 } })));
            // The rfft above transforms the column 1, 2, 0, 0 to 3, 1 - 2i, -1 and divides by 4;
            // here the two columns read as the terms 10, -2 + 2i, -2, as in Irfft.
            AssertMatrix(new NComplex[,] { { 1, 0 }, { 2, 0 }, { 3, 0 }, { 4, 0 } }, Call("irfft", Matrix(new NComplex[,] { { 10, 0 }, { -2, 2 }, { -2, 0 } })));
            foreach (var name in new[] { "fft", "ifft", "irfft" })
                Assert.Equal("Only real numbers allowed.", Error(name, Matrix(new NComplex[,] { { 1, 0 }, { 2 + I, 0 } })));
        }

        [Fact]
        public void OrthoInAnyCaseScalesByTheSquareRoot()
        {
            var x = Column(1, 2, 3, 4);
            // Ortho divides the unscaled sums by √4 = 2: the fft terms are halved, and the
            // backward sum 4, 8, 12, 16 becomes 2, 4, 6, 8; the mode's text is matched ignoring
            // case and surrounding spaces.
            AssertColumn(Call("fft", x, new TDouble(0), Text("Ortho")), 5, -1 + I, -1, -1 - I);
            AssertColumn(Call("ifft", Column(10, -2 + 2 * I, -2, -2 - 2 * I), new TDouble(0), Text(" ORTHO ")), 2, 4, 6, 8);
            AssertColumn(Call("rfft", x, new TDouble(0), Text("ortho")), 5, -1 + I, -1);
            AssertColumn(Call("irfft", Column(10, -2 + 2 * I, -2), new TDouble(0), Text("ortho")), 2, 4, 6, 8);
            AssertMatrix(new NComplex[,] { { 5, -1 }, { -2, 0 } }, Call("fft2", Matrix(new NComplex[,] { { 1, 2 }, { 3, 4 } }), new TDouble(0), Text("ortho")));
            AssertMatrix(new NComplex[,] { { 2, 4 }, { 6, 8 } }, Call("ifft2", Matrix(new NComplex[,] { { 10, -2 }, { -4, 0 } }), new TDouble(0), Text("ortho")));
            // Any other text keeps the default scaling: "orth" leaves ifft of 4, 0, 0, 0 at 1, 1,
            // 1, 1, where ortho would give 2 each.
            AssertColumn(Call("fft", x, new TDouble(0), Text("backward")), 10, -2 + 2 * I, -2, -2 - 2 * I);
            AssertColumn(Call("ifft", Column(4, 0, 0, 0), new TDouble(0), Text("orth")), 1, 1, 1, 1);
        }

        [Fact]
        public void WrongInputsAreRejected()
        {
            foreach (var name in new[] { "fft", "ifft", "fft2", "fftmagnitude", "fftphase", "fftshift" })
                Assert.Equal(Errors.WrongFirstArgumentType.ToString(), Error(name, new TDouble(5)));
            foreach (var name in new[] { "ifft2", "rfft", "irfft", "ifftshift" })
                Assert.Equal(Errors.ArgumentMustBeMatrix1.ToString(), Error(name, Text("abc")));

            var threeColumns = Matrix(new NComplex[,] { { 1, 2, 3 }, { 4, 5, 6 } });
            // A 2×3 matrix is neither a vector nor the two-column layout; the complex and the real
            // transforms are expected to report different error names.
            Assert.Equal(Errors.WrongArgumentType.ToString(), Error("fft", threeColumns));
            Assert.Equal(Errors.WrongArgumentType.ToString(), Error("ifft", threeColumns));
            Assert.Equal(Errors.OnlyVectorsOrMatricesWith2Rows.ToString(), Error("rfft", threeColumns));
            Assert.Equal(Errors.OnlyVectorsOrMatricesWith2Rows.ToString(), Error("irfft", threeColumns));

            Assert.Equal("Length of transformed axis must be positive integer.", Error("fft", Column(1, 2), Text("4")));
            // -1, 2.5, a text and even a one-element matrix are rejected as window lengths; the
            // spacing must be a real number above zero.
            foreach (var length in new TNumber[] { new TDouble(-1), new TDouble(2.5), Text("4"), Column(4) })
                Assert.Equal("Length of window must be positive integer.", Error("fftfreq", length));
            foreach (var spacing in new TNumber[] { new TDouble(0), new TDouble(-1), Text("1") })
                Assert.Equal("Sample spacing must be positive real.", Error("fftfreq", new TDouble(4), spacing));
        }

        [Fact]
        public void ShiftsMoveTheZeroFrequencyAndUndoEachOther()
        {
            AssertColumn(Call("fftshift", Column(0, 1, 2, 3)), 2, 3, 0, 1);
            AssertMatrix(new NComplex[,] { { 3, 4, 0, 1, 2 } }, Call("fftshift", Row(0, 1, 2, 3, 4)));
            AssertColumn(Call("ifftshift", Column(2, 3, 0, 1)), 0, 1, 2, 3);
            AssertMatrix(new NComplex[,] { { 0, 1, 2, 3, 4 } }, Call("ifftshift", Row(3, 4, 0, 1, 2)));
            AssertColumn(Call("ifftshift", Column(7)), 7);

            var values = new NComplex[,] { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 9 } };
            var shifted = Call("fftshift", Matrix(values));
            // Both axes are rotated: rotating the rows by 1 gives 7 8 9, 1 2 3, 4 5 6, then
            // rotating the columns by 1 gives the expected matrix.
            AssertMatrix(new NComplex[,] { { 9, 7, 8 }, { 3, 1, 2 }, { 6, 4, 5 } }, shifted);
            AssertMatrix(values, Call("ifftshift", shifted));
            // For 2 rows and 3 columns ifftshift rotates each axis left by 1, that is 2 / 2 and 3
            // / 2 rounded down.
            AssertMatrix(new NComplex[,] { { 5, 6, 4 }, { 2, 3, 1 } }, Call("ifftshift", Matrix(new NComplex[,] { { 1, 2, 3 }, { 4, 5, 6 } })));
        }
    }
}
