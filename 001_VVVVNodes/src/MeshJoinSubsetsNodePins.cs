#region using

using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VMath;

using SlimDX;

#endregion using

namespace VVVV.Nodes
{
    [PluginInfo(Name = "Mesh", Category = "EX9.Geometry", Version = "Join Subsets")]
    public partial class MeshJoinSubsetsNode : IPluginEvaluate
    {
#pragma warning disable 649 // the host creates the pins
        [Input("Position")]
        IDiffSpread<Vector3> FPos;

        [Input("Normal")]
        IDiffSpread<Vector3> FNorm;

        [Input("Texture Coordinate")]
        IDiffSpread<Vector2> FTexcd;

        // One inner spread a group; each slice is a triangle's three vertex indices.
        [Input("Indices")]
        IDiffSpread<ISpread<Vector3>> FInd;

        [Output("Center")]
        ISpread<Vector3D> FCen;
#pragma warning restore 649

        // Set when UpdateMesh finds the vertex count changed, so Evaluate rebuilds the mesh.
        bool reinit;
    }
}
