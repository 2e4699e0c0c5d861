/*
 * Boots the game in a working folder through Run.Boot, which resets the game's static fields, and
 * runs the engine loop into the main menu. It then checks the tables read into Global and the
 * profile kept in PlayerData. The save tests boot a second time on the same folder, so any value
 * that comes back must have passed through pdata.assets.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using ixbeNex;
using lormeRel;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The game data and the player profile behind the main menu.
    public class GameDataTests
    {
        /// <summary>
        /// The logo lasts about five seconds, so six seconds of engine time reach UIScene with room
        /// to spare, and the assert stops a test early if the menu never opens.
        /// </summary>
        static void ToMainMenu()
        {
            EngineLoop.Run(6f);
            Assert.Equal("UIScene", Run.Scene);
        }

        [Fact]
        public void FirstStartMakesTheProfileAndTheNextStartLoadsIt()
        {
            // A fresh temp folder holds no pdata.assets, so the values below are the new profile's
            // defaults.
            string dir = Run.Boot();
            ToMainMenu();
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MianView>());
            Assert.Equal(1000, PlayerData.Gold);
            Assert.Equal(1, PlayerData.HpNum);
            Assert.Equal(2, PlayerData.Bomb1);
            Assert.Equal(2, PlayerData.Bomb2);
            Assert.Equal(0, PlayerData.mListWeapon.Values.Single().mWeaponId);
            // The owned index of the one starting weapon is what role 0 carries in weapon slot 0,
            // which ties the profile's weapon list to the role.
            Assert.Equal(PlayerData.mListWeapon.Values.Single().mId, PlayerData.mListRole[0].mCurUsedWeapon[0]);
            EngineLoop.Run(1f);
            // After one more second, a tap on the panel brings up the start button; Leave then
            // ends the run, and the save file is expected on disk afterwards.
            GameStart.Program.Tap("Canvas/Panel");
            Assert.True(GameStart.Program.Live("Canvas/Panel/btnstart").activeSelf);
            GameStart.Program.Leave();
            Assert.True(File.Exists(Path.Combine(dir, "pdata.assets")));

            // On the same folder the defaults now come from the save, and the slot-0 check shows
            // that the role still points at the weapon's owned index after loading.
            Run.Boot(dir);
            ToMainMenu();
            Assert.Equal(1000, PlayerData.Gold);
            Assert.Equal(1, PlayerData.HpNum);
            Assert.Equal(0, PlayerData.mListWeapon.Values.Single().mWeaponId);
            Assert.Equal(PlayerData.mListWeapon.Values.Single().mId, PlayerData.mListRole[0].mCurUsedWeapon[0]);
        }

        [Fact]
        public void EveryTableIsReadIntoGlobal()
        {
            // On a device whose culture writes a half as 0,5, the tables' dotted numbers read the
            // same.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma; the culture is set before the boot so the tables
            // are read under it, and it is put back before the asserts.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Run.Boot();
            ToMainMenu();
            CultureInfo.CurrentCulture = culture;
            Assert.Equal(0.5f, Global.mWeapons[0].FireRate);
            Assert.Equal(GUN_TYPE.GUN_TYPE_HANDGUN, Global.mWeapons[0].mGunType);
            Assert.Equal(new[] { 3, 2 }, new[] { Global.mWeapons[0].GetSuiPianeNum(0), Global.mWeapons[0].GetSuiPianeNum(1) });
            Assert.Equal(EQUIP_TYPE.EQUIP_TYPE_TOUKUI, Global.mEquips[3].mEquipTpe);
            Assert.Equal(10, Global.mSuiPians.Count);
            Assert.Equal(2500, Global.mWujinBuffer[4].Price);
            Assert.Equal(new[] { 2, 4 }, Global.mBox[0].mSuipianNum[2]);
            Assert.Equal(100, Global.mRoledata[0].HP);
            Assert.Equal("Prefabs/map_0", Global.mLevelData[0].mPrefab);
            Assert.Equal(16, PlayerData.mNormalLevelNum);
            Assert.Equal(10, Global.mStarTasks[3].mType);
            Assert.Equal("UITexture/shop/item_4b", Global.mShopDatas[4].mIcon2);
            Assert.Equal(payType.payType_money, Global.mShopDatas[4].mPayType);
            Assert.Equal("Hero", Global.mCiname[0].mFrames[1].mName);
            Assert.Equal(22, Global.mAchives.Count);
            Assert.Equal(5, Global.mSkills[6].mlockList[0]);
        }

        [Fact]
        public void AChangedProfileSurvivesSaveAndLoad()
        {
            string dir = Run.Boot();
            ToMainMenu();
            PlayerData.Gold = 4321;
            PlayerData.Diamond = 77;
            PlayerData.OpenedLevel = 5;
            // addWeapon(7) adds a gun of weapon id 7, which isGetWeapon(7) looks up after the
            // reload, and setSuiPianNum(3, 9) sets fragment kind 3 to 9.
            PlayerData.addWeapon(7);
            PlayerData.setSuiPianNum(3, 9);
            // The save is written here by hand, and the second boot on dir reads it back.
            PlayerData.savtoFile();

            Run.Boot(dir);
            ToMainMenu();
            Assert.Equal(4321, PlayerData.Gold);
            Assert.Equal(77, PlayerData.Diamond);
            Assert.Equal(5, PlayerData.OpenedLevel);
            Assert.True(PlayerData.isGetWeapon(7));
            Assert.Equal(9, PlayerData.getSuiPianNum(3));
        }

        [Fact]
        public void TheDailyRewardComesOnANewDayOnly()
        {
            Run.Boot();
            ToMainMenu();
            // Days after the real date, which the start has already stored.
            Global.CmpDate(2030, 11, 13);
            // Clearing the flag before each call isolates what that one CmpDate call does.
            PlayerData.mCanGetDailyReward = false;
            // The same date again is not a new day, so the flag stays false.
            Global.CmpDate(2030, 11, 13);
            Assert.False(PlayerData.mCanGetDailyReward);
            Global.CmpDate(2030, 11, 14);
            Assert.True(PlayerData.mCanGetDailyReward);
            PlayerData.mCanGetDailyReward = false;
            // A gap of six days sets the flag just as one day does.
            Global.CmpDate(2030, 11, 20);
            Assert.True(PlayerData.mCanGetDailyReward);
            PlayerData.mCanGetDailyReward = false;
            // A date in the next year also counts as a new day, and a new day resets the all-day
            // online time to zero.
            Global.CmpDate(2031, 0, 1);
            Assert.True(PlayerData.mCanGetDailyReward);
            Assert.Equal(0f, Global.m_onLineTimeAllDay);
        }

        [Fact]
        public void ATableRowThatRepeatsAnIdStopsTheLoad()
        {
            Run.Boot();
            // The xmlData tables are copied to a private temp root, so the broken copy never
            // touches the shared ones.
            string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "xmlData"));
            foreach (string f in Directory.GetFiles(Path.Combine(UnityEngine.Resources.Root, "xmlData")))
            {
                File.Copy(f, Path.Combine(root, "xmlData", Path.GetFileName(f)));
            }
            string weapons = Path.Combine(root, "xmlData", "weapon.xml");
            string[] lines = File.ReadAllLines(weapons);
            File.WriteAllLines(weapons, lines.Take(3).Concat(lines.Skip(2)));
            string saved = UnityEngine.Resources.Root;
            UnityEngine.Resources.Root = root;
            try
            {
                Assert.Throws<ArgumentException>(() => GameLoder.initData());
            }
            finally
            {
                // Root is put back in finally, so later tests read the real tables even when the
                // assert fails.
                UnityEngine.Resources.Root = saved;
            }
        }
    
        [Fact]
        public void StaminaComesBackOneEverySixMinutesUpToTen()
        {
            Run.Boot();
            ToMainMenu();
            PlayerData.Phy = 8;
            PlayerData.mPhyTime = 360f;
            // With mPhyTime set to 360, 359 s fall one second short of a step and stamina stays at
            // 8; the next 2 s cross it.
            EngineLoop.Run(359f);
            Assert.Equal(8, PlayerData.Phy);
            EngineLoop.Run(2f);
            Assert.Equal(9, PlayerData.Phy);
            // 720 s are two more steps, which would make 11, but stamina stops at 10.
            EngineLoop.Run(720f);
            Assert.Equal(10, PlayerData.Phy);
        }
    }
}
