// Stand-in for the vvvv host's utility library: its 3D vector of doubles, and the streams through
// which the host hands slices to a hosted node and takes its results back.
using System;
using System.Collections.Generic;

namespace VVVV.Utils.VMath
{
    public struct Vector3D
    {
        public double x, y, z;

        public Vector3D(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
    }
}

namespace VVVV.Utils.Streams
{
    public interface IInStream
    {
        int Length { get; }
    }

    public interface IInStream<T> : IInStream
    {
        IStreamReader<T> GetReader();
    }

    public interface IOutStream
    {
        int Length { get; set; }
    }

    public interface IOutStream<T> : IOutStream
    {
        IStreamWriter<T> GetWriter();
    }

    public interface IStreamReader<T> : IDisposable
    {
        T Read();

        int Read(T[] buffer, int offset, int length);
    }

    public interface IStreamWriter<T> : IDisposable
    {
        void Write(T value);

        int Write(T[] buffer, int offset, int length);
    }

    /// <summary>The host's stream: slices in an array, read or written from the start.</summary>
    public class ArrayStream<T> : IInStream<T>, IOutStream<T>
    {
        public T[] Slices;

        public ArrayStream(params T[] slices) { Slices = slices; }

        public int Length
        {
            get => Slices.Length;
            set => Array.Resize(ref Slices, value);
        }

        public IStreamReader<T> GetReader() => new Cursor(this);

        public IStreamWriter<T> GetWriter() => new Cursor(this);

        class Cursor : IStreamReader<T>, IStreamWriter<T>
        {
            readonly ArrayStream<T> stream;
            int position;

            public Cursor(ArrayStream<T> stream) { this.stream = stream; }

            public T Read() => stream.Slices[position++];

            public int Read(T[] buffer, int offset, int length) => Copy(stream.Slices, position, buffer, offset, length);

            public void Write(T value) => stream.Slices[position++] = value;

            public int Write(T[] buffer, int offset, int length) => Copy(buffer, offset, stream.Slices, position, length);

            int Copy(T[] source, int sourceIndex, T[] target, int targetIndex, int length)
            {
                length = Math.Min(length, stream.Length - position);
                Array.Copy(source, sourceIndex, target, targetIndex, length);
                position += length;
                return length;
            }

            public void Dispose() { }
        }
    }

    public static class StreamUtils
    {
        public const int BufferSize = 1024;

        /// <summary>A reader that starts again from the first slice after the last.</summary>
        public static IStreamReader<T> GetCyclicReader<T>(IInStream<T> stream) => new CyclicReader<T>(stream);

        class CyclicReader<T> : IStreamReader<T>
        {
            readonly IInStream<T> stream;
            IStreamReader<T> reader;
            int position;

            public CyclicReader(IInStream<T> stream) { this.stream = stream; reader = stream.GetReader(); }

            public T Read()
            {
                if (position == stream.Length)
                {
                    reader.Dispose();
                    reader = stream.GetReader();
                    position = 0;
                }
                position++;
                return reader.Read();
            }

            public int Read(T[] buffer, int offset, int length)
            {
                for (int i = 0; i < length; i++)
                    buffer[offset + i] = Read();
                return length;
            }

            public void Dispose() => reader.Dispose();
        }
    }

    public static class MemoryPool<T>
    {
        static readonly Dictionary<int, Stack<T[]>> free = new Dictionary<int, Stack<T[]>>();

        public static T[] GetArray(int length)
        {
            lock (free)
                return free.TryGetValue(length, out var arrays) && arrays.Count > 0 ? arrays.Pop() : new T[length];
        }

        public static void PutArray(T[] array)
        {
            Array.Clear(array, 0, array.Length);
            lock (free)
            {
                if (!free.TryGetValue(array.Length, out var arrays))
                    free[array.Length] = arrays = new Stack<T[]>();
                arrays.Push(array);
            }
        }
    }
}

namespace VVVV.VLIntegration
{
    using VL.Core;
    using VVVV.Utils.Streams;

    /// <summary>Names the node, by its id in the patch, that an evaluator runs for the host.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EvaluatorAttribute : Attribute
    {
        public EvaluatorAttribute(string id) { Id = id; }

        public string Id { get; }
    }

    public interface INodeEvaluator
    {
        Type GetWitness();

        object CreateNode(NodeContext nodeContext);

        void Evaluate(int maxLength, IInStream[] inputStreams, IOutStream[] outputStreams);
    }
}
