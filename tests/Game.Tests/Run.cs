using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // A new run of the start in a working folder, as `dotnet run --project start` makes one. The
    // game's static state starts over as in a new process.
    static class Run
    {
        public static string Boot()
        {
            return Boot(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        }

        public static string Boot(string dir)
        {
            NewProcess();
            GameStart.Program.Boot(dir);
            return dir;
        }

        public static string Scene { get { return SceneManager.GetActiveScene().name; } }

        // A test's own call of a handler on the first live component of the type, a private one
        // too (a typed `call` reaches only the public handlers that a player's button reaches).
        public static object Own<T>(string method, params object[] args) where T : Component
        {
            return Own(typeof(T), method, args);
        }

        public static object Own(Type type, string method, params object[] args)
        {
            MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(x => x.Name == method && x.GetParameters().Length == args.Length
                    && x.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a)).All(ok => ok));
            return m.Invoke(EngineLoop.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent(type)).First(c => c != null), args);
        }

        // Resets the static fields of the game's own classes and runs their initializers again.
        static void NewProcess()
        {
            foreach (Type t in typeof(Global).Assembly.GetTypes())
            {
                string ns = t.Namespace ?? "";
                if (t.Name.Contains("<") || t.ContainsGenericParameters || ns.StartsWith("UnityEngine") || ns.StartsWith("DG")
                    || ns.StartsWith("Spine") || ns.StartsWith("Facebook") || ns.StartsWith("ExitGames") || t.Assembly != typeof(Global).Assembly
                    || (ns == "" && (t.Name.StartsWith("Photon") || t.Name.StartsWith("Room") || t.Name == "TypedLobby" || t.Name == "RaiseEventOptions")))
                {
                    continue;
                }
                FieldInfo[] fields = t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                foreach (FieldInfo f in fields)
                {
                    if (!f.IsLiteral && !f.IsInitOnly)
                    {
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    }
                }
                if (fields.Length > 0 && t.TypeInitializer != null)
                {
                    // Reflection does not run an initializer twice; a call in IL does.
                    DynamicMethod init = new DynamicMethod("init", null, Type.EmptyTypes, t.Module, true);
                    ILGenerator il = init.GetILGenerator();
                    il.Emit(OpCodes.Call, t.TypeInitializer);
                    il.Emit(OpCodes.Ret);
                    ((Action)init.CreateDelegate(typeof(Action)))();
                }
            }
        }
    }
}
