/*
 * Runs a networked match scene over Photon. Start sends the game back to UIScene if there is no
 * connection; otherwise it tags the local player with "ingame" = "yes". Each frame, the master
 * client counts tagged players until they match the room's player count, then broadcasts
 * createRole once. On every client, createRole spawns that client's own character at the slot
 * given by s_CurPlayerId. Offline, or on the master, it also spawns AI characters. Roles held in
 * mRoles are destroyed on leaving, and getRoleManagerById looks them up by owner ID or by AI
 * index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using Evdanor.RoleControllers;
using System;

public class GameManager : Photon.PunBehaviour
{
    #region Public Properties

    [Tooltip("The prefab to use for representing the player")]
    public GameObject playerPrefab;
    public enum Player_AI_State
    {
        Player_AI_State_patrol,
        Player_AI_State_chase,
        Player_AI_State_runaway,
        Player_AI_State_goback
    }


    /// <summary>
    /// Set in Awake to the most recently woken instance, and used by the leave paths and by
    /// createAIPlayer.
    /// </summary>
    public static GameManager Instance;

    public UnityEngine.UI.Text cloudArea;

    public List<RoleManager> mRoles = new List<RoleManager>();
    public List<NetMonsterAi> mMonsters = new List<NetMonsterAi>();
    public List<Transform> mPlayersPostion = new List<Transform>();

    /// <summary>
    /// This is a 1-based slot number, because createRole reads mPlayersPostion[s_CurPlayerId - 1].
    /// It must lie between 1 and the number of spawn points when createRole runs.
    /// </summary>
    public static int s_CurPlayerId = 0;

    #endregion

    #region Public Methods
    /// <summary>
    /// Follows the same steps as the disconnected branch in Start: destroy roles, choose the
    /// multiplayer UI view, mark the game ended, then load UIScene.
    /// </summary>
    public void OnLeftRoom()
    {
        Instance.CleadRoles();

        ixbeNex.UIManager.next_PrefabView = ui_view.ui_view_mulity;
        Global.mGameState = Game_State.Game_State_end;
        SceneManager.LoadScene("UIScene");
    }
    public static int mTime = 0;
    #endregion
    #region private Methods

    void Awake()
    {
        // Awake runs before Start, so Instance is already set when Start calls
        // Instance.CleadRoles.
        Instance = this;
        Global.mGameState = Game_State.Game_State_Runing;
    }
    void Start()
    {
        mTime = 0;
        if (!PhotonNetwork.connected)
        {
            Instance.CleadRoles();

            ixbeNex.UIManager.next_PrefabView = ui_view.ui_view_mulity;
            Global.mGameState = Game_State.Game_State_end;
            SceneManager.LoadScene("UIScene");
            return;
        }

        // The master's Update counts this property when it decides to spawn.
        Hashtable myCustomProperties = new Hashtable();
        myCustomProperties.Add("ingame", "yes");
        PhotonNetwork.SetPlayerCustomProperties(myCustomProperties);
    }

    bool m_createRole = false;
    void Update()
    {
        if (PhotonNetwork.isMasterClient)
        {
            // Once set, this stops further polling, so createRole is broadcast only once per
            // scene.
            if (m_createRole) return;

            var players = PhotonNetwork.playerList;
            int count = 0;
            for (int i = 0; i < players.Length; i++)
            {
                // For example, with 3 players in the room and only 2 tagged "yes", count 2 is
                // below 3 and the check repeats next frame.
                if (players[i] != null && players[i].CustomProperties.ContainsKey("ingame"))
                {
                    string v = (string)players[i].CustomProperties["ingame"];
                    if (v != null && v == "yes")
                    {
                        count++;
                    }
                }
            }
            Room room = PhotonNetwork.room;
            // 当进入房间内的所有客户端都加载完场景，就开始初始化场景的角色了
            if (count >= room.PlayerCount)
            {
                // Set before the RPC so the next frame cannot send it again.
                m_createRole = true;
                photonView.RPC("createRole", PhotonTargets.All, null);
            }
        }
    }

    [PunRPC]
    void createRole()
    {
        // Set on every receiver as well, so a client that later becomes master does not broadcast
        // again.
        m_createRole = true;
        PhotonNetwork.Instantiate(this.playerPrefab.name, mPlayersPostion[s_CurPlayerId - 1].position, Quaternion.identity, 0);
        if (PhotonNetwork.offlineMode)
        {
            // Every entry added here is s_CurPlayerId, so only the local player's slot is marked
            // as taken.
            List<int> usedPostion = new List<int>();
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                usedPostion.Add(s_CurPlayerId);
            }
            // Offline, seven computer opponents are added. Each takes the smallest slot number
            // from 1 to 8 not yet in usedPostion, then spawns at index newIdx - 1.
            for (int i = 0; i < 7; i++)
            {
                // For example, with s_CurPlayerId 3, the AI take slots 1, 2, 4, 5, 6, 7 and 8 in
                // that order.
                int newIdx = 0;
                for (int j = 0; j <= 7; j++)
                {
                    if (!usedPostion.Contains(j + 1))
                    {
                        newIdx = j + 1;
                        break;
                    }
                }
                usedPostion.Add(newIdx);
                createAIPlayer(mPlayersPostion[newIdx - 1].position, (byte)newIdx);
            }
        }
        else
        {
            if (PhotonNetwork.isMasterClient)
            {
                // Online, only the master spawns AI, and each one uses its stored slot and name
                // instead of the first free slot.
                for (int i = 0; i < Global.m_AiDatas.Count; i++)
                {
                    int idx = Global.m_AiDatas[i].m_idx;
                    createAIPlayer(mPlayersPostion[idx - 1].position, (byte)idx, Global.m_AiDatas[i].m_name);
                }
            }
        }
        // Cleared on every client after spawning, so a later createRole does not reuse old AI
        // entries.
        Global.m_AiDatas.Clear();

        BattleView.s_instance.m_loadingPanel.SetActive(false);
    }

    void LoadArena()
    {
    }

    /// <summary>
    /// Skips null entries (already destroyed objects), then empties the list so stale references do
    /// not remain.
    /// </summary>
    public void CleadRoles()
    {
        for(int i = 0; i < mRoles.Count;i++)
        {
            if(mRoles[i]!=null)
            {
                Destroy(mRoles[i].gameObject);
            }
        }
        mRoles.Clear();
    }

    /// <summary>
    /// A human role matches by its Photon owner ID. Any role whose m_aiPlayerIdx equals idx also
    /// matches, so AI must be looked up with slot + 100. The first match in list order is returned.
    /// </summary>
    public RoleManager getRoleManagerById(int idx)
    {
        for(int i = 0; i < mRoles.Count;i++)
        {
            if(mRoles[i]!=null)
            {
                if ((!mRoles[i].m_isAI) && (mRoles[i].photonView.owner.ID == idx))
                    return mRoles[i];
                else if (mRoles[i].m_aiPlayerIdx == idx)
                    return mRoles[i];
            }
        }
        return null;
    }

    public void createAIPlayer(Vector3 pos,byte idx,string iName="")
    {
        GameObject go = (GameObject)PhotonNetwork.Instantiate(Instance.playerPrefab.name, pos, Quaternion.identity, 0);
        RoleManager role = go.GetComponent<RoleManager>();
        role.m_isAI = true;
        // Stored with an offset of 100, so the AI on slot 4 is found by getRoleManagerById(104).
        role.m_aiPlayerIdx = (byte)(idx + 100);
        if (string.IsNullOrEmpty(iName))
        {
            string names = "abcdeghijklmnopqrstuvwxyz";
            string panter = "";
            // The integer Random.Range excludes its maximum, so this gives 4 to 6 letters, and
            // Range(0, 25) covers indices 0 to 24 of the 25-letter string.
            int count = UnityEngine.Random.Range(4, 7);
            for (int i = 0; i < count; i++)
            {
                panter += names[UnityEngine.Random.Range(0, 25)];
            }
            role.m_aiPlayerName = panter;
        }
        else
        {
            string names = "abcdeghijklmnopqrstuvwxyz";
            // A given name gets 0 or 1 random letters appended.
            int count = UnityEngine.Random.Range(0, 2);
            for (int i = 0; i < count; i++)
            {
                iName += names[UnityEngine.Random.Range(0, 25)];
            }
            role.m_aiPlayerName = iName;
        }
    }
    #endregion

    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom(true);
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
    }
}
