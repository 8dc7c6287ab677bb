/*
 * Computes the forward FFT of real samples for SMath Studio. TryEvaluateExpression reads the real
 * part of the first column and crops it, or pads it with zeros, to n points, where n is the row
 * count or the second argument. RealDoubleFFT.ft then returns complex values. A one-column input
 * gives one column of complex numbers, and a two-column input gives separate real and imaginary
 * columns. The values are divided by fft.NormFactor, or by its square root for "ortho".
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
    /// rfft function for smath studio
    /// </summary>
    public static class rfft
    {
        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        public static string SMathStudioFunctionName = "rfft";

        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        /// <returns></returns>
        public static TermInfo GetTermInfo1()
        {
            return new TermInfo(
                SMathStudioFunctionName,
                TermType.NotReservedWord,
                "One-dimensional forward Fast Fourier Transform for real input.",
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
                "One-dimensional \"2:number\"-point forward Fast Fourier Transform of \"1:matrix\" real input. If \"2:number\" is smaller than the length of the input, the input is cropped; if it is larger, the input is padded with zeros.",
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
                "One-dimensional \"2:number\"-point forward Fast Fourier Transform of \"1:matrix\" real input and \"3:string\" output normalization. If \"2:number\" is smaller than the length of the input, the input is cropped; if it is larger, the input is padded with zeros.",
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
            // Claims calls named rfft with one to three arguments.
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
            // cols only picks the output layout below; three or more columns throw.
            int cols = _value.unit.GetLength(1);

            // output point number
            int n = rows;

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
                    // E.g. a length of 8 on a 5-row input transforms the 5 samples followed by 3
                    // zeros.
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

            // Only one- and two-column inputs are transformed.
            if (cols < 3)
            {
                // The array is sized to n, so entries beyond the copied rows stay zero.
                double[] input = new double[n];
                // input vector length
                int N = System.Math.Min(rows, n);

                // N = min(rows, n) crops the input when n is smaller, e.g. 3 of 5 rows.
                for (int i = 0; i < N; i++)
                {
                    // Only the real part of column 0 is read; in the two-column layout the second
                    // column is not used as input.
                    input[i] = _value.unit[i, 0].Re().obj.ToDouble();
                }

                // build FFT object
                RealDoubleFFT fft = new RealDoubleFFT(n);

                // calculate forward
                Complex[] results;

                // ft returns the complex coefficients through an out array whose length sets the
                // row count of the output.
                fft.ft(input, out results);

                TNumber[,] numbers;

                if (cols == 2)
                {
                    // The two-column output keeps real parts in column 0 and imaginary parts in
                    // column 1, the same layout that irfft reads in its two-column branch.
                    numbers = new TNumber[results.Length, cols];
                    for (int i = 0; i < results.Length; i++)
                    {
                        numbers[i, 0] = new TDouble(results[i].Re);
                        numbers[i, 1] = new TDouble(results[i].Im);
                    }
                }
                else
                {
                    // The one-column output holds each coefficient as a complex number.
                    numbers = new TNumber[results.Length, 1];
                    for (int i = 0; i < results.Length; i++)
                    {
                        numbers[i, 0] = new TComplex(results[i].Re, results[i].Im);
                    }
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
            }
            else
            {
                // Inputs with three or more columns throw.
                throw new GeneralException(Errors.OnlyVectorsOrMatricesWith2Rows);
            }

            // success
            return true;
        }
    }
}
