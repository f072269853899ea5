/*
 * Wraps a Unity texture with ownership flags and a manual reference count that decide whether
 * Dispose destroys it. Setters and the Width/Height getters tolerate a null texture, but the wrap
 * and filter getters and GetNativeTextureId dereference it. CleanUpTextureIfPossible decrements
 * the count, and disposes instead once the count is below 2.
 */
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityTexture : IUnityTextureWrapper
    {
        protected Texture Texture;
        /// <summary>
        /// When false, Dispose leaves the texture to its real owner, as with textures loaded from
        /// Resources.
        /// </summary>
        protected bool WeOwnTexture = true;
        /// <summary>
        /// False when the texture wraps a native texture handle; Dispose then resets that handle
        /// before destroying the Unity object.
        /// </summary>
        protected bool WeOwnNativeTexture = true;
        
        public UnityTexture(Texture texture)
        {
            Texture = texture;
        }

        public TextureWrapMode WrapMode
        {
            get { return Texture.wrapMode; }
            set
            {
                if (Texture == null)
                    return;

                Texture.wrapMode = value;
            }
        }

        public FilterMode FilterMode
        {
            get { return Texture.filterMode; }
            set
            {
                if (Texture == null)
                    return;

                Texture.filterMode = value;
            }
        }

        /// <summary>
        /// Maintained by callers; nothing here increments it.
        /// </summary>
        public int ReferenceCount { get; set; }

        public int Width
        {
            get { return Texture == null ? 0 : Texture.width; }
            set
            {
                if (Texture == null)
                    return;

                Texture.width = value;
            }
        }

        public int Height
        {
            get { return Texture == null ? 0 : Texture.height; }
            set
            {
                if (Texture == null)
                    return;

                Texture.height = value;
            }
        }

        public int GetNativeTextureId()
        {
            return Texture.GetNativeTextureID ();
        }

        public void CleanUpTextureIfPossible()
        {
            // E.g. a count of 3 takes two calls to reach 1, and the third call disposes. A count
            // of 0 or 1 disposes at once.
            if (ReferenceCount < 2) // if 1, that means this instance is the only one with a reference, so time to get rid of the texture and this instance
                Dispose ();
            else
                ReferenceCount--; // otherwise, there is some reference to this texture elsewhere, so just decrement the ref counter
        }

        public Texture InternalUnityObject
        {
            get { return Texture; }
        }
        
        public void Dispose()
        {
            if( Texture != null && WeOwnTexture )
            {
                if (!WeOwnNativeTexture)
                {
                    // Only a Texture2D can have its external handle reset; any other texture type
                    // is logged and then destroyed anyway.
                    if (Texture is Texture2D)
                        ((Texture2D) Texture).UpdateExternalTexture(System.IntPtr.Zero);
                    else
                        Debug.LogError("Texture " + Texture.name + " is marked as native, but doesn't appear to be so");
                }
                Object.Destroy(Texture);
            }
        }
    }
}
