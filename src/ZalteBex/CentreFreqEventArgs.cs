/*
 * Carries the frequency passed to handlers of the centre-frequency control's FreqChangeEvent.
 */
using System;

namespace ZalteBex
{
    public class CentreFreqEventArgs : EventArgs
    {
        public double value { get; set; }

        public CentreFreqEventArgs(double val)
        {
            value = val;
        }
    }
}
