/*
 * Helpers that drive the plug-in the way the worksheet host does and compare its results. TryCall
 * builds the postfix terms of the arguments followed by the function term, lets Entry.Create fold
 * them into a call entry and reports whether the plug-in took it; Call and Error build on it for
 * the handled and the failing case. The matrix builders turn System.Numerics values into worksheet
 * values, and Dft gives an independent reference for the transforms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMath.Controls;
using SMath.Manager;
using SMath.Math;
using SMath.Math.Numeric;
using Xunit;
using NComplex = System.Numerics.Complex;

namespace FFTPACK.Tests
{
    /// <summary>
    /// Worksheet calls made as the host makes them: the plug-in is created and initialized, and the
    /// call entry is built from the arguments' terms and the user's function term.
    /// </summary>
    public static class Calls
    {
        /// <summary>
        /// The function term's count equals args.Length, so every argument becomes one of the
        /// call's items; value is null when the call is not handled.
        /// </summary>
        public static bool TryCall(string name, TermType type, out TNumber value, params TNumber[] args)
        {
            var implementer = new Implementer();
            implementer.Initialize();
            var terms = args.SelectMany(a => a.ToTerms()).ToList();
            terms.Add(new Term(name, type, args.Length));
            Entry result;
            var handled = implementer.TryEvaluateExpression(Entry.Create(terms.ToArray()), new Store(), out result);
            value = handled ? Decision.NumericCalculation(result, new Store()) : null;
            return handled;
        }

        public static TNumber Call(string name, params TNumber[] args)
        {
            TNumber value;
            Assert.True(TryCall(name, TermType.NotReservedWord, out value, args));
            return value;
        }

        public static string Error(string name, params TNumber[] args)
        {
            // ThrowsAny also catches the assertion failure that Call raises for an unhandled call,
            // so such a call yields the assertion's message, not an error name.
            return Assert.ThrowsAny<Exception>(() => Call(name, args)).Message;
        }

        public static TMatrix Matrix(NComplex[,] values)
        {
            var unit = new TNumber[values.GetLength(0), values.GetLength(1)];
            // An element with an exactly zero imaginary part becomes a TDouble, any other a
            // TComplex; Column(1, 2 + I) thus holds one of each.
            for (var i = 0; i < unit.GetLength(0); i++)
            for (var j = 0; j < unit.GetLength(1); j++)
                unit[i, j] = values[i, j].Imaginary == 0 ? new TDouble(values[i, j].Real) : (TNumber)new TComplex(values[i, j].Real, values[i, j].Imaginary);
            return new TMatrix(unit);
        }

        public static TMatrix Column(params NComplex[] values)
        {
            return Matrix(ToColumn(values));
        }

        public static TMatrix Row(params NComplex[] values)
        {
            var row = new NComplex[1, values.Length];
            for (var j = 0; j < values.Length; j++)
                row[0, j] = values[j];
            return Matrix(row);
        }

        public static TDouble Text(string text)
        {
            return new TDouble("\"" + text + "\"");
        }

        public static NComplex[,] ToColumn(NComplex[] values)
        {
            var column = new NComplex[values.Length, 1];
            for (var i = 0; i < values.Length; i++)
                column[i, 0] = values[i];
            return column;
        }

        public static void AssertMatrix(NComplex[,] expected, TNumber actual)
        {
            // The result must be a TMatrix of the same shape; each element is compared by complex
            // distance within 1e-9, and a text element, whose real part is NaN, fails.
            var unit = Assert.IsType<TMatrix>(actual).unit;
            Assert.Equal(expected.GetLength(0), unit.GetLength(0));
            Assert.Equal(expected.GetLength(1), unit.GetLength(1));
            for (var i = 0; i < unit.GetLength(0); i++)
            for (var j = 0; j < unit.GetLength(1); j++)
            {
                var value = new NComplex(unit[i, j].Re().ToDouble(), unit[i, j].Im().ToDouble());
                Assert.True(NComplex.Abs(value - expected[i, j]) < 1e-9, string.Format("[{0},{1}]: expected {2}, got {3}", i, j, expected[i, j], value));
            }
        }

        public static void AssertColumn(TNumber actual, params NComplex[] expected)
        {
            AssertMatrix(ToColumn(expected), actual);
        }

        /// <summary>
        /// The plain sum: X[k] = sum over j of x[j]·e^(sign·2πi·jk/n).
        /// </summary>
        public static NComplex[] Dft(NComplex[] x, int sign)
        {
            var n = x.Length;
            var y = new NComplex[n];
            // O(n²) with no scaling; for x = 1, 2, 3, 4 and sign -1, term 1 is 1 - 2i - 3 + 4i =
            // -2 + 2i.
            for (var k = 0; k < n; k++)
            for (var j = 0; j < n; j++)
                y[k] += x[j] * NComplex.FromPolarCoordinates(1, sign * 2 * Math.PI * j * k / n);
            return y;
        }

        public static NComplex[] Scale(NComplex[] x, double factor)
        {
            return x.Select(v => v * factor).ToArray();
        }
    }
}
