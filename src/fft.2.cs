using System;
using SharpFFTPACK;
using SMath.Controls;
using SMath.Math;
using SMath.Math.Numeric;
using SMath.Manager;

namespace FFTPACK.Functions
{
    /// <summary>
    /// fft function for smath studio
    /// </summary>
    public static class fft
    {
        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        public static string SMathStudioFunctionName = "fft";

        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        /// <returns></returns>
        public static TermInfo GetTermInfo1()
        {
            return new TermInfo(
                SMathStudioFunctionName,
                TermType.NotReservedWord,
                "One-dimensional forward Fast Fourier Transform.",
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
                "One-dimensional \"2:number\"-point forward Fast Fourier Transform of \"1:matrix\" input. If \"2:number\" is smaller than the length of the input, the input is cropped; if it is larger, the input is padded with zeros.",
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
                "One-dimensional \"2:number\"-point forward Fast Fourier Transform of \"1:matrix\" input and \"3:string\" output normalization. If \"2:number\" is smaller than the length of the input, the input is cropped; if it is larger, the input is padded with zeros.",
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
            // Accepts one to three arguments; any larger count is left to the host.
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
            // Anything that does not evaluate to a matrix is rejected before any length is read.
            if (_value == null)
            {
                throw new GeneralException(Errors.ArgumentMustBeMatrix1);
            }

            // throw extra arguments
            if (value.ArgsCount > 3)
            {
                throw new Exception("Too many arguments.");
            }

            // set length of input
            int n = _value.unit.GetLength(0);

            // Without a third argument, or with any text other than "ortho", the output is left
            // unscaled.
            NormType norm = NormType.None;
            if (value.ArgsCount > 1)
            {
                // get transformed length
                var temp = SMath.Math.Decision.NumericCalculation(value.Items[1], context);
                var tempTMat = temp.obj as TMatrix;
                var tempTNum = temp.obj as TNumber;
                var tempTSys = temp.obj as TSystem;
                double length;

                // The length may arrive as a 1x1 matrix, a one-element system or a plain number;
                // every other type is rejected.
                if (tempTMat != null)
                {
                    if (tempTMat.unit.Length != 1)
                    {
                        throw new Exception("Transform length must be a scalar.");
                    }

                    length = tempTMat.unit[0].obj.ToDouble();
                }
                else if (tempTSys != null)
                {
                    if (tempTSys.matrix.Length != 1)
                    {
                        throw new Exception("Transform length must be a scalar.");
                    }

                    length = tempTSys.matrix[0].obj.ToDouble();
                }
                else if (tempTNum != null)
                {
                    length = tempTNum.ToDouble();
                }
                else
                {
                    throw new GeneralException(Errors.ArgumentMustBeReal1);
                }

                // NaN, negative and fractional lengths are rejected; zero keeps the input length.
                if (double.IsNaN(length) || length < 0 || Math.Abs(length - (int)length) > double.Epsilon)
                {
                    throw new Exception("Length of transformed axis must be positive integer.");
                }

                if ((int)length > 0)
                {
                    n = (int)length;
                }

                if (value.ArgsCount > 2)
                {
                    // The text is compared after quotes and spaces are removed and case is folded,
                    // so "Ortho" and " ortho " both select orthonormal scaling.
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

            // input matrix dimension
            int inDim = _value.unit.GetLength(1);
            // A two-column matrix holds the real parts and the imaginary parts; one column is read as
            // complex entries.
            if (inDim > 2)
            {
                throw new Exception("Input matrix must have a maximum dimension of 2.");
            }

            // build input complex vector
            var input = new Complex[n];
            // The copy stops at the shorter of n and the input rows, so a larger n leaves zeros at
            // the end (padding) and a smaller n crops the input.
            if (inDim == 2)
            {
                for (int i = 0; i < System.Math.Min(n, _value.unit.GetLength(0)); i++)
                {
                    input[i] = new Complex(_value[i, 0].obj.ToDouble(), _value[i, 1].obj.ToDouble());
                }
            }
            else
            {
                for (int i = 0; i < System.Math.Min(n, _value.unit.GetLength(0)); i++)
                {
                    input[i] = new Complex(_value.unit[i, 0].Re().obj.ToDouble(), _value.unit[i, 0].Im().obj.ToDouble());
                }
            }

            // build FFT object
            ComplexDoubleFFT fft = new ComplexDoubleFFT(n);
            // calculate forward
            fft.ft(input);

            TNumber[,] numbers = new TNumber[n, 1];
            for (int i = 0; i < n; i++)
            {
                numbers[i, 0] = new TComplex(input[i].Re, input[i].Im);
            }

            // Orthonormal output divides by sqrt(n), e.g. 2 for n = 4; otherwise the result is left
            // unscaled, so that ifft, which divides by n, returns the input.
            if (norm == NormType.Ortho)
            {
                result = Entry.Create(
                    (
                    new TMatrix(numbers) /
                    (TComplex)System.Math.Sqrt(n)
                     ).obj.ToTerms());
            }
            else
            {
                result = Entry.Create(
                    (
                    new TMatrix(numbers) /
                    (TComplex)1
                     ).obj.ToTerms());
            }

            // success
            return true;
        }
    }
}
