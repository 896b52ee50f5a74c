using System;
using System.IO;

namespace PowersaveII.Tests
{
    internal static class Repo
    {
        /// <summary>The checkout's top folder, found upwards from the test's output.</summary>
        public static readonly string Root = Find();

        private static string Find()
        {
            DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(d.FullName, "src", "PowersaveII.csproj")))
                d = d.Parent;
            return d.FullName;
        }
    }
}
