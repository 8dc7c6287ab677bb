// Stand-in for the plug-in API of the worksheet host that loads FFTPACK. The host is a whole
// desktop program that no registry serves, so this is not the host's code: it holds only what the
// plug-in calls, written from those calls, so that the plug-in can be built, started and tested.
namespace SMath.Manager
{
    using System;
    using SMath.Math;

    public interface IPlugin : IDisposable
    {
        void Initialize();

        AssemblyInfo[] Dependences { get; }
    }

    public interface IPluginHandleEvaluation
    {
        TermInfo[] GetTermsHandled(SessionProfile sessionProfile);
    }

    public interface IPluginLowLevelEvaluationFast
    {
        bool TryEvaluateExpression(Entry value, Store context, out Entry result);
    }

    public class SessionProfile
    {
    }

    public class AssemblyInfo
    {
        public string Name;
        public Version Version;
        public Guid Guid;

        public AssemblyInfo(string name, Version version, Guid guid)
        {
            this.Name = name;
            this.Version = version;
            this.Guid = guid;
        }
    }

    public enum TermType
    {
        Operand,
        Function,
        NotReservedWord
    }

    public enum FunctionSections
    {
        Normal,
        Functions
    }

    public enum ArgumentSections
    {
        Vector,
        Number,
        String,
        ArgVector,
        ArgPoint,
        ArgStr,
        ArgMatrix
    }

    public class ArgumentInfo
    {
        public ArgumentInfo(ArgumentSections section)
        {
        }
    }

    /// <summary>
    /// What the host offers the user for one function and argument count.
    /// </summary>
    public class TermInfo
    {
        public string Text;
        public string Description;
        public ArgumentInfo[] Arguments;

        public TermInfo(string text, TermType type, string description, FunctionSections section, bool visible, params ArgumentInfo[] arguments)
        {
            this.Text = text;
            this.Description = description;
            this.Arguments = arguments;
        }
    }

    public enum Errors
    {
        WrongFirstArgumentType,
        WrongArgumentType,
        ArgumentMustBeMatrix1,
        ArgumentMustBeReal1,
        OnlyVectorsOrMatricesWith2Rows
    }

    /// <summary>
    /// An error the host shows in place of a result; its message names the error.
    /// </summary>
    public class GeneralException : Exception
    {
        public GeneralException(Errors error)
            : base(error.ToString())
        {
        }
    }
}

namespace SMath.Controls
{
    using SMath.Manager;
    using SMath.Math.Numeric;

    /// <summary>
    /// One term of an expression in postfix order: an operand that holds its value, or a function
    /// that takes the ArgsCount entries before it.
    /// </summary>
    public class Term
    {
        public string Text;
        public TermType Type;
        public int ArgsCount;
        internal TNumber Value;

        public Term(string text, TermType type, int argsCount)
        {
            this.Text = text;
            this.Type = type;
            this.ArgsCount = argsCount;
        }

        internal Term(TNumber value)
        {
            this.Type = TermType.Operand;
            this.Value = value;
        }
    }
}

namespace SMath.Math
{
    using System.Collections.Generic;
    using SMath.Controls;
    using SMath.Manager;
    using SMath.Math.Numeric;

    public class Store
    {
    }

    /// <summary>
    /// An expression as a tree: a function call's Items are its arguments.
    /// </summary>
    public class Entry
    {
        public string Text;
        public TermType Type;
        public int ArgsCount;
        public Entry[] Items;
        internal TNumber Value;

        public static Entry Create(Term[] terms)
        {
            var stack = new Stack<Entry>();
            foreach (var term in terms)
            {
                var entry = new Entry { Text = term.Text, Type = term.Type, ArgsCount = term.ArgsCount, Value = term.Value, Items = new Entry[term.ArgsCount] };
                for (var i = term.ArgsCount - 1; i >= 0; i--)
                    entry.Items[i] = stack.Pop();
                stack.Push(entry);
            }
            return stack.Pop();
        }
    }

    public static class Decision
    {
        /// <summary>
        /// The value of an operand entry; evaluating the host's own functions is not done here.
        /// </summary>
        public static TNumber NumericCalculation(Entry entry, Store context)
        {
            return entry.Value;
        }
    }
}

namespace SMath.Math.Numeric
{
    using System.Numerics;
    using SMath.Controls;

    /// <summary>
    /// A value: a real number or a text (TDouble), a complex number (TComplex) or a matrix.
    /// </summary>
    public abstract class TNumber
    {
        public TNumber obj
        {
            get { return this; }
        }

        // The value as a complex number; not a number for a text or a matrix.
        internal virtual Complex Value
        {
            get { return new Complex(double.NaN, double.NaN); }
        }

        /// <summary>
        /// The real value, or NaN where the imaginary part is not zero.
        /// </summary>
        public double ToDouble()
        {
            return this.Value.Imaginary == 0 ? this.Value.Real : double.NaN;
        }

        public TNumber Re()
        {
            return new TDouble(this.Value.Real);
        }

        public TNumber Im()
        {
            return new TDouble(this.Value.Imaginary);
        }

        public TNumber Abs()
        {
            return new TDouble(Complex.Abs(this.Value));
        }

        public TNumber Arg()
        {
            return new TDouble(this.Value.Phase);
        }

        public Term[] ToTerms()
        {
            return new[] { new Term(this) };
        }

        /// <summary>
        /// Complex division; a matrix on the left is divided element by element.
        /// </summary>
        public static TNumber operator /(TNumber left, TNumber right)
        {
            var matrix = left as TMatrix;
            if (matrix == null)
            {
                var quotient = left.Value / right.Value;
                return new TComplex(quotient.Real, quotient.Imaginary);
            }
            var res = new TNumber[matrix.unit.GetLength(0), matrix.unit.GetLength(1)];
            for (var i = 0; i < res.GetLength(0); i++)
            for (var j = 0; j < res.GetLength(1); j++)
                res[i, j] = matrix[i, j] / right;
            return new TMatrix(res);
        }

        public static implicit operator TNumber(double d)
        {
            return new TDouble(d);
        }
    }

    public class TDouble : TNumber
    {
        public double D;
        public bool isText;
        public string Text;

        public TDouble(double d)
        {
            this.D = d;
        }

        /// <summary>
        /// A text, as the host keeps it: with its quotes.
        /// </summary>
        public TDouble(string text)
        {
            this.D = double.NaN;
            this.isText = true;
            this.Text = text;
        }

        internal override Complex Value
        {
            get { return new Complex(this.D, 0); }
        }

        public static explicit operator TDouble(double d)
        {
            return new TDouble(d);
        }
    }

    public class TComplex : TNumber
    {
        private readonly Complex value;

        public TComplex(double re, double im)
        {
            this.value = new Complex(re, im);
        }

        public TComplex(double re)
            : this(re, 0)
        {
        }

        internal override Complex Value
        {
            get { return this.value; }
        }

        public static explicit operator TComplex(double d)
        {
            return new TComplex(d);
        }
    }

    public class TMatrix : TNumber
    {
        public TNumber[,] unit;

        public TMatrix(TNumber[,] unit)
        {
            this.unit = unit;
        }

        public TNumber this[int row, int column]
        {
            get { return this.unit[row, column]; }
            set { this.unit[row, column] = value; }
        }
    }

    /// <summary>
    /// A list of values, as the host gives a system of equations.
    /// </summary>
    public class TSystem : TNumber
    {
        public TNumber[] matrix;
    }
}
