// Stand-in for VL's libraries: the immutable spread and its builder, and the math nodes that
// exported patches call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xenko.Core.Mathematics;

namespace VL.Lib.Collections
{
    public sealed class Spread<T> : IReadOnlyList<T>
    {
        public static readonly Spread<T> Empty = new Spread<T>(new T[0]);

        readonly T[] items;

        internal Spread(T[] items) { this.items = items; }

        public int Count => items.Length;

        public T this[int index] => items[index];

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Collects items; Commit gives back the previous spread when they equal it.</summary>
    public sealed class SpreadBuilder<T>
    {
        readonly Spread<T> previous;
        readonly List<T> items;

        internal SpreadBuilder(Spread<T> previous, int capacity)
        {
            this.previous = previous;
            items = new List<T>(capacity);
        }

        public void Add(T item) => items.Add(item);

        public Spread<T> Commit() => items.SequenceEqual(previous) ? previous : new Spread<T>(items.ToArray());
    }
}

namespace VL.Lib.Mathematics
{
    public static class RectangleNodes
    {
        public static RectangleF FromLRTB(float left, float right, float top, float bottom) => new RectangleF(left, top, right - left, bottom - top);

        public static void Rectangle(ref RectangleF input, out float left, out float right, out float top, out float bottom)
        {
            left = input.X;
            right = input.X + input.Width;
            top = input.Y;
            bottom = input.Y + input.Height;
        }

        /// <summary>Grows each side by the value, so opposite sides share the growth.</summary>
        public static RectangleF Scale(ref RectangleF input, ref Vector2 value) =>
            new RectangleF(input.X - value.X, input.Y - value.Y, input.Width + 2 * value.X, input.Height + 2 * value.Y);
    }

    public static class Vector2Nodes
    {
        public static void Scale(ref Vector2 input, out Vector2 result, float scalar) => result = new Vector2(input.X * scalar, input.Y * scalar);
    }

    public static class MatrixNodes
    {
        public static void Transform(ref Matrix input, ref Matrix input2, out Matrix result) => result = input * input2;
    }
}
