/*
 * Computes a two-dimensional forward FFT of a worksheet matrix as row transforms followed by
 * column transforms. TryEvaluateExpression evaluates the first argument to a matrix and reads
 * optional per-axis lengths and a normalization text. It copies the input into a fftN1 × fftN2
 * complex grid with cropping or zero padding, transforms every row in place in that grid, then
 * transforms every column and writes the result matrix. The row pass must finish before the column
 * pass, because the columns read the row-transformed values.
 */
using System;
using SMath.Manager;
using SMath.Math;
using SMath.Math.Numeric;
using SharpFFTPACK;

namespace FFTPACK.Functions
{
    public static class fft2
    {
        public static string SMathStudioFunctionName = "fft2";

        public static TermInfo GetTermInfo1()
        {
            return new TermInfo(SMathStudioFunctionName, TermType.Function,
                "Two-dimensional forward Fast Fourier Transform.", FunctionSections.Normal, true,
                new[] { new ArgumentInfo(ArgumentSections.Vector) });
        }

        public static TermInfo GetTermInfo2()
        {
            return new TermInfo(SMathStudioFunctionName, TermType.Function,
                "Two-dimensional \"2:number\"-points forward Fast Fourier Transform of \"1:matrix\" input. If \"2:number\" values are smaller than the length of the input, the input is cropped; if are larger, the input is padded with zeros.", FunctionSections.Normal, true,
                new[] { new ArgumentInfo(ArgumentSections.Vector), new ArgumentInfo(ArgumentSections.Number) });
        }

        public static TermInfo GetTermInfo3()
        {
            return new TermInfo(SMathStudioFunctionName, TermType.Function,
                "Two-dimensional \"2:number\"-points forward Fast Fourier Transform of \"1:matrix\" input and \"3:string\" output normalization. If \"2:number\" values are smaller than the length of the input, the input is cropped; if are larger, the input is padded with zeros.", FunctionSections.Normal, true,
                new[] { new ArgumentInfo(ArgumentSections.Vector), new ArgumentInfo(ArgumentSections.Number), new ArgumentInfo(ArgumentSections.String) });
        }

        public static bool IsSupport(Entry value)
        {
            return value.ArgsCount > 0 && value.ArgsCount < 4 && value.Text == SMathStudioFunctionName;
        }

        public static bool TryEvaluateExpression(Entry value, Store context, out Entry result)
        {
            // get matrix from 1st argument
            var matrix1 = Decision.NumericCalculation(value.Items[0], context).obj as TMatrix;
            // check that the argument is a matrix
            if (matrix1 == null)
                throw new GeneralException(Errors.WrongFirstArgumentType);

            var len1 = matrix1.unit.GetLength(0);
            var len2 = matrix1.unit.GetLength(1);

            //defaults
            var fftN1 = len1;
            var fftN2 = len2;
            var normtype = NormType.None;
            TNumber arg;
            double argN2, argN1;

            //parse 2nd arg
            if (value.ArgsCount > 1)
            {
                arg = Decision.NumericCalculation(value.Items[1], context);
                var xmat = arg.obj as TMatrix;
                if (xmat != null)
                {
                    // The lengths can come as a two-element row or column matrix, as a two-element
                    // system, or as one number used for both axes. A matrix with any other element
                    // count is rejected.
                    if (xmat.unit.Length != 2) throw new Exception("Use a length value for each transformed axis.");
                    // The first element sets fftN2, the column count, and the second sets fftN1,
                    // the row count. For example, the pair (8, 4) gives a grid of 4 rows by 8
                    // columns.
                    argN2 = xmat[0, 0].obj.ToDouble();
                    // A 1 × 2 row vector has its second value at [0, 1]; otherwise the matrix is 2
                    // × 1 and the second value sits at [1, 0].
                    argN1 = xmat.unit.GetLength(1) == 2 ? xmat[0, 1].obj.ToDouble() : xmat[1, 0].obj.ToDouble();
                }
                else
                {
                    var xsys = arg.obj as TSystem;
                    if (xsys != null)
                    {
                        if (xsys.matrix.Length != 2) throw new Exception("Use a length value for each transformed axis.");
                        argN2 = xsys.matrix[0].obj.ToDouble();
                        argN1 = xsys.matrix[1].obj.ToDouble();
                    }
                    else
                    {
                        argN2 = arg.obj.ToDouble();
                        argN1 = argN2;
                    }
                }
                // Each length must be a non-negative whole number. A zero leaves that axis at its
                // input size, so (0, 16) changes only the row count.
                if (Double.IsNaN(argN2) || Double.IsNaN(argN1) || argN2 < 0 || argN1 < 0 ||
                    Math.Abs(argN2 - (int)argN2) > Double.Epsilon || Math.Abs(argN1 - (int)argN1) > Double.Epsilon)
                    throw new Exception("Length of transformed axes must be positive integers.");
                if ((int)argN2 > 0) fftN2 = (int)argN2;
                if ((int)argN1 > 0) fftN1 = (int)argN1;
                if (value.ArgsCount > 2)
                {
                    var argument3 = Decision.NumericCalculation(value.Items[2], context).obj as TDouble;
                    // The text is matched after stripping quotes and spaces and lowercasing; only
                    // ortho changes the scaling.
                    if ((argument3 != null) && argument3.isText && (argument3.Text.Replace("\"", "").Replace(" ", "").ToLowerInvariant() == "ortho"))
                        normtype = NormType.Ortho;
                }
            }

            var dat = new Complex[fftN1, fftN2];
            // Only the overlap of the input and the grid is copied. Cells outside it keep their
            // default values, which pads with zeros.
            var minp = Math.Min(len1, fftN1);
            var minq = Math.Min(len2, fftN2);
            for (var p = 0; p < minp; p++)
            for (var q = 0; q < minq; q++)
            {
                dat[p, q].Im = matrix1[p, q].Im().obj.ToDouble();
                dat[p, q].Re = matrix1[p, q].Re().obj.ToDouble();
            }
            // One plan and one scratch row of length fftN2 are reused for every row. Each row is
            // fully copied in before its transform, so no values carry over from one row to the
            // next.
            var ft = new ComplexDoubleFFT(fftN2);
            Complex[] dat2 = new Complex[fftN2];
            for (var p = 0; p < fftN1; p++)
            {
                for (var q = 0; q < fftN2; q++) dat2[q] = dat[p, q];

                ft.ft(dat2);

                for (var q = 0; q < fftN2; q++) dat[p, q] = dat2[q];
            }
            TNumber[,] res = new TNumber[fftN1, fftN2];
            // A new plan and a scratch column of length fftN1 replace the row-length ones before
            // the column pass.
            ft = new ComplexDoubleFFT(fftN1);
            dat2 = new Complex[fftN1];
            for (var q = 0; q < fftN2; q++)
            {
                for (var p = 0; p < fftN1; p++) dat2[p] = dat[p, q];

                ft.ft(dat2);

                // The column results go straight into res as complex terms, so afterwards dat
                // still holds only the row-transformed data.
                for (var p = 0; p < fftN1; p++) res[p, q] = new TComplex(dat2[p].Re, dat2[p].Im);
            }

            // Ortho divides by sqrt(fftN1·fftN2), for example sqrt(32) for a 4 × 8 grid; otherwise
            // the result is unscaled.
            if (normtype == NormType.Ortho)
                result = Entry.Create((new TMatrix(res) / new TComplex(Math.Sqrt(fftN2 * fftN1))).obj.ToTerms());
            else
                result = Entry.Create(new TMatrix(res).ToTerms());

            return true;
        }
    }
}
