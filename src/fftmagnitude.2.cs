using System;
using System.Linq;
using SharpFFTPACK;
using SMath.Controls;
using SMath.Math;
using SMath.Math.Numeric;
using SMath.Manager;

namespace FFTPACK.Functions
{
    /// <summary>
    /// magnitude function for smath studio
    /// </summary>
    public static class fftmagnitude
    {
        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        public static string SMathStudioFunctionName = "fftmagnitude";

        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        /// <returns></returns>
        public static TermInfo GetTermInfo()
        {
            return new TermInfo(
                SMathStudioFunctionName,
                TermType.NotReservedWord,
                "Magnitude of a complex matrix.",
                FunctionSections.Functions,
                false,
                new ArgumentInfo(ArgumentSections.ArgMatrix));
        }

        /// <summary>
        /// is support the entry
        /// </summary>
        /// <param name="value">Entry</param>
        /// <returns>true if the entry is supported</returns>
        public static bool IsSupport(Entry value)
        {
            // Only the single-argument form is handled.
            return
                value.ArgsCount == 1 &&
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
            TMatrix _value = SMath.Math.Decision.NumericCalculation(value.Items[0], context).obj as TMatrix;
            if (_value == null)
            {
                throw new GeneralException(Errors.ArgumentMustBeMatrix1);
            }

            // matrix dimensions
            int n = _value.unit.GetLength(0);
            int m = _value.unit.GetLength(1);
            
            // The result is always one column, one value per input row.
            var numbers = new TNumber[n, 1];

            for (int i = 0; i < n; i++)
            {
                // For a one-column input the magnitude of each entry is used as it is.
                numbers[i, 0] = _value[i, 0].Magnitude();
                if(m>1)
                {
                    // With two or more columns, column 0 is taken as the real part and column 1 as
                    // the imaginary part, combined as hypot, e.g. 3 and 4 give 5. Any later
                    // columns are ignored.
                    numbers[i, 0] = numbers[i, 0].Hypot(_value[i, 1].Magnitude()).obj.ToTerms().LastOrDefault().obj as TNumber;
                }
            }

            result = Entry.Create(new TMatrix(numbers).obj.ToTerms());

            // success
            return true;
        }
    }
}
