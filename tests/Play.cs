using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Example;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs each test on its own copy of the game, the stand-ins and the example, so that their
    /// static state is fresh as in a new process, and gives the example the player's commands.
    /// </summary>
    internal sealed class Play : AssemblyLoadContext
    {
        private static bool fresh;

        /// <summary>
        /// Runs the calling test on a fresh copy and returns true; on that copy it returns false.
        /// </summary>
        public static bool Elsewhere(object test, [CallerMemberName] string name = null)
        {
            if (fresh)
            {
                return false;
            }
            Assembly copy = new Play().LoadFromAssemblyPath(typeof(Play).Assembly.Location);
            copy.GetType(typeof(Play).FullName).GetField(nameof(fresh), BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
            Type type = copy.GetType(test.GetType().FullName);
            try
            {
                type.GetMethod(name).Invoke(Activator.CreateInstance(type), null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return new[] { "Stubs", "Game", "Example", "Tests" }.Contains(name.Name) ? LoadFromAssemblyPath(path) : null;
        }

        public static void Start(params string[] args)
        {
            Game.Start(args.Contains("--prefs") ? args : args.Concat(new[] { "--prefs", Path.GetTempFileName() }).ToArray());
        }

        /// <summary>
        /// Carries out the commands and returns what the game printed.
        /// </summary>
        public static string Do(params string[] commands)
        {
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            Array.ForEach(commands, command => Game.Do(command));
            Console.SetOut(console);
            return log.ToString();
        }
    }
}
