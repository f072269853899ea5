/*
 * Installs the engine-side bindings. Every binding is transient, so each resolve builds a new
 * instance. The wave converter is chosen once, at install time, from the platform the player runs
 * on. The component interfaces are bound here too, so they can be built for each game object.
 */
using Assets.Plugins;
using Assets.Plugins.Uniject.Implementation;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Uniject.Impl;
using UnityEngine;
using Zenject;

namespace Uniject
{
    /// <summary>
    /// Binds each engine-side service and component to the class that implements it; installed
    /// beside ClassesToSelfModule, which builds the classes themselves.
    /// </summary>
    public class UnityModule : Installer
    {
        public override void InstallBindings()
        {
            // ToTransient builds a new factory per resolve; any state inside one is not shared
            // with the others.
            Container.Bind<IGameObjectFactory>().ToTransient<UnityGameObjectFactory>();
            Container.Bind<IResourceLoader>().ToTransient<UnityResourceLoader>();
            Container.Bind<IApplication>().ToTransient<UnityApplication>();
            Container.Bind<IScreen>().ToTransient<UnityScreen>();
            Container.Bind<ITime>().ToTransient<UnityTime>();
            Container.Bind<ISoundChannelFactory>().ToTransient<UnitySoundChannelFactory>();
            Container.Bind<ITarAnimationParser>().ToTransient<UnityTarAnimationParser>();
            Container.Bind<IClientNetworkInfo>().ToTransient<StaticClientNetworkInfo>();
            Container.Bind<IKeyboardController>().ToTransient<UnityKeyboardController>();

            // Only iOS players get the native converter; every other platform, the editor
            // included, gets NoopWaveConverter.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                Container.Bind<IWaveConverter>().ToTransient<IosWaveConverter>();
            else
                Container.Bind<IWaveConverter>().ToTransient<NoopWaveConverter>();

            // Components, built per game object through UnityComponentProvider.
            Container.Bind<IAudioSource>().ToTransient<UnityAudioSource>();
            Container.Bind<IRenderer>().ToTransient<UnityRenderer>();
            // Two separate bindings to one class, so resolving IRenderer and IMeshRenderer gives
            // two distinct objects.
            Container.Bind<IMeshRenderer>().ToTransient<UnityRenderer>();
            Container.Bind<ITextMesh>().ToTransient<UnityTextMesh>();
            // IKeyboard resolves to the tablet keyboard, while IKeyboardController above resolves
            // to UnityKeyboardController.
            Container.Bind<IKeyboard>().ToTransient<UnityTabletKeyboard>();
        }
    }
}
