/*
 * Runs the multiplayer waiting room: it finds or creates a Photon room, keeps a roster of human
 * and AI entries, lays them out and runs a five-second countdown into the match. Room list updates
 * drive auto-joining, guarded by m_isJoinRoom and isleaveroom. OnJoinedRoom spawns this client's
 * networked PlayerStateInRoom and announces the join with event 1, which makes the master client
 * remove one AI entry. Entries arrive through addPlayer and are placed by flushPlayerList, which
 * stops moving them once the countdown starts. When the countdown ends, Update copies AI entries
 * and the human count into Global and loads the loading scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Photon;
using ExitGames.Client.Photon;
using ixbeNex;
using lormeRel;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// One roster entry for a human or AI, pairing its UI item with its owner and ready state.
/// </summary>
public class roomData
{
    public GameObject m_listItem;
    public PhotonPlayer m_player;
    public bool m_isready;
    public bool m_isAi;
    public string m_name;
    /// <summary>
    /// Slot index 0 to 7 from addPlayer; TimeDown and the countdown end turn it into a one-based id
    /// by adding 1.
    /// </summary>
    public int m_idx;
    public int m_posIdx;
}
public class LobbyView : PunBehaviour
{
    /// <summary>
    /// Seat count for created rooms; eight matches the two rows of four that flushPlayerList lays
    /// out.
    /// </summary>
    public static byte m_intMaxPlayerInRoom = 8;

    /// <summary>
    /// Humans are kept ahead of AI entries, with the local player placed first when added.
    /// </summary>
    public List<roomData> m_listPlayer = new List<roomData>();
    private bool m_isJoinRoom;
    private int m_myLevel;
    public GameObject mProgress;
    public GameObject mRoomPanel;
    public UnityEngine.UI.Button mReadyBtn;
    public UnityEngine.UI.Button mExit;
    private bool isleaveroom;
    private bool isready;
    public static LobbyView s_instance;
    public UnityEngine.UI.Text m_TxtTime;
    private float m_CountDownTime;
    private bool m_startTimeDown;
    public UnityEngine.UI.Button m_btnRecoderEnable;

    public UnityEngine.UI.Button m_btnSpeakerEnable;

    void Start()
    {
        s_instance = this;
        // This level becomes the "roomLevel" property of any room this client creates.
        m_myLevel = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level;
        m_TxtTime.gameObject.SetActive(false);
        // Unsubscribed again in OnDestroy.
        PhotonNetwork.OnEventCall += this.photonEventCallback;
        /*
         * 更改为玩家选择进入房间时的状态
         */
        ExitGames.Client.Photon.Hashtable inGameProps = new ExitGames.Client.Photon.Hashtable();
        inGameProps.Add("ingame", "no");
        PhotonNetwork.SetPlayerCustomProperties(inGameProps);
    }

    public override void OnReceivedRoomListUpdate()
    {
        // While leaving a room, list updates must not trigger an automatic rejoin; OnLeftLobby
        // clears the flag.
        if(isleaveroom)
        {
            return;
        }
        // if not joined to any room yet, look for an existing room to join first
        if (!m_isJoinRoom)
        {
            // Joins the first listed room with a free seat. m_isJoinRoom is set before Photon
            // confirms, so later list updates fire no further joins; OnPhotonJoinRoomFailed clears
            // it to allow another try.
            RoomInfo[] rooms= PhotonNetwork.GetRoomList();
            for(int i=0;i<rooms.Length;i++)
            {
                if(rooms[i].MaxPlayers>rooms[i].PlayerCount)
                {
                    PhotonNetwork.JoinRoom(rooms[i].Name);
                    m_isJoinRoom = true;
                    break;
                }
            }



        }

        // if still not in a room, create a room.
        if (!m_isJoinRoom)
        {
            m_isJoinRoom = true;
            // A GUID name keeps created rooms distinct; only "roomLevel" is given a value, though
            // both "roomLevel" and "map" are exposed to the lobby list.
            string _roomName = System.Guid.NewGuid().ToString();
            RoomOptions roomOp = new RoomOptions
            {
                MaxPlayers = LobbyView.m_intMaxPlayerInRoom,
                IsVisible = true,
                IsOpen = true,
                CustomRoomPropertiesForLobby = new string[] { "roomLevel", "map" },
                CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { { "roomLevel", m_myLevel } }
            };
            PhotonNetwork.CreateRoom(_roomName, roomOp, null);
        }
    }

    public override void OnJoinedRoom()
    {
        // Offline mode skips the waiting room and loads the game scene directly.
        if(PhotonNetwork.offlineMode)
        {
            PhotonNetwork.LoadLevel("MultiModeGame");
            return;
        }
        // Event 1 tells the other clients that someone joined; photonEventCallback handles it.
        PhotonNetwork.RaiseEvent(1, "joinroom", true, null);
        mProgress.SetActive(false);
        mRoomPanel.SetActive(true);
        mReadyBtn.interactable = true;
        updateAudioState();
        // The master client spawns its room state at once; other clients spawn theirs 0.2 seconds
        // later through createPlayerState.
        if (PhotonNetwork.isMasterClient)
        {
            PlayerRoomState mPlayerRoomState = PhotonNetwork.Instantiate("PlayerStateInRoom", Vector3.zero, Quaternion.identity, 0).GetComponent<PlayerRoomState>();
            // Head icon saved in PlayerPrefs, cast to a byte; it is 0 if none was saved.
            int headIndex = PlayerPrefs.GetInt("headicon");
            mPlayerRoomState.headicon = (byte)headIndex;
        }
        else
        {
            StartCoroutine("createPlayerState");
        }
    }

    IEnumerator createPlayerState()
    {
        yield return new WaitForSeconds(0.2f);
        PlayerRoomState mPlayerRoomState = PhotonNetwork.Instantiate("PlayerStateInRoom", Vector3.zero, Quaternion.identity, 0).GetComponent<PlayerRoomState>();
        int headIndex = PlayerPrefs.GetInt("headicon");
        mPlayerRoomState.headicon = (byte)headIndex;
    }

    void OnDestroy()
    {
        PhotonNetwork.OnEventCall -= this.photonEventCallback;
    }

    private void photonEventCallback(byte code, object content, int senderid)
    {
        // Events arriving outside a room are ignored.
        if(!PhotonNetwork.inRoom)
        {
            return;
        }
        if (code == 1)
        {
            // For event 1 the master client destroys the networked item of the first AI entry,
            // freeing a seat for the newcomer. Other clients stop at the first AI, and nothing
            // happens when no AI is present.
            for (int i = 0; i < m_listPlayer.Count; i++)
            {
                if (m_listPlayer[i].m_isAi)
                {
                    if(!PhotonNetwork.isMasterClient)
                    {
                        break;
                    }
                    PhotonNetwork.Destroy(m_listPlayer[i].m_listItem);
                    return;
                }
            }



        }

    }

    /// <summary>
    /// Spawns a networked room state flagged as AI, with a head icon from 0 to 2 and a name from
    /// the first 40 entries of Global.m_names, redrawn until no roster entry already uses it.
    /// </summary>
    public void createAI()
    {
        PlayerRoomState mPlayerRoomState = PhotonNetwork.Instantiate("PlayerStateInRoom", Vector3.zero, Quaternion.identity, 0).GetComponent<PlayerRoomState>();
        mPlayerRoomState.headicon = (byte)Random.Range(0, 3);
        mPlayerRoomState.m_isAi = true;
        string nickname = Global.m_names[Random.Range(0, 40)];
        bool flag = true;
        while (flag)
        {
            flag = false;
            for (int i = 0; i < m_listPlayer.Count; i++)
            {
                if (m_listPlayer[i].m_name == nickname)
                {
                    nickname = Global.m_names[Random.Range(0, 40)];
                    flag = true;
                    break;
                }
            }
        }
        mPlayerRoomState.setAiName(nickname);
    }

    public void addPlayer(roomData rd)
    {
        // Every free slot from 0 to 7 overwrites rd.m_idx, so the entry ends with the highest free
        // slot: with 0 and 1 taken it gets 7. If all eight are taken, m_idx stays as passed.
        for(int i=0;i<8;i++)
        {
            bool isExist = false;
            for(int j=0;j<m_listPlayer.Count;j++)
            {
                if(m_listPlayer[j].m_idx==i)
                {
                    isExist = true;
                    break;
                }
            }
            if(!isExist)
            {
                rd.m_idx = i;
            }
        }

        // The local player goes to the front; another human goes in front of the first AI entry,
        // or also to the front when there is none. AI entries are appended.
        if (!rd.m_isAi)
        {
            int finIndex = 0;
            if(GameManager.s_CurPlayerId==rd.m_player.ID)
            {
                finIndex = 0;
            }else
            {
                for(int i=0;i<m_listPlayer.Count;i++)
                {
                    if(m_listPlayer[i].m_isAi)
                    {
                        finIndex = i;
                        break;
                    }
                }
            }

            m_listPlayer.Insert(finIndex, rd);
        }else
        {
            m_listPlayer.Add(rd);
        }
    }

    public void updatePlayer()
    {
        
    }
    public void flushPlayerList()
    {
        // Positions stop changing once the countdown starts.
        if(m_startTimeDown)
        {
            return;
        }
        // Puts humans before AI entries; a human first argument always sorts earlier.
        m_listPlayer.Sort((np1, np2) => {
            if (!np1.m_isAi)
            {
                return -1;
            }
            else
            {
                if (np1.m_isAi == np2.m_isAi) return 0;
                return 1;
            }
        });
        for (int i = 0; i < m_listPlayer.Count; i++)
        {
            
            GameObject itemObj = m_listPlayer[i].m_listItem;
            // An entry whose item was destroyed is dropped and the pass restarts, because removing
            // shifts the later indices.
            if (itemObj == null)
            {
                m_listPlayer.RemoveAt(i);
                flushPlayerList();
                return;
            }
            itemObj.transform.parent = mRoomPanel.transform;
            
            Vector3 psCenter = Vector3.zero;
            // Two rows of four: x is -210, -70, 70 or 210 by i % 4, and y is 75 for the first four
            // entries and -75 after; entry 5 sits at (-70, -75).
            psCenter.x = -210+(i % 4)*140;
            if (i <= 3)
            {
                psCenter.y = 75f;
            }
            else
            {
                psCenter.y = -75f;
            }
            itemObj.transform.localPosition = psCenter;
        }
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        // Lets the next room list update try joining or creating again.
        m_isJoinRoom = false;
    }

    public override void OnLeftLobby()
    {
        
        isleaveroom = false;
    }
    public void keyExitRoom()
    {
        // Resets the join state, with isleaveroom blocking auto-joining until OnLeftLobby, then
        // restores the ready button's white look and hides its Text child before leaving.
        isready = false;
        m_isJoinRoom = false;
        isleaveroom = true;
        m_listPlayer.Clear();
        mReadyBtn.interactable = true;
        Color color = Color.white;
        mReadyBtn.image.color = color;
        ColorBlock colors = mReadyBtn.colors;
        colors.normalColor = color;
        colors.pressedColor = color;
        colors.disabledColor = color;
        mReadyBtn.colors = colors;
        mReadyBtn.transform.Find("Text").gameObject.SetActive(false);
        PhotonNetwork.LeaveRoom();
        Camera.main.SendMessage("playClickSound");



    }

    public void resetStat()
    {
        isready = false;
        m_isJoinRoom = false;
        isleaveroom = false;
        m_listPlayer.Clear();
    }

    public int getReadyPlayerCount()
    {
        int num = 0;
        for (int i = 0; i < m_listPlayer.Count; i++)
        {
            // AI entries always count as ready.
            if (m_listPlayer[i].m_isready || m_listPlayer[i].m_isAi)
            {
                num++;
            }
        }
        return num;
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // Walks backward so RemoveAt does not skip the next entry; during the countdown the game
        // player count is also lowered.
        for (int i = m_listPlayer.Count - 1; i >= 0; i--)
        {
            if (m_listPlayer[i].m_player.ID == otherPlayer.ID)
            {
                Destroy(m_listPlayer[i].m_listItem);
                m_listPlayer.RemoveAt(i);
            }
        }
        flushPlayerList();
        if (m_startTimeDown)
        {
            Global.m_MulitiPlayerNumToGame--;
        }
    }

    void Update()
    {
        if (m_startTimeDown)
        {
            m_CountDownTime = m_CountDownTime - Time.deltaTime;
            // The label shows whole seconds, truncated: 4.7 displays 4.
            m_TxtTime.text = ((int)m_CountDownTime) + "";
            if (m_CountDownTime <= 0)
            {
                // At zero the roster is handed to the game: item references are dropped, each AI
                // gets its one-based id and is added to Global.m_AiDatas, and each human is
                // counted into Global.m_MulitiPlayerNumToGame.
                Global.m_MulitiPlayerNumToGame = 0;
                for (int i = 0; i < m_listPlayer.Count; i++)
                {
                    m_listPlayer[i].m_listItem = null;
                    if (m_listPlayer[i].m_isAi)
                    {
                        m_listPlayer[i].m_idx++;
                        Global.m_AiDatas.Add(m_listPlayer[i]);
                    }
                    else
                    {
                        Global.m_MulitiPlayerNumToGame++;
                    }
                }
                m_startTimeDown = false;
                PhotonNetwork.LoadLevel("MulitLoading");
                m_listPlayer.Clear();
                // Only the master client reports the final player count, through
                // androidMethd.onEvent.
                if (PhotonNetwork.isMasterClient)
                {
                    androidMethd.onEvent("mulitiModePlayerNumInGame", "param," + Global.m_MulitiPlayerNumToGame);
                }

            }
        }
    }

    public void TimeDown()
    {
        // Exit is hidden for the countdown; StopTimeDown shows it again.
        mExit.gameObject.SetActive(false);
        m_CountDownTime = 5f;
        m_startTimeDown = true;
        m_TxtTime.gameObject.SetActive(true);
        // One pulse scales to 1.2 and back over 1 second; five loops span the five-second
        // countdown.
        var seq = DOTween.Sequence();
        Tweener s1 = m_TxtTime.transform.DOScale(1.2f, 0.5f);
        Tweener s2 = m_TxtTime.transform.DOScale(1f, 0.5f);
        seq.Append(s1);
        seq.Append(s2);
        seq.SetLoops(5);
        // The local player's match id is its slot plus one, found by matching the owner of the
        // local PlayerRoomState.
        for (int k = 0; k < m_listPlayer.Count; k++)
        {
            if ((!m_listPlayer[k].m_isAi) && (PlayerRoomState.s_instanec.photonView.owner.ID == m_listPlayer[k].m_player.ID))
            {
                GameManager.s_CurPlayerId = m_listPlayer[k].m_idx + 1;
                break;
            }
        }
    }

    public void StopTimeDown()
    {
        mExit.gameObject.SetActive(true);
        m_CountDownTime = 5f;
        m_startTimeDown = false;
        m_TxtTime.gameObject.SetActive(false);
    }

    public void keyReady()
    {
        // The ready button is disabled and made transparent in every color state, leaving only its
        // Text child visible; State 1 on the local room state marks this player ready.
        mReadyBtn.interactable = false;
        Color color = Color.white;
        color.a = 0f;
        mReadyBtn.image.color = color;
        ColorBlock colors = mReadyBtn.colors;
        colors.normalColor = color;
        colors.pressedColor = color;
        colors.disabledColor = color;
        mReadyBtn.colors = colors;
        mReadyBtn.transform.Find("Text").gameObject.SetActive(true);
        isready = true;
        PlayerRoomState.s_instanec.State = 1;


    }


    /**
 * 点击录音按钮
 */
    public  void keyRecoder()
    {
        Camera.main.SendMessage("playClickSound");
        Global.m_enableMulitiRecoder = !Global.m_enableMulitiRecoder;
        updateAudioState();
    }
    /**
     * 点击喇叭按钮
     */
    public  void keySpeaker()
    {
        Camera.main.SendMessage("playClickSound");
        Global.m_enableMulitiSpeaker = !Global.m_enableMulitiSpeaker;
        updateAudioState();
    }

    /// <summary>
    /// Sets the recorder and speaker button sprites from the Global flags; keyRecoder and
    /// keySpeaker toggle a flag, then call this.
    /// </summary>
    private void updateAudioState()
    {
        if (Global.m_enableMulitiRecoder)
        {
            m_btnRecoderEnable.image.sprite = Resources.Load<Sprite>("UITexture/pvp_battle/pvpbattle_pass_3");
        }else
        {
            m_btnRecoderEnable.image.sprite = Resources.Load<Sprite>("UITexture/pvp_battle/pvpbattle_pass_5");
        }

        if (Global.m_enableMulitiSpeaker)
        {
            m_btnSpeakerEnable.image.sprite = Resources.Load<Sprite>("UITexture/pvp_battle/pvpbattle_pass_2");
        }
        else
        {
            m_btnSpeakerEnable.image.sprite = Resources.Load<Sprite>("UITexture/pvp_battle/pvpbattle_pass_4");
        }

    }
}
