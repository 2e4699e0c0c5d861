/*
 * Runs the in-match HUD for a networked (Photon) battle: joysticks, bomb aiming, health and bomb
 * counters, the match countdown, the live ranking list and the end-of-match settlement screen.
 * Unity calls Awake, Start, Update and FixedUpdate, and game code calls the public methods such as
 * KillEvent, killMonster and addPlayer through the static s_instance. Score state is kept in the
 * playerdata list, and each entry also holds a reference to its row's speaker icon. updateRank
 * re-sorts that list and rewrites the rank rows. showSettlement runs once when the countdown
 * passes zero; it turns the final order into rewards, and the reward tables are indexed by rank.
 */
using DG.Tweening;
using lormeRel;
using ixbeNex;
using Evdanor.RoleControllers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

/// <summary>
/// Only one instance is expected per battle scene, because Awake overwrites s_instance each time
/// one is created.
/// </summary>
public class BattleView : MonoBehaviour
{
    public static BattleView s_instance;

    /// <summary>
    /// Cooldown in seconds for the sprint button. keyQuickRun does nothing until m_QuickRunTime
    /// reaches this value.
    /// </summary>
    private float m_QuickRunDelta = 20.0f;

    /// <summary>
    /// Match countdown in seconds: 240 is 4 minutes. Update counts it down, and showKillCombo also
    /// reads it to measure how far apart two kills were.
    /// </summary>
    public float m_GameTime = 240.0f;

    public JoyStick m_moveStick;

    public JoyStick m_shootStick;

    public JoyStick m_throwBombStick;

    public Image m_quickPecent;

    /// <summary>
    /// Last aim direction and stick length from the bomb joystick; keyThrowBomb reads them when the
    /// stick is released.
    /// </summary>
    Vector2 m_throwBombdir;
    float m_throwBomblength;

    /// <summary>
    /// The aim arrow under the local player. It is looked up lazily on first activation, so
    /// ThrowBombDrag and keyThrowBomb assume ThrowBownAtcive has already run.
    /// </summary>
    GameObject mThrowArrowObject;

    /// <summary>
    /// Seconds since the last sprint, frozen while the game is paused.
    /// </summary>
    float m_QuickRunTime;

    [Tooltip("排行数据")]
    public GameObject RankItemCell;
    [Tooltip("排行列表对象")]
    public LayoutGroup rankLayout;
    [Tooltip("游戏倒计时显示控件")]
    public Text mtxtTime;
    [Tooltip("子弹数量控件")]
    public Text m_bulletNum;
    [Tooltip("加载子弹的动画")]
    public SkeletonGraphic mAddBulletPecent;
    [Tooltip("枪械图标")]
    public Image m_guntexture;
    [Tooltip("连杀特效")]
    public SkeletonGraphic m_killCombo;
    [Tooltip("连击击杀者的名称控件")]
    public Text mComboKiller;
    [Tooltip("连击被杀者的名称控件")]
    public Text mComboDied;
    [Tooltip("杀敌数控件")]
    public Text m_killNum;
    [Tooltip("死亡数控件")]
    public Text m_diedNum;
    [Tooltip("血瓶数控件")]
    public Text m_HpNum;
    [Tooltip("手雷数控件")]
    public Text m_BombNum;
    [Tooltip("结算列表")]
    public Transform mSettleList;
    [Tooltip("结算面板")]
    public Transform mSettlePanel;
    [Tooltip("复活面板")]
    public Transform mRelifePanel;
    [Tooltip("复活倒计时")]
    public SkeletonGraphic m_relifeEft;
    [Tooltip("游戏倒计时")]
    public SkeletonGraphic m_GameEndEft;
    [Tooltip("游戏结束时的动画")]
    public SkeletonGraphic m_mission;
    [Tooltip("小地图摄像机")]
    public Camera mminMapCamera;
    [Tooltip("拾取道具效果")]
    public SkeletonGraphic m_GetItemEft;
    [Tooltip("暂停按钮")]
    public Button m_btnPause;
    [Tooltip("录音可用按钮")]
    public Button m_btnRecorder;
    [Tooltip("播放语音可用按钮")]
    public Button m_btnSpeaker;
    [Tooltip("loading")]
    public GameObject m_loadingPanel;
    /// <summary>
    /// Links the bomb joystick's lifecycle to aiming: pressing shows the arrow, dragging rotates
    /// it, and releasing throws.
    /// </summary>
    void Awake()
    {
        s_instance = this;
        m_throwBombStick.onActive += ThrowBownAtcive;
        m_throwBombStick.onMove += ThrowBombDrag;
        m_throwBombStick.onDisActive += keyThrowBomb;
    }

    void Start()
    {
        m_QuickRunTime = 0.0f;
        updateHpNum();
        updateBombNum();
        reflshShoot();
        // The pause button is only offered in offline mode; in an online match it stays hidden.
        if(!PhotonNetwork.offlineMode)
        {
            m_btnPause.gameObject.SetActive(false);
        }
        updateAudioState();
    }

    /// <summary>
    /// Offline matches hide both voice buttons. Online, each button's sprite shows whether its
    /// Global flag is currently on or off.
    /// </summary>
    public void updateAudioState()
    {
        if(PhotonNetwork.offlineMode)
        {
            m_btnRecorder.gameObject.SetActive(false);
            m_btnSpeaker.gameObject.SetActive(false);
            return;
        }
        else
        {
            if (Global.m_enableMulitiRecoder)
            {
                m_btnRecorder.image.sprite = Resources.Load<Sprite>("UITexture/pvp_battle/pvpbattle_pass_3");
            }
            else
            {
                m_btnRecorder.image.sprite = Resources.Load<Sprite>("UITexture/pvp_battle/pvpbattle_pass_5");
            }

            if (Global.m_enableMulitiSpeaker)
            {
                m_btnSpeaker.image.sprite = Resources.Load<Sprite>("UITexture/pvp_battle/pvpbattle_pass_2");
            }
            else
            {
                m_btnSpeaker.image.sprite = Resources.Load<Sprite>("UITexture/pvp_battle/pvpbattle_pass_4");
            }
        }
    }

    /// <summary>
    /// Flips the global recording flag and refreshes the button sprite. keySpeaker does the same
    /// for playback.
    /// </summary>
    public void keyRecoder()
    {
        Camera.main.SendMessage("playClickSound");
        Global.m_enableMulitiRecoder = !Global.m_enableMulitiRecoder;
        updateAudioState();
    }
    public void keySpeaker()
    {
        Camera.main.SendMessage("playClickSound");
        Global.m_enableMulitiSpeaker = !Global.m_enableMulitiSpeaker;
        updateAudioState();
    }
    public void updateBombNum()
    {
        // The number shown is the sum of bombs collected during this match and bombs owned in
        // PlayerData.
        m_BombNum.text = "" + (PlayerData.Bomb1 + Global.mColletcBombInMulity);
    }
    public void ThrowBownAtcive()
    {
        // Neither source has a bomb, so the error sound plays and aiming never starts.
        if(PlayerData.Bomb1 <= 0 && Global.mColletcBombInMulity <= 0)
        {
            Camera.main.SendMessage("playSoundError");
            return;
        }

        m_throwBombStick.GetComponent<Image>().color = Color.white;
      
        m_throwBombdir = m_throwBombStick.m_dir;
        m_throwBomblength = m_throwBombStick.getLength();
        if(mThrowArrowObject == null)
        {
            // Looked up once per view and cached. The arrow is the child named "throw" of the
            // local player's transform.
            mThrowArrowObject = RoleManager.LocalPlayerInstance.transform.Find("throw").gameObject;
        }
        
        mThrowArrowObject.SetActive(true);
        Vector3 mtr_rotation = Vector3.zero;
        // Vector2.Angle only returns 0..180, so a downward direction gets the negated angle. For
        // example, (0,-1) gives 90, which becomes -90.
        mtr_rotation.z = Vector2.Angle(Vector2.right , m_throwBombdir);
        if(m_throwBombdir.y < 0.0f)
        {
            mtr_rotation.z = -mtr_rotation.z;
        }
        mThrowArrowObject.transform.rotation = Quaternion.Euler(mtr_rotation);
    }

    /// <summary>
    /// Called every time the stick moves, and repeats the angle calculation from ThrowBownAtcive
    /// with the new direction.
    /// </summary>
    public void ThrowBombDrag(Vector2 dir)
    {
        if (PlayerData.Bomb1 <= 0 && Global.mColletcBombInMulity <= 0)
        {
            Camera.main.SendMessage("playSoundError");
            return;
        }
        m_throwBombdir = dir;
        m_throwBomblength = m_throwBombStick.getLength();
        Vector3 mtr_rotation = Vector3.zero;
        mtr_rotation.z = Vector2.Angle(Vector2.right, m_throwBombdir);
        if (m_throwBombdir.y < 0.0f)
        {
            mtr_rotation.z = -mtr_rotation.z;
        }
        mThrowArrowObject.transform.rotation = Quaternion.Euler(mtr_rotation);
    }

    public void keyPause()
    {
        Camera.main.SendMessage("playSoundError");
        // Creates the pause panel from the platform-specific prefab folder and hands it this view.
        GameObject pausepanle = Instantiate( Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_paused"));
        PauseView pauseUi = pausepanle.GetComponent<PauseView>();
        pauseUi.mBulletUi2 = this;
    }
    public void keyThrowBomb()
    {
        if (PlayerData.Bomb1 <= 0 && Global.mColletcBombInMulity <= 0)
        {
            Camera.main.SendMessage("playSoundError");
            return;
        }

        // Hides the stick's background by setting its alpha to zero and hides the aim arrow,
        // before checking whether to throw.
        Color mtr_c = Color.white;
        mtr_c.a = 0.0f;
        m_throwBombStick.GetComponent<Image>().color = mtr_c;
        mThrowArrowObject.SetActive(false);
        mThrowArrowObject.SetActive(false);
        // A release with a stick length of 20 or less counts as a cancel: the arrow is hidden but
        // no bomb is thrown or used up.
        if (m_throwBomblength <= 20)
        {
            return;
        }
        // The throw goes to every client by RPC. Bombs collected during the match are used up
        // before the owned PlayerData stock.
        RoleManager.s_LocalInstance.photonView.RPC("throwBomb", PhotonTargets.All, m_throwBombdir); 
        if (Global.mColletcBombInMulity > 0)
        {
            Global.mColletcBombInMulity -- ;
        }
        else
        {
            PlayerData.Bomb1--;
        }
        androidMethd.onEvent("usebombInMuliti", "param,1");

        updateBombNum();
    }

    /// <summary>
    /// The level is computed before the score is added, so the RPC sends the level from the
    /// pre-kill score. Example: score 590 gives level 2 even when this kill lifts it past 600.
    /// </summary>
    public void killMonster(int killer,int score)
    {
        int level = getLevel(killer);
        foreach(netPlayerScoreData scoredata in playerdata)
        {
            if(scoredata.m_id == killer)
            {
                scoredata.m_score += score;
            }
        }
        GameManager.Instance.getRoleManagerById(killer).photonView.RPC("updateLevel", PhotonTargets.All, level);
     
        updateRank();
    }
    /// <summary>
    /// Shows or hides the speaker icon for the first entry with that id. The icon is whichever row
    /// updateRank last assigned to the entry.
    /// </summary>
    public void setSpeakerIocn(bool visiable,int pId)
    {
        for (int i = 0; i < playerdata.Count; i++)
        {
            if (playerdata[i].m_id == pId)
            {
                playerdata[i].m_audioFlag.SetActive(visiable);
                return;
            }
        }
    }

    /// <summary>
    /// Updates both players' stats for one player kill. The killer gets 200 points plus at most one
    /// bonus, and the victim loses a third of their score. Bonuses: 250 (animation "9") for killing
    /// the current leader, 100 ("8") when the victim's score is more than 300 above the killer's,
    /// and 200 ("7") for revenge on whoever last killed the killer.
    /// </summary>
    public void KillEvent(int killer,int killed)
    {
        string killername = "";
        string diedname = "";
        int killexp = 0;
        string animationname = "";

        // playerdata[0] is the leader because updateRank keeps the list sorted. A leader with 0
        // points gives no bonus.
        if (playerdata[0].m_id == killed && playerdata[0].m_score > 0)
        {
            killexp = 250;
            animationname = "9";
        }
        
        int diedscore = 0;
        for (int i = 0; i < playerdata.Count; i++)
        {
            if (playerdata[i].m_id == killer)
            {
                playerdata[i].m_killNum++;

                // diedscore is 0 until the loop has passed the victim's entry; after that it holds
                // the victim's score from before the loss.
                if(killexp == 0 && diedscore - playerdata[i].m_score > 300)
                {
                    killexp = 100;
                    animationname = "8";
                }

                // Revenge can replace the 100 bonus but not the 250 one, because it only applies
                // while killexp is below 200. The -1 reset makes it count once.
                if(playerdata[i].m_lastKillIdx == killed && killexp < 200)
                {
                    killexp = 200;
                    animationname = "7";
                    playerdata[i].m_lastKillIdx = -1;
                }
                // Example: a base kill with a leader bonus adds 200+250 = 450 points.
                playerdata[i].m_score += 200 + killexp;
                // Only kills by the local player fill killername, so the combo banner below only
                // appears for them.
                if ( killer == RoleManager.s_LocalInstance.photonView.owner.ID)
                {
                    killername = playerdata[i].m_Name;
                    m_killNum.text = "" + playerdata[i].m_killNum;
                }
            }
            else if (playerdata[i].m_id == killed)
            {
                playerdata[i].m_diedNum++;
                playerdata[i].m_lastKillIdx = killer;
                diedscore = playerdata[i].m_score;
                // Integer division: a score of 500 loses 166 and becomes 334.
                playerdata[i].m_score -= playerdata[i].m_score / 3;
                   if(playerdata[i].m_score < 0)
                {
                    playerdata[i].m_score = 0;
                }
                diedname = playerdata[i].m_Name;
                if (killed == RoleManager.s_LocalInstance.photonView.owner.ID)
                {
                    m_diedNum.text = "" +  playerdata[i].m_diedNum;
                }
            }
        }
        updateRank();
        if (!string.IsNullOrEmpty(killername))
        {
            showKillCombo(killername, diedname, animationname);
        }
    }

    /// <summary>
    /// Level is score/300 + 1, capped at 10. For example, 950 gives 4 and 3000 gives 11, which is
    /// capped to 10. Unknown ids return 1.
    /// </summary>
    public int getLevel(int idx)
    {
        int level = 1;
        for(int i = 0; i < playerdata.Count;i++)
        {
            if (playerdata[i].m_id == idx)
            {
                level = playerdata[i].m_score / 300 + 1;
                if(level > 10)
                {
                    level = 10;
                }
                break;
            }
        }
        return level;
    }

    //杀死对方需要显示的信息
    int mComboNum;
    /// <summary>
    /// Game-time stamp of the previous local kill, used to decide whether the next kill continues
    /// the combo.
    /// </summary>
    float mLastKillTime;
    void showKillCombo(string killer,string died,string anima = "")
    {
        // m_GameTime counts down, so the absolute difference is used. Kills within 10 seconds of
        // each other add to the combo; otherwise the count restarts at 1.
        if (Global.absF(m_GameTime - mLastKillTime) <= 10.0f)
        {
            mComboNum++;
        }
        else
        {
            mComboNum = 1;
        }
        if (mComboNum > 6)
        {
            mComboNum = 6;
        }
        // The sound name is built from the count ("1kill" to "6kill"), because the count is capped
        // at 6.
        Camera.main.SendMessage("playeSound", mComboNum + "kill");
        mLastKillTime = m_GameTime;
        m_killCombo.gameObject.SetActive(true);
        // A special bonus animation only replaces the first kill of a chain. Later kills show the
        // combo number instead.
        if(mComboNum == 1 && !string.IsNullOrEmpty(anima))
        {
            m_killCombo.AnimationState.SetAnimation(0, anima, false);
        }
        else
        {
            m_killCombo.AnimationState.SetAnimation(0, "" + mComboNum, false);
        }
        
        mComboKiller.text = killer;
        mComboDied.text = died;
        mComboKiller.gameObject.SetActive(true);
        mComboDied.gameObject.SetActive(true);

        // Both names start transparent and fade in over 0.3 s. Separate fade-out tweens start
        // after a 1.2 s delay.
        Color mtr_color = Color.white;
        mtr_color.a = 0.0f;
        mComboKiller.color = mtr_color;
        mComboDied.color = mtr_color;
        mComboKiller.DOFade(1,0.3f);
        mComboDied.DOFade(1, 0.3f);
        //播放小时动画
        Tweener hideanim = mComboKiller.DOFade(0, 0.3f);
        Tweener hideanim2 = mComboDied.DOFade(0, 0.3f);
        hideanim.SetDelay(1.2f);
        hideanim2.SetDelay(1.2f);
    }

    /// <summary>
    /// Live per-player score records. Their order is the displayed rank order after each updateRank
    /// call.
    /// </summary>
    private List<netPlayerScoreData> playerdata = new List<netPlayerScoreData>();
    /// <summary>
    /// Sorts by score in descending order, with fewer deaths breaking ties. It then rewrites row i
    /// of the ranking layout from entry i, so the rows must already exist (addPlayer creates them).
    /// </summary>
    void updateRank()
    {
        //排序
        playerdata.Sort(delegate (netPlayerScoreData np1, netPlayerScoreData np2) {
                             if (np1 == np2) return 0;
                             if (np1.m_score > np2.m_score) return -1;
                             if (np1.m_score < np2.m_score) return 1;
                            if (np1.m_score == np2.m_score){
                                if (np1.m_diedNum < np2.m_diedNum)return -1;
                                if (np1.m_diedNum > np2.m_diedNum)   return 1;
                            }
                return 0;
            });

        int childcount = rankLayout.transform.childCount;
        for(int i = 0; i < playerdata.Count;i++)
        {
            Transform itemtran = rankLayout.transform.GetChild(i);
            if (itemtran == null)
            {
                itemtran = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/netPlayerCell")).transform;
                itemtran.SetParent(rankLayout.transform);
            }
            Text rank = itemtran.Find("txtRank").GetComponent<Text>();
            Text name = itemtran.Find("txtName").GetComponent<Text>();
            Text txtscore = itemtran.Find("textScore").GetComponent<Text>();
            GameObject audioIcon = itemtran.Find("audio").gameObject;

            // Only the top row shows the "Image" child.
            if (i == 0)
            {
                itemtran.Find("Image").gameObject.SetActive(true);
            }
            else
            {
                itemtran.Find("Image").gameObject.SetActive(false);
            }
            // A player's speaker icon stays on the row, not the player. When the player moves to
            // another row, the old icon is hidden and the new row's icon is taken over.
            if (playerdata[i].m_audioFlag != null && playerdata[i].m_audioFlag != audioIcon)
            {
                    playerdata[i].m_audioFlag.SetActive(false);
            }
            playerdata[i].m_audioFlag = audioIcon;

            name.text = playerdata[i].m_Name;
            txtscore.text = "" + playerdata[i].m_score;
            rank.text = "" + (i + 1);

            // The local player's row gets a fixed semi-transparent tint; all other rows are made
            // fully transparent.
            if(playerdata[i].m_id == RoleManager.s_LocalInstance.photonView.owner.ID)
            {
                Color mtr_color = Color.white;
                mtr_color.r = 0.12156863f;
                mtr_color.g = 0.29411766f;
                mtr_color.b = 0.28627452f;
                mtr_color.a = 0.5882353f;
                itemtran.GetComponent<Image>().color = mtr_color;
            }
            else
            {
                Color mtr_color = Color.white;
                mtr_color.a = 0.0f;
                itemtran.GetComponent<Image>().color = mtr_color;
            }
        }
    }

    /// <summary>
    /// Keeps the minimap camera over the local player. z is set to -10 so the camera sits in front
    /// of the 2D scene.
    /// </summary>
    void FixedUpdate()
    {
        if (RoleManager.s_LocalInstance != null)
        {
            Vector3 mtr_p = RoleManager.s_LocalInstance.transform.position;
            mtr_p.z = -10.0f;
            mminMapCamera.transform.position = mtr_p;
        }
    }
    /// <summary>
    /// Gives a 5-second speed buff and restarts the cooldown only after m_QuickRunDelta seconds
    /// have passed.
    /// </summary>
    public void keyQuickRun()
    {
        if(m_QuickRunTime < m_QuickRunDelta)
        {
            return;
        }
        RoleManager.s_LocalInstance.m_speedBufTime = 5.0f;
        RoleManager.s_LocalInstance.m_isquickRun = true;
        m_QuickRunTime = 0.0f;
        Camera.main.SendMessage("playClickSound");
    }

    //当角色技能升级时
    public void resetLevelandExp(int level, int exp, int idx)
    {
        for (int i = 0; i < playerdata.Count; i++)
        {
            if (playerdata[i].m_id == idx)
            {
                playerdata[i].m_roleLevel = level;
                playerdata[i].m_roleExp = exp;
                return;
            }
        }
    }
    /// <summary>
    /// Adds a ranking row and a score record for a joining player. The rank shown is the join order
    /// until the next updateRank.
    /// </summary>
    public void addPlayer(string name,int idx,int headicon,int level,int exp)
    {
        GameObject player = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/netPlayerCell"));
        player.transform.SetParent(rankLayout.transform);
        player.transform.localScale = Vector3.one;
        Text rank = player.transform.Find("txtRank").GetComponent<Text>();
        Text txtname = player.transform.Find("txtName").GetComponent<Text>();
        Text txtscore = player.transform.Find("textScore").GetComponent<Text>();

        GameObject audioIcon = player.transform.Find("audio").gameObject;
        txtname.text = name;
        txtscore.text = "0";
        netPlayerScoreData t_player = new netPlayerScoreData();
        t_player.m_id = idx;
        t_player.m_Name = name;
        t_player.m_headicon = headicon;
        t_player.m_roleLevel = level;
        t_player.m_roleExp = exp;
        t_player.m_audioFlag = audioIcon;
        playerdata.Add(t_player);
        rank.text = "" + playerdata.Count;
        // The first player added gets the leader marker.
        if(playerdata.Count == 1)
        {
            player.transform.Find("Image").gameObject.SetActive(true);
        }
        else
        {
            player.transform.Find("Image").gameObject.SetActive(false);
        }

        if(idx == RoleManager.s_LocalInstance.photonView.owner.ID)
        {
            Color mtr_color = Color.white;
            mtr_color.r = 0.12156863f;
            mtr_color.g = 0.29411766f;
            mtr_color.b = 0.28627452f;
            mtr_color.a = 0.5882353f;
            player.GetComponent<Image>().color = mtr_color;
        }
    }

    /// <summary>
    /// In auto-control mode the shoot button gets a different background and its inner image is
    /// made fully transparent.
    /// </summary>
    public void reflshShoot()
    {
        Image shootbtn = m_shootStick.GetComponent<Image>();
        if(Global.mAutoContral)
        {
            shootbtn.transform.Find("img_battlebutton_2").GetComponent<Image>().color = Color.clear;
            shootbtn.sprite = Resources.Load<Sprite>("UITexture/battle/battle_bg_9");
        }
        else
        {
            shootbtn.transform.Find("img_battlebutton_2").GetComponent<Image>().color = Color.white;
            shootbtn.sprite = Resources.Load<Sprite>("UITexture/battle/battle_bg_1");
        }
    }
    public void updateBulletNum(int curnum,int allnum)
    {
        // Totals above 100000 count as unlimited ammo and are shown with the "OO" marker instead
        // of a number.
        if(allnum > 100000)
        {
            m_bulletNum.text = curnum + "/ OO";
            return;
        }
        m_bulletNum.text = curnum + "/" + allnum;
    }

    public void keyAddHp()
    {
        if (PlayerData.HpNum <= 0)
        {
            Camera.main.SendMessage("playSoundError");
            return;
        }
        // The stock only goes down when the role controller accepts the heal.
        if (RoleManager.s_LocalInstance.useHpNum())
        {
            PlayerData.HpNum--;
            updateHpNum();
            androidMethd.onEvent("useHpInMuliti", "param,1");
            Camera.main.SendMessage("playClickSound");
        }
    }

    void updateHpNum()
    {
        m_HpNum.text = "" + PlayerData.HpNum;
    }

    public void keyChangeGun(bool right)
    {
        RoleManager.s_LocalInstance.photonView.RPC("changeGun", PhotonTargets.All);
        mAddBulletPecent.gameObject.SetActive(false);
        Camera.main.SendMessage("playeSound", "reload_mg1");
    }
    public void keyReloadBullet()
    {
        RoleManager.s_LocalInstance.reloadBullet();
        Camera.main.SendMessage("playClickSound");
    }

    /// <summary>
    /// Starts a timed reload. The refill method for the weapon type is called by name after
    /// mBuletTime seconds. The progress animation's speed scales inversely with that time; for
    /// example, a 2 s reload gives timeScale 0.5.
    /// </summary>
    public void addGunBullet(int gunIdx)
    {
        structWeapon mWeapon = Global.mWeapons[gunIdx];
        NetWeaponData.GunDataInNet t_mData = NetWeaponData.s_Instance.getWeaponData(gunIdx);
        if (mWeapon.mGunType == GUN_TYPE.GUN_TYPE_HANDGUN)
        {
            this.Invoke("addHnadGunBullet", t_mData.mBuletTime);
        }
        else
        {
            this.Invoke("addSecondBullet", t_mData.mBuletTime);
        }
        mAddBulletPecent.gameObject.SetActive(true);
        mAddBulletPecent.timeScale  = 1.0f / t_mData.mBuletTime;
        mAddBulletPecent.AnimationState.SetAnimation(0, "animation" , false);

        Camera.main.SendMessage("playeSound", mWeapon.mLoadBulletSound);
    }

    public void updateGuntextture(int gunidx)
    {
        structWeapon mWeapon = Global.mWeapons[gunidx];
        m_guntexture.sprite = Resources.Load<Sprite>(mWeapon.mIcon);
    }

    public void addSecondBullet()
    {
        RoleManager.s_LocalInstance.addBulletSecondGun();
    }

    public void addHnadGunBullet()
    {
        RoleManager.s_LocalInstance.addBulletHandGun();
    }

    /// <summary>
    /// Turns off both sticks and shows the revive countdown. When animation "2" finishes, the panel
    /// closes and isIngroHurt is cleared.
    /// </summary>
    public void showRelife()
    {
        m_shootStick.DisActive();
        m_moveStick.DisActive();
        mRelifePanel.gameObject.SetActive(true);
        m_relifeEft.AnimationState.ClearTracks();
        m_relifeEft.AnimationState.SetAnimation(0, "2", false).Complete += delegate (TrackEntry trackEntry) {
            mRelifePanel.gameObject.SetActive(false);
            RoleManager.s_LocalInstance.isIngroHurt = false;
        };
    }

	void Update()
    {
        // Pausing freezes both the sprint cooldown and the match timer.
        if (Global.mGameState == Game_State.Game_State_Pause)
            return;
        m_QuickRunTime += Time.deltaTime;
        if ( m_quickPecent != null)
        {
            // The fill goes from 1 right after a sprint down to 0 when the sprint is available
            // again, at 20 s.
            m_quickPecent.fillAmount =  ( 1 - m_QuickRunTime / m_QuickRunDelta );
        }
        if (m_GameTime > 0.0f)
        {
            m_GameTime -= Time.deltaTime;
            string t_strTimeValue = "0";
            // Formats as a leading "0", then minutes, then zero-padded seconds. For example, 125.7
            // s gives 2 minutes and 5 seconds, shown as "02:05".
            int t_nMinutesCount = (int)m_GameTime / 60;
            int t_nSecondsCount = (int)m_GameTime % 60;
            t_strTimeValue = t_strTimeValue + t_nMinutesCount;
            t_strTimeValue = t_strTimeValue + ":";
            if (t_nSecondsCount < 10 )
            {
                t_strTimeValue = t_strTimeValue + "0";
            }
            t_strTimeValue = t_strTimeValue + t_nSecondsCount;
            mtxtTime.text = t_strTimeValue;

            // Plays the final-countdown effect once in the last 10 seconds and hides the text
            // timer by setting its alpha to zero.
            if(m_GameTime <= 10 && !m_GameEndEft.gameObject.activeSelf)
            {
                m_GameEndEft.gameObject.SetActive(true);
                Color mtr_color = Color.white;
                mtr_color.a = 0.0f;
                mtxtTime.color = mtr_color;
            }

            // Clamping to 0 stops the m_GameTime > 0 branch, so the end animation and its
            // completion handler are set up only once.
            if (m_GameTime < 0.0f)
            {
                m_GameTime = 0.0f;
                m_mission.gameObject.SetActive(true);
                Camera.main.SendMessage("playeSound", "victory");
                m_mission.AnimationState.Complete += delegate (Spine.TrackEntry entry) {
                    m_GameEndEft.gameObject.SetActive(false);
                    showSettlement();
                    m_mission.gameObject.SetActive(false);
                };
            }
        }
    }

    /// <summary>
    /// Each pickup clones the template effect under the same parent, plays the named animation and
    /// destroys the clone when it finishes.
    /// </summary>
    public void showGetEft(string anima)
    {
        GameObject objeft = Instantiate(m_GetItemEft.gameObject,m_GetItemEft.transform.position,Quaternion.identity,m_GetItemEft.transform.parent);
        objeft.SetActive(true);
        SkeletonGraphic skele = objeft.GetComponent<SkeletonGraphic>();
        skele.AnimationState.SetAnimation(0,anima,false);
        skele.AnimationState.Complete += delegate (Spine.TrackEntry trackEntry) {
            Destroy(objeft);
        };
    }

    /// <summary>
    /// Clears the roles and disconnects from Photon before going back to the UI scene, where the
    /// multiplayer view opens next.
    /// </summary>
    public void keyBack()
    {
        GameManager.Instance.CleadRoles();
        PhotonNetwork.Disconnect();
        Camera.main.SendMessage("playClickSound");
        UIManager.next_PrefabView = ui_view.ui_view_mulity;
        Global.mGameState = Game_State.Game_State_end;
        SceneManager.LoadScene("UIScene");
        Camera.main.SendMessage("playClickSound");
    }

    /// <summary>
    /// Sorts the final ranking and fills the 8 fixed result slots, item0 to item7. Experience and
    /// cash come from per-rank tables, with a separate table for offline matches. The method then
    /// marks the top killer and the fewest-deaths player, pays the local player's rewards and plays
    /// the cup animation for the local rank.
    /// </summary>
    void showSettlement()
    {
        Global.mRequestIntisAds = true;
        m_shootStick.DisActive();
        m_moveStick.DisActive();
        Global.m_mulitiNum++;
        mSettlePanel.gameObject.SetActive(true);
        playerdata.Sort(delegate (netPlayerScoreData np1, netPlayerScoreData np2) {
            if (np1 == np2) return 0;
            if (np1.m_score > np2.m_score) return -1;
            if (np1.m_score < np2.m_score) return 1;
            if (np1.m_score == np2.m_score)
            {
                if (np1.m_diedNum < np2.m_diedNum) return -1;
                if (np1.m_diedNum > np2.m_diedNum) return 1;
            }
            return 0;
        });
        // m_headicon indexes this four-entry array.
        string[] headiconres = { "UITexture/pvp_ready/ready_role_1", "UITexture/pvp_ready/ready_role_2", "UITexture/pvp_ready/ready_role_3", "UITexture/pvp_ready/ready_role_4" };
        // Reward tables indexed by final rank 0 to 7. The "off" tables are used in offline mode.
        int[] giveexp = { 2500, 2000, 2000, 1200, 1200, 1200, 800, 800 };
        int[] givecash = { 2500, 2000, 1400, 1200, 1000, 1000, 800, 800 };
        int[] givexpoff = { 800, 600, 600, 500, 500, 500, 400, 400 };
        int[] givecashoff = { 900, 800, 750, 700, 650, 600, 600, 600 };


        // Strict comparisons keep the first, higher-ranked player on ties. The death counter
        // starts at 100000 so that any real count is lower.
        int bestidx = 0;
        int maxKillNum = -1;
        int bestDiedidx = 0;
        int maxDiedNum = 100000;

        // Stays 0 unless the local player is found, so the cup animation and rate prompt default
        // to first place.
        int localrank = 0;
        for (int i = 0; i < 8; i++)
        {
            Transform itemtran = mSettleList.Find("item" + i);
            if (i < playerdata.Count )
            {
                Image headicon = itemtran.Find("headicon").GetComponent<Image>();
                Image junjie = itemtran.Find("junjie").GetComponent<Image>();
                Text txtname = itemtran.Find("TextName").GetComponent<Text>();
                Text txtKill = itemtran.Find("TextKill").GetComponent<Text>();
                Text txtDied = itemtran.Find("TextDied").GetComponent<Text>();
                Text txtScore = itemtran.Find("TextScore").GetComponent<Text>();
                Text txtLevle = itemtran.Find("TextLevel").GetComponent<Text>();
                Image imgExp = itemtran.Find("ImageExp").GetComponent<Image>();
                Text imgCash = itemtran.Find("TextCash").GetComponent<Text>();
                itemtran.Find("tubiao").gameObject.SetActive(false);

                //获得经验值
                int levelidx = playerdata[i].m_roleLevel;
                if (PhotonNetwork.offlineMode)
                {
                    // This experience only updates the number shown on the result screen. The
                    // local player's saved progress is updated separately through addExp below.
                    playerdata[i].m_roleExp += givexpoff[i];
                }
                else
                {
                    playerdata[i].m_roleExp += giveexp[i];
                }
                // Experience needed for the next level is 4*(level+1)^4 + 200. Example: level 1
                // with 100 exp plus 2500 becomes 2600. It exceeds 264, giving level 2 with 2336;
                // it exceeds 524, giving level 3 with 1812; it exceeds 1224, giving level 4 with
                // 588. It then stops below 2700, so the bar fills to about 0.22.
                int levelExp = 4 * (levelidx + 1) * (levelidx + 1) * (levelidx + 1) * (levelidx + 1) + 200;
                while (playerdata[i].m_roleExp > levelExp)
                {
                    playerdata[i].m_roleLevel++;
                    levelidx++;
                    playerdata[i].m_roleExp -= levelExp;
                    levelExp = 4 * (levelidx + 1) * (levelidx + 1) * (levelidx + 1) * (levelidx + 1) + 200;
                }
                txtLevle.text = "LV. " + playerdata[i].m_roleLevel;
                float expfillpresnt = (float)playerdata[i].m_roleExp / (float)levelExp;
                // The bar is reset to empty first so it animates up to the new fraction over one
                // second.
                imgExp.fillAmount = 0.0f;
                imgExp.DOFillAmount(expfillpresnt, 1.0f);

                int junjieinfo = Global.getJunjieByLevel(playerdata[i].m_roleLevel);
                junjie.sprite = Resources.Load<GameObject>("junjie/junjie" + junjieinfo).GetComponent<SpriteRenderer>().sprite;
                if (PhotonNetwork.offlineMode)
                {
                    imgCash.text = "" + givecashoff[i];
                }
                else
                {
                    imgCash.text = "" + givecash[i];
                }

                txtname.text = playerdata[i].m_Name;
                txtKill.text = "" + playerdata[i].m_killNum;
                txtDied.text = "" + playerdata[i].m_diedNum;
                txtScore.text = "" + playerdata[i].m_score;
                headicon.sprite = Resources.Load<Sprite>(headiconres[playerdata[i].m_headicon]);
                if (playerdata[i].m_killNum > maxKillNum)
                {
                    maxKillNum = playerdata[i].m_killNum;
                    bestidx = i;
                }
                if (playerdata[i].m_diedNum < maxDiedNum)
                {
                    maxDiedNum = playerdata[i].m_diedNum;
                    bestDiedidx = i;
                }

                if (playerdata[i].m_id == RoleManager.s_LocalInstance.photonView.owner.ID)
                {
                    if (PhotonNetwork.offlineMode)
                    {
                        PlayerData.Gold += givecashoff[i];
                        PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].addExp(givexpoff[i]);
                    }
                    else
                    {
                        PlayerData.Gold += givecash[i];
                        PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].addExp(giveexp[i]);
                    }
                    // The first-rank count and the kill total only go up when the local score
                    // beats the stored best.
                    if(playerdata[i].m_score > PlayerData.m_MulityHighestScore)
                    {
                        PlayerData.m_MulityHighestScore = playerdata[i].m_score;
                        PlayerData.m_MulityFirstRankNum++;
                        PlayerData.m_MulityKillNum += playerdata[i].m_killNum;
                    }
                    itemtran.GetComponent<Image>().sprite = Resources.Load<Sprite>("UITexture/pvp_bit8");
                    localrank = i;
                }
            }
            else
            {
                itemtran.gameObject.SetActive(false);
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                if(Global.mSignaturestr != Global.mSignaturestr2)
                {
                    PlayerData.mListWeapon.Clear();
                    PlayerData.savtoFile();
                    PlayerPrefs.SetInt("Signaturedb", 1);
                    PlayerPrefs.Save();
                }
            }
        }

        // A top-three online finish triggers the rating prompt, but only if the "rate" key has
        // never been saved.
        if (localrank <= 2 && !PhotonNetwork.offlineMode)
        {
            if (!PlayerPrefs.HasKey("rate"))
            {
                GameObject ratepanel = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_appraise"));
                androidMethd.onEvent("Rate_popup_PVP", "param,1");
                ratepanel.GetComponent<RateView>().exitCallBack += delegate () {
                    if (PlayerPrefs.HasKey("rate"))
                    {
                        androidMethd.onEvent("Rate_click_PVP", "param,1");
                    }

                };
            }
        }

        // When one player has both the most kills and the fewest deaths, only the kill icon ("1")
        // is shown. The icons would otherwise land on the same slot.
        if (bestDiedidx != bestidx)
        {
            Transform tra = mSettleList.Find("item" + bestDiedidx).Find("tubiao");
            tra.gameObject.SetActive(true);
            tra.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "2", true);
        }
        {
            Transform tra = mSettleList.Find("item" + bestidx).Find("tubiao");
            tra.gameObject.SetActive(true);
            tra.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "1", true);
        }

        // The result card is moved 600 units up and dropped back with an OutBack ease after a 4 s
        // delay.
        Transform bgtran = mSettlePanel.Find("bg");
        Vector3 mtr_pos = bgtran.localPosition;
        mtr_pos.y += 600;
        bgtran.localPosition = mtr_pos;
        Tweener mtr_tw = bgtran.DOLocalMoveY(mtr_pos.y - 600.0f, 0.5f);
        mtr_tw.SetEase(Ease.OutBack);
        mtr_tw.SetDelay(4.0f);
        mSettlePanel.Find("btnback").gameObject.SetActive(false);

        SkeletonGraphic skeleton = mSettlePanel.Find("cup").GetComponent<SkeletonGraphic>();
        // Cup animations are named by rank starting from 1. The back button only appears when the
        // cup animation finishes.
        skeleton.AnimationState.SetAnimation(0, ""+ (localrank+1), false);
        skeleton.AnimationState.Complete += delegate (Spine.TrackEntry trackEntry) {
            skeleton.gameObject.SetActive(false);
            mSettlePanel.Find("btnback").gameObject.SetActive(true);
        };

        PlayerData.m_MulityPlayNum++;
    }

    private void OnDestroy()
    {
    }
}
