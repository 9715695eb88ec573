using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PigExample;
using VallaTra.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PigTests
{
    /// <summary>The example host in a temporary save folder: each Run or Play is one start of the game.</summary>
    public sealed class GameHost : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "pig-tests-" + Guid.NewGuid().ToString("N"));
        StringWriter output = new StringWriter();

        /// <summary>Everything printed so far in this start.</summary>
        public string Output => output.ToString();

        /// <summary>What the last "screen" command printed.</summary>
        public string Screen => Output.Substring(Output.LastIndexOf("> screen", StringComparison.Ordinal));

        public string Run(params string[] commands) => Play(_ => commands);

        /// <summary>Runs a script that may read Output and Screen between its commands.</summary>
        public string Play(Func<GameHost, IEnumerable<string>> script)
        {
            output = new StringWriter();
            Shell.Run(new ScriptReader(script(this).GetEnumerator()), output, Folder, 7);
            Assert.DoesNotContain("exception:", Output);
            return Output;
        }

        /// <summary>Writes a save, through the game's own SaveData, where the first levels are open and money is set.</summary>
        public void Save(int openLevels, int money = 0)
        {
            Run();
            var data = GameData.Instance;
            for (var i = 0; i < openLevels; i++)
            {
                data.levelData[i].opened = true;
            }

            data.moneyData.Money = money;
            data.saveData.Save();
        }

        /// <summary>The commands that start a level from the menu and close its two description messages.</summary>
        public static IEnumerable<string> StartLevel(int number) => new[]
        {
            "click PlayButton", "click Level" + number, "wait 0.1", "click CloseMessage", "click CloseMessage", "wait 0.1"
        };

        /// <summary>Positions of the objects of this name (any #N) on the last screen.</summary>
        public List<(float x, float y, float z)> Where(string name) =>
            Regex.Matches(Screen, @"\n *" + Regex.Escape(name) + @"(#\d+)? [^\n]*at \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)")
                .Select(m => (F(m.Groups[2].Value), F(m.Groups[3].Value), F(m.Groups[4].Value))).ToList();

        /// <summary>The quoted text of the named object on the last screen.</summary>
        public string Text(string name)
        {
            var m = Regex.Match(Screen, @"\n *" + Regex.Escape(name) + " \"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        public static string Move((float x, float y, float z) p) => FormattableString.Invariant($"move {p.x} {p.y} {p.z}");

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        public void Dispose()
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }

        sealed class ScriptReader : TextReader
        {
            readonly IEnumerator<string> commands;

            public ScriptReader(IEnumerator<string> commands) => this.commands = commands;

            public override string ReadLine() => commands.MoveNext() ? commands.Current : null;
        }
    }
}
