/*
 * Computes the two-dimensional forward FFT of a matrix for SMath Studio. The three GetTermInfo
 * methods describe the one-, two- and three-argument forms, IsSupport claims calls named fft2 with
 * one to three arguments, and TryEvaluateExpression does the work. It reads the matrix, an
 * optional size for each axis and an optional normalization text, and copies the input into an N
 * by M complex grid with cropping or zero padding. It then transforms every row and then every
 * column with ComplexDoubleFFT, and returns the grid as a matrix, divided by sqrt(N * M) for
 * "ortho".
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
    /// fft2 function for smath studio
    /// </summary>
    public static class fft2
    {
        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        public static string SMathStudioFunctionName = "fft2";

        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        /// <returns></returns>
        public static TermInfo GetTermInfo1()
        {
            return new TermInfo(
                SMathStudioFunctionName,
                TermType.NotReservedWord,
                "Two-dimensional forward Fast Fourier Transform.",
                FunctionSections.Functions,
                true,
                new ArgumentInfo(ArgumentSections.ArgMatrix));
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
                "Two-dimensional \"2:number\"-points forward Fast Fourier Transform of \"1:matrix\" input. If \"2:number\" values are smaller than the length of the input, the input is cropped; if are larger, the input is padded with zeros.",
                FunctionSections.Functions,
                true,
                new ArgumentInfo(ArgumentSections.ArgMatrix),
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
                "Two-dimensional \"2:number\"-points forward Fast Fourier Transform of \"1:matrix\" input and \"3:string\" output normalization. If \"2:number\" values are smaller than the length of the input, the input is cropped; if are larger, the input is padded with zeros.",
                FunctionSections.Functions,
                true,
                new ArgumentInfo(ArgumentSections.ArgMatrix),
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
            // An argument count outside 1 to 3 makes this false, so the dispatcher returns false
            // rather than calling TryEvaluateExpression.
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
            // A first argument that is not a matrix throws instead of returning false.
            if (_value == null)
            {
                throw new GeneralException(Errors.ArgumentMustBeMatrix1);
            }

            // matrix dimensions
            int n = _value.unit.GetLength(0);
            // n rows and m columns of the input; N and M below are the grid size after the
            // optional size argument.
            int m = _value.unit.GetLength(1);

            int N = n;
            int M = m;

            NormType norm = NormType.None;
            if (value.ArgsCount > 1)
            {
                // The size may be a two-element matrix, a two-element system, or one number used
                // for both axes; anything else throws.
                var _n = SMath.Math.Decision.NumericCalculation(value.Items[1], context);
                var _nV = _n.obj as TMatrix;
                double first;
                double second;

                if (_nV != null)
                {
                    // unit.Length counts all elements, so both a 1 by 2 and a 2 by 1 matrix pass,
                    // while a 2 by 2 matrix does not.
                    if (_nV.unit.Length != 2)
                    {
                        throw new Exception("Use a length value for each transformed axis.");
                    }

                    first = _nV[0, 0].obj.ToDouble();
                    // A row vector keeps its second value at [0, 1], a column vector at [1, 0].
                    second = _nV.unit.GetLength(1) > 1 ? _nV[0, 1].obj.ToDouble() : _nV[1, 0].obj.ToDouble();
                }
                else
                {
                    var _nS = _n.obj as TSystem;
                    if (_nS != null)
                    {
                        if (_nS.matrix.Length != 2)
                        {
                            throw new Exception("Use a length value for each transformed axis.");
                        }

                        first = _nS.matrix[0].obj.ToDouble();
                        second = _nS.matrix[1].obj.ToDouble();
                    }
                    else
                    {
                        var _nD = _n.obj as TDouble;
                        if (_nD != null)
                        {
                            // One number sets both axes, e.g. 8 gives an 8 by 8 grid.
                            first = _nD.D;
                            second = first;
                        }
                        else
                        {
                            throw new GeneralException(Errors.ArgumentMustBeReal1);
                        }
                    }
                }

                // NaN, negative and fractional lengths are rejected; a zero keeps the input size on
                // that axis.
                if (double.IsNaN(first) || double.IsNaN(second) || first < 0 || second < 0 || Math.Abs(first - (int)first) > double.Epsilon || Math.Abs(second - (int)second) > double.Epsilon)
                {
                    throw new Exception("Length of transformed axes must be positive integers.");
                }

                // first sets the row count N and second the column count M; e.g. [3; 0] on a 5 by
                // 4 input gives a 3 by 4 grid.
                if ((int)first > 0)
                {
                    N = (int)first;
                }

                if ((int)second > 0)
                {
                    M = (int)second;
                }

                if (value.ArgsCount > 2)
                {
                    // The text is compared after removing quotes and spaces and lowercasing, so
                    // "Ortho" or " ORTHO " select orthonormal scaling; a non-text value or any
                    // other text leaves NormType.None.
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

            // build input complex array
            Complex[,] values = new Complex[N, M];
            // Only the overlap of input and grid is copied; the other cells keep the default
            // Complex with zero real and imaginary parts, so a larger grid is zero-padded and a
            // smaller one crops. E.g. a 5 by 4 input with size [3; 6] copies a 3 by 4 block and
            // leaves columns 4 and 5 zero.
            int maxN = System.Math.Min(n, N);
            int maxM = System.Math.Min(m, M);
            for (int i = 0; i < maxN; i++)
            {
                for (int j = 0; j < maxM; j++)
                {
                    // values[i, j] is an array element, so setting its fields updates the grid in
                    // place.
                    values[i, j].Im = _value[i, j].Im().obj.ToDouble();
                    values[i, j].Re = _value[i, j].Re().obj.ToDouble();
                }
            }

            // FFT of each row
            for (int i = 0; i < N; i++)
            {
                // Each row is copied into a one-dimensional array of length M because
                // ComplexDoubleFFT works on such arrays; the result is read back from tempR, so ft
                // transforms in place.
                Complex[] tempR = new Complex[M];
                for (int j = 0; j < M; j++)
                {
                    tempR[j] = values[i, j];
                }

                // build FFT object
                ComplexDoubleFFT _fft = new ComplexDoubleFFT(M);
                // calculate forward
                _fft.ft(tempR);

                // The write-back must finish before the column pass, which needs the
                // row-transformed values to produce the two-dimensional transform.
                for (int j = 0; j < M; j++)
                {
                    values[i, j] = tempR[j];
                }
            }

            // FFT of each column
            TNumber[,] numbers = new TNumber[N, M];
            // The column pass reads from the grid and writes its output straight into numbers,
            // which becomes the result matrix.
            for (int i = 0; i < M; i++)
            {
                Complex[] tempC = new Complex[N];
                for (int j = 0; j < N; j++)
                {
                    tempC[j] = values[j, i];
                }

                // build FFT object
                ComplexDoubleFFT _fft = new ComplexDoubleFFT(N);
                // calculate forward
                _fft.ft(tempC);

                for (int j = 0; j < N; j++)
                {
                    numbers[j, i] = new TComplex(tempC[j].Re, tempC[j].Im);
                }
            }
            
            // Orthonormal scaling divides by sqrt(M * N), e.g. 4 for a 4 by 4 grid; otherwise the
            // division by 1 leaves the sums unscaled, while ifft2 by default divides by M * N.
            if (norm == NormType.Ortho)
            {
                result = Entry.Create(
                    (
                    new TMatrix(numbers) /
                    (TComplex)System.Math.Sqrt(M * N)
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
