using System.Linq;
using System.Reflection;

namespace PritaRel.Shared
{
    /// <summary>
    /// Version and deployment target of this build, read from the assembly. A build that names no
    /// target has Target "NONE" and is never offered updates.
    /// </summary>
    public class ApplicationBuildInfo
    {
        public const string NoTarget = "NONE";

        public string Version { get; set; }

        /// <summary>
        /// Deployment channel the updates are looked up for.
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// True for internal (test) builds.
        /// </summary>
        public bool Test { get; set; }

        public static ApplicationBuildInfo Get()
        {
            var assembly = typeof(ApplicationBuildInfo).Assembly;
            var metadata = assembly.GetCustomAttributes<AssemblyMetadataAttribute>().ToArray();
            var target = metadata.FirstOrDefault(x => x.Key == "BuildTarget")?.Value;
            var test = metadata.FirstOrDefault(x => x.Key == "BuildTest")?.Value;

            return new ApplicationBuildInfo
            {
                Version = assembly.GetName().Version.ToString(),
                Target = string.IsNullOrEmpty(target) ? NoTarget : target,
                Test = bool.TryParse(test, out var isTest) && isTest
            };
        }
    }
}
