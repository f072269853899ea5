using System.Collections.Generic;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A game object of the game: a name, a layer and the components made for it.
    /// </summary>
    public abstract class GameObjectBase
    {
        private readonly List<ComponentBase> _components = new List<ComponentBase>();

        public abstract string Name { get; set; }

        public abstract int Layer { get; set; }

        /// <summary>
        /// The component of that type, made on first request and kept.
        /// </summary>
        public abstract T Component<T>();

        public abstract void Destroy(float delay);

        /// <summary>
        /// Every component made with this object as its parent; a copy, so a component made while
        /// the list is walked joins the next walk.
        /// </summary>
        protected IEnumerable<ComponentBase> Components
        {
            get { return _components.ToArray(); }
        }

        internal void AddComponent(ComponentBase component)
        {
            _components.Add(component);
        }
    }
}
