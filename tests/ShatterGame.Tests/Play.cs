using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

// The game and the stand-in console hold static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ShatterGame.Tests
{
    /// <summary>
    /// Runs the game as Program.Main does, with a pad session on standard input, in a fresh current
    /// folder (where the saved games go), and gives back what it printed.
    /// </summary>
    public static class Play
    {
        public static string Run(string session, out ShatterGame game)
        {
            string folder = Path.Combine(Path.GetTempPath(), "shatter-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return RunIn(folder, session, out game);
        }

        public static string RunIn(string folder, string session, out ShatterGame game)
        {
            string oldDir = Environment.CurrentDirectory;
            ShatterGame started = null;
            try
            {
                Environment.CurrentDirectory = folder;
                return WithConsole(session, delegate
                {
                    using (started = new ShatterGame())
                    {
                        // Seeded, so that every run of a session plays the same enemies.
                        XnaGame.XnaGame.Random = new Random(3);
                        typeof(Enemy).GetField("Random", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Random(4));
                        started.Run();
                    }
                });
            }
            finally
            {
                game = started;
                Environment.CurrentDirectory = oldDir;
            }
        }

        /// <summary>
        /// Goes on with the pad session of a game that Run has run.
        /// </summary>
        public static string Then(ShatterGame game, string session)
        {
            MethodInfo run = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.PadSession").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);
            return WithConsole(session, delegate { run.Invoke(null, new object[] { game }); });
        }

        static string WithConsole(string session, Action run)
        {
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                Console.SetIn(new StringReader(session));
                Console.SetOut(output);
                run();
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            return output.ToString();
        }

        /// <summary>
        /// How many times the output holds this line.
        /// </summary>
        public static int Count(string output, string line)
        {
            return (output.Length - output.Replace(line + "\n", "").Length) / (line.Length + 1);
        }

        /// <summary>
        /// The lines the last `screen` command printed.
        /// </summary>
        public static string LastScreen(string output)
        {
            int at = output.LastIndexOf("screen\n", StringComparison.Ordinal);
            return at < 0 ? "" : output.Substring(at);
        }

        public static T Field<T>(object target, string name)
        {
            Type type = target.GetType();
            while (type != null)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                {
                    return (T)field.GetValue(target);
                }
                type = type.BaseType;
            }
            throw new ArgumentException("no field " + name);
        }

        /// <summary>
        /// Signs Ann in on pad One and brings up the menu.
        /// </summary>
        public const string ToMenu = "signin One Ann\nwait 5\npress One Start\nwait 90\n";
    }
}
