using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    /// <summary>
    /// Wraps an engine Material; its main texture is read and written through the texture
    /// wrappers.
    /// </summary>
    public class UnityMaterial : IMaterial
    {
        private readonly Material _material;

        public UnityMaterial(Material material)
        {
            _material = material;
        }

        public Material InternalUnityObject
        {
            get { return _material; }
        }

        public ITexture2D MainTexture
        {
            // The engine keeps the texture, so the wrapper read here does not own it.
            get
            {
                var texture = _material.mainTexture as Texture2D;
                return texture == null ? null : new UnityTexture2D(texture, false);
            }
            set { _material.mainTexture = value == null ? null : ((IUnityTextureWrapper)value).InternalUnityObject; }
        }

        public void Dispose()
        {
            Object.Destroy(_material);
        }
    }
}
