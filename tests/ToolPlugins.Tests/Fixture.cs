using System;
using System.IO;
using System.Threading;
using Catel.IoC;
using MediaDevices;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.ToolPluginsFactory.Default;
using ZenmeRex.ToolPluginsFactory.Interface;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ToolPlugins.Tests
{
    /// <summary>
    /// The services the desktop registers before it loads the plug-ins; firmware checks are toggled off. No message
    /// service: its interface names WPF types, which Mono cannot load.
    /// </summary>
    static class Env
    {
        public static readonly IToolPluginServiceProvider Plugins;

        static Env()
        {
            MediaDevice.DevicesFolder = NewFolder();
            var locator = ServiceLocator.Default;
            locator.RegisterInstance(Fake<IFeatureToggleService>.Of((m, a) => m == "IsFeatureToBeToggled" ? (object)((string)a[0]).Contains("irmware") : null));
            locator.RegisterInstance(Fake<IFcServicesFactory>.Of());
            Plugins = new ToolPluginServiceProvider();
            locator.RegisterInstance(Plugins);
        }

        /// <summary>Runs the registrations above once.</summary>
        public static void Ready()
        {
        }

        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "toolplugins-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Writes the files (path, text) into a folder.</summary>
        public static string Write(string folder, params string[] files)
        {
            for (int i = 0; i < files.Length; i += 2)
            {
                var path = Path.Combine(folder, files[i].Replace('\\', Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, files[i + 1]);
            }
            return folder;
        }

        public static bool Wait(Func<bool> done, int seconds = 10)
        {
            return SpinWait.SpinUntil(done, seconds * 1000);
        }
    }
}
