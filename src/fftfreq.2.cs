using System;
using SharpFFTPACK;
using SMath.Controls;
using SMath.Math;
using SMath.Math.Numeric;
using SMath.Manager;

namespace FFTPACK.Functions
{
    /// <summary>
    /// fftfreq function for smath studio
    /// </summary>
    public static class fftfreq
    {
        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        public static string SMathStudioFunctionName = "fftfreq";

        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        /// <returns></returns>
        public static TermInfo GetTermInfo1()
        {
            return new TermInfo(
                SMathStudioFunctionName,
                TermType.NotReservedWord,
                "Discrete Fourier Transform sample frequencies.",
                FunctionSections.Functions,
                true,
                new ArgumentInfo(ArgumentSections.ArgPoint));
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
                "\"1:number\" is the window length and \"2:number\" is the sample spacing.",
                FunctionSections.Functions,
                true,
                new ArgumentInfo(ArgumentSections.ArgPoint),
                new ArgumentInfo(ArgumentSections.ArgPoint));
        }

        /// <summary>
        /// is support the entry
        /// </summary>
        /// <param name="value">Entry</param>
        /// <returns>true if the entry is supported</returns>
        public static bool IsSupport(Entry value)
        {
            // Accepts the window length alone or with a sample spacing.
            return
                value.ArgsCount > 0 && value.ArgsCount < 3 &&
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
            double N;
            double d;

            var temp1 = SMath.Math.Decision.NumericCalculation(value.Items[0], context);
            var tempT1 = temp1.obj as TDouble;
            if (tempT1 == null)
            {
                throw new GeneralException(Errors.ArgumentMustBeReal1);
            }
            else
            {
                // N must be a positive whole number.
                N = (double)tempT1;
                if (N < 1 || N != (int)N || double.IsInfinity(N) || double.IsNaN(N))
                {
                    throw new GeneralException(Errors.ArgumentMustBeReal1);
                }
            }

            if (value.ArgsCount > 1)
            {
                var temp2 = SMath.Math.Decision.NumericCalculation(value.Items[1], context);
                var tempT2 = temp2.obj as TDouble;
                if (tempT2 == null)
                {
                    throw new GeneralException(Errors.ArgumentMustBeReal2);
                }
                else
                {
                    // d can be negative
                    d = (double)tempT2;
                    if (Math.Abs(d) < double.Epsilon || double.IsInfinity(d) || double.IsNaN(d))
                    {
                        throw new GeneralException(Errors.ArgumentMustBeReal2);
                    }
                }
            }
            else
            {
                // The default sample spacing is 1.
                d = 1.0;
            }

            // The first n+1 bins hold zero and the positive frequencies, and the rest hold the
            // negatives. For N = 5, d = 1 this gives 0, 0.2, 0.4, -0.4, -0.2.
            int n = (int)N / 2;

            TNumber[,] numbers = new TNumber[(int)N, 1];
            int k;
            for (k = 0; k <= n; k++)
            {
                numbers[k, 0] = k / (N * d);
            }
            k = n + 1;
            for (; k < (int)N; k++)
            {
                // For N = 4, d = 1, k = 3 gives (-4+3)/4 = -0.25.
                numbers[k, 0] = (-(int)N + k) / (N * d);
            }

            result = Entry.Create(new TMatrix(numbers).obj.ToTerms());

            // success
            return true;
        }
    }
}
