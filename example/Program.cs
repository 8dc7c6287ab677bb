/*
 * Runs one worksheet call from the command line: the plug-in is initialized, the arguments after
 * the first are parsed into values and turned into postfix terms, and the first argument becomes
 * the call term that takes them all. The plug-in evaluates the entry that Entry.Create builds, and
 * the result is printed as one number or as a matrix row by row. With no arguments it lists the
 * registered functions and dependences instead; exit code 1 means the call was not handled or
 * threw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SMath.Controls;
using SMath.Manager;
using SMath.Math;
using SMath.Math.Numeric;

namespace FFTPACK.Example
{
    /// <summary>
    /// Does the host's part for one worksheet call: loads the plug-in, then lists its functions or
    /// evaluates "NAME ARG..." and prints the result.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var implementer = new Implementer();
            implementer.Initialize();

            // A name registered for several argument counts prints once per count.
            if (args.Length == 0)
            {
                foreach (var termInfo in implementer.GetTermsHandled(new SessionProfile()))
                    Console.WriteLine("{0}({1}): {2}", termInfo.Text, termInfo.Arguments.Length, termInfo.Description);
                foreach (var assemblyInfo in implementer.Dependences)
                    Console.WriteLine("depends on {0} {1} {2}", assemblyInfo.Name, assemblyInfo.Version, assemblyInfo.Guid);
                return 0;
            }

            // The arguments' terms, then the user's call that takes them.
            var terms = new List<Term>();
            foreach (var arg in args.Skip(1))
                terms.AddRange(ParseArgument(arg).ToTerms());
            // Its count, args.Length - 1, makes Entry.Create pop every argument entry: "fft [1,2]
            // 3" gives a call with two items, the matrix and 3.
            terms.Add(new Term(args[0], TermType.NotReservedWord, args.Length - 1));

            Entry result;
            try
            {
                if (!implementer.TryEvaluateExpression(Entry.Create(terms.ToArray()), new Store(), out result))
                {
                    Console.WriteLine("{0}: not handled", args[0]);
                    return 1;
                }
            }
            catch (Exception e)
            {
                // A GeneralException's message is its error's name, such as
                // WrongFirstArgumentType.
                Console.WriteLine("error: {0}", e.Message);
                return 1;
            }

            var value = Decision.NumericCalculation(result, new Store());
            var matrix = value as TMatrix;
            if (matrix == null)
            {
                Console.WriteLine(Format(value));
                return 0;
            }
            for (var i = 0; i < matrix.unit.GetLength(0); i++)
            {
                var row = new string[matrix.unit.GetLength(1)];
                for (var j = 0; j < row.Length; j++)
                    row[j] = Format(matrix[i, j]);
                Console.WriteLine(string.Join("  ", row));
            }
            return 0;
        }

        // A matrix "[1,2;3,4]", a number, or else a text, which the host keeps with its quotes.
        private static TNumber ParseArgument(string arg)
        {
            if (arg.StartsWith("["))
            {
                var rows = arg.Trim('[', ']').Split(';');
                // The column count comes from the first row: "[1,2;3,4]" splits into rows "1,2"
                // and "3,4" and a 2×2 array.
                var unit = new TNumber[rows.Length, rows[0].Split(',').Length];
                for (var i = 0; i < rows.Length; i++)
                {
                    var columns = rows[i].Split(',');
                    for (var j = 0; j < columns.Length; j++)
                        unit[i, j] = ParseNumber(columns[j].Trim());
                }
                return new TMatrix(unit);
            }
            double d;
            // Outside brackets only a real number is recognized; "3i" fails here and is kept as a
            // text.
            if (double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return new TDouble(d);
            return new TDouble("\"" + arg + "\"");
        }

        // A real number "2", "-0.5" or a complex one "3i", "1-2i".
        private static TNumber ParseNumber(string s)
        {
            if (!s.EndsWith("i"))
                return new TDouble(double.Parse(s, CultureInfo.InvariantCulture));
            // The last '+' or '-' divides the real part from the imaginary part, and with none or
            // only a leading one the index is 0: "1-2i" gives index 1, re 1, im -2; "-3i" gives
            // index 0, re 0, im -3.
            var sign = Math.Max(Math.Max(s.LastIndexOf('+'), s.LastIndexOf('-')), 0);
            var re = sign > 0 ? double.Parse(s.Substring(0, sign), CultureInfo.InvariantCulture) : 0;
            var im = double.Parse(s.Substring(sign, s.Length - 1 - sign), CultureInfo.InvariantCulture);
            return new TComplex(re, im);
        }

        // Rounded to 6 decimals; a complex number whose imaginary part rounds to 0 prints as a real one.
        private static string Format(TNumber number)
        {
            // Adding 0.0 turns a negative zero from rounding a tiny negative part into +0, so it
            // does not print as "-0".
            var re = Math.Round(number.Re().ToDouble(), 6) + 0.0;
            var im = Math.Round(number.Im().ToDouble(), 6) + 0.0;
            var text = re.ToString(CultureInfo.InvariantCulture);
            if (im == 0)
                return text;
            return text + (im < 0 ? "-" : "+") + Math.Abs(im).ToString(CultureInfo.InvariantCulture) + "i";
        }
    }
}
