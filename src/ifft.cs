/*
 * Computes a one-dimensional backward FFT of a worksheet matrix, with the same argument handling
 * and input layouts as fft but a backward transform and scaled output. TryEvaluateExpression
 * evaluates the first argument to a matrix and reads an optional length and normalization text. It
 * copies the cropped or zero-padded input into a buffer, runs bt on it in place, and divides the
 * output by ft.NormFactor, or by its square root for ortho. A one-column input holds complex
 * samples; a two-column input holds real and imaginary parts side by side.
 */
using System;
using SMath.Manager;
using SMath.Math;
using SMath.Math.Numeric;
using SharpFFTPACK;

namespace FFTPACK.Functions
{
    public static class ifft
    {
        public static string SMathStudioFunctionName = "ifft";

        public static TermInfo GetTermInfo1()
        {
            return new TermInfo(SMathStudioFunctionName, TermType.Function,
                "One-dimensional backward Fast Fourier Transform.", FunctionSections.Normal, true,
                new[] { new ArgumentInfo(ArgumentSections.Vector) });
        }

        public static TermInfo GetTermInfo2()
        {
            return new TermInfo(SMathStudioFunctionName, TermType.Function,
                "One-dimensional \"2:number\"-point backward Fast Fourier Transform of \"1:matrix\" input. If \"2:number\" is smaller than the length of the input, the input is cropped; if it is larger, the input is padded with zeros.", FunctionSections.Normal, true,
                new[] { new ArgumentInfo(ArgumentSections.Vector), new ArgumentInfo(ArgumentSections.Number) });
        }

        public static TermInfo GetTermInfo3()
        {
            return new TermInfo(SMathStudioFunctionName, TermType.Function,
                "One-dimensional \"2:number\"-point backward Fast Fourier Transform of \"1:matrix\" input and \"3:string\" output normalization. If \"2:number\" is smaller than the length of the input, the input is cropped; if it is larger, the input is padded with zeros.", FunctionSections.Normal, true,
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
            
            // Rows are samples. Only one or two columns are accepted, and that is checked after
            // argument parsing.
            var len1 = matrix1.unit.GetLength(0);
            var len2 = matrix1.unit.GetLength(1);

            //defaults
            var fftN = len1;
            var normtype = NormType.None;

            //parse 2nd arg
            if (value.ArgsCount > 1)
            {
                var argument2 = Decision.NumericCalculation(value.Items[1], context).obj.ToDouble();
                // A negative, NaN or fractional length throws; 3.0 passes because its fractional
                // part is zero.
                if (Double.IsNaN(argument2) || argument2 < 0 || Math.Abs(argument2 - (int)argument2) > Double.Epsilon)
                    throw new Exception("Length of transformed axis must be positive integer.");
                // A length of 0 passes validation but keeps the input row count.
                if ((int)argument2 > 0) fftN = (int)argument2;
                if (value.ArgsCount > 2)
                {
                    var argument3 = Decision.NumericCalculation(value.Items[2], context).obj as TDouble;
                    // The normalization text is compared without quotes or spaces and in lower
                    // case; anything but ortho leaves the default scaling.
                    if ((argument3 != null) && argument3.isText && (argument3.Text.Replace("\"", "").Replace(" ", "").ToLowerInvariant() == "ortho"))
                        normtype = NormType.Ortho;
                }
            }

            var ft = new ComplexDoubleFFT(fftN);

            TNumber[,] res;
            if (len2 == 1)
            {//for 1d
                Complex[] dat2 = new Complex[fftN];

                // Rows past fftN are cropped. Buffer entries past the input length keep their
                // defaults as zero padding, so 3 rows into fftN = 5 leaves entries 3 and 4
                // untouched.
                for (var i = 0; i < Math.Min(len1, fftN); i++)
                {
                    dat2[i].Re = matrix1.unit[i, 0].Re().obj.ToDouble();
                    dat2[i].Im = matrix1.unit[i, 0].Im().obj.ToDouble();
                }
                // bt overwrites dat2 with the transformed values.
                ft.bt(dat2);
                res = new TNumber[fftN, 1];
                for (var i = 0; i < fftN; i++)
                {
                    res[i, 0] = new TComplex(dat2[i].Re, dat2[i].Im);
                }
            } else if (len2 == 2) {//for real and imaginary columns
                // Interleaved layout: sample i occupies 2i for the real part and 2i + 1 for the
                // imaginary part.
                double[] dat2 = new double[fftN * 2];

                for (var i = 0; i < Math.Min(len1, fftN); i++)
                {
                    dat2[2 * i] = matrix1.unit[i, 0].obj.ToDouble();
                    dat2[2 * i + 1] = matrix1.unit[i, 1].obj.ToDouble();
                    // A NaN from either column stops the call with the real-numbers error.
                    if (Double.IsNaN(dat2[2 * i]) || Double.IsNaN(dat2[2 * i + 1]))
                        throw new Exception("Only real numbers allowed.");
                }
                ft.bt(dat2);
                res = new TNumber[fftN, 2];
                for (var i = 0; i < fftN; i++)
                {
                    res[i, 0] = dat2[2 * i];
                    res[i, 1] = dat2[2 * i + 1];
                }
            } else
                throw new GeneralException(Errors.WrongArgumentType);

            // Ortho uses the same sqrt(ft.NormFactor) divisor as fft's ortho path, so both
            // directions are scaled equally. The default path divides by the full NormFactor,
            // while fft's default divides by nothing.
            if (normtype == NormType.Ortho)
                result = Entry.Create((new TMatrix(res) / new TComplex(Math.Sqrt(ft.NormFactor))).obj.ToTerms());
            else 
                result = Entry.Create((new TMatrix(res) / new TComplex(ft.NormFactor)).obj.ToTerms());

            return true;
        }
    }
}
