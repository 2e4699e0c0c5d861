using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using ixbeNex;
using lormeRel;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // Campaign levels (J5-J13): into a level through the scenes as the start joins them, played
    // with the hero's own sticks, out through the settlement.
    public class BattleTests
    {
        // A new process: the game's statics as they first were, then a new run of the start in
        // the folder (a fresh one unless given), up to the main menu.
        static string Boot(string dir = null)
        {
            FirstStatics.Restore();
            if (dir == null)
            {
                dir = Run.Boot();
            }
            else
            {
                GameStart.Program.Boot(dir);
            }
            EngineLoop.Run(5.2f);
            return dir;
        }

        static object Call(string type, string method, params string[] args)
        {
            return GameStart.Program.Call(type, method, args);
        }

        // From the city: the level's cell, then Fight on the mission dialog, up to the running game.
        static void FightFromCity(int level)
        {
            Call("ixbeNex.MianView", "keyStart");
            EngineLoop.Run(0.1f);
            Call("ixbeNex.CityView", "cellTouched", "null", level.ToString());
            EngineLoop.Run(1);
            Call("ixbeNex.MissionDialog", "keyFight");
            EngineLoop.Run(6);
            Assert.Equal("GameScene", Run.Scene);
        }

        static playerContral Hero { get { return GameObject.Find("hero").GetComponent<playerContral>(); } }

        static JoyStick Stick(string name)
        {
            return GameObject.Find("Canvas").GetComponent<BattleUi>().findUiByName(GameObject.Find("Canvas"), name).GetComponent<JoyStick>();
        }

        // A finger on the stick, off its centre in this direction.
        static void Press(string stick, Vector2 dir)
        {
            PointerEventData e = new PointerEventData(null);
            e.pressPosition = new Vector2(Screen.width / 2f, Screen.height / 2f) + dir * 50;
            Stick(stick).OnPointerDown(e);
        }

        static void Release(string stick)
        {
            Stick(stick).OnPointerUp(new PointerEventData(null));
        }

        // The settlement's box: a gun or armour is kept, fragments are taken.
        static void CloseBox()
        {
            if (UnityEngine.Object.FindObjectOfType<SellDialog>() != null)
            {
                Call("ixbeNex.SellDialog", "keyKeep");
            }
            else
            {
                Call("ixbeNex.SuipianDialog", "keyExit");
            }
            EngineLoop.Run(1);
        }

        [Fact]
        public void NewProfileClearsLevel0AndTheSaveKeepsTheProgress()
        {
            string dir = Boot();
            Call("ixbeNex.MianView", "keyStart");
            EngineLoop.Run(0.1f);
            Call("StartCinema", "keySkip");
            EngineLoop.Run(6);
            Assert.Equal("GameScene", Run.Scene);
            EngineLoop.Run(3);
            Call("ixbeNex.CinemaView", "OnPointerUp", "null");
            EngineLoop.Run(3);
            Call("ixbeNex.CinemaView", "OnPointerUp", "null");
            EngineLoop.Run(1);
            Assert.Equal(Game_State.Game_State_Runing, Global.mGameState);

            Press("img_battlebg_2", Vector2.right);
            EngineLoop.Run(12);
            Assert.Equal(3, Global.mKillNum);
            Assert.Equal("Settlement", Run.Scene);
            EngineLoop.Run(4);
            CloseBox();
            Call("ixbeNex.SettlementSuccess", "keyBack");
            EngineLoop.Run(1);
            Assert.Equal("UIScene", Run.Scene);

            Boot(dir);
            Assert.Equal(1, PlayerData.OpenedLevel);
            Assert.True(PlayerData.mIsTeachGame0);
            Assert.Equal(new[] { 1, 1, 1 }, PlayerData.mStarNum[0]);
            Assert.Equal(5, PlayerData.mLevelScore[0]);
            Assert.True(PlayerData.Gold >= 1000 + 140);
        }
    }

    // The game's static state as the process first has it, kept when the tests load and put
    // back for each new run (a phone starts the game in a new process).
    static class FirstStatics
    {
        static readonly List<KeyValuePair<FieldInfo, object>> sFirst = new List<KeyValuePair<FieldInfo, object>>();

        [ModuleInitializer]
        internal static void Keep()
        {
            foreach (Type t in new[] { typeof(Global), typeof(PlayerData), typeof(GameObjectPool), typeof(BulletPool), typeof(MonsterAi),
                typeof(DoorLogic), typeof(UIManager), typeof(AdsScript) })
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsLiteral && !f.IsInitOnly)
                    {
                        sFirst.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
                    }
                }
            }
        }

        internal static void Restore()
        {
            foreach (KeyValuePair<FieldInfo, object> p in sFirst)
            {
                p.Key.SetValue(null, Copy(p.Value));
            }
        }

        static object Copy(object v)
        {
            if (v is Array)
            {
                return ((Array)v).Clone();
            }
            if (v is IDictionary)
            {
                IDictionary d = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry e in (IDictionary)v)
                {
                    d.Add(e.Key, e.Value);
                }
                return d;
            }
            if (v is IList)
            {
                IList l = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in (IList)v)
                {
                    l.Add(o);
                }
                return l;
            }
            return v;
        }
    }
}
