using System;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Uniject.ActivityFramework
{
    /// <summary>
    /// A controller that owns one game object, which goes with it on Dispose.
    /// </summary>
    public abstract class UnitySpriteController : ISpriteController, IDisposable
    {
        protected UnitySpriteController(GameObjectBase gameObject, ITweener tween, ILogger logger)
        {
            GameObject = gameObject;
        }

        public GameObjectBase GameObject { get; private set; }

        public abstract float ActualWidth { get; }

        public abstract float ActualHeight { get; }

        public abstract bool Visible { get; set; }

        public virtual void Dispose()
        {
            GameObject.Destroy(0f);
        }
    }
}
