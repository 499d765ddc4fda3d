// Stand-in for VL's core library: the spread, rectangle and matrix operations that exported
// patches call, and the library's own initializers, which have nothing of this project to register.
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using Xenko.Core.Mathematics;

namespace _VL_Collections_.Collections.Spread
{
    public static class _Operations_
    {
        public static Spread<T> CreateDefault<T>() => Spread<T>.Empty;

        public static Spread<T> Cons<T>(Spread<T> input) => input;
    }
}

namespace _CoreLibBasics_._2D.Rectangle
{
    public static class _Operations_
    {
        /// <summary>A quad of the rectangle's width and height, signs kept, centred on its centre.</summary>
        public static Matrix ToQuadTransformation(RectangleF input) =>
            Matrix.Translation(input.X + input.Width / 2, input.Y + input.Height / 2, 0) * Matrix.Scaling(input.Width, input.Height, 1);
    }
}

namespace _CoreLibBasics_._3D.Matrix
{
    public static class _Operations_
    {
        public static Xenko.Core.Mathematics.Matrix CreateDefault() => Xenko.Core.Mathematics.Matrix.Identity;
    }
}

namespace _VL_CoreLib_
{
    public sealed class LMFQrbYrtQvO4pn4vSywS3Initializer : AssemblyInitializer<LMFQrbYrtQvO4pn4vSywS3Initializer>
    {
        protected override void RegisterServices(IVLFactory factory) { }
    }
}

namespace _VL_CoreLib_VVVV_
{
    public sealed class GLM1d2Y2hD2MHwjLKXZpSRInitializer : AssemblyInitializer<GLM1d2Y2hD2MHwjLKXZpSRInitializer>
    {
        protected override void RegisterServices(IVLFactory factory) { }
    }
}
