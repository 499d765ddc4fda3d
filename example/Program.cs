/*
 * Runs one of the two hosted nodes from the command line and prints what comes out. Mesh mode
 * feeds each file to a MeshHost as one frame, then reads back the node's mesh for a single Device
 * buffer by buffer, along with the Mesh and Center pins. Nineslice mode gives the evaluator found
 * by id one node instance and one set of values per argument. It evaluates once and prints each
 * slice's quad and texture matrices.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using SlimDX;
using SlimDX.Direct3D9;
using VL.Core;
using VL.Lib.Collections;
using VVVV.Utils.Streams;
using VVVV.Utils.VMath;
using VVVV.VLIntegration;
using Xenko.Core.Mathematics;

namespace Example
{
    /// <summary>
    /// Plays vvvv for the two hosted nodes:
    ///   mesh FILE...  runs the Mesh (Join Subsets) plug-in, one frame a file of pin values;
    ///   nineslice SLICE...  runs the NineSlice node, one slice an argument
    ///   "ScaleX,ScaleY,Left,Right,Top,Bottom[,X,Y]" (X, Y: a translation).
    /// </summary>
    public static class Program
    {
        public const string NineSliceId = "FHNLl8GWgcVOJzRkkPI83E";

        public static int Main(string[] args)
        {
            // A mode word with nothing after it falls through to the usage message and exit code
            // 1.
            if (args.Length > 1 && args[0] == "mesh")
                Mesh(args.Skip(1));
            else if (args.Length > 1 && args[0] == "nineslice")
                NineSlice(args.Skip(1).ToArray());
            else
            {
                Console.Error.WriteLine("usage: Example.exe mesh FILE... | nineslice ScaleX,ScaleY,Left,Right,Top,Bottom[,X,Y]...");
                return 1;
            }
            return 0;
        }

        /// <summary>Finds, as vvvv does, the evaluator that an assembly holds for a node id.</summary>
        public static INodeEvaluator FindEvaluator(Assembly assembly, string id) =>
            (INodeEvaluator)Activator.CreateInstance(assembly.GetTypes().Single(t => t.GetCustomAttribute<EvaluatorAttribute>()?.Id == id));

        static void Mesh(IEnumerable<string> files)
        {
            var host = new MeshHost(Assembly.Load("VVVVNodes"));
            // The same device is asked every frame, so GetMesh returns the cached mesh unless the
            // node dropped it; the reference check against last shows which of the two happened.
            var device = new Device();
            SlimDX.Direct3D9.Mesh last = null;
            Console.WriteLine($"{host.Info.Name} ({host.Info.Category} {host.Info.Version})");
            foreach (var file in files)
            {
                host.Frame(File.ReadAllLines(file));
                var mesh = host.Node.GetMesh(device);
                Console.WriteLine($"{file}: mesh {(mesh == last ? "rewritten in place" : "built")}");
                last = mesh;
                // Each vertex is read as position, normal and texture coordinate, 32 bytes in all;
                // a buffer whose size is not a multiple of that ends in an EndOfStreamException.
                var vertices = Read(mesh.LockVertexBuffer(LockFlags.None), s => $"({V(s.Read<SlimDX.Vector3>())}) ({V(s.Read<SlimDX.Vector3>())}) ({V(s.Read<SlimDX.Vector2>())})");
                mesh.UnlockVertexBuffer();
                var wide = mesh.CreationOptions.HasFlag(MeshFlags.Use32Bit);
                var indices = Read(mesh.LockIndexBuffer(LockFlags.None), s => string.Join(" ", Enumerable.Range(0, 3).Select(k => wide ? s.Read<uint>() : s.Read<ushort>())));
                mesh.UnlockIndexBuffer();
                var attributes = Read(mesh.LockAttributeBuffer(LockFlags.None), s => s.Read<int>().ToString());
                mesh.UnlockAttributeBuffer();
                Console.WriteLine("  vertices (position) (normal) (texture coordinate): " + string.Join(", ", vertices));
                Console.WriteLine($"  indices ({(wide ? 32 : 16)}-bit): " + string.Join(", ", indices));
                Console.WriteLine("  attributes: " + string.Join(" ", attributes));
                Console.WriteLine("  mesh slices: " + host.Pin<SlimDX.Direct3D9.Mesh>("Mesh").SliceCount);
                Console.WriteLine("  centers: " + string.Join(", ", host.Pin<Vector3D>("Center").Select(c => $"({F(c.x)} {F(c.y)} {F(c.z)})")));
            }
        }

        /// <summary>
        /// Drains the stream from its current position; an empty buffer gives an empty list, and a
        /// slice function that reads nothing would loop forever.
        /// </summary>
        static List<string> Read(DataStream stream, Func<DataStream, string> slice)
        {
            var slices = new List<string>();
            while (stream.Position < stream.Length)
                slices.Add(slice(stream));
            return slices;
        }

        static string V(SlimDX.Vector3 v) => $"{F(v.X)} {F(v.Y)} {F(v.Z)}";

        static string V(SlimDX.Vector2 v) => $"{F(v.X)} {F(v.Y)}";

        /// <summary>
        /// At most four decimals, trailing zeros dropped, with a dot as separator: 2.5 prints "2.5"
        /// and 1/3 prints "0.3333".
        /// </summary>
        static string F(double value) => value.ToString("0.####", CultureInfo.InvariantCulture);

        static void NineSlice(string[] args)
        {
            var evaluator = FindEvaluator(Assembly.Load("VVVVTransformNineSlice"), NineSliceId);
            // Each argument needs at least six numbers, or s[pin] below throws; a seventh number
            // alone adds no translation, since X and Y are taken only together.
            var slices = args.Select(a => a.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToArray();
            var inputs = new IInStream[]
            {
                new ArrayStream<object>(slices.Select(s => evaluator.CreateNode(NodeContext.Default)).ToArray()),
                new ArrayStream<Matrix>(slices.Select(s => s.Length > 7 ? Matrix.Translation(s[6], s[7], 0) : Matrix.Identity).ToArray()),
            }.Concat(Enumerable.Range(0, 6).Select(pin => new ArrayStream<float>(slices.Select(s => s[pin]).ToArray()))).ToArray();
            var quads = new ArrayStream<Spread<Matrix>>();
            var textures = new ArrayStream<Spread<Matrix>>();
            // The output streams start empty; the loop prints as many slices as quads holds
            // afterwards and expects textures to match it slice for slice.
            evaluator.Evaluate(inputs.Max(s => s.Length), inputs, new IOutStream[] { new ArrayStream<object>(), quads, textures });
            for (int i = 0; i < quads.Length; i++)
            {
                Console.WriteLine($"slice {i}: {args[i]}");
                for (int j = 0; j < quads.Slices[i].Count; j++)
                    Console.WriteLine($"  {j}  quad {M(quads.Slices[i][j])}  texture {M(textures.Slices[i][j])}");
            }
        }

        /// <summary>
        /// Fits matrices without rotation: Translation(3, 4, 0) * Scaling(2, 5, 1) prints
        /// translation (3, 4) scale (2, 5).
        /// </summary>
        static string M(Matrix m) => $"translation ({F(m.M14)}, {F(m.M24)}) scale ({F(m.M11)}, {F(m.M22)})";
    }
}
