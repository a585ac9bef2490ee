using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test: a reset engine, its own GAME_HOME in a temp folder, a scene loaded through the example's
    /// setups, and the same commands a player types.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly StringWriter Output = new();
        protected readonly string Home;

        protected GameTest()
        {
            Home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("GAME_HOME", Home);
        }

        /// <summary>Boots and loads the scene, as `dotnet run --project example -- SCENE` does.</summary>
        protected void Start(string scene = "TitleScene") => Player.Start(scene, Output);

        /// <summary>Runs command lines; returns what they printed.</summary>
        protected string Do(params string[] lines)
        {
            var before = Output.ToString().Length;
            foreach (var line in lines) Player.Execute(line);
            return Output.ToString().Substring(before);
        }

        protected string[] Screen() => Player.ScreenTexts();

        protected string Text(string name) =>
            Screen().Select(l => l.Trim()).Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2)).FirstOrDefault();

        protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        protected static T Find<T>(string path) where T : Component =>
            Engine.FindByPath(path, true).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        protected string Persistent => Path.Combine(Home, "persistent");

        public virtual void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }
    }
}
