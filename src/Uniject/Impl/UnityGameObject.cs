/*
 * Connects the game's GameObjectBase to an engine GameObject. Name and Layer read and write the
 * engine object directly, and Component<T> asks UnityComponentProvider once per requested type and
 * caches the answer. Frames and pauses travel separately: a relay MonoBehaviour on the engine
 * object walks the base class's component list, which ComponentBase constructors fill by
 * registering with their parent. Destroy disposes every listed component before the engine object
 * itself is destroyed.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    /// <summary>
    /// Wraps an engine GameObject, which may be null when a search found nothing; its components
    /// are made once per type and get the engine's frames through one MonoBehaviour.
    /// </summary>
    public class UnityGameObject : GameObjectBase
    {
        private readonly GameObject _gameObject;
        private readonly UnityComponentProvider _componentProvider;
        private readonly Dictionary<Type, object> _components = new Dictionary<Type, object>();

        public UnityGameObject(GameObject gameObject, UnityComponentProvider componentProvider, bool guiEnabled)
        {
            _gameObject = gameObject;
            _componentProvider = componentProvider;

            // With no engine object no relay is added, so this wrapper's components get no Update
            // or pause calls.
            if (_gameObject != null)
                _gameObject.AddComponent<ComponentRelay>().Owner = this;
        }

        public override string Name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public override int Layer
        {
            get { return _gameObject.layer; }
            set { _gameObject.layer = value; }
        }

        public override T Component<T>()
        {
            object component;
            // The cache is keyed by the requested T, so asking for an interface and then for its
            // class can make two separate components.
            if (!_components.TryGetValue(typeof(T), out component))
            {
                component = _componentProvider.CreateComponent<T>(this, _gameObject);
                _components[typeof(T)] = component;
            }
            return (T)component;
        }

        public override void Destroy(float delay)
        {
            // The components are disposed while their engine object still exists, and only then is
            // the engine object destroyed.
            foreach (var component in Components)
            {
                component.Dispose();
            }
            UnityEngine.Object.Destroy(_gameObject, delay);
        }

        /// <summary>
        /// Hands the engine's Update and OnApplicationPause on to every component of its owner.
        /// </summary>
        public class ComponentRelay : MonoBehaviour
        {
            public UnityGameObject Owner;

            private void Update()
            {
                foreach (var component in Owner.Components)
                {
                    component.RunUpdate();
                }
            }

            private void OnApplicationPause(bool pause)
            {
                foreach (var component in Owner.Components)
                {
                    component.OnApplicationPause(pause);
                }
            }
        }
    }
}
