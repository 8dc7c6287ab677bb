/*
 * Turns a half spectrum back into real samples for SMath Studio with the backward real FFT.
 * TryEvaluateExpression takes either a one-column vector of complex values or a two-column matrix
 * of real and imaginary parts, and chooses the output length n from the row count or from the
 * second argument. It copies the first n/2 + 1 points (even n) or (n + 1)/2 points (odd n) into a
 * Complex array with zero padding, and RealDoubleFFT.bt turns them into real results. These are
 * divided by the NormFactor that RealDoubleFFT reports, or by its square root for "ortho".
 */
using System;
using SharpFFTPACK;
using SMath.Controls;
using SMath.Math;
using SMath.Math.Numeric;
using SMath.Manager;

namespace FFTPACK.Functions
{
    /// <summary>
    /// irfft function for smath studio
    /// </summary>
    public static class irfft
    {
        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        public static string SMathStudioFunctionName = "irfft";

        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        /// <returns></returns>
        public static TermInfo GetTermInfo1()
        {
            return new TermInfo(
                SMathStudioFunctionName,
                TermType.NotReservedWord,
                "One-dimensional backward Fast Fourier Transform for real input.",
                FunctionSections.Functions,
                true,
                new ArgumentInfo(ArgumentSections.ArgVector));
        }

        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        /// <returns></returns>
        public static TermInfo GetTermInfo2()
        {
            return new TermInfo(
                SMathStudioFunctionName,
                TermType.NotReservedWord,
                "One-dimensional \"2:number\"-point backward Fast Fourier Transform of \"1:matrix\" real input. Since (\"2:number\"/2)+1 input points are needed to have \"2:number\" output points, the input will be cropped or padded with zeros.",
                FunctionSections.Functions,
                true,
                new ArgumentInfo(ArgumentSections.ArgVector),
                new ArgumentInfo(ArgumentSections.ArgPoint));
        }

        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        /// <returns></returns>
        public static TermInfo GetTermInfo3()
        {
            return new TermInfo(
                SMathStudioFunctionName,
                TermType.NotReservedWord,
                "One-dimensional \"2:number\"-point backward Fast Fourier Transform of \"1:matrix\" real input and \"3:string\" output normalization. Since (\"2:number\"/2)+1 input points are needed to have \"2:number\" output points, the input will be cropped or padded with zeros.",
                FunctionSections.Functions,
                true,
                new ArgumentInfo(ArgumentSections.ArgVector),
                new ArgumentInfo(ArgumentSections.ArgPoint),
                new ArgumentInfo(ArgumentSections.ArgStr));
        }

        /// <summary>
        /// is support the entry
        /// </summary>
        /// <param name="value">Entry</param>
        /// <returns>true if the entry is supported</returns>
        public static bool IsSupport(Entry value)
        {
            // Claims calls named irfft with one to three arguments; other counts leave the entry
            // unclaimed.
            return
                value.ArgsCount > 0 && value.ArgsCount < 4 &&
                value.Text == SMathStudioFunctionName;
        }

        /// <summary>
        /// try to evaluate the expression
        /// </summary>
        /// <param name="value">Entry</param>
        /// <param name="context">Store</param>
        /// <param name="result">Entry</param>
        /// <returns>true if the entry was evaluated</returns>
        public static bool TryEvaluateExpression(Entry value, Store context, out Entry result)
        {
            // get input vector
            TMatrix _value = SMath.Math.Decision.NumericCalculation(value.Items[0], context).obj as TMatrix;
            if (_value == null)
            {
                // A non-matrix first argument throws rather than returning false.
                throw new GeneralException(Errors.ArgumentMustBeMatrix1);
            }

            // matrix dimensions
            int rows = _value.unit.GetLength(0);
            // cols selects the input layout below: one complex column, or two columns of real and
            // imaginary parts, and more columns throw. The default output length is (rows - 1) *
            // 2, e.g. 5 rows give 8 points and a single row gives 0.
            int cols = _value.unit.GetLength(1);

            // output point number
            int n = (rows - 1) * 2;

            NormType norm = NormType.None;
            if (value.ArgsCount > 1)
            {
                // get transformed length
                double d = SMath.Math.Decision.NumericCalculation(value.Items[1], context).obj.ToDouble();

                if (double.IsNaN(d) || d < 0 || Math.Abs(d - (int)d) > double.Epsilon)
                {
                    throw new Exception("Length of transformed axis must be positive integer.");
                }
                else if ((int)d > 0)
                {
                    n = (int)d;
                }

                if (value.ArgsCount > 2)
                {
                    // Quotes and spaces are removed and the text is lowercased before the
                    // comparison; a non-text value or other text keeps NormType.None.
                    var normArgument = SMath.Math.Decision.NumericCalculation(value.Items[2], context).obj as TDouble;
                    // get output normalization
                    if (
                        normArgument != null &&
                        normArgument.isText &&
                        normArgument.Text.Replace("\"", "").Replace(" ", "").ToLowerInvariant() == "ortho")
                    {
                        norm = NormType.Ortho;
                    }
                }
            }

            // build FFT object
            RealDoubleFFT fft = new RealDoubleFFT(n);

            // The column count of the output depends on the input layout and is set in one of the
            // two branches below.
            TNumber[,] numbers;

            // Input points used for n outputs: n = 8 gives 5, n = 7 gives 4.
            int N = (n % 2 == 0) ? ((n / 2) + 1) : ((n + 1) / 2);
            // Points beyond the copied rows stay zero, so a short input is padded, and rows past N
            // are cropped.
            Complex[] input = new Complex[N];

            if (cols == 1)
            {
                for (int i = 0; i < System.Math.Min(rows, N); i++)                 
                {
                    // With one column, each entry is split into its real and imaginary parts.
                    input[i].Re = _value.unit[i, 0].Re().obj.ToDouble();
                    input[i].Im = _value.unit[i, 0].Im().obj.ToDouble();
                }

                double[] _results;
                // bt returns the real samples through an out array, and the output matrix is sized
                // from its length.
                fft.bt(input, out _results);

                numbers = new TNumber[_results.Length, 1];
                for (int i = 0; i < _results.Length; i++)
                {
                    numbers[i, 0] = new TDouble(_results[i]);
                }
                    
            }
            else if (cols == 2)
            {
                for (int i = 0; i < System.Math.Min(rows, N); i++)
                {
                    input[i].Re = _value.unit[i, 0].obj.ToDouble();
                    input[i].Im = _value.unit[i, 1].obj.ToDouble();

                    // In the two-column layout each cell must give a number, and a NaN from either
                    // column throws.
                    if (double.IsNaN(input[i].Re) || double.IsNaN(input[i].Im))
                    {
                        throw new Exception("Only real numbers allowed.");
                    }
                }

                
                double[] _results;
                fft.bt(input, out _results);

                // The two-column layout is kept in the output: samples in column 0 and zeros in
                // column 1.
                numbers = new TNumber[_results.Length, 2];
                for (int i = 0; i < _results.Length; i++)
                {
                    numbers[i, 0] = new TDouble(_results[i]);
                    numbers[i, 1] = new TDouble(0.0);
                }
            }
            else
            {
                // Inputs with more than two columns throw.
                throw new GeneralException(Errors.OnlyVectorsOrMatricesWith2Rows);
            }

            // Ortho divides by the square root of fft.NormFactor; otherwise the division is by
            // NormFactor itself.
            if (norm == NormType.Ortho)
            {
                result = Entry.Create(
                    (
                    new TMatrix(numbers) /
                    (TComplex)System.Math.Sqrt(fft.NormFactor)
                     ).obj.ToTerms());
            }
            else
            {
                result = Entry.Create(
                    (
                    new TMatrix(numbers) /
                    (TComplex)fft.NormFactor
                     ).obj.ToTerms());
            }

            // success
            return true;
        }
    }
}
