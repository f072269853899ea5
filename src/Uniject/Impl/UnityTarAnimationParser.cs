/*
 * Unpacks an animation from tar archive bytes: JSON text, an atlas texture and, when present, a
 * sound clip in the requested audio format. Entries are sorted by substrings of their names. The
 * JSON and atlas are set straight away, while the sound is decoded through the audio clip factory
 * as a task added to a TaskQueue. The returned task is completed from the queue's continuation,
 * which is attached before DoneCollectingTasks is called.
 */
using System;
using System.IO;
using SharpCompress.Archives.Tar;
using Imagine.Common.Tasks;
using Imagine.Interface.Primitives;
using SharpCompress.Archives;

namespace Uniject.Impl
{
    public class UnityTarAnimationParser : ITarAnimationParser
    {
        private readonly IResourceLoader _resourceLoader;
        private readonly IAudioClipFactory _audioClipFactory;

        public UnityTarAnimationParser(IResourceLoader resourceLoader, IAudioClipFactory audioClipFactory)
        {
            _resourceLoader = resourceLoader;
            _audioClipFactory = audioClipFactory;
        }

        public Task<TarAnimation> Parse(byte[] tarBytes, string audioCompressionType)
        {
            var tcs = new TaskCompletionSource<TarAnimation>();
            var taskQueue = new TaskQueue();

            // The archive and streams are disposed when Parse returns; later audio decoding uses
            // the arrays copied out of each entry, not the stream.
            using (var stream = new MemoryStream(tarBytes))
            {
                using (var archive = TarArchive.Open(stream))
                {
                    var tarAnimation = new TarAnimation();

                    foreach (var entry in archive.Entries)
                    {
                        // Entries are matched by substring, tested in the order json, atlas,
                        // sound, so a name containing both "json" and "atlas" is read as JSON.
                        // Entries matching none are skipped.
                        var key = entry.Key;
                        
                        if (key.Contains("json"))
                        {
                            using (var memoryStream = new MemoryStream())
                            {
                                entry.WriteTo(memoryStream);
                                // Decodes the whole entry as UTF-8. With several matching entries,
                                // the last one read wins, and the same holds for the atlas.
                                tarAnimation.JSON = System.Text.Encoding.UTF8.GetString(memoryStream.ToArray(), 0, (int) memoryStream.Length);
                            }
                        }
                        else if (key.Contains("atlas"))
                        {
                            using (var memoryStream = new MemoryStream())
                            {
                                entry.WriteTo(memoryStream);
                                // The bytes go to LoadTexture2D(byte[]), which decodes them into a
                                // texture owned by its wrapper.
                                tarAnimation.Atlas = _resourceLoader.LoadTexture2D(memoryStream.ToArray());
                            }
                        }
                        else if (key.Contains("sound") && key.ToLower().Contains(audioCompressionType.ToLower()))
                        {
                            using (var memoryStream = new MemoryStream())
                            {
                                entry.WriteTo(memoryStream);
                                // The bytes are copied out with ToArray before the memory stream
                                // is disposed. Sound is assigned when the factory task completes,
                                // which may be after this loop.
                                taskQueue.Add(_audioClipFactory.Create(memoryStream.ToArray(), audioCompressionType)
                                    .ContinueWith(x => 
                                        tarAnimation.Sound = x.Result, 
                                        TaskContinuationOptions.ExecuteSynchronously));
                            }
                        }
                    }

                    // Completes the returned task with the same tarAnimation instance that the
                    // sound continuation writes into.
                    taskQueue.ContinueWith(x => tcs.SetResult(tarAnimation), TaskContinuationOptions.ExecuteSynchronously);
                    taskQueue.DoneCollectingTasks();
                }
            }
            
            return tcs.Task;
        }
    }
}
