/*
 * Adapts the Renderer component on a Unity GameObject to the engine's renderer interfaces. Every
 * property looks the component up again with GetComponent on each access instead of storing it.
 * The material wrapper is created lazily and disposed with this object.
 */
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityRenderer : ComponentBase, IRenderer, IMeshRenderer
    {
        private readonly GameObject _gameObject;
        private IMaterial _material;

        public UnityRenderer(GameObjectBase parent, GameObject gameObject)
            : base(parent)
        {
            _gameObject = gameObject;
        }
        
        public bool Enabled
        {
            // A missing GameObject reads as disabled, and the setter then does nothing.
            get { return ( _gameObject != null && _gameObject.GetComponent<Renderer>().enabled); }
            set { if( _gameObject != null ) _gameObject.GetComponent<Renderer>().enabled = value; }
        }

        public Bounds Bounds
        {
            get { return _gameObject.GetComponent<Renderer>().bounds; }
            // Bounds can only be read; assignments are ignored.
            set { }
        }

        public IMaterial Material
        {
            get
            {
                // Wraps the renderer's material the first time it is read and returns the same
                // wrapper afterwards.
                if (_material == null)
                    _material = new UnityMaterial(_gameObject.GetComponent<Renderer>().material);
                
                return _material;
            }
            
            set
            {
                _material = value;
                // The setter casts, so only UnityMaterial values can be assigned; any other
                // IMaterial throws InvalidCastException.
                _gameObject.GetComponent<Renderer>().material = ((UnityMaterial)value).InternalUnityObject;
            }
        }

        public bool IsInitialized
        {
            // True once the GameObject carries a Renderer component.
            get { return _gameObject.GetComponent<Renderer>() != null; }
        }

        public bool CastShadows
        {
            get { return _gameObject.GetComponent<Renderer>().castShadows; }
            set { _gameObject.GetComponent<Renderer>().castShadows = value; }
        }

        public bool ReceiveShadows
        {
            get { return _gameObject.GetComponent<Renderer>().receiveShadows; }
            set { _gameObject.GetComponent<Renderer>().receiveShadows = value; }
        }
        
        public override void Dispose()
        {
            if( _material != null )
                _material.Dispose();
            
            base.Dispose();
        }
    }
}
