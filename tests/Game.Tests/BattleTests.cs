/*
 * Drives the campaign through a simulated engine loop. Each test boots a profile and advances
 * simulated seconds with EngineLoop.Run. It calls UI handlers by type and method name through
 * GameStart.Program.Call and holds the on-screen sticks with synthetic touches. The helpers are
 * meant to run in order: Boot reaches the main menu, Veteran edits the loaded PlayerData,
 * FightFromCity or Fight enters GameScene, ClearMap1 plays, and CloseBox dismisses the
 * settlement's box. Assertions read the static state in Global and PlayerData, and a second Boot
 * on the same folder reads back what the settlement saved. The waits are fixed durations, so a
 * change to level layouts or timings can move the asserted outcomes.
 */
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
    // Campaign levels: into a level through the scenes as the start joins them, played
    // with the hero's own sticks, out through the settlement.
    public class BattleTests
    {
        // A new run of the start in the folder (a fresh one unless given), up to the main menu.
        static string Boot(string dir = null)
        {
            // Without a folder a new one is used. Passing the folder returned by an earlier Boot
            // reloads its saved profile, which is how the tests check persistence.
            dir = dir == null ? Run.Boot() : Run.Boot(dir);
            // The tests rely on 5.2 simulated seconds to reach the main menu before their first
            // Call.
            EngineLoop.Run(5.2f);
            return dir;
        }

        static object Call(string type, string method, params string[] args)
        {
            // Callers pass every argument as text: numbers via ToString, booleans as "True" or
            // "False", and the literal "null" for handler parameters they do not supply.
            return GameStart.Program.Call(type, method, args);
        }

        // From the city: the level's cell, then Fight on the mission dialog, up to the running game.
        static void FightFromCity(int level)
        {
            Call("ixbeNex.MianView", "keyStart");
            // A tenth of a second lets the city open before its cell is touched.
            EngineLoop.Run(0.1f);
            // The level number goes as the second argument. The "null" fills the handler's first
            // parameter.
            Call("ixbeNex.CityView", "cellTouched", "null", level.ToString());
            Fight();
        }

        // Fight on the mission dialog (twice when the level warns of a weaker hero), up to the
        // running game.
        static void Fight()
        {
            EngineLoop.Run(1);
            Call("ixbeNex.MissionDialog", "keyFight");
            // If the normal panel is hidden after the first Fight, the dialog is showing its other
            // panel. A second keyFight goes past it; by the comment above, this happens when the
            // hero is weaker than the level.
            if (!UnityEngine.Object.FindObjectOfType<MissionDialog>().m_normalPanel.gameObject.activeSelf)
            {
                Call("ixbeNex.MissionDialog", "keyFight");
            }
            // Six seconds cover the load into GameScene. The assert stops the test at once if the
            // level never started.
            EngineLoop.Run(6);
            Assert.Equal("GameScene", Run.Scene);
        }

        /// <summary>
        /// The hero is looked up again on every access, so it always refers to the object in the
        /// current GameScene.
        /// </summary>
        static playerContral Hero { get { return GameObject.Find("hero").GetComponent<playerContral>(); } }

        // A finger on the stick, off its centre in this direction, as the start's `down` puts it.
        static void Press(string stick, Vector2 dir)
        {
            // The touch lands 50 pixels from the screen centre along dir. For example,
            // Vector2.right on a 1280x720 screen touches at "690,360". The finger stays down until
            // Release.
            GameStart.Program.Touch("down", "Canvas/" + stick, (Screen.width / 2f + dir.x * 50) + "," + (Screen.height / 2f + dir.y * 50));
        }

        static void Release(string stick)
        {
            // Lifting the finger needs no position.
            GameStart.Program.Touch("up", "Canvas/" + stick, null);
        }

        // The settlement's box: a gun or armour is kept, fragments are taken.
        static void CloseBox()
        {
            // A SellDialog appears when the box holds a gun or armour, otherwise the fragment
            // dialog appears. One second after either is closed, the next handler can run.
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
            // A new profile's keyStart plays the start cinema instead of opening the city. The tap
            // on mSkip skips it.
            Assert.True(GameStart.Program.Tap("UI_StartCinema(Clone)/mSkip"));
            EngineLoop.Run(6);
            Assert.Equal("GameScene", Run.Scene);
            EngineLoop.Run(3);
            // The cinema in GameScene needs two pointer-ups, three seconds apart, before the state
            // becomes Game_State_Runing.
            Call("ixbeNex.CinemaView", "OnPointerUp", "null");
            EngineLoop.Run(3);
            Call("ixbeNex.CinemaView", "OnPointerUp", "null");
            EngineLoop.Run(1);
            Assert.Equal(Game_State.Game_State_Runing, Global.mGameState);

            // The shooting stick (img_battlebg_2; img_battlebg_1 walks) is held aimed right.
            // Within 12 s this kills the tutorial's three zombies, which ends the level in
            // Settlement.
            Press("img_battlebg_2", Vector2.right);
            EngineLoop.Run(12);
            Assert.Equal(3, Global.mKillNum);
            Assert.Equal("Settlement", Run.Scene);
            EngineLoop.Run(4);
            CloseBox();
            Call("ixbeNex.SettlementSuccess", "keyBack");
            EngineLoop.Run(1);
            Assert.Equal("UIScene", Run.Scene);

            // Rebooting the same folder shows what was saved. The checks include level 1 opened,
            // all three of level 0's stars, grade 5, and at least 140 gold over 1000.
            Boot(dir);
            Assert.Equal(1, PlayerData.OpenedLevel);
            Assert.True(PlayerData.mIsTeachGame0);
            Assert.Equal(new[] { 1, 1, 1 }, PlayerData.mStarNum[0]);
            Assert.Equal(5, PlayerData.mLevelScore[0]);
            Assert.True(PlayerData.Gold >= 1000 + 140);
        }

        // A profile past the tutorial, with stamina, whose newest level is this.
        static void Veteran(int openedLevel)
        {
            // These values are set after Boot, so they overwrite the freshly loaded profile. Ten
            // stamina covers level 0's cost of 1 and the activity level's cost of 2.
            PlayerData.mIsTeachGame0 = true;
            PlayerData.OpenedLevel = openedLevel;
            PlayerData.Phy = 10;
        }

        // Map 1: the nearest zombies and the turret are shot down, then the hero walks east into
        // the second trigger and shoots its two zombies (for that many seconds).
        static void ClearMap1(float shooting = 10)
        {
            // A 1000 s damage immunity means the hero's health never decides the run, only the
            // shooting and walking.
            Hero.AvoidInjureTime = 1000;
            // The shooting stick is never released here, so the hero keeps firing through the walk
            // and the final wait.
            Press("img_battlebg_2", Vector2.right);
            EngineLoop.Run(6);
            // Seven seconds walking east bring the hero into the second trigger. The release stops
            // him there.
            Press("img_battlebg_1", Vector2.right);
            EngineLoop.Run(7);
            Release("img_battlebg_1");
            // With shooting 0 the helper returns as soon as he stops, with the shooting stick
            // still held.
            EngineLoop.Run(shooting);
        }

        [Fact]
        public void ALevelWhoseTimeRunsOutIsLostAndTheSettlementSavesTheStamina()
        {
            string dir = Boot();
            Veteran(1);
            FightFromCity(0);
            // Entering level 0 costs one stamina: the 10 set by Veteran becomes 9.
            Assert.Equal(9, PlayerData.Phy);
            // Out of the zombies' harm, as a cleared level leaves him, so only the time can end it.
            Hero.AvoidInjureTime = 1000;
            // After 178 s the level is still running. The next 4 s pass its 180 s limit (see the
            // stars theory) and reach the failure settlement.
            EngineLoop.Run(178);
            Assert.Equal("GameScene", Run.Scene);
            EngineLoop.Run(4);
            Assert.Equal("Settlement", Run.Scene);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<SettlementFaild>());
            Assert.Equal("time over", Global.faildType);
            Call("ixbeNex.SettlementFaild", "keyBack");
            EngineLoop.Run(1);
            Assert.Equal("UIScene", Run.Scene);

            // After the reboot the spent stamina stays spent at 9, and the lost level opened
            // nothing.
            Boot(dir);
            Assert.Equal(1, PlayerData.OpenedLevel);
            Assert.Equal(9, PlayerData.Phy);
        }

        [Fact]
        public void TheTimedTaskLevelPaysWithoutOpeningALevelAndIsUsedUp()
        {
            Boot();
            Veteran(1);
            // With the timer at 0.1 s, a 0.2 s run lets it expire, so a task level id is drawn.
            PlayerData.mTaskLevelTime0 = 0.1f;
            EngineLoop.Run(0.2f);
            int level = PlayerData.mTaskLevelId0;
            Assert.Equal(1, Global.mLevelData[level].mType);
            Call("ixbeNex.MianView", "keyStart");
            EngineLoop.Run(0.1f);
            Call("ixbeNex.CityView", "keyTask1");
            Fight();
            Assert.Equal(level, PlayerData.mCurFightLevel);
            // Entering the task level uses it up, and its id returns to -1.
            Assert.Equal(-1, PlayerData.mTaskLevelId0);
            // Gold is read after entry, so only the clear's payout is measured against the level's
            // Gold value.
            int gold = PlayerData.Gold;
            ClearMap1();

            Assert.Equal("Settlement", Run.Scene);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<SettlementSuccess>());
            // OpenedLevel stays at 1: clearing a task level opens no new level.
            Assert.Equal(1, PlayerData.OpenedLevel);
            Assert.True(PlayerData.Gold >= gold + Global.mLevelData[level].Gold);
        }

        [Fact]
        public void ATaskLevelIsOfferedForTheGapTimeAndNoneBeforeOneIsOpen()
        {
            Boot();
            // The fresh profile has no level open, so the timer's expiry draws no task. The timer
            // restarts just under TaskLevel_Delta0 (0.1 s has already run off it).
            PlayerData.mTaskLevelTime0 = 0.1f;
            EngineLoop.Run(0.2f);
            Assert.Equal(-1, PlayerData.mTaskLevelId0);
            Assert.InRange(PlayerData.mTaskLevelTime0, Global.TaskLevel_Delta0 - 1, Global.TaskLevel_Delta0);

            Veteran(1);
            PlayerData.mTaskLevelTime0 = 0.1f;
            EngineLoop.Run(0.2f);
            // With level 1 open the drawn level is 16. The timer then counts the offer's lifetime,
            // TaskLevelDis_Delta, and the level is withdrawn to -1 once that has run out.
            Assert.Equal(16, PlayerData.mTaskLevelId0);
            Assert.InRange(PlayerData.mTaskLevelTime0, Global.TaskLevelDis_Delta - 1, Global.TaskLevelDis_Delta);
            EngineLoop.Run(Global.TaskLevelDis_Delta);
            Assert.Equal(-1, PlayerData.mTaskLevelId0);
        }

        [Fact]
        public void TheActivityLevelCostsTwoStaminaAndPlaysToItsSettlement()
        {
            Boot();
            Veteran(1);
            Call("ixbeNex.MianView", "keyStart");
            EngineLoop.Run(0.1f);
            Call("ixbeNex.CityView", "keyActivityLevel");
            Fight();
            // keyActivityLevel enters level 27. Its two stamina take Phy from 10 to 8.
            Assert.Equal(27, PlayerData.mCurFightLevel);
            Assert.Equal(8, PlayerData.Phy);
            ClearMap1();
            Assert.Equal("Settlement", Run.Scene);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<SettlementSuccess>());
            Assert.Equal(1, PlayerData.OpenedLevel);
        }

        [Fact]
        public void AmmoGrenadesAndRemediesAreBoughtInBattle()
        {
            Boot();
            Veteran(1);
            // Ten diamonds pay for exactly one grenade pack, so a balance of 0 afterwards confirms
            // the charge.
            PlayerData.Diamond = 10;
            FightFromCity(0);
            Hero.AvoidInjureTime = 1000;
            int gold = PlayerData.Gold;
            int price = Global.getBulletPrice((int)GUN_TYPE.GUN_TYPE_HANDGUN);

            // The tutorial's first box of rounds is free, the next costs the handgun price.
            Call("ixbeNex.BattleUi", "buyBullet");
            Assert.Equal(gold, PlayerData.Gold);
            Call("ixbeNex.BattleUi", "buyBullet");
            Assert.Equal(gold - price, PlayerData.Gold);

            // Two grenades, thrown; the third press offers three for 10 diamonds.
            Call("ixbeNex.BattleUi", "ThrowBomb");
            Call("ixbeNex.BattleUi", "ThrowBomb");
            // The profile starts with two grenades. With none left, the third ThrowBomb opens the
            // buy dialog and pauses the battle in Game_State_BuyDialog.
            Assert.Equal(0, PlayerData.Bomb1);
            Call("ixbeNex.BattleUi", "ThrowBomb");
            Assert.Equal(Game_State.Game_State_BuyDialog, Global.mGameState);
            EngineLoop.Run(1);
            Run.Own<BuyDialog>("keyBuy");
            Assert.Equal(3, PlayerData.Bomb1);
            Assert.Equal(0, PlayerData.Diamond);
            Run.Own<BuyDialog>("keyExit");
            EngineLoop.Run(1);
            Assert.Equal(Game_State.Game_State_Runing, Global.mGameState);

            // A remedy is not spent on full health; after a hit of half the health it heals 40%.
            Call("ixbeNex.BattleUi", "keyAddhp");
            Assert.Equal(1, PlayerData.HpNum);
            // With immunity cleared, 50 damage halves the health. The remedy then adds 0.4: 0.5 +
            // 0.4 = 0.9.
            Hero.AvoidInjureTime = 0;
            Hero.excuteDamage(50);
            Assert.Equal(0.5f, Hero.HpPecent(), 3);
            Call("ixbeNex.BattleUi", "keyAddhp");
            Assert.Equal(0, PlayerData.HpNum);
            Assert.Equal(0.9f, Hero.HpPecent(), 3);
        }

        // The loot a zombie drops comes to rest near it; the hero walks over the cash and keeps it.
        [Fact]
        public void DroppedCashComesToRestAndTheHeroWalkingOverItGetsItsAmount()
        {
            Boot();
            Veteran(1);
            FightFromCity(1);
            ClearMap1(0);
            // This finds the first money DropItem among all objects. ClearMap1(0) has already
            // killed map 1's first zombies, so one has dropped.
            DropItem cash = EngineLoop.AllObjects().Select(g => g.GetComponent<DropItem>()).FirstOrDefault(d => d != null && d.mPropType == PROP_ITEM.PROP_ITEM_MONEY);
            Vector3 fell = cash.transform.position;
            EngineLoop.Run(1);
            // Over the next second the cash moves less than 0.01 units, meaning it has come to
            // rest.
            Assert.InRange(Vector3.Distance(fell, cash.transform.position), 0f, 0.01f);
            int gold = PlayerData.Gold;
            // The move stick points from the hero towards the cash. Two seconds of walking carry
            // him over it, and the pickup adds cash.mNum.
            Press("img_battlebg_1", ((Vector2)(fell - Hero.transform.position)).normalized);
            EngineLoop.Run(2);
            Assert.Equal(gold + cash.mNum, PlayerData.Gold);
        }

        // A grenade thrown the way the hero faces lands two units off and bursts on the zombie there.
        [Fact]
        public void AGrenadeThrownAtANearZombieBurstsOnItAndTheKillCounts()
        {
            Boot();
            Veteran(1);
            FightFromCity(1);
            Hero.AvoidInjureTime = 1000;
            // One frame on the move stick aimed left turns the hero west without carrying him far.
            // After the release, the grenade goes the way he faces.
            Press("img_battlebg_1", new Vector2(-1, 0));
            EngineLoop.Frame();
            Release("img_battlebg_1");
            Call("ixbeNex.BattleUi", "ThrowBomb");
            EngineLoop.Run(1.5f);
            Assert.Equal(1, Global.mKillNum);
            // Of the profile's two grenades, one remains after a single throw.
            Assert.Equal(1, PlayerData.Bomb1);
        }

        [Fact]
        public void TheDeadHeroIsRevivedForDiamondsUntilThePlayerGivesUp()
        {
            Boot();
            Veteran(1);
            PlayerData.Diamond = 10;
            FightFromCity(1);
            // Without immunity the idle hero dies within 15 s in level 1.
            EngineLoop.Run(15);
            Assert.Equal(0f, Hero.HpPecent());
            Assert.Equal(Game_State.Game_State_HeroDie, Global.mGameState);

            // The revive spends all 10 diamonds, restores full health and returns to the running
            // state. mRelifeNum records it.
            Call("ixbeNex.ui_relifeDialog", "keyRelife");
            EngineLoop.Run(0.1f);
            Assert.Equal(1f, Hero.HpPecent());
            Assert.Equal(1, Global.mRelifeNum);
            Assert.Equal(0, PlayerData.Diamond);
            Assert.Equal(Game_State.Game_State_Runing, Global.mGameState);

            EngineLoop.Run(15);
            Assert.Equal(Game_State.Game_State_HeroDie, Global.mGameState);
            // The second death is not revived. keyExit leads to the failure settlement, and the
            // revive count stays at 1.
            Call("ixbeNex.ui_relifeDialog", "keyExit");
            EngineLoop.Run(2);
            Assert.Equal("Settlement", Run.Scene);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<SettlementFaild>());
            Assert.Equal(1, Global.mRelifeNum);
        }

        [Fact]
        public void TheTrialGunIsHeldUntilTheTrialTimeRunsOut()
        {
            Boot();
            Veteran(2);
            FightFromCity(2);
            Assert.True(GameObject.Find("Canvas/btnwp").activeSelf);
            Call("ixbeNex.BattleUi", "keyUseFreeGun");
            EngineLoop.Run(1);
            Call("ixbeNex.WeaponTrialDialog", "keyUse");
            EngineLoop.Run(0.1f);
            // Gun 31 is only tried: TriedGunIdx is 0 and the gun is not added to the owned
            // weapons.
            Assert.Equal(31, Hero.CurWeaponData.mId);
            Assert.Equal(0, Hero.TriedGunIdx);
            Assert.False(PlayerData.isGetWeapon(31));

            Press("img_battlebg_2", Vector2.right);
            EngineLoop.Run(8);
            Release("img_battlebg_2");
            // The trial gun is still held 233 s (8 + 225) after it was taken. Within 10 s more it
            // is gone and weapon 0 is back.
            EngineLoop.Run(225);
            Assert.Equal(31, Hero.CurWeaponData.mId);
            EngineLoop.Run(10);
            Assert.Equal(-1, Hero.TriedGunIdx);
            Assert.Equal(0, Hero.CurWeaponData.mId);
        }

        [Fact]
        public void PauseFreezesTheBattleAndQuitLeavesTheLevelUncleared()
        {
            Boot();
            Veteran(1);
            FightFromCity(1);
            Call("ixbeNex.BattleUi", "keyPause");
            EngineLoop.Run(1);
            Assert.Equal(Game_State.Game_State_Pause, Global.mGameState);
            // Pause sets timeScale to 0, so ten seconds of loop leave the hero's health unchanged.
            Assert.Equal(0f, Time.timeScale);
            // The campaign is the story mode, whose pause shows the level's description.
            Assert.Equal("level 1", GameStart.Program.Live("UI_paused(Clone)/Canvas/txt_target_1").GetComponent<UnityEngine.UI.Text>().text);
            float hp = Hero.HpPecent();
            EngineLoop.Run(10);
            Assert.Equal(hp, Hero.HpPecent());

            Call("ixbeNex.PauseView", "keySetAutoAim", "False");
            // keySetAutoAim writes its argument to the "contral" preference at once.
            Assert.Equal("False", PlayerPrefs.GetString("contral"));
            Call("ixbeNex.PauseView", "keyResume");
            EngineLoop.Run(0.1f);
            Assert.Equal(Game_State.Game_State_Runing, Global.mGameState);
            Assert.Equal(1f, Time.timeScale);
            // Touch switched off and on again reaches the battle's event system.
            Call("ixbeNex.BattleUi", "enableTouch", "False");
            Call("ixbeNex.BattleUi", "enableTouch", "True");
            Assert.True(Global.mbattleui.mEventSystem.activeSelf);

            Call("ixbeNex.BattleUi", "keyPause");
            EngineLoop.Run(1);
            // Quitting from the pause goes straight to UIScene. It records "user quit" and leaves
            // OpenedLevel at 1.
            Call("ixbeNex.PauseView", "keyQuit");
            EngineLoop.Run(0.1f);
            Assert.Equal("UIScene", Run.Scene);
            Assert.Equal("user quit", Global.faildType);
            Assert.Equal(1, PlayerData.OpenedLevel);
        }

        // Level 1's first clear gives gun 2 in a dialog; its close goes on without another copy.
        [Fact]
        public void TheFirstClearRewardIsGrantedOnceAndItsDialogCloses()
        {
            Boot();
            Veteran(1);
            FightFromCity(1);
            ClearMap1();
            Assert.Equal("Settlement", Run.Scene);
            // Four seconds into the settlement, gun 2 is already in mListWeapon once. Keeping it
            // from the SellDialog must not add a second entry.
            EngineLoop.Run(4);
            Assert.Single(PlayerData.mListWeapon.Values, w => w.mWeaponId == 2);
            Call("ixbeNex.SellDialog", "keyKeep");
            EngineLoop.Run(2);
            Assert.Null(UnityEngine.Object.FindObjectOfType<SellDialog>());
            Assert.Single(PlayerData.mListWeapon.Values, w => w.mWeaponId == 2);
        }

        [Fact]
        public void ThePauseViewsControlDialogSetsTheModeOnOkAndKeepsItOnCancel()
        {
            Boot();
            Veteran(1);
            FightFromCity(1);
            Call("ixbeNex.BattleUi", "keyPause");
            EngineLoop.Run(1);
            // Auto control is first turned off, so the dialog's Cancel can be seen keeping it off
            // and its OK turning it on.
            Call("ixbeNex.PauseView", "keySetAutoAim", "False");
            Call("ixbeNex.PauseView", "setAutoContral", "null");
            Assert.True(GameStart.Program.Tap("UI_ContralDialog(Clone)/Canvas/img_missionbg_1/btncalcel"));
            // One frame lets the cancelled dialog be destroyed before the lookup.
            EngineLoop.Frame();
            Assert.Null(GameObject.Find("UI_ContralDialog(Clone)"));
            Assert.False(Global.mAutoContral);
            Call("ixbeNex.PauseView", "setAutoContral", "null");
            Assert.True(GameStart.Program.Tap("UI_ContralDialog(Clone)/Canvas/img_missionbg_1/btnok"));
            Assert.True(Global.mAutoContral);
            Assert.Equal("True", PlayerPrefs.GetString("contral"));
        }

        // Level 0's stars: passed, 50% health kept, within 150 s; all three within 80% of the
        // level's 180 s is grade S.
        [Theory]
        [InlineData(1f, 100f, 3, 5)]
        [InlineData(1f, 146f, 3, 4)]
        [InlineData(0.4f, 100f, 2, 3)]
        [InlineData(0.4f, 160f, 1, 2)]
        public void StarsAndGradeFollowTheLevelsTasks(float hp, float time, int stars, int grade)
        {
            // Settlement is loaded directly with a forged success, health and pass time, so the
            // star rules run without play on the fresh profile's level 0. For example, 1.0 and 146
            // s meet all three tasks (146 ≤ 150) but miss 144 s (80% of 180), giving grade 4. With
            // 0.4 and 160 s only the pass counts: 1 star, grade 2.
            Boot();
            Global.mHpPecnet = hp;
            Global.mGamePassTime = time;
            Global.mGameState = Game_State.Game_State_success;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Settlement");
            EngineLoop.Run(0.1f);
            Assert.Equal(stars, PlayerData.mStarNum[0].Sum());
            Assert.Equal(grade, PlayerData.mLevelScore[0]);
        }

        [Fact]
        public void TheZombiesAttacksWearTheIdleHeroDown()
        {
            Boot();
            Veteran(1);
            FightFromCity(0);
            // After 3 s idle the hero is hurt but alive. Within 20 s more the zombies kill him,
            // and faildType reads "killed by monster".
            EngineLoop.Run(3);
            Assert.InRange(Hero.HpPecent(), 0.01f, 0.99f);
            EngineLoop.Run(20);
            Assert.Equal(Game_State.Game_State_HeroDie, Global.mGameState);
            Assert.Equal("killed by monster", Global.faildType);
        }

        [Fact]
        public void EachBulletTakesItsDamageOffTheMonstersHealth()
        {
            Boot();
            Veteran(1);
            FightFromCity(1);
            Hero.AvoidInjureTime = 1000;
            // mHp is private in MonsterAi, so it is read by reflection.
            FieldInfo hp = typeof(MonsterAi).GetField("mHp", BindingFlags.Instance | BindingFlags.NonPublic);
            Press("img_battlebg_2", Vector2.right);
            // A tenth of a second of fire lands one bullet. Exactly one monster drops below its 20
            // health, by exactly Hero.getDamage().
            EngineLoop.Run(0.1f);
            Release("img_battlebg_2");
            MonsterAi[] hit = Global.mcurActivedMap.mMonsters.Where(m => (float)hp.GetValue(m) < 20f).ToArray();
            Assert.Single(hit);
            Assert.Equal(20f - Hero.getDamage(), (float)hp.GetValue(hit[0]));
            EngineLoop.Run(1);
            // A second later the monster is still active. Three more seconds of fire bring it to
            // MONSTER_STATE_DETH.
            Assert.Equal(MONSTER_STATE.MONSTER_STATE_ACTIVE, hit[0].monsterState);
            Press("img_battlebg_2", Vector2.right);
            EngineLoop.Run(3);
            Assert.Equal(MONSTER_STATE.MONSTER_STATE_DETH, hit[0].monsterState);
        }
    }
}
