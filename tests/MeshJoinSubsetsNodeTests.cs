/*
 * Drives the Mesh (Join Subsets) node through MeshHost frames and checks the mesh it builds for
 * one device, along with its Center and Mesh pins. xUnit makes a new instance for each test, so
 * every test starts with a fresh host and no cached mesh. Frame fixes the normal and
 * texture-coordinate pins, so only the positions and index groups vary.
 */
using System.Linq;
using Example;
using SlimDX;
using SlimDX.Direct3D9;
using VVVV.Nodes;
using VVVV.Utils.VMath;
using Xunit;

namespace Tests
{
    public class MeshJoinSubsetsNodeTests
    {
        readonly MeshHost host = new MeshHost(typeof(MeshJoinSubsetsNode).Assembly);
        readonly Device device = new Device();

        static string[] Frame(string positions, string indices) =>
            new[] { "Position: " + positions, "Normal: 0 0 1", "Texture Coordinate: 0 0, 1 0", "Indices: " + indices };

        [Fact]
        public void TwoGroupsGiveOneAttributeIdPerTriangleAndEachGroupsOwnCentroid()
        {
            // Three triangles in two groups. The expected centers are bounding-box midpoints:
            // group 0 spans (0,0,0) to (2,4,6), giving (1,2,3) rather than the vertex mean
            // (1,2,1.5), and group 1 spans (5,5,5) to (6,6,5), giving (5.5,5.5,5).
            host.Frame(Frame("0 0 0, 2 0 0, 2 4 0, 0 4 6, 5 5 5, 6 5 5, 5 6 5", "0 1 2, 0 2 3 | 4 5 6"));
            var mesh = host.Node.GetMesh(device);
            var attributes = mesh.LockAttributeBuffer(LockFlags.None);
            Assert.Equal(new[] { 0, 0, 1 }, Enumerable.Range(0, 3).Select(i => attributes.Read<int>()));
            // Reaching the end shows there is exactly one attribute per triangle and nothing more.
            Assert.Equal(attributes.Length, attributes.Position);
            var indices = mesh.LockIndexBuffer(LockFlags.None);
            Assert.Equal(new ushort[] { 0, 1, 2, 0, 2, 3, 4, 5, 6 }, Enumerable.Range(0, 9).Select(i => indices.Read<ushort>()));
            Assert.Equal(indices.Length, indices.Position);
            Assert.Equal(new[] { new Vector3D(1, 2, 3), new Vector3D(5.5, 5.5, 5) }, host.Pin<Vector3D>("Center"));
            Assert.Equal(2, host.Pin<Mesh>("Mesh").SliceCount);
        }

        [Fact]
        public void MoreThan65535TrianglesGiveA32BitIndexBuffer()
        {
            // Index values stay 0 to 2, so only the face count, one past 65535, can call for
            // 32-bit indices: 65536 × 3 × 4 = 786432 bytes.
            host.Frame(Frame("0 0 0, 1 0 0, 0 1 0", string.Join(", ", Enumerable.Repeat("0 1 2", 65536))));
            var mesh = host.Node.GetMesh(device);
            var indices = mesh.LockIndexBuffer(LockFlags.None);
            Assert.True(mesh.CreationOptions.HasFlag(MeshFlags.Use32Bit));
            Assert.Equal(65536 * 3 * 4, indices.Length);
            Assert.Equal(Enumerable.Range(0, 65536 * 3).Select(i => (uint)(i % 3)), Enumerable.Range(0, 65536 * 3).Select(i => indices.Read<uint>()));
        }

        [Fact]
        public void MoreThan65535PositionsGiveA32BitIndexBufferForFewTriangles()
        {
            // 65537 positions make index 65536, one past what a ushort holds, so even a single
            // triangle needs 32-bit indices.
            host.Frame(Frame(string.Join(", ", Enumerable.Range(0, 65537).Select(i => i + " 0 0")), "0 1 65536"));
            var indices = host.Node.GetMesh(device).LockIndexBuffer(LockFlags.None);
            Assert.Equal(new uint[] { 0, 1, 65536 }, Enumerable.Range(0, 3).Select(i => indices.Read<uint>()));
            Assert.Equal(indices.Length, indices.Position);
        }

        [Fact]
        public void AMovedPositionIsRewrittenInPlaceInTheMeshTheRendererHas()
        {
            host.Frame(Frame("0 0 0, 2 0 0, 2 4 0", "0 1 2"));
            var mesh = host.Node.GetMesh(device);
            host.Frame(Frame("0 0 0, 2 0 0, 2 8 0", "0 1 2"));
            Assert.Same(mesh, host.Node.GetMesh(device));
            var vertices = mesh.LockVertexBuffer(LockFlags.None);
            // Vertices are 32 bytes apart (12 for position, 12 for normal, 8 for texture
            // coordinate), so the third one starts at byte 64.
            vertices.Position = 2 * 32;
            Assert.Equal(new Vector3(2, 8, 0), vertices.Read<Vector3>());
        }

        [Theory]
        [InlineData("0 0 0, 2 0 0, 2 4 0, 9 9 9", "0 1 2")]
        [InlineData("0 0 0, 2 0 0, 2 4 0", "0 2 1")]
        public void AChangedVertexCountOrChangedIndicesDropTheMeshWithinThatEvaluate(string positions, string indices)
        {
            // A fourth position changes the vertex count, while reordering the indices keeps it;
            // either way the next GetMesh must give a new mesh sized to the new positions.
            host.Frame(Frame("0 0 0, 2 0 0, 2 4 0", "0 1 2"));
            var mesh = host.Node.GetMesh(device);
            host.Frame(Frame(positions, indices));
            var rebuilt = host.Node.GetMesh(device);
            Assert.NotSame(mesh, rebuilt);
            Assert.Equal(positions.Split(',').Length, rebuilt.VertexCount);
        }
    }
}
