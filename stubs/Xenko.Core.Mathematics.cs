// Stand-in for the engine's math library. A * B applies B first, then A, and the translation
// sits in M14, M24 and M34, so Translation(t) * Scaling(s) is a quad of size s centred on t.
namespace Xenko.Core.Mathematics
{
    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }
    }

    public struct RectangleF
    {
        public float X, Y, Width, Height;

        public RectangleF(float x, float y, float width, float height)
        {
            X = x; Y = y; Width = width; Height = height;
        }
    }

    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public static readonly Matrix Identity = Scaling(1, 1, 1);

        public static Matrix Scaling(float x, float y, float z) => new Matrix { M11 = x, M22 = y, M33 = z, M44 = 1 };

        /// <summary>
        /// Puts the offset in M14, M24 and M34, where Xenko's own Matrix.Translation uses M41, M42
        /// and M43.
        /// </summary>
        public static Matrix Translation(float x, float y, float z)
        {
            var result = Identity;
            result.M14 = x; result.M24 = y; result.M34 = z;
            return result;
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            var x = a.ToArray();
            var y = b.ToArray();
            var r = new float[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i * 4 + j] += x[i * 4 + k] * y[k * 4 + j];
            return new Matrix
            {
                M11 = r[0], M12 = r[1], M13 = r[2], M14 = r[3],
                M21 = r[4], M22 = r[5], M23 = r[6], M24 = r[7],
                M31 = r[8], M32 = r[9], M33 = r[10], M34 = r[11],
                M41 = r[12], M42 = r[13], M43 = r[14], M44 = r[15],
            };
        }

        float[] ToArray() => new[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };
    }
}
