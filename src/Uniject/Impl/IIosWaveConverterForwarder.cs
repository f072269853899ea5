namespace Uniject.Impl
{
    /// <summary>
    /// The game's bridge to the iOS native converter: it converts the wav file at wavPath into an
    /// AAC file at aacPath and answers through WaveConverter.WaveConversionCompleteCallback, with
    /// an empty message on success.
    /// </summary>
    public interface IIosWaveConverterForwarder
    {
        IosWaveConverter WaveConverter { get; set; }
        void Convert(string wavPath, string aacPath);
    }
}
