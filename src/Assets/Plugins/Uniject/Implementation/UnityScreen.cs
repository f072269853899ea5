/*
 * Exposes Unity's static Screen values (DPI, size, full-screen flag and orientation) through
 * IScreen, reading them live on each property access so nothing is cached.
 */
using UnityEngine;
using Uniject;

namespace Assets.Plugins.Uniject.Implementation
{
    public class UnityScreen : IScreen
    {
        public UnityScreen() { }

        public float DPI
        {
            get { return Screen.dpi; }
        }

        public int Width
        {
            get { return Screen.width; }
        }

        public int Height
        {
            get { return Screen.height; }
        }

        public bool FullScreen
        {
            get { return Screen.fullScreen; }
        }

        public ScreenOrientation Orientation
        {
            get { return Screen.orientation; }
        }
    }
}
