namespace Spectrum
{
    /// <summary>
    /// frmMain only creates this object; the spectrum work is done by ProcessSpectrum.
    /// </summary>
    public class DSPClass
    {
    }
}
