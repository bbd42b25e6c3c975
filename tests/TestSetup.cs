using System;
using System.IO;
using Xunit;

// Windows Forms under Mono is not safe across threads, and the tests share the program's
// singletons (settings, data store): they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Tests
{
    internal static class TestSetup
    {
        /// <summary>
        /// Before any test runs, the user's data folder (where the program keeps its settings and
        /// caches) is pointed at a fresh temporary folder, so no test reads or writes the real one.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RedirectUserData()
        {
            string root = Path.Combine(Path.GetTempPath(), "ow-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
        }
    }
}
