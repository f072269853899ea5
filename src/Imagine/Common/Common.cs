/*
 * Plain value types shared across the game: a rectangle and a point in double coordinates, and the
 * engine's key numbering.
 */
namespace Imagine.Common
{
    public struct Rect
    {
        /// <summary>
        /// Calling this() first zeroes every field, so the struct's auto-properties may be assigned
        /// inside the constructor.
        /// </summary>
        public Rect(double x, double y, double width, double height) : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Point
    {
        public Point(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>
    /// The engine's key numbering: a printable key is its lower-case character's code.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Space = 32,
        /// <summary>
        /// Each later member counts up from the one before it, so Alpha1 through Alpha9 are 49
        /// through 57, matching the character codes of '1' through '9'.
        /// </summary>
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        /// <summary>
        /// B through Z become 98 through 122, the codes of 'b' through 'z', which is why a
        /// lower-cased character casts straight to its key.
        /// </summary>
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }
}
