/*
 * Adds Texture2D pixel access on top of the texture wrapper, forwarding each call to the wrapped
 * texture through a cast. The constructors decide ownership: wrapping an existing texture can
 * decline it, while textures created here are owned. External native textures clear the
 * native-ownership flag, so the base Dispose resets the handle first.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
	public class UnityTexture2D : UnityTexture, ITexture2D
	{
		/// <summary>
		/// Cached Width * Height; 0 means it has not been computed yet.
		/// </summary>
		private int _pixelCount;

		public UnityTexture2D( Texture2D texture, bool takeOwnership = true ) : base( texture )
		{
		    WeOwnTexture = takeOwnership;
		}

		/// <summary>
		/// Builds and owns a new texture. textureFormat defaults to ARGB32, and mipmaps are off
		/// unless requested.
		/// </summary>
		public UnityTexture2D( int width, int height, [Optional,DefaultParameterValue(TextureFormat.ARGB32)] TextureFormat textureFormat, bool mipmap = false )
            : base( new Texture2D(width, height, textureFormat, mipmap) ) { }

        private Texture2D Texture2D
        {
            // The cast relies on the base texture being a Texture2D, which both constructors
            // ensure.
            get { return (Texture2D)Texture; }
        }

        public TextureFormat TextureFormat
        {
            get { return Texture2D.format; }
        }

		public void SetPixels32 (Color32[] colors)
		{
            Texture2D.SetPixels32(colors);
		}

		public Color32 GetPixel (int x, int y)
		{
		    return Texture2D.GetPixel(x, y);
		}

		public Color[] GetPixels (int startX, int startY, int lengthX, int lengthY, int i)
		{
		    return Texture2D.GetPixels(startX, startY, lengthX, lengthY, i);
		}

		public Color[] GetPixels ()
		{
		    return Texture2D.GetPixels();	
		}

		public Color32[] GetPixels32 ()
		{
		    return Texture2D.GetPixels32();
		}

		public void SetPixel (int x, int y, Color color)
		{
            Texture2D.SetPixel(x, y, color);
		}

		public void SetPixels (Color[] colors)
		{
            Texture2D.SetPixels(colors);
		}

		public void SetPixels (int x, int y, int blockWidth, int blockHeight, Color[] pixels, int mipLevel)
		{
            Texture2D.SetPixels(x, y, blockWidth, blockHeight, pixels, mipLevel);
		}

		/// <summary>
		/// Pixel changes made through the Set methods reach the GPU only after Apply.
		/// </summary>
		public void Apply ()
		{
            Texture2D.Apply();
		}

		public void Compress (bool highQuality)
		{
            Texture2D.Compress(highQuality);
		}

		public void SetPixels (int x, int y, int blockWidth, int blockHeight, UnityEngine.Color[] colors)
		{
            Texture2D.SetPixels(x, y, blockWidth, blockHeight, colors);
		}

		public void UpdateExternalTexture (IntPtr nativeTextureId)
		{
            Texture2D.UpdateExternalTexture(nativeTextureId);
            // Marks the texture as pointing at a native handle, so Dispose resets it before
            // destroying.
            WeOwnNativeTexture = false;
		}

		public static UnityTexture2D CreateExternalTexture (int width, int height, IntPtr id)
		{
		    // Unity builds the texture over an existing native texture id, in BGRA32 without
		    // mipmaps. The wrapper owns the Unity object but not the native texture.
		    var texture = new UnityTexture2D(Texture2D.CreateExternalTexture(width, height, TextureFormat.BGRA32, false, false, id));
            texture.WeOwnNativeTexture = false;
		    return texture;
		}

		public int PixelCount {
			get {
				// E.g. a 512x256 texture computes 131072 once; if Width or Height changes later,
				// the cached value is kept. A zero-sized texture recomputes on every read.
				if (_pixelCount == 0) {
					_pixelCount = Width * Height;
				}
				return _pixelCount;
			}
		}

        public UnityEngine.Texture2D Impl2D
        {
            get { return Texture2D; }
        }
	}
}
