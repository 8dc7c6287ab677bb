/*
 * Returns a matrix of the same shape that holds the argument (phase angle) of each input entry,
 * computed by TNumber.Arg one element at a time. A non-matrix argument raises the
 * wrong-first-argument error.
 */
using SMath.Manager;
using SMath.Math;
using SMath.Math.Numeric;

namespace FFTPACK.Functions
{
    public class fftphase
    {
        public static string SMathStudioFunctionName = "fftphase";

        public static TermInfo GetTermInfo()
        {
            return new TermInfo(SMathStudioFunctionName, TermType.Function,
                "Get the phase of a transform. This is the built-in arg(1) for matrices.", FunctionSections.Normal, true,
                new[] { new ArgumentInfo(ArgumentSections.Vector) });
        }

        public static bool IsSupport(Entry value)
        {
            // Exactly one argument is accepted.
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

            TNumber[,] res = new TNumber[len1, len2];
            for (var i = 0; i < len1; i++)
            for (var j = 0; j < len2; j++)
                res[i, j] = matrix1[i, j].Arg();
            result = Entry.Create(new TMatrix(res).ToTerms());
            return true;
        }
    }
}
