/*
 * Converts WAV bytes to M4A through a native forwarder, with the result arriving later through a
 * callback. ConvertFromBytesAsync registers this instance with the forwarder, writes the bytes to
 * a temp .wav path and calls Convert with that path and a temp .m4a path. The forwarder then calls
 * WaveConversionCompleteCallback, which raises ConversionComplete with the converted bytes and
 * deletes both temp files. Both paths live in fields, so a conversion must finish before the next
 * one starts.
 */
using System;
using Imagine.Common;
using Imagine.Common.Extensions;
using Imagine.Interface.Framework;

namespace Uniject.Impl 
{
    public partial class IosWaveConverter : IWaveConverter {
        private const string AudioFormat = ".m4a";

        private readonly IFile _file;
        private readonly IPaths _paths;
        private readonly IIosWaveConverterForwarder _forwarder;
        private readonly ILogger _logger;
        
        private string _tempWavFile;
        private string _tempAacFile;

        public IosWaveConverter(IFile file, IPaths paths, IIosWaveConverterForwarder forwarder, ILogger logger) {
            _logger = logger;
            _forwarder = forwarder;
            _paths = paths;
            _file = file;
        }

        public event EventHandler<WaveConvertCompletedArgs> ConversionComplete;

        public void ConvertFromBytesAsync(byte[] bytes) {
            // The forwarder must point at this instance before Convert runs so the completion
            // callback reaches it.
            _forwarder.WaveConverter = this;

            _tempWavFile = _paths.GetTempFilePath("wav");
            _tempAacFile = _paths.GetTempFilePath("m4a");

            _file.WriteAllBytes(_tempWavFile, bytes);
            Convert(_tempWavFile, _tempAacFile);
        }

        public void Reset() {
            ConversionComplete = null;
        }

        public void WaveConversionCompleteCallback(string message) {
            // Success needs both a null or empty message and an existing output file; otherwise
            // the message is only logged and no event is raised.
            if (string.IsNullOrEmpty(message) && _file.Exists(_tempAacFile))
            {
                ConversionComplete.RaiseEvent(this, new WaveConvertCompletedArgs(_file.ReadAllBytes(_tempAacFile), AudioFormat));
            }
            else {
                _logger.Debug("Conversion of recording failed: " + message);
            }

            // Both temp files are deleted on success and on failure, after the output bytes have
            // been read.
            _file.Delete(_tempWavFile);
            _file.Delete(_tempAacFile);
        }
    }
}
