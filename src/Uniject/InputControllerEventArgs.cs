/*
 * Carries one input event: the current input point, the previous one and whether a double tap
 * occurred, all settable by handlers.
 */
using System;
using Imagine.Common;

namespace Uniject
{
    public class InputControllerEventArgs : EventArgs
    {
        public InputControllerEventArgs(Point inputPoint, Point lastInputPoint, bool inputWasDoubleTapped)
        {
            InputPoint = inputPoint;
            LastInputPoint = lastInputPoint;
            InputWasDoubleTapped = inputWasDoubleTapped;
        }
        
        public Point InputPoint { get; set; }
        public Point LastInputPoint { get; set; }
        public bool InputWasDoubleTapped { get; set; }
    }
}
