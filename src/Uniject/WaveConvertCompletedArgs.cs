/*
 * Carries a wave conversion result: the audio bytes and a format such as ".m4a" or ".wav", both
 * fixed at construction.
 */
using System;

namespace Uniject
{
	public class WaveConvertCompletedArgs : EventArgs
	{

        public WaveConvertCompletedArgs(byte[] bytes, string format) {
            Bytes = bytes;
            Format = format;
        }

        public byte[] Bytes { get; private set; }

        public string Format { get; private set; }
		
	}
}
