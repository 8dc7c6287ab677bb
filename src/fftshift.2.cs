using SharpFFTPACK;
using SMath.Controls;
using SMath.Math;
using SMath.Math.Numeric;
using SMath.Manager;

namespace FFTPACK.Functions
{
    /// <summary>
    /// fftshift function for smath studio
    /// </summary>
    public static class fftshift
    {
        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        public static string SMathStudioFunctionName = "fftshift";

        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        /// <returns></returns>
        public static TermInfo GetTermInfo()
        {
            return new TermInfo(
                SMathStudioFunctionName,
                TermType.NotReservedWord,
                "Shift the zero-frequency component to the center of the spectrum.",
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
            
            // n1 is the larger half when rounded up, e.g. n = 5 gives n1 = 3 and n2 = 2, so the
            // last n2 rows move to the top.
            int n1 = (int)(n / 2.0 + 0.5);
            int n2 = n - n1;

            int m1 = (int)(m / 2.0 + 0.5);
            int m2 = m - m1;

            TNumber[,] numbers = new TNumber[n, m];
            int i, j;

            // Rows from n1 onward go to the top; within each row, columns from m1 onward go to the
            // left and the first m1 wrap to the right.
            for (i = 0; i < n2; i++)
            {
                for (j = 0; j < m2; j++)
                {
                    numbers[i, j] = _value[n1 + i, m1 + j];
                }
                for (; j < m; j++)
                {
                    numbers[i, j] = _value[n1 + i, j - m2];
                }
            }
            // The remaining rows take the first n1 input rows.
            for (; i < n; i++)
            {
                for (j = 0; j < m2; j++)
                {
                    numbers[i, j] = _value[i - n2, m1 + j];
                }
                for (; j < m; j++)
                {
                    numbers[i, j] = _value[i - n2, j - m2];
                }
            }

            result = Entry.Create(new TMatrix(numbers).ToTerms());

            // success
            return true;
        }
    }
}
