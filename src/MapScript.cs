/*
 * Sets up and runs one map. Awake publishes the map's bounds and the map itself to Global.
 * ReadMapFile builds a two-way path graph from a text file of segments, and ReadScnFile parses a
 * binary scene file into triggers that each hold monster entries, then preloads their prefabs.
 * Each frame, Update queues the triggers whose rectangle contains the role and checks the
 * map-change flag. LateUpdate then activates those triggers, counts down their timers, feeds
 * monster entries into a pool and spawns entries whose show time has run out. The queues carry
 * data from Update to LateUpdate, which Unity calls in that order each frame.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;
using UnityEngine;
using lormeRel;


//一个地图的逻辑初始化类，一个地图GameObject的根节点上只能挂一个地图脚本
public class MapScript : MonoBehaviour {


    /// <summary>
    /// File name under StreamingAssets map/ that ReadMapFile parses. When it is empty, both readers
    /// return without loading.
    /// </summary>
    [Tooltip("地图的寻路点数据文件")]
    public string mapfile = "map_0.txt";


    /// <summary>
    /// File name under StreamingAssets scn/ that ReadScnFile reads as binary.
    /// </summary>
    [Tooltip("地图的场景数据文件")]
    public string scenefile = "";

    /// <summary>
    /// While this object is active, Update switches maps once the role comes within 1.1 units of
    /// it. Null turns switching off.
    /// </summary>
    [Tooltip("地图切换的标识")]
    public GameObject mChangeMapFlag;

    /// <summary>
    /// Sent to the Canvas object as the argument of its changeMap message.
    /// </summary>
    [Tooltip("切换的地图预制体名称")]
    public string mnextMap;

    //角色节点
    public GameObject mRole;
    /// <summary>
    /// Start moves the role to this object's position at z = -1. When null, the role keeps its
    /// position.
    /// </summary>
    [Tooltip("角色在地图中的初始位置标识")]
    public GameObject mRolePosFlag;
    //地图信息的图结构
    StEvdanorGraph mGraph;

    //地图坐标偏移
    Vector2 mOftTranslte;

    //事件触发地图中的物体
    private List<TriggerData> mTriggets;

    /// <summary>
    /// Triggers the role has entered. They count down and fire until their trigger count is used
    /// up.
    /// </summary>
    private List<TriggerData> mActiveTriggets;

    /// <summary>
    /// Monster entries waiting for their show time to run out before they are spawned.
    /// </summary>
    private List<MonseterDataForTrigger> mMonsterPool;

    [HideInInspector]
    public List<CivilianLogic> mCivilians=new List<CivilianLogic>();

    [HideInInspector]
    public int mSaveCivilianNum = 0;

    //在最近一从中剩下多少个平民
    [HideInInspector]
    public int curKilledCivilian = 0;

    /// <summary>
    /// Active triggers fire only while both mCurActiveMonster2 and the pool size are at most this
    /// value. The large default leaves the check loose.
    /// </summary>
    [Tooltip("触发器激活的怪物数量限制")]
    public int mTriggerMinNum = 100000;

    /// <summary>
    /// Holds triggers to activate (filled in Update) and, inside LateUpdate, triggers to retire.
    /// Removals go through this queue so no list changes while it is being looped over.
    /// </summary>
    private Queue<TriggerData> unUseTrigger = new Queue<TriggerData>();
    /// <summary>
    /// Pool entries spawned this frame. They are removed from mMonsterPool after the spawn loop,
    /// for the same reason.
    /// </summary>
    Queue<MonseterDataForTrigger> unUseMonster = new Queue<MonseterDataForTrigger>();

    //场景内的怪物
    [HideInInspector]
    public List<MonsterAi> mMonsters=new List<MonsterAi>();

    [HideInInspector]
    public List<DoorLogic> mDoors = new List<DoorLogic>();

    [HideInInspector]
    public List<Turret> mturrets = new List<Turret>();


    [HideInInspector]
    public List<MonsterEggs> mmonstereggs = new List<MonsterEggs>();


    //对象唤醒时调用
    void Awake()
    {
        // A map created during a change moves the state from changing to change-over, and Start
        // then moves it to normal.
        if(Global.mMapState==MAP_STATE.MAP_STATE_CHANGEING)
        {
            Global.mMapState = MAP_STATE.MAP_STATE_CHANGEOVER;
        }
        //获取地图大小
        EdgeCollider2D collider = GetComponent<EdgeCollider2D>();
        // The root must carry an EdgeCollider2D, whose world bounds give the map's extent.
        Vector3 max = collider.bounds.max;
        Vector3 min = collider.bounds.min;

        // Width is max-min; e.g. min -10, max 30 gives 40.
        Global.mMapWidth = max.x - min.x;
        Global.mMApHight = max.y - min.y;
        
        

        Global.mMapMinX = min.x;
        Global.mMapMinY = min.y;

        Global.mcurActivedMap = this;
    }

    public void ReadScnFile()
    {
        // All lists are recreated on each call, so a second call drops earlier triggers and pool
        // entries. The dictionary counts how many entries use each prefab name, and those counts
        // size the preload at the end.
        mMonsterPool = new List<MonseterDataForTrigger>();
        mActiveTriggets = new List<TriggerData>();

        //存储所有怪物的名称，一个怪物只需读入一次
        Dictionary<string, int> monster = new Dictionary<string, int>();

        mTriggets = new List<TriggerData>();
        if(string.IsNullOrEmpty(mapfile))
        {
            return;
        }

        byte[] bytes = FileUtils.getFileBinaryData(Global.StreamingAssetsPath + "scn/" + scenefile);
        if(bytes==null|| bytes.Length==0)
        {
            return;
        }
        int fileLength = bytes.Length;
        int fileOffset = 0;

        // BinaryReader reads little-endian values. fileOffset mirrors the reader's position so
        // every loop can stop at the end of the data.
        BinaryReader stream = new BinaryReader(new MemoryStream(bytes));
        TriggerData tempData = null;
        int triggerId = 0;
        do
        {
            byte tempValue = stream.ReadByte();
            fileOffset++;
            if (fileOffset >= fileLength)
            {
                break;
            }
            // Skips bytes until a 't' or 'o' marks a possible record start.
            while ((tempValue != 't' && tempValue != 'o')&&fileOffset<fileLength)
            {
                tempValue = stream.ReadByte();
                fileOffset++;
                if(fileOffset>=fileLength)
                {
                    break;
                }
            }
            if(fileOffset>=fileLength)
            {
                break;
            }

            // A trigger record follows when the next five bytes are 'igger'; a monster record
            // follows when they are 'bject'. Any other five bytes are passed over and the scan
            // resumes.
            byte[] subBytes = stream.ReadBytes(5);
            fileOffset += 5;
            if(subBytes[0] == 'i'&&
               subBytes[1] == 'g'&&
                subBytes[2] == 'g' &&
                subBytes[3] == 'e' &&
                subBytes[4] == 'r')
            {
                //ingger num
                tempData = new TriggerData();
                // Trigger ids are sequential in file order, starting at 0.
                tempData.mIdx = triggerId;
                triggerId++;
                // Trigger layout is position x, y, then half-extents x, y (Update compares
                // absolute offsets against them), then an int firing count and a float delay in
                // seconds between firings.
                float pointx = stream.ReadSingle();
                fileOffset += 4;
                float pointy = stream.ReadSingle();
                fileOffset += 4;
                tempData.mPosX = pointx;
                tempData.mPosY = pointy;
                tempData.mRangeX = stream.ReadSingle();
                fileOffset += 4;
                tempData.mRangeY = stream.ReadSingle();
                fileOffset += 4;
                tempData.mTriggerCoun = stream.ReadInt32();
                fileOffset += 4;
                tempData.mDelta = stream.ReadSingle();
                fileOffset += 4;

                mTriggets.Add(tempData);
            }
            else if(subBytes[0] == 'b'&&
               subBytes[1] == 'j'&&
                subBytes[2] == 'e' &&
                subBytes[3] == 'c' &&
                subBytes[4] == 't')
            {
                MonseterDataForTrigger monster1 = new MonseterDataForTrigger();
                // Length-prefixed string: a 4-byte length, one skipped byte, then that many bytes
                // decoded with the platform default encoding.
                int strlen = stream.ReadInt32();
                fileOffset += 4;

                stream.ReadByte();
                fileOffset += 1;
                byte[] strbytes = stream.ReadBytes(strlen);
                fileOffset += strlen;
                string tempstr = System.Text.Encoding.Default.GetString(strbytes);
                monster1.mPrefabName = tempstr;
                if(monster.ContainsKey(tempstr)==false)
                {
                    monster.Add(tempstr, 1);
                }
                else
                {
                    monster[tempstr]++;
                }
                float pointx = stream.ReadSingle();
                fileOffset += 4;
                float pointy = stream.ReadSingle();
                fileOffset += 4;
                monster1.mPosX = pointx;
                monster1.mPosY = pointy;
                // Six stat floats follow in value/coefficient pairs (attack, hp, defense), then
                // move speed, show time, an int level, an int buffer type and a second
                // length-prefixed string for the name.
                monster1.mAtk = stream.ReadSingle();
                fileOffset += 4;
                monster1.mAtkCoe = stream.ReadSingle();
                fileOffset += 4;
                monster1.mHp = stream.ReadSingle();
                fileOffset += 4;
                monster1.mHpCoe = stream.ReadSingle();
                fileOffset += 4;
                monster1.mDefense = stream.ReadSingle();
                fileOffset += 4;
                monster1.mDefenseCoe = stream.ReadSingle();
                fileOffset += 4;
                monster1.mMoveSpeed= stream.ReadSingle();
                fileOffset += 4;
                monster1.mShowTime = stream.ReadSingle();
                fileOffset += 4;
                monster1.mLevel = stream.ReadInt32();
                fileOffset += 4;
                monster1.mBufferType = (MonsterData.MonsterBuffer)(stream.ReadInt32());
                fileOffset += 4;

                int len = stream.ReadInt32();
                fileOffset += 4;

                stream.ReadByte();
                fileOffset += 1;
                byte[] strbytes2 = stream.ReadBytes(len);
                monster1.mName= System.Text.Encoding.Default.GetString(strbytes2);
                fileOffset +=len;

                // A monster record belongs to the most recent trigger record read before it.
                tempData.mMonsters.Add(monster1);
            }
        } while (fileOffset < fileLength);

        stream.Close();

        //遍历所有怪物加载资源到内存中
        foreach(KeyValuePair<string,int> kvp in monster)
        {
            // Preloads min(count, 10) instances per prefab. For example, 3 entries load 3 and 14
            // entries load 10.
            if (kvp.Value < 10)
            {
                GameObjectPool.getInstance().addPrefab(kvp.Key, kvp.Value);
            }
            else
            {
                GameObjectPool.getInstance().addPrefab(kvp.Key, 10);
            }
        }
    }

    public void ReadMapFile()
    {
        if (string.IsNullOrEmpty(mapfile))
        {
            return;
        }
        mGraph = new StEvdanorGraph();
        string urlPath = Global.StreamingAssetsPath + "map/" + mapfile;
        string data = "";
        if (Application.platform == RuntimePlatform.Android)
        {
            WWW www = new WWW(urlPath);
            while (!www.isDone) ;

            data = www.text;

            www.Dispose();
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor||
            Application.platform== RuntimePlatform.WindowsPlayer)
        {
            data = FileUtils.GetTxtFileContent(urlPath);
        }
        else
        {
            data = FileUtils.GetTxtFileContent(urlPath);
        }
        // An unreadable file leaves an empty graph.
        if(string.IsNullOrEmpty(data))
        {
            return;
        }

        float maxDelta = 0;
        int maxPointLen = 0;
        // Segments are separated by ';', and each one is 'x,y:x,y' with invariant-culture floats.
        // For example, '0,0:3,4' gives one segment of length 5.
        String[] lines = data.Split(';');
        int pointId = 0;
        int lineId = 0;
        for (int i = 0; i < lines.Length; i++)
        {
            String[] points = lines[i].Split(':');
            StEvdanorPoint p0 = null;
            StEvdanorPoint p1 = null;
            for (int j = 0; j < 2; j++)
            {
                String[] xy = points[j].Split(',');
                float x = float.Parse(xy[0], CultureInfo.InvariantCulture);
                float y = float.Parse(xy[1], CultureInfo.InvariantCulture);
                // Coordinates that already exist reuse their point, so segments sharing an
                // endpoint are joined in the graph. Only new points take the next id.
                StEvdanorPoint tempP = mGraph.cheakRepeatPoint(x, y);
                if (tempP != null)
                {
                    if (p0 == null)
                        p0 = tempP;
                    else
                        p1 = tempP;
                }
                else
                {
                    if (p0 == null)
                    {
                        p0 = new StEvdanorPoint(x, y);
                        p0.mId = pointId;
                        p0.mGraph = mGraph;
                        mGraph.addPoint(p0);
                    }
                    else
                    {
                        p1 = new StEvdanorPoint(x, y);
                        p1.mId = pointId;
                        p1.mGraph = mGraph;
                        mGraph.addPoint(p1);
                    }
                    if (pointId > maxPointLen)
                    {
                        maxPointLen = pointId;
                    }
                    
                    pointId++;
                }
            }
            float delta = Vector2.Distance(p0.mVec2, p1.mVec2);
            
            if (delta > maxDelta)
            {
                maxDelta = delta;
            }

            // Each segment becomes two directed lines of equal length, and segment k gets ids 2k
            // and 2k+1.
            mGraph.AddLine(p0, p1, delta, lineId);
            lineId++;
            mGraph.AddLine(p1, p0, delta, lineId);
            lineId++;
        }
        // mMaxDistance is the longest segment, and mSrcPointNum is the number of points that came
        // from the file.
        mGraph.mMaxDistance = maxDelta;
        mGraph.mSrcPointNum = mGraph.mPoints.Count;
        
    }

    public StEvdanorGraph getGraph
    {
        get
        {
            return mGraph;
        }
    }

    void Start()
    {
        if(Global.mMapState==MAP_STATE.MAP_STATE_CHANGEOVER)
        {
            Global.mMapState = MAP_STATE.MAP_STATE_NORMAL;
        }


        // The role is looked up by the name held in Global, replacing any inspector value.
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
        if(mRolePosFlag!=null)
        {
            
            Vector3 pos = mRolePosFlag.transform.position;
            pos.z = -1;
            mRole.transform.position = pos;
        }
        

    }

    void Update()
    {
        
        // Triggers, spawning and map changes all pause unless the game is running and the camera
        // is in its normal state.
        if (Global.mGameState != Game_State.Game_State_Runing || Global.mCameraState != Camera_state.Camera_state_normal)
        {
            return;
        }

        Vector2 posRole = mRole.transform.position;
        Vector2 posMap = gameObject.transform.position;

        // Trigger coordinates in the scene file are relative to the map root, so the role's
        // position is converted the same way.
        Vector2 posInMap = posRole - posMap;

        if (Global.mEnableMonsterTrigger)
        {
            for (int i = 0; i < mTriggets.Count; i++)
            {
                TriggerData data = mTriggets[i];
                float xx = Mathf.Abs(posInMap.x - data.mPosX);
                float yy = Mathf.Abs(posInMap.y - data.mPosY);
                // For example, a trigger at (10, 5) with ranges (2, 1) catches a role at (11.5,
                // 5.5), since 1.5 ≤ 2 and 0.5 ≤ 1.
                if (xx <= data.mRangeX && yy <= data.mRangeY)
                {
                    // A zero timer lets the trigger fire on this frame's LateUpdate if the limits
                    // allow. It is only queued here because removing it from mTriggets would
                    // disturb this loop.
                    data.mTime = 0;
                    unUseTrigger.Enqueue(data);
                }
            }
        }
        // Pool sizes the pool reports as needing more objects are filled by coroutines started on
        // this map.
        Dictionary<string, int> cheakLoadObj = GameObjectPool.getInstance().updateCheackPoolSize();
        if(cheakLoadObj!=null)
        {
            foreach (KeyValuePair<string, int> kvp in cheakLoadObj)
            {
                StartCoroutine(GameObjectPool.getInstance().loadObect(kvp.Key, kvp.Value));
            }
        }
        

        if (mChangeMapFlag == null)
        {
            return;
        }
        if (mChangeMapFlag.activeSelf == false)
        {
            return;
        }
        Vector2 endMapFlag = mChangeMapFlag.transform.position;
        if (Vector2.Distance(posRole, endMapFlag)<=1.1f)
        {
            if(Global.mMapState== MAP_STATE.MAP_STATE_NORMAL)
            {
                // Setting the changing state first stops the check from firing again. The map then
                // asks the Canvas to load the next one and destroys itself.
                Global.mMapState = MAP_STATE.MAP_STATE_CHANGEING;

                GameObject mCanvas = GameObject.Find("Canvas");
                mCanvas.SendMessage("changeMap", mnextMap);

                Destroy(gameObject);
                Resources.UnloadUnusedAssets();
            }
        }
    }
    //逻辑帧
    public void LateUpdate()
    {
        if (Global.mGameState != Game_State.Game_State_Runing || Global.mCameraState != Camera_state.Camera_state_normal)
        {
            return;
        }

        // Moves triggers queued by Update into the active list, so each one fires from LateUpdate
        // and is no longer tested by position.
        while (unUseTrigger.Count > 0)
        {
            TriggerData data = unUseTrigger.Dequeue();
            mActiveTriggets.Add(data);
            mTriggets.Remove(data);
        }
        unUseTrigger.Clear();

        for (int i = 0; i < mActiveTriggets.Count; i++)
        {
            mActiveTriggets[i].mTime -= Time.deltaTime;
            if (mActiveTriggets[i].mTime <= 0&&mCurActiveMonster2<=mTriggerMinNum
                &&mMonsterPool.Count<= mTriggerMinNum)
            {
                // A trigger with count 3 and delay 2 fires on entry, again 2 s later and again 4 s
                // later, then is retired.
                mActiveTriggets[i].mTriggerCoun--;

                //判断是否满足触发次数，有则放入不可用队列
                if (mActiveTriggets[i].mTriggerCoun<=0)
                {
                    unUseTrigger.Enqueue(mActiveTriggets[i]);
                }
                else
                {
                    mActiveTriggets[i].mTime = mActiveTriggets[i].mDelta;
                }

                for (int j = 0; j < mActiveTriggets[i].mMonsters.Count; j++)
                {
                    MonseterDataForTrigger monster1 = mActiveTriggets[i].mMonsters[j];
                    // When this entry object is already waiting in the pool, a clone is added
                    // instead, so each firing has its own entry and timer.
                    if (mMonsterPool.Contains(monster1))
                    {
                        
                        MonseterDataForTrigger monster2 = monster1.Clone();
                        monster2.mTiming = monster2.mShowTime;
                        mMonsterPool.Add(monster2);
                    }
                    else
                    {
                            
                        monster1.mTiming = monster1.mShowTime;
                        mMonsterPool.Add(monster1);
                    }
                }
            }
        }
        // Retires triggers whose count has reached zero.
        while (unUseTrigger.Count > 0)
        {
            TriggerData data = unUseTrigger.Dequeue();
            mActiveTriggets.Remove(data);
        }
        unUseTrigger.Clear();

        for (int i = 0; i < mMonsterPool.Count; i++)
        {
            // Spawning in a frame stops once mCurActiveMonster2 reaches 20. Entries after the
            // break keep their timers unchanged until a later frame.
            if (mCurActiveMonster2 >= 20)
            {
                break;
            }
            mMonsterPool[i].mTiming -= Time.deltaTime;
            if (mMonsterPool[i].mTiming <= 0)
            {
                MonseterDataForTrigger data = mMonsterPool[i];
                // Spawns the prefab under this map's transform, with the entry's stats passed
                // along.
                GameObjectPool.getInstance().getObjet(transform, data.mPrefabName, data);
                unUseMonster.Enqueue(data);
                // Counts monsters spawned by this map. No code in this class lowers it.
                mCurActiveMonster++;
            }
        }
        while (unUseMonster.Count > 0)
        {
            MonseterDataForTrigger data = unUseMonster.Dequeue();
            mMonsterPool.Remove(data);
        }
        unUseMonster.Clear();

        // The per-frame limit counter is cleared after each logic frame.
        mCurActiveMonster2 = 0;
    }

    public void addCivilian(CivilianLogic obj)
    {
        mCivilians.Add(obj);
    }

    /// <summary>
    /// Passing clearObj as false only removes the civilian from the list and leaves its GameObject
    /// in the scene.
    /// </summary>
    public void RemoveCivilian(CivilianLogic obj,bool clearObj=true)
    {
        mCivilians.Remove(obj);
        if (clearObj)
        {
            Destroy(obj.gameObject);
        }
    }


    [HideInInspector]
    public int mCurActiveMonster=0;
    [HideInInspector]
    public int mCurActiveMonster2 = 0;
}
