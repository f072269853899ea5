/*
 * Carries a mouse-wheel event: the scroll amount and the point where it happened, both settable by
 * handlers.
 */
using System;
using Imagine.Common;

namespace Uniject
{
    public class MouseWheelEventArgs : EventArgs
    {
        public MouseWheelEventArgs(float scrollDelta, Point point)
        {
            ScrollDelta = scrollDelta;
            Point = point;
        }

        public float ScrollDelta { get; set; }
        public Point Point { get; set; }
    }
}
