namespace SharpFFTPACK
{
    /// <summary>
    /// simple class for complex numbers
    /// </summary>
    public struct Complex
    {
        /// <summary>Real Part</summary>
        public double Re;
        /// <summary>Imaginary Part</summary>
        public double Im;

        /// <summary>
        /// a complex number constructor
        /// </summary>
        /// <param name="re">Real part</param>
        /// <param name="im">Imag part</param>
        public Complex(double re, double im)
        {
            this.Re = re;
            this.Im = im;
        }

        /// <summary>
        /// the complex conjugate
        /// </summary>
        public void Conjugate()
        {
            // Conjugates in place; calling it on a copy leaves the original unchanged.
            Im = -Im;
        }

        /// <summary>
        /// the complex conjugate
        /// </summary>
        /// <returns>The conjugate</returns>
        public Complex Conjugate(Complex complex)
        {
            // Returns the conjugate of the argument and does not read or change this instance.
            return new Complex(complex.Re, -complex.Im);
        }

        /// <summary>
        /// return a human-readable string
        /// </summary>
        /// <returns>The number in string format</returns>
        public override string ToString()
        {
            // A negative imaginary part already prints its own minus sign, so no plus sign is
            // added.
            if (this.Im < 0)
            {
                return string.Format("{0}{1}j", Re, Im);
            }
            else
            {
                return string.Format("{0}+{1}j", Re, Im);
            }
        }
    }
}
