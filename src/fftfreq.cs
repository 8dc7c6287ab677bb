/*
 * Builds the column of sample frequencies that matches an n-point transform: the non-negative
 * indices first, then the negative ones, all divided by n times the sample spacing.
 * TryEvaluateExpression reads n and an optional spacing d, which defaults to 1.
 */
using System;
using SMath.Manager;
using SMath.Math;
using SMath.Math.Numeric;

namespace FFTPACK.Functions
{
    public class fftfreq
    {
        public static string SMathStudioFunctionName = "fftfreq";

        public static TermInfo GetTermInfo1()
        {
            return new TermInfo(SMathStudioFunctionName, TermType.Function,
                "Return the Discrete Fourier Transform sample frequencies for a \"1:number\" window length.", FunctionSections.Normal, true,
                new[] { new ArgumentInfo(ArgumentSections.Number) });
        }

        public static TermInfo GetTermInfo2()
        {
            return new TermInfo(SMathStudioFunctionName, TermType.Function,
                "Return the Discrete Fourier Transform sample frequencies for a \"1:number\" window length with \"2:number\" sample spacing.", FunctionSections.Normal, true,
                new[] { new ArgumentInfo(ArgumentSections.Number), new ArgumentInfo(ArgumentSections.Number) });
        }

        public static bool IsSupport(Entry value)
        {
            return value.ArgsCount > 0 && value.ArgsCount <= 2 && value.Text == SMathStudioFunctionName;
        }

        public static bool TryEvaluateExpression(Entry value, Store context, out Entry result)
        {
            // get window length and optional sample spacing
            var arg1 = Decision.NumericCalculation(value.Items[0], context);
            var arg2 = value.ArgsCount == 2 ? Decision.NumericCalculation(value.Items[1], context) : (TNumber)1.0;

            var n = arg1.obj.ToDouble();
            // n must be a non-negative whole number, and d must be strictly positive.
            if (Double.IsNaN(n) || n < 0 || Math.Abs(n - (int)n) > Double.Epsilon)
                throw new Exception("Length of window must be positive integer.");
            var d = arg2.obj.ToDouble();
            if (Double.IsNaN(d) || d <= 0)
                throw new Exception("Sample spacing must be positive real.");
            
            var res = new TMatrix(new TNumber[(int)n, 1]);

            // Odd n: for n = 5, nn = 2 gives 0, 1, 2, then res[3] = −2 and res[4] = −1.
            if (n % 2 > Double.Epsilon)
            {
                var nn = (int)((n - 1) / 2);
                for (var index = 0; index <= nn; index++)
                    res[index, 0] = (TNumber)index;
                for (var index = nn; index > 0; index--)
                    res[(int)n - index, 0] = (TNumber)(-index);
            }
            else
            {
                // Even n: for n = 4, nn = 2 gives 0, 1, then res[2] = −2 and res[3] = −1. The most
                // negative index therefore sits right after the positive ones.
                var nn = (int)(n / 2);
                for (var index = 0; index < nn; index++)
                    res[index, 0] = (TNumber)index;
                for (var index = nn; index > 0; index--)
                    res[(int)n - index, 0] = (TNumber)(-index);
            }

            // Each index is divided by n·d, so n = 4 and d = 1 yield 0, 0.25, −0.5, −0.25.
            result = Entry.Create((res / new TComplex(n * d)).obj.ToTerms());
            return true;
        }
    }
}
