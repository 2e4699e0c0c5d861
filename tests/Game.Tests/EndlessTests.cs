using System.Linq;
using System.Reflection;
using ixbeNex;
using lormeRel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Program = GameStart.Program;

namespace Game.Tests
{
    // Endless mode: from the main menu's endless button into the endless view, a run of
    // waves on the endless map, out through its settlement and back to the view.
    public class EndlessTests
    {
        // A new profile in the main menu, past the tutorial, with stamina and, set directly instead
        // of played, with level 5 open as the endless button asks.
        static string Boot()
        {
            string dir = Run.Boot();
            EngineLoop.Run(6);
            PlayerData.mIsTeachGame0 = true;
            PlayerData.OpenedLevel = 5;
            PlayerData.Phy = 10;
            return dir;
        }

        static object Call(string type, string method, params string[] args)
        {
            return Program.Call(type, method, args);
        }

        static T Live<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        // Start on the endless view, up to the running game.
        static void StartRun()
        {
            Call("ixbeNex.EndlessView", "keyStartGame");
            EngineLoop.Run(8);
            Assert.Equal("GameScene", Run.Scene);
        }

        static playerContral Hero { get { return GameObject.Find("hero").GetComponent<playerContral>(); } }

        static void Shoot(bool down)
        {
            JoyStick stick = Live<BattleUi>().findUiByName(GameObject.Find("Canvas"), "img_battlebg_2").GetComponent<JoyStick>();
            PointerEventData e = new PointerEventData(null);
            e.pressPosition = new Vector2(Screen.width / 2f + 50, Screen.height / 2f);
            if (down)
            {
                stick.OnPointerDown(e);
            }
            else
            {
                stick.OnPointerUp(e);
            }
        }

        [Fact]
        public void ABoughtBufferRunsThroughTheWavesAndTheSettlementPaysTheKillTier()
        {
            string dir = Boot();
            Call("ixbeNex.MianView", "keyFaceBook");
            EngineLoop.Run(1);
            int gold = PlayerData.Gold;
            int phy = PlayerData.Phy;
            int bomb1 = PlayerData.Bomb1;
            Call("ixbeNex.EndlessView", "keyBuyBuffer", "0");
            Assert.Equal(gold - Global.mWujinBuffer[0].Price, PlayerData.Gold);
            Assert.Equal(1, PlayerPrefs.GetInt("wujinbuf"));
            StartRun();
            Assert.Equal(phy - 2, PlayerData.Phy);

            // The first run's aiming guide holds the game; the gate's first wave still comes: two
            // groups of two, and no more once the wave's cap of 4 is out.
            Assert.Equal(Game_State.Game_State_Pause, Global.mGameState);
            EngineLoop.Run(1);
            Call("EndlessAimTeach", "keyExit");
            Assert.Equal(Game_State.Game_State_Runing, Global.mGameState);
            // Out of the monsters' harm while the waves are counted; the run ends later.
            Hero.AvoidInjureTime = 1000;
            EngineLoop.Run(14);
            Assert.Equal(4, Global.mcurActivedMap.mMonsters.Count);

            // The attack buffer adds 10% to each hit.
            FieldInfo hp = typeof(MonsterAi).GetField("mHp", BindingFlags.Instance | BindingFlags.NonPublic);
            Shoot(true);
            EngineLoop.Run(0.1f);
            Shoot(false);
            Assert.Contains(Global.mcurActivedMap.mMonsters, m => System.Math.Abs((float)hp.GetValue(m) - (20 - 1.1f * Hero.getDamage())) < 0.01f);

            // The second wave (6) follows the first; the hero stops shooting once both are down.
            Shoot(true);
            for (int i = 0; i < 60 && Global.mKillNum < 10; i++)
            {
                EngineLoop.Run(1);
            }
            Shoot(false);
            EngineLoop.Run(1);
            Assert.Equal(10, Global.mKillNum);

            Hero.AvoidInjureTime = 0;
            Hero.excuteDamage(100000);
            EngineLoop.Run(0.1f);
            Call("ixbeNex.ui_relifeDialog", "keyExit");
            EngineLoop.Run(3);
            Assert.Equal("Settlement", Run.Scene);
            Assert.NotNull(Live<EndlessSettlement>());
            int score = Global.WuJinScore;
            Assert.True(score >= 1000);
            Assert.Equal(score, PlayerData.WujinScore);
            Assert.Equal(gold - Global.mWujinBuffer[0].Price + 300, PlayerData.Gold);
            Assert.Equal(bomb1 + 1, PlayerData.Bomb1);

            Call("EndlessSettlement", "keyBack");
            EngineLoop.Run(1);
            Assert.Equal("UIScene", Run.Scene);
            Assert.NotNull(Live<EndlessView>());

            Program.Leave();
            Run.Boot(dir);
            EngineLoop.Run(6);
            Assert.Equal(gold - Global.mWujinBuffer[0].Price + 300, PlayerData.Gold);
            Assert.Equal(score, PlayerData.WujinScore);
            Assert.Equal(0, PlayerPrefs.GetInt("wujinbuf"));
        }

        // The waves list a second monster kind (the first wave has drawn its picks by then): the
        // second wave sends both.
        [Fact]
        public void EveryMonsterKindOfAWaveIsSent()
        {
            Boot();
            Call("ixbeNex.MianView", "keyFaceBook");
            EngineLoop.Run(1);
            StartRun();
            foreach (EndLessWaveContral gate in EngineLoop.AllObjects().SelectMany(g => g.GetComponents<EndLessWaveContral>()))
            {
                gate.waves.ForEach(w => w.enabledMonster.Add("Prefabs/monster_animation_1"));
            }
            Call("EndlessAimTeach", "keyExit");
            Hero.AvoidInjureTime = 1000;
            Shoot(true);
            for (int i = 0; i < 60 && Global.mKillNum < 10; i++)
            {
                EngineLoop.Run(1);
            }
            Shoot(false);
            Assert.Equal(2, EngineLoop.AllObjects().Select(g => g.GetComponent<MonsterData>()).Where(d => d != null).Select(d => d.mPrefableName).Distinct().Count());
        }

        [Fact]
        public void TheEndlessButtonWantsLevel5AndTheViewRefusesABufferWithoutGoldAndARunWithoutStamina()
        {
            Boot();
            PlayerData.OpenedLevel = 4;
            Call("ixbeNex.MianView", "keyFaceBook");
            EngineLoop.Run(1);
            Assert.Null(Live<EndlessView>());

            PlayerData.OpenedLevel = 5;
            Call("ixbeNex.MianView", "keyFaceBook");
            EngineLoop.Run(1);
            PlayerData.Gold = Global.mWujinBuffer[0].Price - 1;
            Call("ixbeNex.EndlessView", "keyBuyBuffer", "0");
            Assert.Equal(Global.mWujinBuffer[0].Price - 1, PlayerData.Gold);
            Assert.Equal(0, Global.mBuyBuffer);
            Assert.False(PlayerPrefs.HasKey("wujinbuf"));
            Assert.NotNull(Live<ShopDialog>());

            PlayerData.Phy = 1;
            Call("ixbeNex.EndlessView", "keyStartGame");
            EngineLoop.Run(3);
            Assert.NotNull(Live<BuyPowerDialog>());
            Assert.Equal(1, PlayerData.Phy);
            Assert.Equal("UIScene", Run.Scene);
        }

        [Fact]
        public void TheThirdReviveIsTheLastAndTheNextDeathEndsTheRun()
        {
            Boot();
            PlayerData.Diamond = 30;
            PlayerData.WujinScore = 1;
            Call("ixbeNex.MianView", "keyFaceBook");
            EngineLoop.Run(1);
            StartRun();
            for (int i = 1; i <= 3; i++)
            {
                Hero.excuteDamage(100000);
                EngineLoop.Run(0.1f);
                Call("ixbeNex.ui_relifeDialog", "keyRelife");
                EngineLoop.Run(3.5f);
                Assert.Equal(i, Global.mRelifeNum);
            }
            Assert.Equal(0, PlayerData.Diamond);
            Hero.excuteDamage(100000);
            EngineLoop.Run(0.1f);
            Assert.Null(Live<ui_relifeDialog>());
            Assert.Equal("Settlement", Run.Scene);
            Assert.NotNull(Live<EndlessSettlement>());
        }

        // The endless map's settlement after a run of this many kills.
        static void Settle(int kills, int score)
        {
            Global.mGameMode = GAME_MODE.GAME_MODE_ENDLESS;
            Global.mKillNum = kills;
            Global.WuJinScore = score;
            SceneManager.LoadScene("Settlement");
            EngineLoop.Run(2);
        }

        // The tiers of endlessReward: none below 1 kill, then E from 1, D from 10, B (with a box of
        // the first kind) from 60.
        [Theory]
        [InlineData(0, 0, 0, 0, false)]
        [InlineData(9, 100, 0, 0, false)]
        [InlineData(10, 300, 1, 0, false)]
        [InlineData(60, 1000, 2, 2, true)]
        public void TheRewardTierFollowsTheKills(int kills, int cash, int bomb1, int bomb2, bool box)
        {
            Boot();
            int gold = PlayerData.Gold;
            int b1 = PlayerData.Bomb1;
            int b2 = PlayerData.Bomb2;
            Settle(kills, 100);
            Assert.Equal(gold + cash, PlayerData.Gold);
            Assert.Equal(b1 + bomb1, PlayerData.Bomb1);
            Assert.Equal(b2 + bomb2, PlayerData.Bomb2);
            Assert.Equal(box, Live<OpenBoxDialog>() != null);
        }

        [Fact]
        public void TheBestScoreIsKeptUntilARunBeatsIt()
        {
            Boot();
            Settle(10, 1000);
            Assert.Equal(1000, PlayerData.WujinScore);
            Settle(10, 1000);
            Assert.False(Live<EndlessSettlement>().mCanvas.transform.Find("newrecode").gameObject.activeSelf);
            Assert.Equal(1000, PlayerData.WujinScore);
            Settle(10, 1500);
            Assert.Equal(1500, PlayerData.WujinScore);
            Assert.Equal(1500, PlayerPrefs.GetInt("wujinScore"));
        }
    }
}
