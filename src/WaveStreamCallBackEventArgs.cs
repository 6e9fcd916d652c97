/*
 * Carries the audio bytes copied from one wave-stream buffer to WaveStreamArrived handlers.
 */
using System;

namespace VideoCapture
{
    public class WaveStreamCallBackEventArgs : EventArgs
    {
        public readonly byte[] SoundSample;

        public WaveStreamCallBackEventArgs(byte[] SoundSample)
        {
            this.SoundSample = SoundSample;
        }
    }
}
