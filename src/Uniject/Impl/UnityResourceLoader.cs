/*
 * Loads assets by path from Unity's Resources folders and wraps each one in the engine's interface
 * type. One overload instead builds a texture from encoded image bytes. Instantiate clones a
 * prefab and wraps the copy with the shared component provider.
 */
using UnityEngine;
using System;
using Imagine.Common;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityResourceLoader : IResourceLoader
    {
        private readonly UnityComponentProvider _unityComponentProvider;

        public UnityResourceLoader(UnityComponentProvider unityComponentProvider)
        {
            _unityComponentProvider = unityComponentProvider;
        }

        public IAudioClip LoadClip(string path)
        {
            var audioClip = new UnityAudioClip((AudioClip)Resources.Load(path), true);
            // A missing clip throws here rather than surfacing later inside UnityAudioClip.
            if(audioClip.InternalUnityObject == null)
                throw new NullReferenceException();
            
            return audioClip;
        }
        
        public IMaterial LoadMaterial(string path)
        {
            var material = (Material)Resources.Load(path);
            return new UnityMaterial(material);
        }
        
        public ITextAsset LoadTextAsset(string path)
        {
            var textAsset = Resources.Load(path) as TextAsset;
            return new UnityTextAsset(textAsset);
        }
        
        public GameObjectBase Instantiate(string path)
        {
            // Instantiate works on a copy of the loaded prefab, so the stored asset itself is not
            // changed.
            var gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path));
            return new UnityGameObject(gameObject, _unityComponentProvider, false);
        }

        public T LoadResource<T>(string path) where T : class
        {
            // Casting through object lets any reference type be requested. The cast throws if the
            // loaded asset is not a T, and a missing asset gives null.
            return (T)(object)Resources.Load(path);
        }
        
        public IFont LoadFont(string fontPath)
        {
            return new UnityFont((Font)Resources.Load(fontPath));
        }
        
        public ITexture2D LoadTexture2D(string texturePath)
        {
            // false is passed so the wrapper does not take ownership of a texture loaded from
            // Resources, and its Dispose leaves the texture alone.
            return new UnityTexture2D(Resources.Load(texturePath) as Texture2D, false);
        }
        
        public ITexture2D LoadTexture2D(byte[] bytes)
        {
            // The 512x512 size is only a starting point, because LoadImage resizes the texture to
            // the decoded image. The wrapper owns this texture and destroys it on Dispose.
            var texture = new Texture2D(512, 512, TextureFormat.ARGB32, false);
            texture.LoadImage(bytes);
            return new UnityTexture2D(texture);
        }
    }
}
