/*
 * Engine-neutral contracts for drawing: textures with pixel access, materials holding a main
 * texture, renderers, fonts, text meshes, meshes and movie playback, all using UnityEngine value
 * types such as Color, Bounds and TextAnchor. Most are IDisposable, so whoever holds one decides
 * when the engine object goes.
 */
using System;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface ITexture2D : IDisposable
    {
        TextureWrapMode WrapMode { get; set; }
        FilterMode FilterMode { get; set; }
        /// <summary>
        /// Settable from outside, so the count is kept by callers, not by the texture itself.
        /// </summary>
        int ReferenceCount { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        int GetNativeTextureId();
        void CleanUpTextureIfPossible();
        TextureFormat TextureFormat { get; }
        void SetPixels32(Color32[] colors);
        Color32 GetPixel(int x, int y);
        Color[] GetPixels(int startX, int startY, int lengthX, int lengthY, int i);
        Color[] GetPixels();
        Color32[] GetPixels32();
        void SetPixel(int x, int y, Color color);
        void SetPixels(Color[] colors);
        /// <summary>
        /// The five-argument overload below is the same call without a mip level.
        /// </summary>
        void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] pixels, int mipLevel);
        void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors);
        void Apply();
        void Compress(bool highQuality);
        void UpdateExternalTexture(IntPtr nativeTextureId);
        int PixelCount { get; }
    }

    public interface IMaterial : IDisposable
    {
        /// <summary>
        /// UnityMaterial's getter wraps the engine texture anew on each read and marks that wrapper
        /// as not owning it.
        /// </summary>
        ITexture2D MainTexture { get; set; }
    }

    public interface IRenderer : IDisposable
    {
        bool Enabled { get; set; }
        Bounds Bounds { get; set; }
        IMaterial Material { get; set; }
        bool IsInitialized { get; }
        bool CastShadows { get; set; }
        bool ReceiveShadows { get; set; }
    }

    /// <summary>
    /// Adds nothing to IRenderer; UnityModule binds both interfaces to UnityRenderer.
    /// </summary>
    public interface IMeshRenderer : IRenderer
    {
    }

    public interface IFont : IDisposable
    {
    }

    public interface ITextMesh : IDisposable
    {
        string Text { get; set; }
        float OffsetZ { get; set; }
        float CharacterSize { get; set; }
        float LineSpacing { get; set; }
        TextAnchor Anchor { get; set; }
        TextAlignment Alignment { get; set; }
        float TabSize { get; set; }
        int FontSize { get; set; }
        FontStyle FontStyle { get; set; }
        bool RichText { get; set; }
        /// <summary>
        /// Text meshes take an IFont wrapper rather than the engine font.
        /// </summary>
        IFont Font { get; set; }
        IRenderer Renderer { get; }
    }

    /// <summary>
    /// The game's mesh, handed in to the mesh builders.
    /// </summary>
    public interface IMesh
    {
        Vector3[] Vertices { get; set; }
        Vector2[] UV { get; set; }
        /// <summary>
        /// Holds indices into Vertices, three per triangle, so six entries draw two triangles.
        /// </summary>
        int[] Triangles { get; set; }
        /// <summary>
        /// Needed after the vertices change, since the bounds are not kept up to date on their own.
        /// </summary>
        void RecalculateBounds();
        void RecalculateNormals();
    }

    public interface IMovieTexture
    {
    }

    public interface IMoviePlugin : IDisposable
    {
        /// <summary>
        /// Carries the texture the movie draws into and its width and height.
        /// </summary>
        event EventHandler<MovieInitializedEventArgs> MovieInitialized;
        event EventHandler MoviePlayRequested;
        event EventHandler MovieFinished;
        int Height { get; }
        int Width { get; }
        bool IsPlaying { get; }
        bool IsReadyToPlay { get; }
        float Duration { get; }
        void Rewind();
        void SetVolume(float volume);
        void Pause();
        void Resume();
        void Play();
        void ResizeTexture(int width, int height, bool force);
        /// <summary>
        /// Same signature as ComponentBase.OnApplicationPause, so the owner of the plugin can
        /// forward its own pause.
        /// </summary>
        void OnApplicationPause(bool pause);
    }

    public class MovieInitializedEventArgs : EventArgs
    {
        public MovieInitializedEventArgs(ITexture2D texture, int width, int height)
        {
            Texture = texture;
            Width = width;
            Height = height;
        }

        public ITexture2D Texture { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }
}
