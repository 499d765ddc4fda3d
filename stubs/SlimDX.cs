// Stand-in for SlimDX and its Direct3D 9 meshes: vectors, a byte stream over memory and a mesh
// that keeps its vertex, index and attribute buffers in memory instead of on a graphics device.
using System;
using System.IO;

namespace SlimDX
{
    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }
    }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float value) : this(value, value, value) { }

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static void Minimize(ref Vector3 left, ref Vector3 right, out Vector3 result)
        {
            result = new Vector3(Math.Min(left.X, right.X), Math.Min(left.Y, right.Y), Math.Min(left.Z, right.Z));
        }

        public static void Maximize(ref Vector3 left, ref Vector3 right, out Vector3 result)
        {
            result = new Vector3(Math.Max(left.X, right.X), Math.Max(left.Y, right.Y), Math.Max(left.Z, right.Z));
        }
    }

    /// <summary>Writes and reads the bytes of structs at its position over a byte buffer.</summary>
    public class DataStream
    {
        readonly byte[] buffer;

        public DataStream(byte[] buffer) { this.buffer = buffer; }

        public long Position { get; set; }

        public long Length => buffer.Length;

        public unsafe void Write<T>(T value) where T : unmanaged
        {
            fixed (byte* start = &buffer[Advance(sizeof(T))])
                *(T*)start = value;
        }

        public unsafe T Read<T>() where T : unmanaged
        {
            fixed (byte* start = &buffer[Advance(sizeof(T))])
                return *(T*)start;
        }

        int Advance(int size)
        {
            if (Position + size > buffer.Length)
                throw new EndOfStreamException();
            Position += size;
            return (int)Position - size;
        }
    }
}

namespace SlimDX.Direct3D9
{
    /// <summary>Stands in for a graphics device; the meshes made for it live in memory.</summary>
    public class Device { }

    public class DeviceEx : Device { }

    [Flags]
    public enum MeshFlags { Use32Bit = 1, Managed = 2, Dynamic = 4 }

    [Flags]
    public enum VertexFormat { Position = 1, Normal = 2, Texture1 = 4 }

    [Flags]
    public enum LockFlags { None = 0 }

    public class Mesh : IDisposable
    {
        byte[] vertices, indices, attributes;

        public Mesh(Device device, int faceCount, int vertexCount, MeshFlags options, VertexFormat format)
        {
            var stride = (format.HasFlag(VertexFormat.Position) ? 12 : 0)
                + (format.HasFlag(VertexFormat.Normal) ? 12 : 0)
                + (format.HasFlag(VertexFormat.Texture1) ? 8 : 0);
            CreationOptions = options;
            VertexCount = vertexCount;
            vertices = new byte[vertexCount * stride];
            indices = new byte[faceCount * 3 * (options.HasFlag(MeshFlags.Use32Bit) ? 4 : 2)];
            attributes = new byte[faceCount * 4];
        }

        public MeshFlags CreationOptions { get; }

        public int VertexCount { get; }

        /// <summary>
        /// Locking hands out a stream over the mesh's own array, so writes land in the mesh at
        /// once; in SlimDX the stream covers buffer memory locked from the device.
        /// </summary>
        public DataStream LockVertexBuffer(LockFlags flags) => new DataStream(vertices);

        public DataStream LockIndexBuffer(LockFlags flags) => new DataStream(indices);

        public DataStream LockAttributeBuffer(LockFlags flags) => new DataStream(attributes);

        /// <summary>
        /// Unlocking does nothing here, whereas SlimDX's unlock releases the lock taken on the
        /// buffer.
        /// </summary>
        public void UnlockVertexBuffer() { }

        public void UnlockIndexBuffer() { }

        public void UnlockAttributeBuffer() { }

        public void Dispose() { vertices = indices = attributes = null; }
    }
}
