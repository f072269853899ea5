/*
 * Engine-neutral contracts for loaded data: text assets read as bytes or text, asset bundles, a
 * resource loader that returns wrapped clips, materials, fonts and textures, and the engine clock.
 */
using System;

namespace Imagine.Interface.Primitives
{
    public interface ITextAsset
    {
        byte[] Bytes { get; }
        string Text { get; }
    }

    public interface IAssetBundle
    {
        bool Contains(string name);
        /// <summary>
        /// Returns a raw engine object rather than a wrapper, so callers cast it to the requested
        /// type.
        /// </summary>
        UnityEngine.Object Load(string name, Type type);
        UnityEngine.Object[] LoadAll();
        void Unload(bool unloadAllLoadedObjects);
    }

    public interface IResourceLoader
    {
        IAudioClip LoadClip(string path);
        IMaterial LoadMaterial(string path);
        ITextAsset LoadTextAsset(string path);
        GameObjectBase Instantiate(string path);
        /// <summary>
        /// The class constraint lets implementations return null for a missing resource.
        /// </summary>
        T LoadResource<T>(string path) where T : class;
        IFont LoadFont(string fontPath);
        ITexture2D LoadTexture2D(string texturePath);
        /// <summary>
        /// Builds a texture from image bytes rather than from a resource path.
        /// </summary>
        ITexture2D LoadTexture2D(byte[] bytes);
    }

    public interface ITime
    {
        float DeltaTime { get; }
        float RealtimeSinceStartup { get; }
        /// <summary>
        /// Settable, unlike the two readings above.
        /// </summary>
        float TimeScale { get; set; }
    }
}
