namespace Uniject.Impl
{
    public partial class IosWaveConverter
    {
        /// <summary>
        /// Hands both paths to the native converter, which answers through
        /// WaveConversionCompleteCallback.
        /// </summary>
        private void Convert(string wavPath, string aacPath)
        {
            _forwarder.Convert(wavPath, aacPath);
        }
    }
}
