// Stand-in for the vvvv host's plug-in SDK: the host interface, spreads, pin and plug-in
// attributes, and the DirectX 9 mesh output base that keeps one mesh for each device asking.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SlimDX.Direct3D9;
using VVVV.PluginInterfaces.V1;

namespace VVVV.PluginInterfaces.V1
{
    /// <summary>What the host hands each plug-in it creates.</summary>
    public interface IPluginHost { }
}

namespace VVVV.PluginInterfaces.V2
{
    public interface IPluginEvaluate
    {
        void Evaluate(int SpreadMax);
    }

    public interface ISpread<T> : IEnumerable<T>
    {
        int SliceCount { get; set; }

        T this[int index] { get; set; }
    }

    public interface IDiffSpread<T> : ISpread<T>
    {
        bool IsChanged { get; }
    }

    /// <summary>The host's spread: its indexer wraps around the slice count.</summary>
    public class Spread<T> : IDiffSpread<T>
    {
        readonly List<T> slices;

        public Spread() : this(new T[0]) { }

        public Spread(IEnumerable<T> slices) { this.slices = slices.ToList(); }

        public bool IsChanged { get; set; }

        public int SliceCount
        {
            get => slices.Count;
            set
            {
                if (value < slices.Count)
                    slices.RemoveRange(value, slices.Count - value);
                slices.AddRange(Enumerable.Repeat(default(T), value - slices.Count));
            }
        }

        public T this[int index]
        {
            get => slices[Wrap(index)];
            set => slices[Wrap(index)] = value;
        }

        int Wrap(int index) => (index % slices.Count + slices.Count) % slices.Count;

        public IEnumerator<T> GetEnumerator() => slices.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class PluginInfoAttribute : Attribute
    {
        public string Name { get; set; }
        public string Category { get; set; }
        public string Version { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PinAttribute : Attribute
    {
        protected PinAttribute(string name) { Name = name; }

        public string Name { get; }
    }

    public class InputAttribute : PinAttribute
    {
        public InputAttribute(string name) : base(name) { }
    }

    public class OutputAttribute : PinAttribute
    {
        public OutputAttribute(string name) : base(name) { }
    }
}

namespace VVVV.PluginInterfaces.V2.EX9
{
    /// <summary>
    /// Keeps one mesh for each device that asks for it. Update rewrites the existing meshes at once;
    /// Reinitialize drops them, and the next request for a device builds its mesh again.
    /// </summary>
    public abstract class DXMeshOutPluginBase
    {
        readonly Dictionary<Device, Mesh> meshes = new Dictionary<Device, Mesh>();

        [Output("Mesh")]
        protected ISpread<Mesh> FMeshOut;

        protected DXMeshOutPluginBase(IPluginHost host) { }

        protected abstract Mesh CreateMesh(Device device);

        protected abstract void UpdateMesh(Mesh mesh);

        protected void Update()
        {
            foreach (var mesh in meshes.Values)
                UpdateMesh(mesh);
        }

        protected void Reinitialize()
        {
            foreach (var mesh in meshes.Values)
                mesh.Dispose();
            meshes.Clear();
        }

        /// <summary>What a renderer calls to draw the node's mesh on its device.</summary>
        public Mesh GetMesh(Device device)
        {
            if (!meshes.TryGetValue(device, out var mesh))
                meshes[device] = mesh = CreateMesh(device);
            return mesh;
        }
    }
}
