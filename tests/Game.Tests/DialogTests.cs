/*
 * Each test boots a profile folder with Run.Boot and advances simulated time with EngineLoop.Run.
 * It then reaches a dialog by tapping a scene path with P.Tap or by calling a view method by type
 * name with P.Call, and checks PlayerData, Global and PlayerPrefs. The helpers build the usual
 * path: Launch to the main menu, Menu past its first panel, and City to load the city view. Tests
 * of persistence keep the folder Launch returns and launch it again, so values asserted after that
 * come from the saved profile. PlayerData fields set between Launch and Menu decide which guide or
 * dialog appears.
 */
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
        // A new launch: the start in the folder (a new one
        // unless given) up to the main menu.
        static string Launch(string dir = null)
        {
            // Booting an existing folder is how a test reloads a saved profile, so the path is
            // returned for that second launch.
            dir = dir == null ? Run.Boot() : Run.Boot(dir);
            // The 6.2 seconds of engine time let the start sequence reach the main menu, which
            // every caller assumes is loaded.
            EngineLoop.Run(6.2f);
            return dir;
        }

        /// <summary>
        /// Taps past the menu's first panel, then gives it one second so whatever it opens, such as
        /// the name dialog, is live before the caller looks for it.
        /// </summary>
        static void Menu()
        {
            P.Tap("Canvas/Panel");
            EngineLoop.Run(1f);
        }

        // The city, as UIManager opens it on the way back from a level.
        static void City()
        {
            // setNextView names the view and loadView then opens it, the same pair the skill test
            // uses with ui_view_skill.
            P.Call("ixbeNex.UIManager", "setNextView", "ui_view_city");
            P.Call("ixbeNex.UIManager", "loadView");
            EngineLoop.Run(1f);
        }

        // A profile past the city guides, on a given level.
        static void PastGuides(int openedLevel)
        {
            // With the three guides marked as seen, the city shows what waits behind them: the
            // daily reward with level 2 open, and the timed task guide with level 3.
            PlayerData.mIsTeachGame0 = true;
            PlayerData.mIsTeachAddeuip = true;
            PlayerData.mIsTeachUpgrade = true;
            PlayerData.OpenedLevel = openedLevel;
        }

        /// <summary>
        /// Instances are named after their prefab plus "(Clone)", so a dialog counts as shown while
        /// such an instance is live.
        /// </summary>
        static bool Shown(string prefab)
        {
            return P.Live(prefab + "(Clone)") != null;
        }

        [Fact]
        public void IntroCinemaSkipGoesToTheFirstLevel()
        {
            Launch();
            Menu();
            // On a new profile keyStart opens the intro cinema and saves teachCinema as "1" before
            // it plays.
            P.Call("ixbeNex.MianView", "keyStart");
            EngineLoop.Run(0.1f);
            Assert.True(Shown("UI_StartCinema"));
            Assert.Equal("1", PlayerPrefs.GetString("teachCinema"));
            // Known values make the skip measurable: it sets the fight level to 0, and 10 stamina
            // dropping to 8 shows that entering the first level costs 2.
            PlayerData.mCurFightLevel = 5;
            PlayerData.Phy = 10;
            P.Tap("UI_StartCinema(Clone)/mSkip");
            EngineLoop.Run(0.1f);
            Assert.Equal("LoadingScene", Run.Scene);
            Assert.Equal(0, PlayerData.mCurFightLevel);
            Assert.Equal(8, PlayerData.Phy);
        }

        [Fact]
        public void FirstCityVisitGuidesToTheFirstLevelOnly()
        {
            Launch();
            Menu();
            City();
            // With no guide flags set, the city's teaching panel points at the level choice, and
            // the equipment button stays disabled.
            GuidView guide = P.Live("teachPanel(Clone)").GetComponent<GuidView>();
            Assert.Equal("choose battle level", guide.mDescrib.text);
            Assert.False(P.Live("UI_city(Clone)/Canvas/btn_cityequip_1").GetComponent<UnityEngine.UI.Button>().enabled);
        }

        [Fact]
        public void TimedTaskGuideIsMarkedDoneWhenItsButtonIsUsed()
        {
            Launch();
            PastGuides(3);
            // Gives the timed task a level to start, so keyTask2 can be checked by mCurFightLevel
            // becoming 17.
            PlayerData.mTaskLevelId1 = 17;
            Menu();
            City();
            Assert.Equal("Play time limit level to get extra reward.", P.Live("teachPanel(Clone)").GetComponent<GuidView>().mDescrib.text);
            // One call both closes the guide, saving isteachtimetask as "1", and starts the task's
            // level.
            P.Call("ixbeNex.CityView", "keyTask2");
            EngineLoop.Run(0.1f);
            Assert.False(Shown("teachPanel"));
            Assert.Equal("1", PlayerPrefs.GetString("isteachtimetask"));
            Assert.Equal(17, PlayerData.mCurFightLevel);
        }

        [Fact]
        public void NameAndHeadIconAreAskedAfterTheFirstLevelUntilSaved()
        {
            string dir = Launch();
            // Only the first-level guide flag is set; past it, entering the menu asks for a name
            // and head icon.
            PlayerData.mIsTeachGame0 = true;
            Menu();
            InputName dialog = P.Live("SelectedHeadIcon(Clone)").GetComponent<InputName>();
            string name = dialog._inputField.text;
            Assert.NotEmpty(name);
            // With the name emptied, keyExit leaves the dialog open.
            dialog._inputField.text = "";
            P.Call("InputName", "keyExit");
            Assert.True(Shown("SelectedHeadIcon"));
            dialog._inputField.text = name;
            // P.Call passes arguments as strings; the icon "2" is saved as the int 2 under
            // headicon.
            P.Call("InputName", "keySelectedHeadIcon", "2");
            P.Call("InputName", "SetPlayerName");
            P.Call("InputName", "keyExit");
            EngineLoop.Run(0.1f);
            Assert.False(Shown("SelectedHeadIcon"));
            Assert.Equal(name, PlayerPrefs.GetString("PlayerName"));
            Assert.Equal(2, PlayerPrefs.GetInt("headicon"));
            // Relaunching the same folder with the same flag shows no dialog, so the saved name is
            // what keeps it away.
            Launch(dir);
            PlayerData.mIsTeachGame0 = true;
            Menu();
            Assert.False(Shown("SelectedHeadIcon"));
        }

        [Fact]
        public void RewardedVideoIsNotAvailableSoTheFailureDialogShows()
        {
            Launch();
            Menu();
            City();
            // No rewarded video is available, so the ads button shows a message dialog instead.
            // Diamonds stay the same and mAdsNum stays at 15, the value CmpDate resets it to each
            // new day.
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

        [Fact]
        public void FacebookPagePaysOnceAndACancelledSharePaysNothing()
        {
            string dir = Launch();
            Menu();
            // Share and invite pay nothing, so diamonds stay 0, while fbshre is saved as "True".
            P.Call("ixbeNex.MianView", "keyFbShare");
            P.Call("ixbeNex.MianView", "keyInvite");
            Assert.Equal(0, PlayerData.Diamond);
            Assert.Equal("True", PlayerPrefs.GetString("fbshre"));
            // keyFbWeb only opens a watch-ad dialog offering 2 and saves fbWeb as "False". The 2
            // diamonds arrive when the city's Facebook dialog sends the player to the page.
            P.Call("ixbeNex.MianView", "keyFbWeb");
            EngineLoop.Run(0.1f);
            Assert.Equal(2, P.Live("UI_watchad(Clone)").GetComponent<DialogGet>().num);
            Assert.Equal("False", PlayerPrefs.GetString("fbWeb"));
            City();
            Run.Own<CityView>("keyFaceBook");
            EngineLoop.Run(0.1f);
            P.Call("ixbeNex.FaceBookDialog", "toFacebookWeb");
            Assert.Equal(2, PlayerData.Diamond);
            // The relaunch shows the paid diamonds were saved.
            Launch(dir);
            Assert.Equal(2, PlayerData.Diamond);
        }

        [Fact]
        public void DailyRewardOpensInTheCityAndIsClaimedOncePerDay()
        {
            string dir = Launch();
            // Past the guides with level 2 open, the city opens the daily reward on the first
            // visit. Day 1 pays 1000 over the starting 1000.
            PastGuides(2);
            Menu();
            City();
            Assert.True(Shown("UI_register"));
            Assert.Equal(2000, PlayerData.Gold);
            Assert.Equal(1, PlayerData.mRewardDay);
            Assert.False(PlayerData.mCanGetDailyReward);
            // A relaunch on the same day keeps the gold and leaves the reward unavailable, so the
            // later tap on btnDaily adds nothing.
            Launch(dir);
            Assert.Equal(2000, PlayerData.Gold);
            Assert.False(PlayerData.mCanGetDailyReward);
            Menu();
            City();
            P.Tap("UI_city(Clone)/Canvas/btnDaily");
            EngineLoop.Run(1f);
            Assert.Equal(2000, PlayerData.Gold);
        }

        [Fact]
        public void CmpDateGrantsTheDailyRewardOnANewDayOnlyAndResetsTheDailyCounters()
        {
            Launch();
            PlayerData.mCanGetDailyReward = false;
            Global.m_onLineTimeAllDay = 700;
            Global.m_curGetGiftIdx = 3;
            Global.mAdsNum = 2;
            Global.mFaceBookShareReward = false;
            PlayerData.mLastYear = 2025;
            PlayerData.mLastMonth = 0;
            PlayerData.mLastDay = 31;
            // The same date and an earlier one are not a new day, so nothing is granted and the
            // online time stays 700.
            Global.CmpDate(2025, 0, 31);
            Global.CmpDate(2025, 0, 30);
            Assert.False(PlayerData.mCanGetDailyReward);
            Assert.Equal(700, Global.m_onLineTimeAllDay);
            // A later month is a new day even though its day 1 is below 31. The counters reset:
            // online time and gift index to 0, ads to 15, and the share reward back on. The stored
            // month and day become 1 and 1.
            Global.CmpDate(2025, 1, 1);
            Assert.True(PlayerData.mCanGetDailyReward);
            Assert.Equal(0, Global.m_onLineTimeAllDay);
            Assert.Equal(0, Global.m_curGetGiftIdx);
            Assert.Equal(15, Global.mAdsNum);
            Assert.True(Global.mFaceBookShareReward);
            Assert.Equal(new[] { 1, 1 }, new[] { PlayerData.mLastMonth, PlayerData.mLastDay });
            PlayerData.mCanGetDailyReward = false;
            // Any later day grants the reward again once it has been cleared.
            Global.CmpDate(2025, 1, 2);
            Assert.True(PlayerData.mCanGetDailyReward);
            PlayerData.mCanGetDailyReward = false;
            PlayerData.mLastMonth = 11;
            PlayerData.mLastDay = 31;
            // Month 11, day 31 to month 0 of the next year also counts as a new day, and the
            // stored year moves to 2026.
            Global.CmpDate(2026, 0, 1);
            Assert.True(PlayerData.mCanGetDailyReward);
            Assert.Equal(2026, PlayerData.mLastYear);
        }

        /// <summary>
        /// Each row is stored day, expected day after the claim, gold and diamonds paid. Day 7
        /// wraps to day 1, paying 1000 gold over the starting 1000. Day 5 moves to day 6, paying 20
        /// diamonds.
        /// </summary>
        [Theory]
        [InlineData(7, 1, 1000, 0)]
        [InlineData(5, 6, 0, 20)]
        public void DailyRewardDaysCycleOneToSeven(int storedDay, int claimedDay, int gold, int diamond)
        {
            Launch();
            PlayerData.mRewardDay = storedDay;
            // The register prefab is instantiated on its own, so the claim runs without the city
            // opening it.
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI_register"));
            EngineLoop.Run(1f);
            Assert.Equal(claimedDay, PlayerData.mRewardDay);
            Assert.Equal(1000 + gold, PlayerData.Gold);
            Assert.Equal(diamond, PlayerData.Diamond);
        }

        [Fact]
        public void OnlineTimeGiftOpensAtFiveMinutesAndStaysClaimedThatDayWhileTheDailyRewardWaits()
        {
            string dir = Launch();
            // 290 seconds online is 10 short of the first box at 300 seconds, so the first claim
            // pays nothing. After 10 seconds of engine time the box opens.
            Global.m_onLineTimeAllDay = 290;
            Menu();
            City();
            P.Call("ixbeNex.CityView", "keyGetTimeGift", "0");
            Assert.Equal(1000, PlayerData.Gold);
            EngineLoop.Run(10f);
            // Of two claims in a row only the first pays: 500 gold, and the gift index moves to 1.
            P.Call("ixbeNex.CityView", "keyGetTimeGift", "0");
            P.Call("ixbeNex.CityView", "keyGetTimeGift", "0");
            EngineLoop.Run(0.1f);
            Assert.True(Shown("UI_showReward"));
            Assert.Equal(1500, PlayerData.Gold);
            Assert.Equal(1, Global.m_curGetGiftIdx);
            // After the relaunch the box stays claimed and the online time of at least 300 is
            // kept. The daily reward still waits, unclaimed.
            Launch(dir);
            Assert.Equal(1500, PlayerData.Gold);
            Assert.Equal(1, Global.m_curGetGiftIdx);
            Assert.True(Global.m_onLineTimeAllDay >= 300);
            Assert.True(PlayerData.mCanGetDailyReward);
        }

        [Fact]
        public void TimeGiftBoxesOpenAtFiveTenFifteenThirtyFiveAndSixtyMinutes()
        {
            Launch();
            Menu();
            // 2098.9 seconds is just under 35 minutes (2100 s). The boxes at 5, 10 and 15 minutes
            // are full, and the fourth is not until 0.1 s more passes.
            Global.m_onLineTimeAllDay = 2098.9f;
            City();
            CityView city = P.Live("UI_city(Clone)").GetComponent<CityView>();
            Assert.Equal(new[] { 1f, 1f, 1f }, new[] { city.m_timePecent[0].fillAmount, city.m_timePecent[1].fillAmount, city.m_timePecent[2].fillAmount });
            Assert.True(city.m_timePecent[3].fillAmount < 1);
            // Claiming box 3 before it is full pays nothing.
            P.Call("ixbeNex.CityView", "keyGetTimeGift", "3");
            Assert.Equal(0, PlayerData.Diamond);
            EngineLoop.Run(0.1f);
            Assert.Equal(1f, city.m_timePecent[3].fillAmount);
            // Once it is open, box 3 pays once. A second claim and a claim on the unreached box 4
            // add nothing, leaving 4 diamonds and the bomb totals shown. Box 4's bar starts near
            // empty just past 35 minutes.
            P.Call("ixbeNex.CityView", "keyGetTimeGift", "3");
            P.Call("ixbeNex.CityView", "keyGetTimeGift", "4");
            Assert.Equal(4, PlayerData.Diamond);
            Assert.Equal(new[] { 5, 4 }, new[] { PlayerData.Bomb2, PlayerData.Bomb1 });
            Assert.True(city.m_timePecent[4].fillAmount < 0.01f);
        }

        [Fact]
        public void RatePromptAfterTheDailyRewardGivesFiveDiamondsOnce()
        {
            string dir = Launch();
            PastGuides(3);
            Menu();
            City();
            // Past the guides with level 3 open, a Facebook dialog opens over the city. Closing it
            // lets the register claim day 1 within 1.5 s.
            Assert.True(P.Tap("UI_FbDialog(Clone)/Canvas/bg/exit"));
            EngineLoop.Run(1.5f);
            Assert.Equal(1, PlayerData.mRewardDay);
            Assert.True(P.Tap("UI_register(Clone)/Canvas/img_registerbg_1/btn_registerback"));
            EngineLoop.Run(1f);
            Assert.False(Shown("UI_register"));
            // After the register closes, keyToRate pays 5 diamonds and saves rate as 1; the
            // relaunch shows they stay.
            P.Call("RateView", "keyToRate");
            Assert.Equal(5, PlayerData.Diamond);
            Assert.Equal(1, PlayerPrefs.GetInt("rate"));
            Launch(dir);
            Assert.Equal(5, PlayerData.Diamond);
        }

        [Fact]
        public void EndingOpensFromTheLastCellOnceLevelSixteenIsOpen()
        {
            Launch();
            Menu();
            City();
            CityView city = P.Live("UI_city(Clone)").GetComponent<CityView>();
            // Cell 16 starts the ending only once level 16 is open. The ending view shows within
            // 30 s and is gone 10 s later.
            PlayerData.OpenedLevel = 15;
            city.cellTouched(null, 16);
            EngineLoop.Run(0.1f);
            Assert.False(Shown("EndingView"));
            PlayerData.OpenedLevel = 16;
            city.cellTouched(null, 16);
            EngineLoop.Run(30f);
            Assert.True(Shown("EndingView"));
            EngineLoop.Run(10f);
            Assert.False(Shown("EndingView"));
        }

        [Fact]
        public void SkillViewOpensWhenAskedForAndGoesBackToTheCity()
        {
            Launch();
            Menu();
            // The same two UIManager calls as City, naming the skill view instead; its keyBack
            // returns to the city.
            P.Call("ixbeNex.UIManager", "setNextView", "ui_view_skill");
            P.Call("ixbeNex.UIManager", "loadView");
            EngineLoop.Run(1f);
            Assert.True(Shown("UI_skill"));
            P.Call("ixbeNex.SkillView", "keyBack");
            EngineLoop.Run(1f);
            Assert.False(Shown("UI_skill"));
            Assert.True(Shown("UI_city"));
        }

        [Fact]
        public void AchievementsListTheirProgressAndAReachedOneIsClaimedOnceAndSaved()
        {
            string dir = Launch();
            AchivementData reached = Global.mAchives[0];
            // Achievement 0 is set to its target and achievement 1 to one short. The city's badge
            // image then shows, and the list shows achievement 1's progress as value/target.
            PlayerData.setAvhiveValue(0, reached.Values);
            PlayerData.setAvhiveValue(1, Global.mAchives[1].Values - 1);
            Menu();
            City();
            Assert.True(P.Live("UI_city(Clone)/Canvas/btnachive/Image").activeSelf);
            Assert.True(P.Tap("UI_city(Clone)/Canvas/btnachive"));
            EngineLoop.Run(1.5f);
            Assert.False(Shown("UI_city"));
            Transform unreached = P.Live("UI_Achivement(Clone)/Canvas/ListView").GetComponent<ScrollList>().getCellAtIdx(1).transform;
            Assert.Equal((Global.mAchives[1].Values - 1) + "/" + Global.mAchives[1].Values, unreached.Find("progress").GetComponent<UnityEngine.UI.Text>().text);
            // The first get button claims achievement 0. A frame later it no longer taps, and
            // keyGet on 0 or 1 pays nothing more, so gold rises only by the one reward.
            Assert.True(P.Tap("mCellItem(Clone)/btn_get"));
            EngineLoop.Frame();
            Assert.False(P.Tap("mCellItem(Clone)/btn_get"));
            P.Call("ixbeNex.AchivementView", "keyGet", "0");
            P.Call("ixbeNex.AchivementView", "keyGet", "1");
            Assert.Equal(new[] { 1000 + reached.RewadrNum, 0 }, new[] { PlayerData.Gold, PlayerData.Diamond });
            Assert.True(P.Tap("UI_Achivement(Clone)/Canvas/btn_back"));
            EngineLoop.Run(1f);
            Assert.False(Shown("UI_Achivement"));
            Assert.NotNull(P.Live("UI_city(Clone)/Canvas/btnachive"));
            // The badge image is gone once nothing is left to claim. After the relaunch a claimed
            // achievement's value reads -1.
            Assert.Null(P.Live("UI_city(Clone)/Canvas/btnachive/Image"));
            Launch(dir);
            Assert.Equal(-1, PlayerData.getAchiveValues(0));
            Assert.Equal(1000 + reached.RewadrNum, PlayerData.Gold);
        }

        [Fact]
        public void ActivationCodeIsRefusedAndTheDialogCloses()
        {
            Launch();
            Menu();
            City();
            Assert.True(P.Tap("UI_city(Clone)/Canvas/btn_acode"));
            EngineLoop.Run(0.1f);
            // Any code entered is refused: after OK and close, gold and diamonds stay at the
            // starting 1000 and 0.
            P.Live("UI_activeCodeView(Clone)/Canvas/InputField").GetComponent<UnityEngine.UI.InputField>().text = "ABCD-1234";
            Assert.True(P.Tap("UI_activeCodeView(Clone)/Canvas/btn_ok"));
            Assert.True(P.Tap("UI_activeCodeView(Clone)/Canvas/btn_close"));
            EngineLoop.Run(0.1f);
            Assert.False(Shown("UI_activeCodeView"));
            Assert.Equal(new[] { 1000, 0 }, new[] { PlayerData.Gold, PlayerData.Diamond });
        }

        [Fact]
        public void SettingsToggleSoundMusicAndGoreThenClose()
        {
            Launch();
            Menu();
            P.Call("ixbeNex.MianView", "keySet");
            EngineLoop.Run(1f);
            // Each tap flips one setting from its default, leaving sound, music and gore all off.
            Assert.True(P.Tap("UI_instal(Clone)/Canvas/btn_paused_sfx"));
            Assert.True(P.Tap("UI_instal(Clone)/Canvas/btn_paused_music"));
            Assert.True(P.Tap("UI_instal(Clone)/Canvas/btn_paused_gore"));
            Assert.Equal(new[] { false, false, false }, new[] { Global.mSoundEnable, Global.mMusicEnable, Global.mBloodEnable });
            Assert.True(P.Tap("UI_instal(Clone)/Canvas/img_instalbg_1/btn_instal_1"));
            EngineLoop.Run(1f);
            Assert.False(Shown("UI_instal"));
        }

        [Fact]
        public void EscapeOpensOneExitDialogThatCountsItsViewsAndQuitsSaved()
        {
            string dir = Launch();
            Menu();
            // Two Escape presses in a row open only one exit dialog and count one view. Closing it
            // and pressing Escape again counts a second.
            Input.Press(KeyCode.Escape);
            EngineLoop.Frame();
            Input.Press(KeyCode.Escape);
            EngineLoop.Frame();
            Assert.Single(EngineLoop.AllObjects(), g => g.name == "ui_exitGame(Clone)");
            Assert.Equal(1, PlayerPrefs.GetInt("exitviewCount"));
            P.Call("exitGame", "keyExit");
            EngineLoop.Run(0.1f);
            Input.Press(KeyCode.Escape);
            EngineLoop.Run(0.1f);
            Assert.Equal(2, PlayerPrefs.GetInt("exitviewCount"));
            // Gold set just before keyExitGame is found again after the relaunch, so quitting
            // saves the profile.
            PlayerData.Gold = 1234;
            P.Call("exitGame", "keyExitGame");
            Assert.True(Application.QuitRequested);
            Launch(dir);
            Assert.Equal(1234, PlayerData.Gold);
        }
    }
}
