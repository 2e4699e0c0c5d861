using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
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
        // The game's statics as a new process has them, kept before any test runs.
        static readonly List<KeyValuePair<FieldInfo, object>> sStatics = new List<KeyValuePair<FieldInfo, object>>();

        [ModuleInitializer]
        internal static void KeepStatics()
        {
            foreach (Type t in typeof(Global).Assembly.GetTypes())
            {
                string ns = t.Namespace ?? "";
                if (t.ContainsGenericParameters || !(ns == "" || ns == "ixbeNex" || ns == "lormeRel"))
                {
                    continue;
                }
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral && !f.IsInitOnly)
                    {
                        sStatics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
                    }
                }
            }
        }

        static object Copy(object v)
        {
            if (v is Array)
            {
                return ((Array)v).Clone();
            }
            return v is IList || v is IDictionary ? Activator.CreateInstance(v.GetType(), v) : v;
        }

        // A new launch: the game's statics as at launch, then the start in the folder (a new one
        // unless given) up to the main menu.
        static string Launch(string dir = null)
        {
            foreach (KeyValuePair<FieldInfo, object> p in sStatics)
            {
                p.Key.SetValue(null, Copy(p.Value));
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

        [Fact]
        public void FirstCityVisitGuidesToTheFirstLevelOnly()
        {
            Launch();
            Menu();
            City();
            GuidView guide = P.Live("teachPanel(Clone)").GetComponent<GuidView>();
            Assert.Equal("choose battle level", guide.mDescrib.text);
            Assert.False(P.Live("UI_city(Clone)/Canvas/btn_cityequip_1").GetComponent<UnityEngine.UI.Button>().enabled);
        }

        [Fact]
        public void TimedTaskGuideIsMarkedDoneWhenItsButtonIsUsed()
        {
            Launch();
            PlayerData.mIsTeachGame0 = true;
            PlayerData.mIsTeachAddeuip = true;
            PlayerData.OpenedLevel = 3;
            PlayerData.mTaskLevelId1 = 17;
            Menu();
            City();
            Assert.Equal("Play time limit level to get extra reward.", P.Live("teachPanel(Clone)").GetComponent<GuidView>().mDescrib.text);
            P.Call("ixbeNex.CityView", "keyTask2");
            EngineLoop.Run(0.1f);
            Assert.False(Shown("teachPanel"));
            Assert.Equal("1", PlayerPrefs.GetString("isteachtimetask"));
            Assert.Equal(17, PlayerData.mCurFightLevel);
        }

        [Fact]
        public void NameAndHeadIconAreAskedOnceAfterTheFirstLevel()
        {
            Launch();
            PlayerData.mIsTeachGame0 = true;
            Menu();
            InputName dialog = P.Live("SelectedHeadIcon(Clone)").GetComponent<InputName>();
            string name = dialog._inputField.text;
            Assert.NotEmpty(name);
            dialog._inputField.text = "";
            P.Call("InputName", "keyExit");
            Assert.True(Shown("SelectedHeadIcon"));
            dialog._inputField.text = name;
            P.Call("InputName", "keySelectedHeadIcon", "2");
            P.Call("InputName", "SetPlayerName");
            P.Call("InputName", "keyExit");
            EngineLoop.Run(0.1f);
            Assert.False(Shown("SelectedHeadIcon"));
            Assert.Equal(name, PlayerPrefs.GetString("PlayerName"));
            Assert.Equal(2, PlayerPrefs.GetInt("headicon"));
        }

        [Fact]
        public void RewardedVideoIsNotAvailableSoTheFailureDialogShows()
        {
            Launch();
            Menu();
            City();
            int diamond = PlayerData.Diamond;
            Assert.True(P.Tap("UI_city(Clone)/Canvas/btn_ads"));
            EngineLoop.Run(0.1f);
            Assert.True(Shown("UI_msgDialog"));
            Assert.Equal(diamond, PlayerData.Diamond);
            Assert.Equal(15, Global.mAdsNum);
            P.Call("msgDialog", "keyExit");
            EngineLoop.Run(1f);
            Assert.False(Shown("UI_msgDialog"));
        }
    }
}
