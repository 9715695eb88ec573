using System;
using System.IO;
using System.Linq;
using PigExample;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PigTests
{
    /// <summary>The example host in a temporary save folder: each Run is one start of the game with typed commands.</summary>
    public sealed class GameHost : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "pig-tests-" + Guid.NewGuid().ToString("N"));

        public string Run(params string[] commands)
        {
            var output = new StringWriter();
            Shell.Run(new StringReader(string.Join("\n", commands)), output, Folder, 7);
            var text = output.ToString();
            Assert.DoesNotContain("exception:", text);
            return text;
        }

        /// <summary>What the last "screen" command printed.</summary>
        public static string LastScreen(string output) => output.Substring(output.LastIndexOf("> screen", StringComparison.Ordinal));

        public void Dispose()
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }
    }
}
