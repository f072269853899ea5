/*
 * Tests how DiContainer builds types from their constructors and how it reports failures, then
 * tests the game-object factory and component provider it supplies. Most tests use the container
 * set up by EngineTest; the failure test builds one without the harness's services.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Uniject.Impl;
using UnityEngine;
using Xunit;
using Zenject;

namespace Uniject.Tests
{
    public class ContainerTests : EngineTest
    {
        [Fact]
        public void UnboundClassIsBuiltThroughItsConstructorWithItsDependencies()
        {
            // Resolving the concrete factory type must build it with its constructor's
            // dependencies filled in.
            var factory = Container.Resolve<UnitySoundChannelFactory>();

            Assert.NotNull(factory.Create("Voice").AudioSource);
        }

        [Fact]
        public void UnboundInterfaceAndClassWithTwoConstructorsThrowNamingTheObjectGraph()
        {
            // Only the two modules are installed, so UnityApplication's preferences parameter has
            // no IPreferences binding. The message names the type and Class.parameter and ends
            // with the object graph, outermost type first.
            var unbound = new DiContainer();
            unbound.Install(new Assets.Plugins.ClassesToSelfModule());
            unbound.Install(new UnityModule());

            var missing = Assert.Throws<ZenjectResolveException>(() => unbound.Resolve<IApplication>());
            Assert.Contains("Unable to resolve type 'IPreferences' for UnityApplication.preferences", missing.Message);
            Assert.EndsWith("Object graph:\nUnityApplication", missing.Message);

            // UnityTexture2D has more than one constructor, so the container refuses to choose
            // one.
            var ambiguous = Assert.Throws<ZenjectResolveException>(() => Container.Resolve<UnityTexture2D>());
            Assert.StartsWith("Multiple constructors for type 'UnityTexture2D'", ambiguous.Message);
        }

        [Fact]
        public void GameObjectsAndTheirComponentsAreMadeOnceAndGetFramesUntilDestroyed()
        {
            new GameObject("Scene");
            var factory = Container.Resolve<IGameObjectFactory>();

            Assert.Equal("Scene", factory.FindOrCreate("Scene").Name);
            // Only one GameObject exists here, so FindOrCreate returned the existing "Scene" and
            // made no second object.
            Assert.Single(Object.FindObjectsOfType(typeof(GameObject)));
            Assert.NotNull(GameObject.Find(factory.FindOrCreate("Made").Name));
            Assert.Equal("Scene", factory.Find("Scene").Name);
            // Find is expected to return a wrapper even for a name that matches no object.
            Assert.NotNull(factory.Find("Nowhere"));

            var gameObject = factory.FindOrCreate("Player");
            var source = gameObject.Component<IAudioSource>();
            // Component gives the same wrapper on each call, tied to its game object and backed by
            // an engine AudioSource.
            Assert.Same(source, gameObject.Component<IAudioSource>());
            Assert.Same(gameObject, ((ComponentBase)source).GameObject);
            Assert.NotNull(GameObject.Find("Player").GetComponent<AudioSource>());

            var levels = 0;
            source.VolumeLevelUpdated += (sender, args) => levels++;
            EngineHost.RunFrame();
            Assert.Equal(1, levels);

            GameObject.Find("Player").AddComponent<MeshRenderer>();
            var material = ((UnityMaterial)gameObject.Component<IRenderer>().Material).InternalUnityObject;
            // Destroying with no delay must remove the object and also destroy its renderer's
            // material.
            gameObject.Destroy(0f);
            Assert.False(material);
            Assert.Null(GameObject.Find("Player"));
        }

        [Fact]
        public void DisposedComponentProviderGivesDefault()
        {
            var provider = Container.Resolve<UnityComponentProvider>();
            var gameObject = Container.Resolve<IGameObjectFactory>().Create();
            provider.Dispose();

            // After Dispose the provider returns the default, null, instead of building a
            // component.
            Assert.Null(provider.CreateComponent<IAudioSource>(gameObject, new GameObject()));
        }
    }
}
