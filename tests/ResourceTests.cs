/*
 * Exercises the engine-backed resource wrappers against stubbed engine objects. These cover the
 * loader, textures and their reference counting, renderers, text meshes, text assets, asset
 * bundles, animation archives and mesh builders. Most tests create engine objects directly or
 * through static lookup tables, hand them to a wrapper, and assert that changes and disposal reach
 * the engine object, checking liveness through the engine object's boolean conversion. Two small
 * helpers build input bytes: one writes a PNG header carrying a chosen size, the other packs named
 * entries into a tar archive. Local doubles stand in for the audio clip factory and the mesh so
 * tests can complete sound loading by hand and count bounds recalculations.
 */
using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO;
using System.Linq;
using System.Text;
using Imagine.Common.Tasks;
using Imagine.Interface.Primitives;
using Uniject.Impl;
using UnityEngine;
using Xunit;

namespace Uniject.Tests
{
    public class ResourceTests : EngineTest
    {
        /// <summary>
        /// The start of a PNG: its signature and the size in its header.
        /// </summary>
        private static byte[] Png(int width, int height)
        {
            var header = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 };
            // BitConverter gives the machine's byte order; reversing it yields big-endian sizes on
            // a little-endian machine, so a width of 64 becomes 0,0,0,64.
            return header.Concat(BitConverter.GetBytes(width).Reverse()).Concat(BitConverter.GetBytes(height).Reverse()).ToArray();
        }

        [Fact]
        public void LoaderWrapsTheResourcesOfThePlayer()
        {
            var clip = AudioClip.Create("clip", 8, 1, 8, false);
            var material = new Material();
            var font = new Font();
            var texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            Resources.table["clip"] = clip;
            Resources.table["material"] = material;
            Resources.table["text"] = new TextAsset("hello");
            Resources.table["prefab"] = new GameObject("Prefab");
            Resources.table["font"] = font;
            Resources.table["texture"] = texture;
            var loader = Container.Resolve<IResourceLoader>();

            // Disposing a wrapper around a loaded resource leaves the engine clip alive.
            loader.LoadClip("clip").Dispose();
            Assert.True(clip);
            // A missing clip throws, while a missing text asset below yields empty text and null
            // bytes.
            Assert.Throws<NullReferenceException>(() => loader.LoadClip("missing"));
            Assert.Same(material, ((UnityMaterial)loader.LoadMaterial("material")).InternalUnityObject);
            Assert.Equal("hello", loader.LoadTextAsset("text").Text);
            Assert.Equal(string.Empty, loader.LoadTextAsset("missing").Text);
            Assert.Null(loader.LoadTextAsset("missing").Bytes);
            Assert.Equal("Prefab(Clone)", loader.Instantiate("prefab").Name);
            Assert.NotNull(GameObject.Find("Prefab(Clone)"));
            Assert.Same(material, loader.LoadResource<Material>("material"));
            Assert.Same(font, ((UnityFont)loader.LoadFont("font")).InternalUnityObject);
            // Like the clip, a texture that came from resources survives the disposal of its
            // wrapper.
            loader.LoadTexture2D("texture").Dispose();
            Assert.True(texture);

            // The byte overload takes the size from the image header: 64 by 32 here.
            var decoded = loader.LoadTexture2D(Png(64, 32));
            Assert.Equal(new[] { 64, 32 }, new[] { decoded.Width, decoded.Height });
        }

        [Fact]
        public void TexturesKeepPixelsAndAreDestroyedWithTheirLastReference()
        {
            var texture = new UnityTexture2D(2, 2);
            texture.SetPixel(1, 1, new Color(1f, 0f, 0f, 1f));
            // A float colour of 1 is read back as the 32-bit value 255.
            Assert.Equal(new Color32(255, 0, 0, 255), texture.GetPixel(1, 1));
            texture.SetPixels32(Enumerable.Repeat(new Color32(0, 0, 255, 255), 4).ToArray());
            Assert.All(texture.GetPixels(), color => Assert.Equal(1f, color.b));
            Assert.Equal(4, texture.PixelCount);

            // Clean-up decrements the count and destroys the texture only when it reaches the last
            // reference: 3 becomes 2 and the texture lives, 1 destroys it.
            texture.ReferenceCount = 3;
            texture.CleanUpTextureIfPossible();
            Assert.Equal(2, texture.ReferenceCount);
            Assert.True(texture.InternalUnityObject);
            texture.ReferenceCount = 1;
            texture.CleanUpTextureIfPossible();
            Assert.False(texture.InternalUnityObject);

            // Constructed with false, the wrapper never destroys the engine texture it was given,
            // even on clean-up.
            var shared = new UnityTexture2D(new Texture2D(1, 1, TextureFormat.ARGB32, false), false);
            shared.CleanUpTextureIfPossible();
            Assert.True(shared.InternalUnityObject);

            // The external texture reports the native pointer it was given until disposal replaces
            // the id and destroys the engine object.
            var external = UnityTexture2D.CreateExternalTexture(4, 4, (IntPtr)77);
            Assert.Equal(77, external.GetNativeTextureId());
            external.Dispose();
            Assert.NotEqual(77, external.GetNativeTextureId());
            Assert.False(external.InternalUnityObject);
        }

        [Fact]
        public void RendererWritesThroughAndKeepsOneMaterialWrapper()
        {
            var gameObject = Container.Resolve<IGameObjectFactory>().FindOrCreate("Quad");
            var engineRenderer = GameObject.Find("Quad").AddComponent<MeshRenderer>();
            // The renderer wrapper is obtained from the wrapped object and writes each property
            // straight to the engine renderer.
            var renderer = gameObject.Component<IRenderer>();

            renderer.Enabled = false;
            renderer.CastShadows = false;
            Assert.False(engineRenderer.enabled || engineRenderer.castShadows);
            Assert.True(renderer.IsInitialized);
            // The Material getter hands back the same wrapper on every call rather than a new one.
            Assert.Same(renderer.Material, renderer.Material);

            var material = new UnityMaterial(new Material());
            renderer.Material = material;
            Assert.Same(material.InternalUnityObject, engineRenderer.material);
            var texture = new UnityTexture2D(4, 2);
            material.MainTexture = texture;
            Assert.Same(texture.InternalUnityObject, engineRenderer.material.mainTexture);
            Assert.Equal(4, renderer.Material.MainTexture.Width);

            // Disposing the renderer also destroys the material it holds.
            renderer.Dispose();
            Assert.False(material.InternalUnityObject);
        }

        [Fact]
        public void TextMeshReusesOrAddsTheEngineTextMeshAndRemovesOnlyIt()
        {
            var factory = Container.Resolve<IGameObjectFactory>();
            // An object that already carries a TextMesh is used to show that FindOrCreate reuses
            // the component instead of adding a second one.
            var existing = new GameObject("Label").AddComponent<TextMesh>();
            Assert.Same(existing, GameObject.Find("Label").GetComponent<TextMesh>());
            factory.FindOrCreate("Label").Component<ITextMesh>().Text = "reused";
            Assert.Equal("reused", existing.text);

            var textMesh = factory.FindOrCreate("Title").Component<ITextMesh>();
            var engineText = GameObject.Find("Title").GetComponent<TextMesh>();
            var font = new UnityFont(new Font());
            textMesh.Text = "Hello";
            textMesh.FontSize = 24;
            textMesh.Anchor = TextAnchor.MiddleCenter;
            textMesh.Font = font;
            textMesh.Renderer.Enabled = false;

            Assert.Equal(new object[] { "Hello", 24, TextAnchor.MiddleCenter }, new object[] { engineText.text, engineText.fontSize, engineText.anchor });
            Assert.Same(font.InternalUnityObject, engineText.font);
            Assert.False(GameObject.Find("Title").GetComponent<MeshRenderer>().enabled);
            // Disposal removes the TextMesh component from its object and destroys the assigned
            // font.
            textMesh.Dispose();
            Assert.Null(GameObject.Find("Title").GetComponent<TextMesh>());
            Assert.False(font.InternalUnityObject);
        }

        [Fact]
        public void TextAssetsAndBundlesWrapTheEngines()
        {
            var text = new UnityTextAsset(new TextAsset("hi"));
            Assert.Equal("hi", text.Text);
            // Bytes are the UTF-8 encoding of the text.
            Assert.Equal(Encoding.UTF8.GetBytes("hi"), text.Bytes);

            var material = new Material();
            var engineBundle = new AssetBundle(new Dictionary<string, UnityEngine.Object> { { "skin", material } });
            var bundle = new UnityAssetBundle(engineBundle);
            Assert.True(bundle.Contains("skin"));
            Assert.Same(material, bundle.Load("skin", typeof(Material)));
            // Loading with a type the asset does not match returns null rather than the asset.
            Assert.Null(bundle.Load("skin", typeof(Font)));
            Assert.Equal(new UnityEngine.Object[] { material }, bundle.LoadAll());
            // Unloading with false destroys the bundle but keeps the assets already loaded from it
            // alive.
            bundle.Unload(false);
            Assert.False(engineBundle);
            Assert.True(material);
        }

        [Fact]
        public void TarAnimationResolvesOnceItsSoundIsMade()
        {
            var clips = new ClipFactory();
            Container.Bind<IAudioClipFactory>().ToInstance(clips);
            var parser = Container.Resolve<ITarAnimationParser>();
            var tar = Tar(("anim.json", Encoding.UTF8.GetBytes("{\"frames\":3}")), ("atlas.png", Png(256, 128)),
                ("sound_ogg.ogg", new byte[] { 1 }), ("sound_mp3.mp3", new byte[] { 2 }));

            // With "ogg" requested, only the entry bearing that suffix is sent to the clip
            // factory; the mp3 entry is ignored.
            var parsed = parser.Parse(tar, "ogg");
            // The parse task stays pending until the clip factory's task completes.
            Assert.False(parsed.IsCompleted);
            Assert.Equal(new byte[] { 1 }, clips.Requests.Single());
            var clip = new UnityAudioClip(null);
            clips.Pending.SetResult(clip);

            Assert.Equal("{\"frames\":3}", parsed.Result.JSON);
            Assert.Equal(new[] { 256, 128 }, new[] { parsed.Result.Atlas.Width, parsed.Result.Atlas.Height });
            Assert.Same(clip, parsed.Result.Sound);

            // An archive without sound entries completes at once with no sound.
            var silent = parser.Parse(Tar(("anim.json", new byte[0])), "ogg");
            Assert.True(silent.IsCompleted);
            Assert.Null(silent.Result.Sound);
        }

        private static byte[] Tar(params (string Name, byte[] Data)[] entries)
        {
            var stream = new MemoryStream();
            // The stream stays open after the writer is disposed; ToArray runs after the using
            // block, once disposing the writer has finished the archive.
            using (var writer = new TarWriter(stream, TarEntryFormat.Ustar, true))
            {
                foreach (var entry in entries)
                {
                    writer.WriteEntry(new UstarTarEntry(TarEntryType.RegularFile, entry.Name) { DataStream = new MemoryStream(entry.Data) });
                }
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Records each byte array requested and returns a task the test completes by hand; each
        /// call replaces Pending, so only the latest request can be completed.
        /// </summary>
        private class ClipFactory : IAudioClipFactory
        {
            public readonly List<byte[]> Requests = new List<byte[]>();
            public TaskCompletionSource<IAudioClip> Pending;

            public Task<IAudioClip> Create(byte[] bytes, string compressionType)
            {
                Requests.Add(bytes);
                Pending = new TaskCompletionSource<IAudioClip>();
                return Pending.Task;
            }
        }

        [Fact]
        public void MeshesAreQuadsClippedQuadsAndGrids()
        {
            var mesh = new Mesh();
            // A 10 by 20 quad: four corners with y growing downward, two triangles, one bounds
            // recalculation.
            mesh.InitializeMesh(10, 20);
            Assert.Equal(4, mesh.Vertices.Length);
            Assert.Equal(new Vector3(10, -20, 0), mesh.Vertices[1]);
            Assert.Equal(new[] { 0, 2, 1, 2, 3, 1 }, mesh.Triangles);
            Assert.Equal(1, mesh.Recalculated);

            // UVs are the rectangle over the atlas size: 64/256 = 0.25 to 128/256 = 0.5 across,
            // 32/128 = 0.25 down.
            mesh.InitializeClippedMesh(256, 128, new UnityEngine.Rect(64, 0, 64, 32));
            Assert.Equal(new[] { new Vector2(0.25f, 0), new Vector2(0.5f, 0), new Vector2(0.25f, 0.25f), new Vector2(0.5f, 0.25f) }, mesh.UV);
            Assert.Equal(new Vector3(64, 0, 0), mesh.Vertices[3]);

            // A 10 by 10 grid has 11 by 11 = 121 vertices and 100 cells of two triangles, 600
            // indices. Rows are 11 vertices apart, so the first cell uses 0, 1, 11 and 12, and the
            // last cell, at index 594, starts at 9 * 11 + 9 = 108.
            mesh.InitializeComplexMesh(10, 10);
            Assert.Equal(121, mesh.Vertices.Length);
            Assert.Equal(600, mesh.Triangles.Length);
            Assert.Equal(new[] { 0, 11, 1, 11, 12, 1 }, mesh.Triangles.Take(6));
            Assert.Equal(new[] { 108, 119, 109, 119, 120, 109 }, mesh.Triangles.Skip(594));

            // A zero size gives empty arrays instead of a one-column grid.
            mesh.InitializeComplexMesh(0, 10);
            Assert.Empty(mesh.Vertices);
            Assert.Empty(mesh.Triangles);
        }

        private class Mesh : IMesh
        {
            /// <summary>
            /// Counts RecalculateBounds calls so tests can check how often bounds are rebuilt.
            /// </summary>
            public int Recalculated;

            public Vector3[] Vertices { get; set; }
            public Vector2[] UV { get; set; }
            public int[] Triangles { get; set; }
            public void RecalculateBounds() { Recalculated++; }
            public void RecalculateNormals() { }
        }
    }
}
