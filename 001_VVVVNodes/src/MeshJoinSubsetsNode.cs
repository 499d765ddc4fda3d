/*
 * Builds a Direct3D 9 mesh from position, normal and texture-coordinate spreads and a spread of
 * triangle-index spreads, where each inner index spread becomes one subset with its own attribute
 * id. Evaluate rewrites vertex data in place when only vertex inputs change, and rebuilds the mesh
 * when indices change or reinit is set. UpdateMesh sets reinit when the vertex count no longer
 * fits the mesh. CreateMesh also outputs, per subset, the centre of the bounding box of the
 * vertices its triangles use.
 */
#region using

using System;
using System.Linq;
using System.ComponentModel.Composition;

using VVVV.Nodes;
using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.PluginInterfaces.V2.EX9;
using VVVV.Utils.VMath;

using SlimDX;
using SlimDX.Direct3D9;
using System.Collections.Concurrent;

#endregion using

namespace VVVV.Nodes
{
    public partial class MeshJoinSubsetsNode : DXMeshOutPluginBase
    {
        public MeshJoinSubsetsNode(IPluginHost host) : base(host) {}
        public void Evaluate(int SpreadMax)
        {
			// Cleared first so that only a count mismatch found during this evaluation's Update
			// forces a rebuild.
			reinit = false;
			if (
				FPos.IsChanged
				|| FNorm.IsChanged
				|| FTexcd.IsChanged
				)
			{
				Update();
			}

			if (
				FInd.IsChanged
				|| reinit
				)
				Reinitialize();
        }

        protected override Mesh CreateMesh(Device device)
        {
        	FMeshOut.SliceCount = FInd.SliceCount;
			// Total triangles across all subsets; subsets of 2 and 3 index vectors give 5 faces.
			int faceCount = 0;
			foreach (var spreadInd in FInd)
				faceCount+=spreadInd.SliceCount;
			
			MeshFlags flags = 0;
			// Above 65535 triangles or 65535 vertices the index buffer switches to 32-bit, so no
			// index is cut to 16 bits, and each index must be written at the matching width.
			if (faceCount > ushort.MaxValue || FPos.SliceCount > ushort.MaxValue)
				flags = MeshFlags.Use32Bit;
			
			Mesh mesh;
			// A DeviceEx device gets a Dynamic mesh and any other device gets a Managed one.
			if (device is DeviceEx)
				mesh = new Mesh(device, faceCount, FPos.SliceCount, flags | MeshFlags.Dynamic, VertexFormat.Position | VertexFormat.Normal | VertexFormat.Texture1);
			else
				mesh = new Mesh(device, faceCount, FPos.SliceCount, flags | MeshFlags.Managed, VertexFormat.Position | VertexFormat.Normal | VertexFormat.Texture1);
			
			//write position data
			var verts = mesh.LockVertexBuffer(LockFlags.None);
			// Writes position, normal and texcoord per vertex in the order of the declared vertex
			// format, reading all three spreads at the same index.
			for (int i = 0; i < FPos.SliceCount; i++)
			{
				verts.Write(FPos[i]);
				verts.Write(FNorm[i]);
				verts.Write(FTexcd[i]);
			}
			mesh.UnlockVertexBuffer();
			
			var currentMin = new Vector3(0);
			var currentMax = new Vector3(0);
			Vector3 tempMin, tempMax;
			
			FCen.SliceCount = FInd.SliceCount;
			
			var attributes = mesh.LockAttributeBuffer(LockFlags.None);
			var indices = mesh.LockIndexBuffer(LockFlags.None);
			for (int i = 0; i < FInd.SliceCount; i++)
			{
				for (int j = 0; j < FInd[i].SliceCount; j++)
				{
					// The attribute value i tags this triangle as part of subset i.
					attributes.Write(i);
					// flags equals Use32Bit only when a limit above was exceeded, so this matches
					// the index buffer width.
					if (flags == MeshFlags.Use32Bit)
					{
						indices.Write((uint)FInd[i][j].X);
						indices.Write((uint)FInd[i][j].Y);
						indices.Write((uint)FInd[i][j].Z);
					}
					else
					{
						indices.Write((ushort)FInd[i][j].X);
						indices.Write((ushort)FInd[i][j].Y);
						indices.Write((ushort)FInd[i][j].Z);
					}
					
					var readPos = FPos[(int)FInd[i][j].X];
					
					// The first triangle resets the box to its first vertex, so bounds from the
					// previous subset are not carried over.
					if (j == 0)
					{
						currentMin = readPos;
						currentMax = readPos;
					}
					else
					{
						Vector3.Minimize(ref currentMin, ref readPos, out tempMin);
						Vector3.Maximize(ref currentMax, ref readPos, out tempMax);
						
						currentMin = tempMin;
						currentMax = tempMax;
					}
					
					readPos = FPos[(int)FInd[i][j].Y];
					Vector3.Minimize(ref currentMin, ref readPos, out tempMin);
					Vector3.Maximize(ref currentMax, ref readPos, out tempMax);
					currentMin = tempMin;
					currentMax = tempMax;
					
					readPos = FPos[(int)FInd[i][j].Z];
					Vector3.Minimize(ref currentMin, ref readPos, out tempMin);
					Vector3.Maximize(ref currentMax, ref readPos, out tempMax);
					currentMin = tempMin;
					currentMax = tempMax;
				}
				// The midpoint of the box, so a min of (0,0,0) and a max of (2,4,0) give (1,2,0).
				FCen[i] = new Vector3D((currentMin.X + currentMax.X) / 2.0, (currentMin.Y + currentMax.Y) / 2.0, (currentMin.Z + currentMax.Z) / 2.0);
			}
			mesh.UnlockAttributeBuffer();
			mesh.UnlockIndexBuffer();
			
			return mesh;
		}

		protected override void UpdateMesh(Mesh mesh)
		{
			var verts = mesh.LockVertexBuffer(LockFlags.None);
			var vertexCount = Math.Max(
				FPos.SliceCount,
				Math.Max(
				FNorm.SliceCount,
				FTexcd.SliceCount));
			
			// The count is the largest of the three spreads, so a longer normal or texcoord spread
			// also counts as a mismatch.
			if (mesh.VertexCount == vertexCount)
			{
				for (int i = 0; i < mesh.VertexCount; i++)
				{
					verts.Write(FPos[i]);
					
					verts.Write(FNorm[i]);
					
					verts.Write(FTexcd[i]);
				}
			}
			else
			{
				// The mesh is left as it was, and Evaluate rebuilds it at the new size.
				reinit = true;
			}
			mesh.UnlockVertexBuffer();
		}
    }
}
