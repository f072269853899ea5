using System;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A part of a game object that gets the engine's frames and pauses from its parent.
    /// </summary>
    public abstract class ComponentBase : IDisposable
    {
        protected ComponentBase(GameObjectBase parent)
        {
            GameObject = parent;
            parent.AddComponent(this);
        }

        public GameObjectBase GameObject { get; private set; }

        protected virtual void Update()
        {
        }

        public virtual void OnApplicationPause(bool pause)
        {
        }

        public virtual void Dispose()
        {
        }

        internal void RunUpdate()
        {
            Update();
        }
    }
}
