/*
 * Turns a supplied game object into a named audio channel. The constructor renames the object,
 * moves it to Unity's Ignore Raycast layer and fetches its audio source component; disposing
 * destroys the game object.
 */
using System;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnitySoundChannel : IDisposable, ISoundChannel
    {
        private readonly GameObjectBase _gameObject;
        private bool _disposed;

        public IAudioSource AudioSource { get; private set; }

        public UnitySoundChannel(GameObjectBase gameObject, ILayerMask layerMask, string name)
        {
            _gameObject = gameObject;
            _gameObject.Name = "Audio_" + name;
            _gameObject.Layer = layerMask.NameToLayer("Ignore Raycast"); // raycast ignoring isn't foolproof, see: http://forum.unity3d.com/threads/171887-Ignore-Raycast-layer-docs
            
            AudioSource = gameObject.Component<IAudioSource>();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Only explicit disposal destroys the game object, and the flag makes repeated
                // Dispose calls do nothing.
                if (disposing)
                    _gameObject.Destroy(0f);
                
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
