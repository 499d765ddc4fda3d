using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SlimDX;
using SlimDX.Direct3D9;
using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.PluginInterfaces.V2.EX9;

namespace Example
{
    /// <summary>
    /// Plays vvvv for a DirectX 9 mesh plug-in: creates the node that a PluginInfo names in an
    /// assembly, creates its pins, sets them a frame at a time and evaluates it.
    /// </summary>
    public class MeshHost : IPluginHost
    {
        readonly Dictionary<string, FieldInfo> pins = new Dictionary<string, FieldInfo>();
        readonly Dictionary<string, string> lastValues = new Dictionary<string, string>();

        public MeshHost(Assembly plugins)
        {
            var type = plugins.GetTypes().Single(t => t.IsDefined(typeof(PluginInfoAttribute)) && typeof(DXMeshOutPluginBase).IsAssignableFrom(t));
            Info = type.GetCustomAttribute<PluginInfoAttribute>();
            Node = (DXMeshOutPluginBase)Activator.CreateInstance(type, this);
            for (; type != null; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.GetCustomAttribute<PinAttribute>() is PinAttribute pin)
                    {
                        pins[pin.Name] = field;
                        field.SetValue(Node, Activator.CreateInstance(typeof(Spread<>).MakeGenericType(field.FieldType.GetGenericArguments())));
                    }
        }

        public PluginInfoAttribute Info { get; }

        public DXMeshOutPluginBase Node { get; }

        public ISpread<T> Pin<T>(string name) => (ISpread<T>)pins[name].GetValue(Node);

        /// <summary>
        /// One frame: each line "Name: slice, slice, ..." sets that pin (a vector's components
        /// apart by spaces, groups of slices apart by |); a pin counts as changed only where its
        /// values differ from the frame before. Then the node is evaluated.
        /// </summary>
        public void Frame(IEnumerable<string> lines)
        {
            var spreadMax = 0;
            foreach (var line in lines.Where(l => l.Contains(':')))
            {
                var name = line.Substring(0, line.IndexOf(':')).Trim();
                var values = string.Join(" ", line.Substring(line.IndexOf(':') + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
                lastValues.TryGetValue(name, out var last);
                lastValues[name] = values;
                var spread = Parse(pins[name].FieldType.GetGenericArguments()[0], values, values != last);
                spreadMax = Math.Max(spreadMax, (int)spread.GetType().GetProperty("SliceCount").GetValue(spread));
                pins[name].SetValue(Node, spread);
            }
            ((IPluginEvaluate)Node).Evaluate(spreadMax);
        }

        static object Parse(Type type, string values, bool changed)
        {
            if (type == typeof(ISpread<Vector3>))
                return new Spread<ISpread<Vector3>>(values.Split('|').Select(group => (ISpread<Vector3>)Parse(typeof(Vector3), group, changed))) { IsChanged = changed };
            var slices = values.Split(',').Where(slice => slice.Trim().Length > 0)
                .Select(slice => slice.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(c => float.Parse(c, CultureInfo.InvariantCulture)).ToArray());
            if (type == typeof(Vector2))
                return new Spread<Vector2>(slices.Select(c => new Vector2(c[0], c[1]))) { IsChanged = changed };
            return new Spread<Vector3>(slices.Select(c => new Vector3(c[0], c[1], c[2]))) { IsChanged = changed };
        }
    }
}
