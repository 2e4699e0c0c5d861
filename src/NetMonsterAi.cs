/*
 * Runs a networked melee monster whose owning client alone drives chasing, attacking, taking
 * damage, dying and respawning, while other clients only mirror the streamed animation state and
 * hit points. Every state change goes through setAnimationState, which plays the matching Spine
 * clip and sets the colliders. The Spine callbacks turn a finished attack back into standby and
 * fire the attack box at the clip's hit events. Damage arrives by RPC and can switch the target to
 * a closer attacker. On death the monster rolls drops and broadcasts the kill. Leaving the active
 * range or touching a map collider sends it home while it heals.
 */
using UnityEngine;
using lormeRel;
using Evdanor.RoleControllers;
using Photon;
using Spine;
using Spine.Unity;
/// <summary>
/// PunBehaviour supplies the photonView used for ownership checks and RPCs, and IPunObservable lets
/// that view stream the state.
/// </summary>
public class NetMonsterAi : Photon.PunBehaviour,IPunObservable
{
	[Tooltip("怪物的总血量")] public float m_AllHp;
	/// <summary>
	/// Kept within 0..m_AllHp by setDamage and the healing steps; on non-owners it is overwritten
	/// from the stream.
	/// </summary>
	private float m_curHp;//怪物的当前血量
	[Tooltip("怪物的移动速度")] public float m_MoveSpeed;
	[Tooltip("怪物的伤害值")] public float m_damage;
	private byte m_AnimaState;//表示怪物的动画状态 切换片段之前判断  0为攻击状态 1 为移动状态 2 待位状态 4 已经死亡状态  用于判断切换片段
	private SkeletonAnimation m_spineAnimaton;
	[Tooltip("怪物攻击框对象")] public NetMonsterAtkBox m_atkBox;
	/// <summary>
	/// At or below this distance to the target the monster stops, faces it and attacks.
	/// </summary>
	[Tooltip("攻击范围")] public float m_attackRange;
	/// <summary>
	/// A role is picked up only closer than half of this, and the chase is dropped once the target
	/// or the spawn point is farther than this, e.g. 10 gives acquisition under 5 and give-up
	/// beyond 10.
	/// </summary>
	[Tooltip("怪物活动范围")] public float m_activeRange;
	/// <summary>
	/// Seconds spent in the dead state before Update respawns the monster at its spawn point.
	/// </summary>
	[Tooltip("死亡后刷出的时间间隔")] public float m_FlushDelta = 20;
	
	/// <summary>
	/// Null while idle or returning; set by the scan at the end of Update or by setDamage, and
	/// cleared on death, map collision or leaving range.
	/// </summary>
	private RoleManager m_TargetRoleManager;//当前怪物的单个目标
	private Vector3 m_srcPosistion;//出生位置
	/// <summary>
	/// Adds up Time.deltaTime only while dead and is reset to zero on respawn.
	/// </summary>
	private float m_flushTime;//刷新时间
	private bool m_isMoveBack = false;//	是否正在回退的标志位   
	private Rigidbody2D rb2d;
	
	
	[Tooltip("掉落的积分")] public int mDropScore = 100;
	[Tooltip("掉落")] public DropData mDropData;
	/// <summary>
	/// Each chance is an integer percentage compared with Random.Range(1,100), which yields 1..99,
	/// so 0 never drops and 99 or more always drops; guns and equipment also need a non-empty id
	/// array.
	/// </summary>
	[System.Serializable]
	public class DropData
	{
		[Tooltip("掉落子弹的概率")] public int mBulletRdm=0;
		[Tooltip("掉落手榴弹的概率")] public int mBomb1Rdm=0;
		[Tooltip("掉落血包的概率")] public int mHpRdm=0;
		[Tooltip("掉落枪支的概率")] public int mGunRdm=0;
		[Tooltip("掉落枪支的id")] public int[] mDropGunIdx;
		[Tooltip("掉落装备的概率")] public int mEquipRdm=0;
		[Tooltip("掉落枪支的id")] public int[] mDropEquipIdx;
	}
	[Tooltip("血条")] public HPProgress m_hpProgress;
	/// <summary>
	/// Spawn position and full HP are captured here so respawn and return-home can restore them;
	/// without the Spine subscriptions an attack would never end or deal damage.
	/// </summary>
	private void Start()
	{
        m_spineAnimaton = GetComponent<SkeletonAnimation>();

        m_curHp = m_AllHp;
        m_srcPosistion = transform.position;
        m_flushTime = 0;
        rb2d = GetComponent<Rigidbody2D>();

        m_spineAnimaton.state.Complete += spineActionComplete;
        m_spineAnimaton.state.Event += spineEvent;

		GameManager.Instance.mMonsters.Add(this);
		// Sounds play on the main camera's AudioSource, not on the monster.
		mAudioSouce = Camera.main.GetComponent<AudioSource>();
	}
	[Tooltip("怪物受伤音效")]public AudioClip mHitAudio;
	[Tooltip("怪物死亡音效")]public AudioClip mDestoryAudio;
	[Tooltip("怪物攻击音效")]public AudioClip mAttackAudio;

	/// <summary>
	/// False only in the dead state, which also covers the wait before respawn.
	/// </summary>
	public bool atttackable()//判断怪物是否正在死亡中
	{   
		if (m_AnimaState == 4)
		    return false;
		return true;
	}

    /// <summary>
    /// Touching an object tagged map aborts the chase and heads straight home; the move-back flag
    /// then keeps Update from scanning for targets until the monster is within 0.1 units of its
    /// spawn point.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.CompareTag("map"))
		{
			m_isMoveBack = true;
			m_TargetRoleManager = null;
			if (m_AnimaState != 1)
			{
				setAnimationState(1);
			}
			Vector2 moveDir = (Vector2)m_srcPosistion - (Vector2)transform.position;
			// Vector2.Angle is 0..180, so it is negated for downward directions; subtracting 90
			// turns the sprite's up axis along the direction, e.g. (0,1) gives rotation 0 and
			// (0,-1) gives -180.
			float handle = Vector2.Angle(Vector2.right, moveDir);
			if (moveDir.y < 0)
			{
				handle = -handle;
			}
			transform.rotation = Quaternion.Euler(0, 0, handle - 90);
			rb2d.velocity = moveDir.normalized * m_MoveSpeed;
		}
	}

	/// <summary>
	/// Seconds left of the red hit tint set by setDamageEft; Update restores white when it runs
	/// out.
	/// </summary>
	private float colortime = 0;

	private AudioSource mAudioSouce;
	void Update()
	{
		if (Global.mGameState==Game_State.Game_State_end || Global.mGameState==Game_State.Game_State_Pause)
		{
			return;
		}
		// Only the owning client runs the AI; other copies follow OnPhotonSerializeView.
		if (!photonView.isMine)
		{
			return;
		}
		if (colortime > 0)
		{
			colortime -= Time.deltaTime;
			if (colortime <= 0)
			{
				m_spineAnimaton.skeleton.SetColor(Color.white);
			}
		}
		if (m_AnimaState == 4)//如果已经死亡，等待刷新时间之后重新刷新
		{
			m_flushTime += Time.deltaTime;
			if (m_flushTime >= m_FlushDelta)
			{
				m_flushTime = 0;
                // Standby ends the dead-state branch, and the colliders and hit bar turned off at
                // death come back here.
                setAnimationState(2); 
                //当前对象回到原点，血量变为满血
				transform.position = m_srcPosistion;
				transform.rotation = Quaternion.identity;
				m_curHp = m_AllHp;
				m_hpProgress.setVisiable(true);
				GetComponent<BoxCollider2D>().enabled = true;
				GetComponent<CircleCollider2D>().enabled = true;
				m_hpProgress.UpdateBlood(m_curHp / m_AllHp);
				m_spineAnimaton.skeleton.SetColor(Color.white);
			}
			return;
		}

		
        if (m_TargetRoleManager != null)//如果已经发现目标
        {
        	if(m_AnimaState==0)//如果正在攻击就不做任何事
        	{
        		// The monster holds still during the attack clip; spineActionComplete returns it
        		// to standby, and the next frame starts another attack if the target is still
        		// within reach.
        		rb2d.velocity=Vector2.zero;
        		return;
        	}
        	Vector2 tagTPos = m_TargetRoleManager.transform.position;
            Vector2 curPos = transform.position;
            Vector2 orgPos = m_srcPosistion;

            float curDistance = Vector2.Distance(curPos, tagTPos);//计算怪物和目标的距离
            float distance = Vector2.Distance(curPos, orgPos);//计算怪物和出生位置的距离

            // These three checks are separate ifs, so the range check last in line overrides the
            // first two in the same frame.
            if (curDistance <= m_attackRange)
            {
                if (m_AnimaState != 0)
                {
                    setAnimationState(0);
                }
                Vector2 moveDir = tagTPos - curPos;
                float handle = Vector2.Angle(Vector2.right, moveDir);
                if (moveDir.y < 0)
                {
                    handle = -handle;
                }
                Vector3 ea = Vector3.zero;
                ea.z =handle-90;
                gameObject.transform.rotation = Quaternion.Euler(ea);
                rb2d.velocity =Vector2.zero;
            }
            if (curDistance > m_attackRange && curDistance <= m_activeRange)
            {
                if (m_AnimaState != 1)
                {
                    setAnimationState(1);
                }
                Vector2 moveDir = tagTPos - curPos;
                float handle = Vector2.Angle(Vector2.right, moveDir);
                if (moveDir.y < 0)
                {
                    handle = -handle;
                }
                Vector3 ea = Vector3.zero;
                ea.z =handle-90;
                gameObject.transform.rotation = Quaternion.Euler(ea);
                // cos and sin of the angle form the unit vector toward the target, so the velocity
                // has length m_MoveSpeed, e.g. angle 90 and speed 3 give (0,3).
                float sin = Mathf.Sin(handle * Mathf.Deg2Rad);
                float cos = Mathf.Cos(handle * Mathf.Deg2Rad);
                Vector2 moveTraget = Vector2.zero;
                moveTraget.x = m_MoveSpeed * cos;
                moveTraget.y = m_MoveSpeed * sin;
                rb2d.velocity = moveTraget;
            }
            if (distance > m_activeRange || curDistance > m_activeRange)//如果怪物离开的距离超过活动范围
            {
                if (m_AnimaState != 1)
                {
                    setAnimationState(1);
                }
                // Heals 10% of max HP without refreshing the bar; the move-back block below heals
                // again this frame and updates it.
                if (m_curHp < m_AllHp)
                {
                    m_curHp += m_AllHp*0.1f;
                    if (m_curHp>m_AllHp)
                    {
                        m_curHp = m_AllHp;
                    }
                }
                // Turning home happens once: with the target cleared, later frames skip this block
                // and only the move-back block runs.
                if (!m_isMoveBack)
                {
                    m_isMoveBack = true;
                    m_TargetRoleManager = null;
                    Vector2 moveDir = (Vector2)m_srcPosistion - curPos;
                    float handle = Vector2.Angle(Vector2.right, moveDir);
                    if (moveDir.y < 0)
                    {
                        handle = -handle;
                    }
                    Vector3 ea = Vector3.zero;
                    ea.z = handle - 90;
                    gameObject.transform.rotation = Quaternion.Euler(ea);
                    float sin = Mathf.Sin(handle * Mathf.Deg2Rad);
                    float cos = Mathf.Cos(handle * Mathf.Deg2Rad);
                    Vector2 moveTraget = Vector2.zero;
                    moveTraget.x = m_MoveSpeed * cos;
                    moveTraget.y = m_MoveSpeed * sin;
                    rb2d.velocity = moveTraget;
                }
            }
        }
        // Heals 10% of max HP per frame while returning, capped at max, so 30 of 100 reaches full
        // after 7 frames.
        if (m_isMoveBack)
        {
            if (m_curHp < m_AllHp)
            {
                m_curHp += m_AllHp * 0.1f;
                if (m_curHp > m_AllHp)
                {
                    m_curHp = m_AllHp;
                }
                m_hpProgress.UpdateBlood(m_curHp / m_AllHp);
            }
            Vector2 curPos = transform.position;
            // Within 0.1 units counts as home; the position snaps to the exact spawn point, and
            // the scan below may then pick a new target.
            if (Vector2.Distance((Vector2)m_srcPosistion,curPos)<=0.1f)
            {
                m_isMoveBack = false;
                rb2d.velocity = Vector2.zero;
                setAnimationState(2);
                transform.position = m_srcPosistion;
            }
        }
        if (m_TargetRoleManager==null && !m_isMoveBack)//如果当前没有发现角色
        {
        	Vector2 curPos = transform.position;
        	for (int i=0;i<GameManager.Instance.mRoles.Count;i++)
        	{
        		if (GameManager.Instance.mRoles[i]==null)
        		{
        			continue;
        		}
        		Vector2 tagTPos = GameManager.Instance.mRoles[i].transform.position;
        		float curDistance = Vector2.Distance(curPos, tagTPos);
            	// The first non-null role in list order inside half the active range is taken, not
            	// the nearest.
            	if (curDistance<m_activeRange/2)
            	{
            		m_TargetRoleManager=GameManager.Instance.mRoles[i];
            		break;
            	}
        	}
        }

	}

	/// <summary>
	/// Each call restarts the Spine clip and may play a sound. Standby, attack and move enable both
	/// colliders, while death disables them and hides the bar. Any other value only stores the
	/// byte.
	/// </summary>
	private void setAnimationState(byte state)
	{
	   m_AnimaState=state;
       if (m_AnimaState == 2)//待机状态
       {
           m_spineAnimaton.AnimationState.SetAnimation(0, "standby", true);
	       m_spineAnimaton.skeleton.SetColor(Color.white);
         	GetComponent<BoxCollider2D>().enabled = true;
         	GetComponent<CircleCollider2D>().enabled = true;
      }
      else if (m_AnimaState == 0)//攻击
      {
          // The attack clip does not loop, so its Complete callback ends the attack state.
          m_spineAnimaton.AnimationState.SetAnimation(0, "attack1", false);
		  if (mAttackAudio!=null)
		  {
			AudioManager.playAudio(mAudioSouce,mAttackAudio);
		  }
          GetComponent<BoxCollider2D>().enabled = true;
          GetComponent<CircleCollider2D>().enabled = true;

	  }
	  	else if (m_AnimaState == 1)//移动
      	{
           m_spineAnimaton.AnimationState.SetAnimation(0, "move", true);
          
          	GetComponent<BoxCollider2D>().enabled = true;
          	GetComponent<CircleCollider2D>().enabled = true;
      	}
		else if (m_AnimaState == 4)//死亡
       	{
           	m_spineAnimaton.AnimationState.SetAnimation(0, "died", false);
			m_hpProgress.setVisiable(false);
         	GetComponent<BoxCollider2D>().enabled = false;
         	GetComponent<CircleCollider2D>().enabled = false;
		    m_spineAnimaton.skeleton.SetColor(Color.white);
			if (mDestoryAudio!=null)
		  	{
			    AudioManager.playAudio(mAudioSouce,mDestoryAudio);
		  	}
		}
	}

	/// <summary>
	/// Fires for any finished track entry, but only an ongoing attack is turned into standby, which
	/// lets Update start the next attack cycle.
	/// </summary>
	private void spineActionComplete(TrackEntry entry)
    {
        if (m_AnimaState == 0)
        {
            setAnimationState(2);
        }
    }

    /// <summary>
    /// The clip plays on every client through the mirrored state, and the attack box lists only
    /// locally owned roles, so each client damages its own roles at the hit events.
    /// </summary>
    private void spineEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if (Global.mGameState==Game_State.Game_State_end)
        {
            return;
        }
        if (e.data.Name == "attacking" || e.data.Name == "attacking1")
        {
			m_atkBox.excuteDamage(m_damage);
        }
    }


    /// <summary>
    /// Tints the skeleton red for 0.1 seconds and plays the hit sound; ignored while dead.
    /// </summary>
    public void setDamageEft()
    {
    	if (m_AnimaState==4)
		{
			return;
		}
        m_spineAnimaton.skeleton.SetColor(Color.red);
    	colortime = 0.1f;
		if (mHitAudio!=null)
		{
			AudioManager.playAudio(mAudioSouce,mHitAudio);
		}
    }

	 /// <summary>
	 /// Sent by the owner to all clients on death with the killer's id and mDropScore, so every
	 /// battle view records the kill.
	 /// </summary>
	 [PunRPC]
	void killEvent(int killer, int score)
	{
        BattleView.s_instance.killMonster(killer, score);
	}

    /// <summary>
    /// Every client shows the hit flash, but only the owner changes HP, which then reaches others
    /// through the stream.
    /// </summary>
    [PunRPC]
    public void setDamageRpc(float damage,int playerIdx)
    {
        setDamageEft();
        if (!photonView.isMine)
        {
            return;
        }
        setDamage(damage, playerIdx);
    }

	/// <summary>
	/// Ignored once the game has ended or the monster is dead, so each kill is handled once; HP is
	/// clamped at zero before the bar update.
	/// </summary>
	public void setDamage(float damage,int playerIdx)
	{
		if (Global.mGameState==Game_State.Game_State_end)
		{
			return;
		}
        if (m_AnimaState==4)
        {
            return;
        }
		
		m_curHp -= damage;
		if (m_curHp<0)
		{
			m_curHp = 0;
		}
		m_hpProgress.UpdateBlood(m_curHp/m_AllHp);
		if (m_curHp<=0)//如果怪物死亡
        {
            setAnimationState(4);//播放怪物死亡动画
            this.DropItem();
            m_TargetRoleManager = null;
			rb2d.velocity = Vector2.zero;
			m_hpProgress.setVisiable(false);
			photonView.RPC("killEvent", PhotonTargets.All, playerIdx, mDropScore);
			Vector3 pos=transform.position;
			pos.z=-0.1f;
			transform.position=pos;
			m_spineAnimaton.skeleton.SetColor(Color.white);
        	return;
        }
		// While chasing, a hit from someone other than the target switches targets only if that
		// attacker is closer, e.g. target at 4 units and attacker at 2. AI roles match on
		// m_aiPlayerIdx, human roles on their Photon owner ID.
		if (!m_isMoveBack && m_TargetRoleManager!=null)
		{
			bool isReplayTarget = false;
			if (m_TargetRoleManager.m_isAI)
			{
				if (m_TargetRoleManager.m_aiPlayerIdx!=playerIdx)
				{
					isReplayTarget = true;
				}
			}
			else if (m_TargetRoleManager.photonView.owner.ID != playerIdx)
			{
				isReplayTarget = true;
			}
			if (isReplayTarget)
			{
				//获取当前对于的角色控制类
                RoleManager sendRoleManager =GameManager.Instance.getRoleManagerById(playerIdx);
				if (sendRoleManager!=null)
                {
					Vector2 tagerTpos = sendRoleManager.transform.position;
					Vector2 targetPos = m_TargetRoleManager.transform.position;
					Vector2 curPos = transform.position;
					//计算两个目标和攻击目标的样子距离
					float cDis = Vector2.Distance(curPos, tagerTpos);
					float tDis = Vector2.Distance(curPos, targetPos);
					if (cDis<tDis)
					{
						m_TargetRoleManager= sendRoleManager;
					}
                }
			}
        }
		if (!m_isMoveBack && m_TargetRoleManager==null)
		{
			m_TargetRoleManager=GameManager.Instance.getRoleManagerById(playerIdx);
		}
	}
	/// <summary>
	/// Rolls each drop kind independently, so one death can yield several items, each pushed along
	/// a random direction built from components in -500..499 and normalized. The RPC goes to all
	/// clients, and only the master client's handler spawns.
	/// </summary>
	private void DropItem()
	{
		if (Random.Range(1,100)<=mDropData.mBomb1Rdm)
		{
            Vector2 dir = Vector2.zero;
            dir.x = Random.Range(0, 1000) - 500;
            dir.y = Random.Range(0, 1000) - 500;
            photonView.RPC("DropItem", PhotonTargets.All, (Vector3)transform.position,dir.normalized,(byte)PROP_ITEM.PROP_ITEM_BOMB1,(byte)0);
		}
		if (Random.Range(1,100)<=mDropData.mBulletRdm)
        { 
            Vector2 dir = Vector2.zero;
            dir.x = Random.Range(0, 1000) - 500;
            dir.y = Random.Range(0, 1000) - 500;
            photonView.RPC("DropItem", PhotonTargets.All, (Vector3)transform.position,dir.normalized,(byte)PROP_ITEM.PROP_ITEM_BULLET,(byte)0);
		}
        if (Random.Range(1, 100) <= mDropData.mHpRdm)
        {
            Vector2 dir = Vector2.zero;
            dir.x = Random.Range(0, 1000) - 500;
            dir.y = Random.Range(0, 1000) - 500;
            photonView.RPC("DropItem", PhotonTargets.All, (Vector3)transform.position,dir.normalized,(byte)PROP_ITEM.PROP_ITEM_HP,(byte)0);
        }
        if (Random.Range(1, 100) <= mDropData.mGunRdm&&mDropData.mDropGunIdx.Length>0)
        {
                // Random.Range with ints excludes the upper bound, so the index covers the whole
                // array.
                int index = Random.Range(0, mDropData.mDropGunIdx.Length);
                Vector2 dir = Vector2.zero;
                dir.x = Random.Range(0, 1000) - 500;
                dir.y = Random.Range(0, 1000) - 500;
                photonView.RPC("DropItem", PhotonTargets.All,(Vector3)transform.position,dir.normalized,(byte)PROP_ITEM.PROP_ITEM_GUN,(byte)mDropData.mDropGunIdx[index]);
            }
        if (Random.Range(1, 100) <= mDropData.mEquipRdm && mDropData.mDropEquipIdx.Length > 0)
        {
            int index = Random.Range(0, mDropData.mDropEquipIdx.Length);
            Vector2 dir = Vector2.zero;
            dir.x = Random.Range(0, 1000) - 500;
            dir.y = Random.Range(0, 1000) - 500;
            photonView.RPC("DropItem", PhotonTargets.All, transform.position, dir.normalized, (byte)PROP_ITEM.PROP_ITEM_EQUIP, (byte)mDropData.mDropEquipIdx[index]);
        }
    }

    /// <summary>
    /// Only the master client instantiates, as scene objects, so each drop exists once in the room.
    /// Guns and equipment carry their id in idx; the other kinds send 0.
    /// </summary>
    [PunRPC]
    public void DropItem(Vector3 pos,Vector2 forceDir,byte itemtype,byte idx)
    {
        
        PROP_ITEM type=(PROP_ITEM)itemtype;
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
		GameObject go=null;
		NetDropItem nt=null;
		if (type==PROP_ITEM.PROP_ITEM_BOMB1)
		{
			
			go=PhotonNetwork.InstantiateSceneObject("net_prop_box2", pos, Quaternion.identity, 0, null);
			nt=go.GetComponent<NetDropItem>();
			nt.mPropType = PROP_ITEM.PROP_ITEM_BOMB1;
		}
		else if (type==PROP_ITEM.PROP_ITEM_BULLET)
		{
			go=PhotonNetwork.InstantiateSceneObject("net_prop_box2", pos, Quaternion.identity, 0, null);
			nt=go.GetComponent<NetDropItem>();
            nt.mPropType = PROP_ITEM.PROP_ITEM_BULLET;
		}
		else if (type==PROP_ITEM.PROP_ITEM_HP)
		{
			go=PhotonNetwork.InstantiateSceneObject("net_prop_bloodbox", pos, Quaternion.identity, 0, null);
			nt=go.GetComponent<NetDropItem>();
            nt.mPropType = PROP_ITEM.PROP_ITEM_HP;
		}
		else if (type==PROP_ITEM.PROP_ITEM_MONEY)
		{
			go=PhotonNetwork.InstantiateSceneObject("net_prop_money", pos, Quaternion.identity, 0, null);
			nt=go.GetComponent<NetDropItem>();
            nt.mPropType = PROP_ITEM.PROP_ITEM_MONEY;
            nt.mNum = 200;
		}
        //因为枪支和装备的类型数据可以出现多个，所以需要从网络端提取具体数据
        else if (type == PROP_ITEM.PROP_ITEM_GUN)
        {
            go = PhotonNetwork.InstantiateSceneObject("net_prop_gun", pos, Quaternion.identity, 0, null);
            nt = go.GetComponent<NetDropItem>();
            nt.mPropType = PROP_ITEM.PROP_ITEM_GUN;
            nt.mIdx = idx;
            nt.mNum = 200;
        }
        else if (type == PROP_ITEM.PROP_ITEM_EQUIP)
        {
            go = PhotonNetwork.InstantiateSceneObject("net_prop_equip", pos, Quaternion.identity, 0, null);
            nt = go.GetComponent<NetDropItem>();
            nt.mPropType = PROP_ITEM.PROP_ITEM_EQUIP;
            nt.mIdx = idx;
            nt.mNum = 200;
        }
        // The pickup is pushed along forceDir scaled by 500 and placed at pos.
        go.GetComponent<Rigidbody2D>().AddForce(forceDir*500);
		nt.mWaiteTime = 0.5f;
		nt.transform.position=pos;
    }

    /// <summary>
    /// Write and read order must match: state byte, current HP, max HP. The reader applies state
    /// and HP only when they change, because setAnimationState restarts the clip and sounds on
    /// every call.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(m_AnimaState);
            stream.SendNext(m_curHp);
            stream.SendNext(m_AllHp);
        }
        else
        {
            byte m_Anima= (byte)stream.ReceiveNext();
            if (m_AnimaState != m_Anima)
            {
                setAnimationState(m_Anima);
            }
            float hp = (float)stream.ReceiveNext();
            if (hp!=m_curHp)
            {
                m_curHp = hp;
                m_hpProgress.UpdateBlood(m_curHp/ m_AllHp);
            }
            m_AllHp = (float)stream.ReceiveNext();
        }
    }

}
