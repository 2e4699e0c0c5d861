using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // A new run of the start in a fresh working folder, as `dotnet run --project start` makes one.
    static class Run
    {
        public static string Boot()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            GameStart.Program.Boot(dir);
            return dir;
        }

        public static string Scene { get { return SceneManager.GetActiveScene().name; } }
    }
}
