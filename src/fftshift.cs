/*
 * Rotates a matrix so that entry [0, 0] moves toward the centre. Each axis is shifted circularly
 * by half its length, rounded up, by copying four blocks of the input into the result.
 */
using SMath.Manager;
using SMath.Math;
using SMath.Math.Numeric;

namespace FFTPACK.Functions
{
    public static class fftshift
    {
        public static string SMathStudioFunctionName = "fftshift";

        public static TermInfo GetTermInfo()
        {
            return new TermInfo(SMathStudioFunctionName, TermType.Function,
                "Shift the zero-frequency component to the center of the spectrum. Use ifftshift to do the inverse operation.", FunctionSections.Normal, true,
                new[] { new ArgumentInfo(ArgumentSections.Vector) });
        }

        public static bool IsSupport(Entry value)
        {
            return value.ArgsCount == 1 && value.Text == SMathStudioFunctionName;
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
            // r1 and r2 are the halves rounded up. For len1 = 5, r1 = 3, so rows 0–2 land at rows
            // 2–4 and rows 3–4 at rows 0–1, which turns a, b, c, d, e into d, e, a, b, c.
            var r1 = (len1 + 1) / 2;
            var r2 = (len2 + 1) / 2;

            TNumber[,] res = new TNumber[len1, len2];
            // The first r1 rows go to the bottom of the result: their first r2 columns to the
            // right side and the rest to the left.
            for (var i = 0; i < r1; i++)
            {
                for (var j = 0; j < r2; j++)
                    res[len1 - r1 + i, len2 - r2 + j] = matrix1[i, j];
                if (len2 > 1)
                    for (var j = r2; j < len2; j++)
                        res[len1 - r1 + i, j - r2] = matrix1[i, j];
            }
            if (len1 > 1)
            {
                // The remaining rows go to the top, split across the columns in the same way.
                for (var i = r1; i < len1; i++)
                {
                    for (var j = 0; j < r2; j++)
                        res[i - r1, len2 - r2 + j] = matrix1[i, j];
                    if (len2 > 1)
                        for (var j = r2; j < len2; j++)
                            res[i - r1, j - r2] = matrix1[i, j];
                }
            }
            result = Entry.Create(new TMatrix(res).ToTerms());
            return true;
        }
    }
}
