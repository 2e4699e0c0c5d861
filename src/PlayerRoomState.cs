/*
 * Drives one player or AI slot in a Photon room lobby. Start registers a roomData with LobbyView
 * when online and names the slot, and the master's own human slot spawns AI over time in Update.
 * State changes recolor the slot, update its ready flag and start the game once enough players are
 * ready. OnPhotonSerializeView mirrors the state, head icon, AI flag and roomData fields to the
 * other clients.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerRoomState : Photon.PunBehaviour, IPunObservable
{
	public Text mNameText;
	public Image mHeadImg;
	public LobbyView m_lobbyView;
	public GameObject mBg;
	private string m_strName = "";
	public string m_name = "";
	private int mState;
	public int State
	{
		get { return mState; }
		set { mState = value; stateChanged(); }
	}
	public static PlayerRoomState s_instanec;
	bool ischangeScene = false;
	public byte headicon = 0;

	bool m_flushpos = false;
	void Awake()
	{
		mBg = transform.Find("Image").gameObject;
		m_roomCreateTime = 0;
	}
	void Start()
	{
		m_lobbyView = LobbyView.s_instance;
		if (photonView.isMine&&m_isAi==false)
		{
			s_instanec = this;
			GameManager.s_CurPlayerId = photonView.owner.ID;
		}
		// In offline mode m_rd stays null, so the roomData fields are neither sent nor read during
		// serialization.
		if (!PhotonNetwork.offlineMode)
		{
			m_rd = new roomData();
			m_rd.m_listItem = gameObject;
			m_rd.m_player = photonView.owner;
			m_rd.m_isready = false;
			m_rd.m_isAi = m_isAi;
			m_rd.m_idx = -1;
            LobbyView.s_instance.addPlayer(m_rd);
		}
		
		if (!m_isAi)
        {
            mNameText.text = photonView.owner.NickName;
            if (m_rd != null)
                m_rd.m_name = photonView.owner.NickName;
		}else
		{
			mNameText.text = m_name;
			if (m_rd != null)
				m_rd.m_name = m_name;
		}
		
		
		m_lobbyView.flushPlayerList();
		setHeadIcon();
		if(m_isAi)
		{
			// AI slots are ready from the start, since the setter runs stateChanged.
			State = 1;
		}
	}
	public void setAiName(string name)
	{
		m_name = name;
		mNameText.text = name;
	}
	public void reflushPos()
	{
		if (photonView.owner == null)
			return;
		int viewid =photonView.owner.ID;
		
		if (!PhotonNetwork.offlineMode)
		{
			// Online, every listed slot is laid out in a 4-column grid with x = -210 + (i % 4) *
			// 140, y = 75 for i 0..3 and y = -75 after that. Example: i = 5 gives x = -70, y =
			// -75.
			for (int i = 0; i < LobbyView.s_instance.m_listPlayer.Count; i++)
			{
				GameObject obj = LobbyView.s_instance.m_listPlayer[i].m_listItem ;
				obj.transform.parent = m_lobbyView.mRoomPanel.transform;
				Vector3 pos = Vector3.zero;
				pos.x = -210 + (i % 4) * 140;
				if (i <= 3)
				{
					pos.y = +75;
				}
				else
				{
					pos.y = -75;
				}
				obj.transform.localPosition = pos;

			}
			return;
		}
		// Offline, only this slot is placed, using its 1-based owner ID. Example: ID 6 gives name
		// suffix 5, x = -70 and y = -75.
		gameObject.name = "PlayerStateInRoom" + (viewid - 1);
		transform.parent = m_lobbyView.mRoomPanel.transform;
		
		Vector3 pos1 = Vector3.zero;
		pos1.x = -210 + (viewid - 1) % 4 * 140;
		if (viewid <= 4)
		{
			pos1.y = +75;
		}
		else
		{
			pos1.y = -75;
		}
		transform.localPosition = pos1;
	}

	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		m_flushpos = true;
		m_lobbyView.flushPlayerList();
	}
	void OnDestroy()
	{
		if (m_lobbyView != null)
		{
			m_lobbyView.flushPlayerList();
		}
	}
	float m_roomCreateTime=0;
	bool iscreateinitAi = false;
	void Update()
	{
		if (PhotonNetwork.isMasterClient&&!m_isAi && photonView.isMine )
		{
			m_roomCreateTime += Time.deltaTime;
			if (!iscreateinitAi)
			{
				iscreateinitAi = true;
				// The int Random.Range excludes 49, so 21..48 divided by 10 spawns 2 to 4 AI; for
				// example, 35 gives 3.
				int initAi = Random.Range(21,49)/10;
				for (int i = 0; i < initAi; i++)
				{
					m_lobbyView.createAI();
				}
			}
			if (m_roomCreateTime >= 20)
			{
				// c and l are the whole seconds now and one frame ago. The test holds only on the
				// frame that crosses a multiple of 5, for example from 24.98 to 25.01, so one AI
				// is added every 5 s while fewer than 8 are listed.
				int c = (int)m_roomCreateTime;
				int l = (int)(m_roomCreateTime- Time.deltaTime);
				if(c%5==0 &&l% 5==4&&LobbyView.s_instance.m_listPlayer.Count<8)
				{
					m_lobbyView.createAI();
				}
			}
		}
	}
	void stateChanged()
	{
		if (ischangeScene)
			return;
		if (mState == 0)
		{
			mNameText.color = Color.red;
			mBg.SetActive(false);
			for (int i = 0; i < LobbyView.s_instance.m_listPlayer.Count; i++)
			{
				if (LobbyView.s_instance.m_listPlayer[i].m_player.ID == photonView.owner.ID)
				{
					if (!m_isAi) {
						LobbyView.s_instance.m_listPlayer[i].m_isready = false;
						break;
					}
				}
			}
		}
		else
		{
			mNameText.color = Color.green;
			mBg.SetActive(true);
			for (int i = 0; i < LobbyView.s_instance.m_listPlayer.Count; i++)
			{
				if (LobbyView.s_instance.m_listPlayer[i].m_player.ID == photonView.owner.ID  )
				{
					if (!m_isAi)
					{
						LobbyView.s_instance.m_listPlayer[i].m_isready = true;
						break;
					}
				}
			}
		}
		// Once enough slots are ready, the player count is recorded and toGame runs. toGame's
		// ischangeScene guard makes this happen only once.
		if (LobbyView.s_instance.getReadyPlayerCount() >= LobbyView.m_intMaxPlayerInRoom)
		{
			Global.m_MulitiPlayerNumToGame = LobbyView.m_intMaxPlayerInRoom;
			toGame();
		}
	}
	public void toGame()
	{
		
		if (ischangeScene)
			return;
		PhotonNetwork.room.IsOpen = false;
		ischangeScene = true;
		LobbyView.s_instance.TimeDown();
	}
	void setHeadIcon()
	{
		string[] icon = { "UITexture/pvp_ready/ready_role_1", "UITexture/pvp_ready/ready_role_2", "UITexture/pvp_ready/ready_role_3", "UITexture/pvp_ready/ready_role_4" };
		// headicon must be 0..3, or indexing the array throws.
		GetComponent<Image>().sprite = Resources.Load<Sprite>(icon[headicon]);
	}
	public bool m_isAi = false;
	roomData m_rd;

	public Image m_audioIcon;
	void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			// The reader expects exactly this order: state, head icon, AI flag, then name, ready
			// and index only when m_rd exists.
			stream.SendNext(mState);
			stream.SendNext(headicon);
			stream.SendNext(m_isAi);
			if (m_rd != null)
			{
				stream.SendNext(m_rd.m_name);
				stream.SendNext(m_rd.m_isready);
				stream.SendNext(m_rd.m_idx);
			}
		}
		else
		{
	

			int state = (int)stream.ReceiveNext();
			if (state != mState )
			{
				mState = state;
				stateChanged();
			}

			byte head = (byte)stream.ReceiveNext();
			if (head != headicon)
			{
				headicon = head;
				setHeadIcon();
			}

			m_isAi = (bool)stream.ReceiveNext();
			if (m_rd != null)
			{
				m_rd.m_isAi = m_isAi;
				string name = (string)stream.ReceiveNext();
				// For an AI slot, the received name replaces the local one and State is set to 1
				// on every update. The ready flag is then overwritten by the streamed value.
				if (m_isAi)
				{
					if (name != m_rd.m_name)
					{
						setAiName(name);
					}
					m_rd.m_isready = true;
					State = 1;
				}
				m_rd.m_isready = (bool)stream.ReceiveNext();
				m_rd.m_idx = (int)stream.ReceiveNext();
			}
		}
	}
	
}
