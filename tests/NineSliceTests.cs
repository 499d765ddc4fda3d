/*
 * Tests a nine-slice node that turns a transformation, an X and Y scale and four margins into two
 * spreads of nine matrices: one for the quads and one for the texture regions. The tests check the
 * quad geometry at scale 1 and scale 3, and that a translation shifts every quad. They also check
 * that a node returns the same output spread when its inputs are unchanged. Further tests compare
 * a stream evaluator's per-slice results with direct Update calls, check the factory
 * registrations, and check that one frame run returns the instance it was given.
 */
using System;
using System.Linq;
using _VVVV_Transform_NineSlice_.VVVV.Transform;
using VL.Core;
using VL.Lib.Collections;
using VVVV.Utils.Streams;
using Xenko.Core.Mathematics;
using Xunit;
using App = _VVVV_Transform_NineSlice_.VVVV.Transform.VVVV_Transform_NineSliceApplication_P8XhZVOEYxoM5dZbnMFS4x;

namespace Tests
{
    public class NineSliceTests
    {
        /// <summary>
        /// Reads the quad centre from M14/M24 and its size from the diagonal M11/M22; the expected
        /// heights below are negative, so the sign of the size is part of the result.
        /// </summary>
        static (float X, float Y, float Width, float Height) Quad(Matrix m) => (m.M14, m.M24, m.M11, m.M22);

        [Fact]
        public void MarginsAtScaleOneGiveQuadsThatEqualTheTextureSlices()
        {
            // With scale 1 and every margin 0.25, stretching does nothing, so each quad matrix
            // must equal its texture matrix.
            NineSlice_C.Create(NodeContext.Default).Update(Matrix.Identity, 1, 1, 0.25f, 0.25f, 0.25f, 0.25f, out var quads, out var textures);
            Assert.Equal(9, quads.Count);
            Assert.Equal(textures, quads);
        }

        [Fact]
        public void AtScaleThreeTheCornerKeepsItsSizeAndTheCentreGrows()
        {
            NineSlice_C.Create(NodeContext.Default).Update(Matrix.Identity, 3, 3, 0.25f, 0.25f, 0.25f, 0.25f, out var quads, out _);
            // At scale 3 the quad spans -1.5 to 1.5; the corner keeps its 0.25 width, so its
            // centre is -1.5 + 0.125 = -1.375, and the centre slice gets 3 - 0.25 - 0.25 = 2.5.
            Assert.Equal((-1.375f, 1.375f, 0.25f, -0.25f), Quad(quads[0]));
            Assert.Equal((0f, 0f, 2.5f, -2.5f), Quad(quads[4]));
        }

        [Fact]
        public void ATranslationMovesAllNineQuadsByTheSameOffset()
        {
            NineSlice_C.Create(NodeContext.Default).Update(Matrix.Identity, 3, 2, 0.25f, 0.25f, 0.25f, 0.25f, out var quads, out _);
            NineSlice_C.Create(NodeContext.Default).Update(Matrix.Translation(1, -2, 0), 3, 2, 0.25f, 0.25f, 0.25f, 0.25f, out var moved, out _);
            // Translation (1, -2) adds 1 to each M14 and -2 to each M24, and leaves the sizes
            // alone.
            Assert.Equal(quads.Select(q => (q.M14 + 1, q.M24 - 2, q.M11, q.M22)), moved.Select(Quad).Select(q => (q.X, q.Y, q.Width, q.Height)));
        }

        [Fact]
        public void ASecondUpdateWithTheSameInputsReturnsTheSameSpread()
        {
            var node = NineSlice_C.Create(NodeContext.Default);
            node.Update(Matrix.Identity, 2, 2, 0.25f, 0.25f, 0.25f, 0.25f, out var first, out _);
            node.Update(Matrix.Identity, 2, 2, 0.25f, 0.25f, 0.25f, 0.25f, out var second, out _);
            node.Update(Matrix.Identity, 3, 2, 0.25f, 0.25f, 0.25f, 0.25f, out var third, out _);
            // Unchanged inputs give back the very same spread instance, while a new scale X yields
            // a new spread with different values.
            Assert.Same(first, second);
            Assert.NotSame(second, third);
            Assert.NotEqual(second, third);
        }

        [Fact]
        public void RectToCenterQuadGivesTheEdgesOfItsComment()
        {
            _VVVV_Transform_NineSlice_.VVVV.Transform.NineSliceUtils._Operations_.RectToCenterQuad(0.25f, 0.75f, 0.25f, 0.75f, out var r);
            // Margins 0.25 to 0.75 of the unit texture map to -0.25 to 0.25 in X; in Y the rect
            // starts at 0.25 and ends at -0.25, so its height is negative.
            Assert.Equal((-0.25f, 0.25f, 0.25f, -0.25f), (r.X, r.X + r.Width, r.Y, r.Y + r.Height));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2500)]
        public void TheEvaluatorGivesWhatUpdateGivesForEachSlice(int slices)
        {
            var evaluator = Example.Program.FindEvaluator(typeof(NineSlice_C).Assembly, Example.Program.NineSliceId);
            var nodes = Enumerable.Range(0, slices).Select(i => evaluator.CreateNode(NodeContext.Default)).ToArray();
            var transformations = new[] { Matrix.Identity, Matrix.Translation(1, 2, 0), Matrix.Scaling(2, 2, 1) }.Take(slices).ToArray();
            // Scale X, Scale Y, Left, Right, Top, Bottom, each of another length.
            var pins = new[] { slices, 7, 3, 1, 5, 2 }.Select((length, pin) => Enumerable.Range(0, Math.Min(length, slices))
                .Select(i => pin < 2 ? 1 + i % 4 : 0.05f + 0.03f * i).ToArray()).ToArray();
            var output = new ArrayStream<object>();
            var quads = new ArrayStream<Spread<Matrix>>();
            var textures = new ArrayStream<Spread<Matrix>>();
            var inputs = new IInStream[] { new ArrayStream<object>(nodes), new ArrayStream<Matrix>(transformations) }
                .Concat(pins.Select(values => new ArrayStream<float>(values))).ToArray();
            // Input streams shorter than the slice count are read cyclically, which Pin reproduces
            // with i % length; the lengths 7, 3, 1, 5 and 2 make each pin wrap at a different
            // point, and with one slice Math.Min cuts every pin to one value.
            evaluator.Evaluate(slices, inputs, new IOutStream[] { output, quads, textures });
            Assert.Equal(slices, quads.Length);
            for (int i = 0; i < slices; i++)
            {
                float Pin(int pin) => pins[pin][i % pins[pin].Length];
                NineSlice_C.Create(NodeContext.Default).Update(transformations[i % transformations.Length], Pin(0), Pin(1), Pin(2), Pin(3), Pin(4), Pin(5), out var q, out var t);
                // The first output stream hands back the node instance itself for each slice.
                Assert.Same(nodes[i], output.Slices[i]);
                Assert.Equal(q, quads.Slices[i]);
                Assert.Equal(t, textures.Slices[i]);
            }
        }

        [Fact]
        public void InitializingTheAssemblyRegistersNineSliceAndTheApplicationByName()
        {
            var factory = new VLFactory();
            // Init fills the factory's type table, keyed by node name, with each type and its
            // category.
            _VVVV_Transform_NineSlice_.GB2VxUl5VdhM5rsl5IbjQgInitializer.Default.Init(factory);
            Assert.Equal((typeof(NineSlice_C), "VVVV.Transform"), factory.Types["NineSlice"]);
            Assert.Equal((typeof(App), "VVVV.Transform"), factory.Types["VVVV.Transform.NineSliceApplication"]);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(1500)]
        public void AFrameRunOfTheApplicationGivesBackTheInstanceItWasGiven(int slices)
        {
            // Boxed to object because the input stream is an ArrayStream<object>.
            var applications = Enumerable.Range(0, slices).Select(i => (object)App.Create(NodeContext.Default)).ToArray();
            // A direct frame run returns the same instance it was passed.
            Assert.Same(applications[0], App.__RunVVVV_Transform_NineSliceApplication((App)applications[0]));
            var output = new ArrayStream<object>();
            Example.Program.FindEvaluator(typeof(App).Assembly, "LGIgBr6Y1f5LS7IiQRV5mR")
                .Evaluate(slices, new IInStream[] { new ArrayStream<object>(applications) }, new IOutStream[] { output });
            // The evaluator must pass every application through unchanged, slice by slice.
            Assert.Equal(applications, output.Slices);
        }
    }
}
