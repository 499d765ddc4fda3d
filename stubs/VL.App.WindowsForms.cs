// Plain stand-in for the VL runtime's Windows Forms app host: it initializes the application's
// assembly, opens one window titled with the application's registered name and runs the
// application once a frame until the window is closed.
using System;
using System.Linq;
using System.Windows.Forms;
using VL.Core;
using VL.Core.CompilerServices;

namespace VL.App.WindowsForms
{
    public class WindowsFormsAppHost<T> : IDisposable
    {
        readonly Func<NodeContext, T> create;
        readonly Func<T, T> update;
        T application;

        public WindowsFormsAppHost(Func<NodeContext, T> create, Func<T, T> update)
        {
            this.create = create;
            this.update = update;
        }

        public void Run()
        {
            var factory = new VLFactory();
            foreach (var type in typeof(T).Assembly.GetTypes().Where(t => t.BaseType != null && t.BaseType.IsGenericType
                && t.BaseType.GetGenericTypeDefinition() == typeof(AssemblyInitializer<>)))
                type.GetMethod("Init").Invoke(type.BaseType.GetField("Default").GetValue(null), new object[] { factory });
            application = create(NodeContext.Default);
            using (var window = new Form { Text = factory.Types.First(t => t.Value.Type == typeof(T)).Key })
            using (var timer = new Timer { Interval = 16 })
            {
                timer.Tick += (sender, e) => application = update(application);
                timer.Start();
                Application.Run(window);
            }
        }

        public void Dispose() => (application as IDisposable)?.Dispose();
    }
}
