/*
 * Wraps an engine Font as an IFont and owns it: Dispose destroys the wrapped font through
 * Object.Destroy.
 */
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityFont : IFont
    {
        private readonly Font _font;

        public UnityFont(Font font)
        {
            _font = font;
        }

        /// <summary>
        /// Exposes the wrapped font to engine-side code such as text meshes.
        /// </summary>
        public Font InternalUnityObject
        {
            get { return _font; }
        }

        public void Dispose()
        {
            Object.Destroy(_font);
        }
    }
}
