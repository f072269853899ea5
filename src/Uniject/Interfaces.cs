/*
 * Contracts for the engine-side services: making and finding game objects, screen details,
 * converting wave audio in the background with a completion event, parsing tar animations, and
 * reaching the engine texture inside a texture wrapper.
 */
using System;
using Imagine.Common.Tasks;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject
{
    public interface IGameObjectFactory
    {
        GameObjectBase Create(bool guiEnabled = false);
        /// <summary>
        /// Returns the object of that name when one exists and creates it otherwise.
        /// </summary>
        GameObjectBase FindOrCreate(string gameObjectName, bool guiEnabled = false);
        GameObjectBase Find(string gameObjectName);
    }

    public interface IScreen
    {
        float DPI { get; }
        int Width { get; }
        int Height { get; }
        bool FullScreen { get; }
        ScreenOrientation Orientation { get; }
    }

    public interface IWaveConverter
    {
        /// <summary>
        /// Results arrive through this event rather than from the call, and Reset prepares for the
        /// next conversion.
        /// </summary>
        event EventHandler<WaveConvertCompletedArgs> ConversionComplete;
        void ConvertFromBytesAsync(byte[] bytes);
        void Reset();
    }

    public interface ITarAnimationParser
    {
        /// <summary>
        /// Returns the custom Task; Program reads Result right away, so it relies on the parse
        /// completing synchronously.
        /// </summary>
        Task<TarAnimation> Parse(byte[] tarBytes, string audioCompressionType);
    }

    /// <summary>
    /// A wrapper of an engine texture.
    /// </summary>
    public interface IUnityTextureWrapper
    {
        /// <summary>
        /// UnityMaterial casts any texture it is given to this interface to reach the engine
        /// object.
        /// </summary>
        Texture InternalUnityObject { get; }
    }
}
