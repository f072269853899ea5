/*
 * Implements IWaveConverter without converting: ConvertFromBytesAsync raises ConversionComplete at
 * once with the same bytes labelled ".wav", and Reset drops all subscribers.
 */
using System;
using Imagine.Common.Extensions;

namespace Uniject {
    public class NoopWaveConverter : IWaveConverter {

        public event EventHandler<WaveConvertCompletedArgs> ConversionComplete;

        public void ConvertFromBytesAsync(byte[] bytes) {
            ConversionComplete.RaiseEvent(this, new WaveConvertCompletedArgs(bytes, ".wav"));
        }

        public void Reset() {
            ConversionComplete = null;
        }
    }
}
