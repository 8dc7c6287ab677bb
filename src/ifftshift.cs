namespace FFTPACK.Functions
{
    using SharpFFTPACK;
    using SMath.Controls;
    using SMath.Manager;
    using SMath.Math;
    using SMath.Math.Numeric;

    /// <summary>
    /// ifftshift function for smath studio
    /// </summary>
    public static class ifftshift
    {
        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        public static string SMathStudioFunctionName = "ifftshift";

        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        /// <returns></returns>
        public static TermInfo GetTermInfo()
        {
            return new TermInfo(
                SMathStudioFunctionName,
                TermType.NotReservedWord,
                "The inverse of fftshift; the function differ by one sample from fftshift for odd-length dimensions.",
                FunctionSections.Functions,
                true,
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

            // n1 is the smaller half, e.g. n = 5 gives n1 = 2: the reverse of fftshift's split,
            // so the two cancel for odd lengths.
            int n1 = n - (int)(n / 2.0 + 0.5);

            int m1 = m - (int)(m / 2.0 + 0.5);

            TNumber[,] numbers = new TNumber[n, m];
            int i, j;

            // The first n1 rows go to the bottom; within each row the first m1 columns go to the
            // right and the rest wrap to the left.
            for (i = 0; i < n1; i++)
            {
                for (j = 0; j < m1; j++)
                {
                    numbers[n - n1 + i, m - m1 + j] = _value[i, j];
                }
                for (; j < m; j++)
                {
                    numbers[n - n1 + i, j - m1] = _value[i, j];
                }
            }
            // The remaining rows move up to start at row 0.
            for (; i < n; i++)
            {
                for (j = 0; j < m1; j++)
                {
                    numbers[i - n1, m - m1 + j] = _value[i, j];
                }
                for (; j < m; j++)
                {
                    numbers[i - n1, j - m1] = _value[i, j];
                }
            }

            result = Entry.Create(
                (new TMatrix(numbers).ToTerms()));

            // success
            return true;
        }
    }
}
