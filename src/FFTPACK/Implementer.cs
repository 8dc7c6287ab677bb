/*
 * Registers the FFT functions with SMath Studio and routes each call to the function class that
 * claims it. Initialize fills the dependency list and the table of term descriptions. Dependences
 * and GetTermsHandled hand those arrays back, so both return null until Initialize has run.
 * TryEvaluateExpression asks each function class in turn whether it supports the entry, by name
 * and argument count, and returns that class's answer, or false when no class claims the entry.
 */
using SMath.Controls;
using SMath.Manager;
using SMath.Math;
using SMath.Math.Numeric;

namespace FFTPACK
{
    using System;

    /// <summary>
    /// Holds no per-call state: both fields are written once in Initialize and afterwards only
    /// read.
    /// </summary>
    public class Implementer : IPluginLowLevelEvaluationFast, IPluginHandleEvaluation, IPlugin, IDisposable
    {
        private TermInfo[] termInfos;
        private AssemblyInfo[] assemblyInfos;

        /// <summary>
        /// initialize
        /// </summary>
        public void Initialize()
        {
            // One dependency entry, on SMath Studio at the listed version and identifier.
            this.assemblyInfos = new[]
            {
                new AssemblyInfo(
                    "SMath Studio",
                    new Version(0, 98),
                    new Guid("a37cba83-b69c-4c71-9992-55ff666763bd"))
            };

            // Twenty-four descriptions from eleven function classes, one per accepted signature,
            // so a name such as fft appears once for each of its one-, two- and three-argument
            // forms.
            this.termInfos = new[]
            {
                Functions.fft.GetTermInfo1(),Functions.fft.GetTermInfo2(),Functions.fft.GetTermInfo3(),
                Functions.fft2.GetTermInfo1(),Functions.fft2.GetTermInfo2(),Functions.fft2.GetTermInfo3(),
                Functions.fftfreq.GetTermInfo1(),Functions.fftfreq.GetTermInfo2(),
                Functions.fftmagnitude.GetTermInfo(),Functions.fftphase.GetTermInfo(),
                Functions.fftshift.GetTermInfo(),
                Functions.ifft.GetTermInfo1(),Functions.ifft.GetTermInfo2(),Functions.ifft.GetTermInfo3(),
                Functions.ifft2.GetTermInfo1(),Functions.ifft2.GetTermInfo2(),Functions.ifft2.GetTermInfo3(),
                Functions.ifftshift.GetTermInfo(),
                Functions.irfft.GetTermInfo1(),Functions.irfft.GetTermInfo2(),Functions.irfft.GetTermInfo3(),
                Functions.rfft.GetTermInfo1(),Functions.rfft.GetTermInfo2(),Functions.rfft.GetTermInfo3()
            };
        }

        /// <summary>
        /// IPlugin.Dependences
        /// </summary>
        public AssemblyInfo[] Dependences
        {
            get
            {
                // The same array instance is returned on every call.
                return this.assemblyInfos;
            }
        }

        /// <summary>
        /// IPlugin.Dispose
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// IPluginHandleEvaluation.GetTermsHandled
        /// </summary>
        /// <param name="sessionProfile">SessionProfile</param>
        /// <returns>TermInfo[]</returns>
        public TermInfo[] GetTermsHandled(SMath.Manager.SessionProfile sessionProfile)
        {
            // Returns the array built in Initialize; the session profile passed in is not
            // consulted.
            return this.termInfos;
        }

        /// <summary>
        /// IPluginHandleEvaluation.TryEvaluateExpression
        /// </summary>
        /// <param name="value">Entry</param>
        /// <param name="context">Store</param>
        /// <param name="result">Entry</param>
        /// <returns>true if the entry was evaluated</returns>
        public bool TryEvaluateExpression(Entry value, Store context, out Entry result)
        {
            // The out parameter must be assigned on every path, including the false returns.
            result = null;
            // Only entries of type NotReservedWord, the type that every registered term
            // description uses, are considered.
            if (value.Type != TermType.NotReservedWord)
            {
                return false;
            }

            // Each IsSupport checks both the name and the argument count, so an entry with a known
            // name but, for example, four arguments matches nothing here and ends with false.
            if (Functions.fft.IsSupport(value))
            {
                // A matched function either returns its own result or throws on bad arguments, and
                // such a throw passes through this method.
                return Functions.fft.TryEvaluateExpression(value,context,out result);
            }
            if (Functions.fft2.IsSupport(value))
            {
                return Functions.fft2.TryEvaluateExpression(value,context,out result);
            }
            if (Functions.fftfreq.IsSupport(value))
            {
                return Functions.fftfreq.TryEvaluateExpression(value,context,out result);
            }
            if (Functions.fftmagnitude.IsSupport(value))
            {
                return Functions.fftmagnitude.TryEvaluateExpression(value,context,out result);
            }
            if (Functions.fftphase.IsSupport(value))
            {
                return Functions.fftphase.TryEvaluateExpression(value,context,out result);
            }
            if (Functions.fftshift.IsSupport(value))
            {
                return Functions.fftshift.TryEvaluateExpression(value,context,out result);
            }
            if (Functions.ifft.IsSupport(value))
            {
                return Functions.ifft.TryEvaluateExpression(value,context,out result);
            }
            if (Functions.ifft2.IsSupport(value))
            {
                return Functions.ifft2.TryEvaluateExpression(value,context,out result);
            }
            if (Functions.ifftshift.IsSupport(value))
            {
                return Functions.ifftshift.TryEvaluateExpression(value,context,out result);
            }
            if (Functions.irfft.IsSupport(value))
            {
                return Functions.irfft.TryEvaluateExpression(value,context,out result);
            }
            if (Functions.rfft.IsSupport(value))
            {
                return Functions.rfft.TryEvaluateExpression(value,context,out result);
            }

            // Reached when no class claims the entry; result stays null.
            return false;            
        }        
    }
}
