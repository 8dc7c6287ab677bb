namespace FFTPACK
{
    /// <summary>
    /// output normalization of a transform
    /// </summary>
    public enum NormType
    {
        /// <summary>The function's default scaling</summary>
        None,
        /// <summary>Orthonormal scaling: division by the square root of the norm factor</summary>
        Ortho
    }
}
