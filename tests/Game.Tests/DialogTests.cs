using System;
using ixbeNex;
using lormeRel;
using UnityEngine;
using Xunit;
using P = GameStart.Program;

namespace Game.Tests
{
    // The dialogs and side jobs of the menus, each from the start as a player reaches it.
    public class DialogTests
    {
        // A new launch: the game's statics as a new process has them, then the start in the folder
        // (a new one unless given) up to the main menu.
        static string Launch(string dir = null)
        {
            foreach (Type t in typeof(Global).Assembly.GetTypes())
            {
                string ns = t.Namespace ?? "";
                if (t.TypeInitializer != null && !t.ContainsGenericParameters && (ns == "" || ns == "ixbeNex" || ns == "lormeRel"))
                {
                    t.TypeInitializer.Invoke(null, null);
                }
            }
            if (dir == null)
            {
                dir = Run.Boot();
            }
            else
            {
                P.Boot(dir);
            }
            EngineLoop.Run(6.2f);
            return dir;
        }

        static void Menu()
        {
            P.Tap("Canvas/Panel");
            EngineLoop.Run(1f);
        }

        // The city, as UIManager opens it on the way back from a level.
        static void City()
        {
            P.Call("ixbeNex.UIManager", "setNextView", "ui_view_city");
            P.Call("ixbeNex.UIManager", "loadView");
            EngineLoop.Run(1f);
        }

        static bool Shown(string prefab)
        {
            return P.Live(prefab + "(Clone)") != null;
        }

        [Fact]
        public void IntroCinemaSkipGoesToTheFirstLevel()
        {
            Launch();
            Menu();
            P.Call("ixbeNex.MianView", "keyStart");
            EngineLoop.Run(0.1f);
            Assert.True(Shown("UI_StartCinema"));
            Assert.Equal("1", PlayerPrefs.GetString("teachCinema"));
            PlayerData.mCurFightLevel = 5;
            P.Tap("UI_StartCinema(Clone)/mSkip");
            EngineLoop.Run(0.1f);
            Assert.Equal("LoadingScene", Run.Scene);
            Assert.Equal(0, PlayerData.mCurFightLevel);
        }
    }
}
