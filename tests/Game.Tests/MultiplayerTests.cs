/*
 * Drives the multiplayer mode from the launcher, which is reached from the main menu of a profile
 * with OpenedLevel 8. The tests either join a Photon room or start the offline practice. They poll
 * the match with RunUntil, then read the settlement rows from BattleView.s_instance. RoomCash and
 * PracticeCash give each rank's reward, and the tests check it against both the row's text and the
 * Gold gained. Persistence is checked by booting the returned folder again.
 */
using System;
using System.Linq;
using Evdanor.RoleControllers;
using ExitGames.Client.Photon;
using lormeRel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Multiplayer on the Photon stand-in: a room match, practice against AI, rented gear.
    public class MultiplayerTests
    {
        /// <summary>
        /// Indexed by rank, with rank 0 first, one entry for each of the eight seats.
        /// </summary>
        static readonly int[] RoomCash = { 2500, 2000, 1400, 1200, 1000, 1000, 800, 800 };
        static readonly int[] PracticeCash = { 900, 800, 750, 700, 650, 600, 600, 600 };

        // The main menu of a profile whose OpenedLevel is set directly (as the game's load sets
        // it) and that has a player name, so the launcher asks for none.
        static string ToMainMenu(int openedLevel)
        {
            string dir = Run.Boot();
            EngineLoop.Run(6f);
            // Set after loading, so it overwrites the saved value. The player name keeps the
            // launcher from asking for one.
            PlayerData.OpenedLevel = openedLevel;
            PlayerPrefs.SetString("PlayerName", "tester");
            GameStart.Program.Tap("Canvas/Panel");
            EngineLoop.Run(1f);
            return dir;
        }

        static string ToLauncher()
        {
            // Level 8 is the threshold MultiplayerOpensWithLevelEight checks, so the launcher
            // opens.
            string dir = ToMainMenu(8);
            GameStart.Program.Call("ixbeNex.MianView", "keyMulity");
            EngineLoop.Run(1f);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<Launcher>());
            return dir;
        }

        static void RunUntil(Func<bool> done, float seconds)
        {
            // Polls every 0.1 s until done holds or the seconds run out; the final assert fails if
            // it never held. For example, 250 s allows up to 2500 steps.
            for (float t = 0; t < seconds && !done(); t += 0.1f)
            {
                EngineLoop.Run(0.1f);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Local, remote and computer roles all count, since they share this clone name.
        /// </summary>
        static int Roles() { return EngineLoop.AllObjects().Count(g => g.name == "NetPlayer(Clone)"); }

        // Plays the match out; the local player's settlement row shows the reward Gold grew by.
        static int PlayToSettlementRank(int[] cash)
        {
            int gold = PlayerData.Gold;
            RunUntil(() => BattleView.s_instance.mSettlePanel.gameObject.activeSelf, 250f);
            // The row index whose name is "tester" is the local player's rank. Single fails if no
            // row or more than one row has that name.
            int rank = Enumerable.Range(0, 8).Single(i => BattleView.s_instance.mSettleList.Find("item" + i).Find("TextName").GetComponent<Text>().text == "tester");
            Assert.Equal(cash[rank] + "", BattleView.s_instance.mSettleList.Find("item" + rank).Find("TextCash").GetComponent<Text>().text);
            Assert.Equal(gold + cash[rank], PlayerData.Gold);
            // A single counted match is expected, so a test playing twice resets m_MulityPlayNum
            // in between.
            Assert.Equal(1, PlayerData.m_MulityPlayNum);
            return rank;
        }

        [Fact]
        public void ARoomFillsWithComputerPlayersAndItsMatchPaysByRank()
        {
            string dir = ToLauncher();
            GameStart.Program.Call("Launcher", "Connect");
            EngineLoop.Run(1f);
            Assert.True(PhotonNetwork.inRoom);
            GameStart.Program.Call("LobbyView", "keyReady");
            // Computer players take the free seats; the countdown starts once all 8 are ready.
            RunUntil(() => Run.Scene == "MulitLoading", 60f);
            RunUntil(() => Run.Scene == "MultiModeGame", 3f);
            RunUntil(() => Roles() == 8, 1f);
            Assert.False(BattleView.s_instance.m_loadingPanel.activeSelf);
            PlayToSettlementRank(RoomCash);
            GameStart.Program.Call("BattleView", "keyBack");
            EngineLoop.Run(1f);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<Launcher>());
            // keyBack returns to the launcher and disconnects.
            Assert.False(PhotonNetwork.connected);
            Assert.Empty(EngineLoop.Errors);
            // The player leaves the game: the profile with the reward is saved.
            int gold = PlayerData.Gold;
            // After leaving, a boot of the same folder reads back the saved Gold and match count.
            GameStart.Program.Leave();
            Run.Boot(dir);
            EngineLoop.Run(6f);
            Assert.Equal(gold, PlayerData.Gold);
            Assert.Equal(1, PlayerData.m_MulityPlayNum);
        }

        [Fact]
        public void PracticeIsAnOfflineMatchAgainstSevenComputerPlayersWithSmallerRewards()
        {
            ToLauncher();
            GameStart.Program.Call("Launcher", "AiMode");
            EngineLoop.Run(1f);
            Assert.Equal("MultiModeGame", Run.Scene);
            Assert.True(PhotonNetwork.offlineMode);
            // Seven computer roles plus the local one make the 8 role objects.
            Assert.Equal(7, GameManager.Instance.mRoles.Count(r => r.m_isAI));
            Assert.Equal(8, Roles());
            Assert.True(PlayerPrefs.HasKey("teachmuliti"));
            Vector3 start = GameManager.Instance.mRoles.First(r => r.m_isAI).transform.position;
            EngineLoop.Run(3f);
            // The first computer role has moved within 3 s.
            Assert.NotEqual(start, GameManager.Instance.mRoles.First(r => r.m_isAI).transform.position);
            PlayToSettlementRank(PracticeCash);
            GameStart.Program.Call("BattleView", "keyBack");
            EngineLoop.Run(1f);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<teachInMulitiMode>());
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void RentedGearCostsGoldGoesOnTheLoadoutAndIsSaved()
        {
            string dir = ToLauncher();
            // The newest cell of the launcher's list: boots 13, 200 Gold for a day.
            Assert.True(GameStart.Program.Tap("mCellItem(Clone)/btnrent"));
            EngineLoop.Run(0.1f);
            Assert.Equal(800, PlayerData.Gold);
            Assert.True(PlayerData.isItemRended(13, 1));
            Assert.True(GameStart.Program.Tap("mCellItem(Clone)/btnon"));
            // Slot 4 of the loadout holds the boots.
            Assert.Equal(13, PlayerData.m_curMulityUsedEquip[4]);

            Run.Boot(dir);
            EngineLoop.Run(6f);
            Assert.Equal(800, PlayerData.Gold);
            Assert.True(PlayerData.isItemRended(13, 1));
            Assert.Equal(13, PlayerData.m_curMulityUsedEquip[4]);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void MultiplayerOpensWithLevelEight()
        {
            ToMainMenu(7);
            GameStart.Program.Call("ixbeNex.MianView", "keyMulity");
            Assert.Null(UnityEngine.Object.FindObjectOfType<Launcher>());
            Assert.Contains(EngineLoop.AllObjects(), g => g.name == "toastText" && g.GetComponent<Text>().text.Contains("finish mission 8"));
            PlayerData.OpenedLevel = 8;
            GameStart.Program.Call("ixbeNex.MianView", "keyMulity");
            EngineLoop.Run(0.1f);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<Launcher>());
        }

        [Fact]
        public void ARentalExpiresADayAfterItStartsUnlessItIsFree()
        {
            ToLauncher();
            GameStart.Program.Tap("mCellItem(Clone)/btnrent");
            GameStart.Program.Tap("mCellItem(Clone)/btnon");
            PlayerData.addRendItem(5, 0);
            // 86400 s is one day. Item 13 is backdated a full day and expires. Item 5 is backdated
            // 86390 s and has 10 s left. Item 12 is also backdated a day but is kept because it
            // was free.
            PlayerData.getRentItem(13, 1).m_startTime -= 86400;
            PlayerData.getRentItem(5, 0).m_startTime -= 86390;
            PlayerData.getRentItem(12, 1).m_startTime -= 86400;
            EngineLoop.Frame();
            Assert.False(PlayerData.isItemRended(13, 1));
            // The boots slot falls back to the plain boots.
            Assert.Equal(12, PlayerData.m_curMulityUsedEquip[4]);
            Assert.True(PlayerData.isItemRended(5, 0));
            // Items that cost nothing to rent are kept.
            Assert.True(PlayerData.isItemRended(12, 1));
        }

        // No helmet is open to the role's rank: the list shows the other four types, in type order.
        [Fact]
        public void TheLauncherListsTheEquipTypesThatTheRolesRankReaches()
        {
            ToLauncher();
            // Setting Junjie to 9 on every helmet entry puts helmets out of the role's reach.
            foreach (NetEquipData.EquipDataInNet e in NetEquipData.s_Instance.m_Equips.Where(e => Global.mEquips[e.m_EquipId].mEquipTpe == EQUIP_TYPE.EQUIP_TYPE_TOUKUI))
            {
                e.Junjie = 9;
            }
            // Leaving and reopening the launcher rebuilds its list from the changed entries.
            GameStart.Program.Call("Launcher", "keyBack");
            EngineLoop.Run(1f);
            GameStart.Program.Call("ixbeNex.MianView", "keyMulity");
            EngineLoop.Run(1f);
            Assert.Empty(EngineLoop.Errors);
            // Only texts starting with "equip" are kept: one for each remaining type.
            string[] names = EngineLoop.AllObjects().Where(g => g.name == "TextName").Select(g => g.GetComponent<Text>().text).Where(n => n.StartsWith("equip")).ToArray();
            Assert.Equal(new[] { "equip2", "equip6", "equip9", "equip13" }, names);
        }

        [Fact]
        public void PracticeRewardsGoByTheLocalPlayersRank()
        {
            ToLauncher();
            GameStart.Program.Call("Launcher", "AiMode");
            EngineLoop.Run(1f);
            // 3000 points for player index 1, with the match time set to 1 s, make the local
            // player first. That is rank 0 with 900 cash, and 3000 becomes the highest score.
            BattleView.s_instance.killMonster(1, 3000);
            BattleView.s_instance.m_GameTime = 1f;
            Assert.Equal(0, PlayToSettlementRank(PracticeCash));
            Assert.Equal(3000, PlayerData.m_MulityHighestScore);
            Assert.Equal(1, PlayerData.m_MulityFirstRankNum);

            GameStart.Program.Call("BattleView", "keyBack");
            EngineLoop.Run(1f);
            // This reset lets PlayToSettlementRank's check of one played match hold again.
            PlayerData.m_MulityPlayNum = 0;
            GameStart.Program.Call("Launcher", "AiMode");
            EngineLoop.Run(1f);
            foreach (RoleManager ai in GameManager.Instance.mRoles.Where(r => r.m_isAI))
            {
                // Every computer player scores 100 and the local player scores none, so the local
                // player ranks last (7, 600 cash). The first-rank count stays at 1.
                BattleView.s_instance.killMonster(ai.m_aiPlayerIdx, 100);
            }
            BattleView.s_instance.m_GameTime = 1f;
            Assert.Equal(7, PlayToSettlementRank(PracticeCash));
            Assert.Equal(1, PlayerData.m_MulityFirstRankNum);
        }

        [Fact]
        public void OnlyTheMasterCreatesTheRolesOnceEveryPlayerHasLoadedTheMatch()
        {
            ToLauncher();
            // Connected but in no room. The seat is set next as the lobby would set it.
            PhotonNetwork.ConnectUsingSettings("1");
            EngineLoop.Run(0.1f);
            // The seat the lobby's countdown gives.
            GameManager.s_CurPlayerId = 1;
            SceneManager.LoadScene("MultiModeGame");
            EngineLoop.Run(1f);
            // Connected but in no room: not the master client.
            Assert.Equal(0, Roles());
            // While "ingame" is "no" the master waits. Once it is "yes" every player has loaded,
            // so the master creates the one role and hides the loading panel, and a further second
            // creates none.
            PhotonNetwork.SetPlayerCustomProperties(new Hashtable { { "ingame", "no" } });
            PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = 8 }, null);
            EngineLoop.Run(1f);
            Assert.True(PhotonNetwork.isMasterClient);
            Assert.Equal(0, Roles());
            PhotonNetwork.SetPlayerCustomProperties(new Hashtable { { "ingame", "yes" } });
            EngineLoop.Run(1f);
            Assert.Equal(1, Roles());
            Assert.False(BattleView.s_instance.m_loadingPanel.activeSelf);
            EngineLoop.Run(1f);
            Assert.Equal(1, Roles());
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheMoveStickWalksTheLocalRoleWhichKeepsFacingWhereItAims()
        {
            ToLauncher();
            GameStart.Program.Call("Launcher", "AiMode");
            EngineLoop.Run(1f);
            RoleManager me = RoleManager.s_LocalInstance;
            Vector3 start = me.transform.position;
            // The sticks by their typed paths (the roles' health bars hold canvases too).
            Assert.True(GameStart.Program.Touch("down", "Canvas/moveStick", "690,360"));
            EngineLoop.Run(1f);
            Assert.InRange(me.transform.position.x - start.x, 1.3f, 1.7f);
            Assert.Equal(270f, me.transform.eulerAngles.z, 1f);
            Global.mAutoContral = false;
            // With auto control off, the shooting stick 50 px above the centre turns the role to
            // 0° however it walked.
            Assert.True(GameStart.Program.Touch("down", "Canvas/shootStick", "640,410"));
            EngineLoop.Run(0.5f);
            Assert.Equal(0f, me.transform.eulerAngles.z, 1f);
        }
    }
}
