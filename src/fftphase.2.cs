namespace FFTPACK.Functions
{
    using SharpFFTPACK;
    using SMath.Controls;
    using SMath.Manager;
    using SMath.Math;
    using SMath.Math.Numeric;

    /// <summary>
    /// phase function for smath studio
    /// </summary>
    public static class fftphase
    {
        /// <summary>
        /// term informations of smath studio function
        /// </summary>
        public static string SMathStudioFunctionName = "fftphase";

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
            TNumber[,] numbers = new TNumber[n, 1];

            for (int i = 0; i < n; i++)
            {
                if (m > 1)
                {
                    // Column 0 is read as the real part and column 1 as the imaginary part, giving
                    // atan2(im, re), the angle in the right quadrant from -pi to pi.
                    numbers[i, 0] = System.Math.Atan2(_value[i, 1].obj.ToDouble(), _value[i, 0].obj.ToDouble());
                }
                else
                {
                    // A one-column input gives a zero phase for every row.
                    numbers[i, 0] = 0;
                }
            }

            result = Entry.Create(new TMatrix(numbers).obj.ToTerms());

            // success
            return true;
        }
    }
}
