// The start: the Unity player's part and no more. It holds the table of which root scripts each
// scene holds and the table of which scripts each prefab named in the code holds at its root, loads
// the Logo scene and runs frames. Typed lines are the player's input:
//   tap <path>                 clicks the Button at that path of the live objects, as the
//                              EventSystem would (not one whose graphic is no raycast target)
//   call <Type>.<method> [args] runs that public handler on the live component (an argument
//                              "null" for no object); not the host's answers (billing, ads)
//   down|drag|up <path> [x,y]  a finger on the object at the path (a joystick), at a screen point
//   key <KeyCode>              presses a key for one frame (Escape)
//   wait <seconds>             advances game time
//   quit                       ends the run
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameStart
{
    // A root object of a scene (or a child, with a path): its tag and the scripts it holds, each
    // "[child/path:] Type [field=value ...]".
    public sealed class SceneObject
    {
        public readonly string Path;
        public readonly string Tag;
        public readonly string[] Scripts;

        public SceneObject(string path, string tag, params string[] scripts)
        {
            Path = path;
            Tag = tag;
            Scripts = scripts;
        }
    }

    public static class Program
    {
        // The scenes of the build, in build order, with their objects.
        public static readonly List<KeyValuePair<string, SceneObject[]>> Scenes = new List<KeyValuePair<string, SceneObject[]>>
        {
            Scene("Logo",
                new SceneObject("Canvas", null, "UnityEngine.Canvas"),
                new SceneObject("Canvas/Logo", null, "UnityEngine.UI.Image", "LogoView")),
            Scene("UIScene",
                new SceneObject("Main Camera", "MainCamera", "UnityEngine.Camera", "UnityEngine.AudioSource", "MianCamera", "ixbeNex.UIManager"),
                // the chests the box dialog opens (boxes 0-5, one table each, plainest data)
                new SceneObject("BoxData", null, "BoxData " + string.Join(" ", Enumerable.Range(0, 6).Select(i =>
                    $"df.{i}.m_DropTypeRdmA=50 df.{i}.m_DropTypeRdmB=50 df.{i}.m_DropTypeRdmC=30 " +
                    $"df.{i}.m_DropWeaponIdxA=1,2,3 df.{i}.m_DropWeaponRdmA=40,30,30 df.{i}.m_DropEquipIdxA=0,3,6 df.{i}.m_DropEquipRdmA=40,30,30 " +
                    $"df.{i}.m_DropWeaponIdxB=5,6,7 df.{i}.m_DropWeaponRdmB=40,30,30 df.{i}.m_DropEquipIdxB=9,12,1 df.{i}.m_DropEquipRdmB=40,30,30 " +
                    $"df.{i}.m_DropWeaponIdxC=12,13,14 df.{i}.m_DropWeaponRdmC=40,30,30 df.{i}.m_DropEquipIdxC=15,16,17 df.{i}.m_DropEquipRdmC=40,30,30")))),

            // campaign levels
            Scene("LoadingScene",
                new SceneObject("Main Camera", "MainCamera", "UnityEngine.Camera", "UnityEngine.AudioSource"),
                new SceneObject("Canvas", null, "UnityEngine.Canvas", "LoadingScene mTips=Loading...")),
            // The canvas comes before the hero so that BattleUi knows him when he first fills it in;
            // it sits beside the minimap camera (endless mode turns that off through its parent).
            Scene("GameScene",
                new SceneObject("Main Camera", "MainCamera", "UnityEngine.Camera", "UnityEngine.AudioSource", "MianCamera"),
                new SceneObject("EventSystem", null, "UnityEngine.EventSystems.EventSystem"),
                new SceneObject("GameUI", null),
                new SceneObject("GameUI/Canvas", null, "UnityEngine.Canvas", "ixbeNex.BattleUi", "img_battlebg_1: JoyStick", "img_battlebg_2: JoyStick"),
                new SceneObject("hero", "Player", "UnityEngine.Rigidbody2D gravityScale=0", "UnityEngine.CircleCollider2D radius=0.3",
                    "UnityEngine.MeshRenderer", "Spine.Unity.SkeletonAnimation", "playerContral")),
            Scene("Settlement",
                new SceneObject("Main Camera", "MainCamera", "UnityEngine.Camera", "UnityEngine.AudioSource", "MianCamera"),
                new SceneObject("EventSystem", null, "UnityEngine.EventSystems.EventSystem"),
                new SceneObject("Settlement", null, "ixbeNex.SettlementScene")),

            // multiplayer
            Scene("MulitLoading",
                new SceneObject("Main Camera", "MainCamera", "UnityEngine.Camera", "UnityEngine.AudioSource", "MianCamera"),
                new SceneObject("Canvas", null, "UnityEngine.Canvas", "PhotonView", "MulitiLoading")),
            Scene("MultiModeGame",
                new SceneObject("Main Camera", "MainCamera", "UnityEngine.Camera", "UnityEngine.AudioSource", "MianCamera"),
                new SceneObject("EventSystem", null, "UnityEngine.EventSystems.EventSystem"),
                new SceneObject("GameManager", null, "PhotonView", "GameManager playerPrefab=@NetPlayer mPlayersPostion=[p1,p2,p3,p4,p5,p6,p7,p8]",
                    "p1: UnityEngine.RectTransform localPosition={x=-6,y=3.5}", "p2: UnityEngine.RectTransform localPosition={x=0,y=3.5}",
                    "p3: UnityEngine.RectTransform localPosition={x=6,y=3.5}", "p4: UnityEngine.RectTransform localPosition={x=-6,y=0}",
                    "p5: UnityEngine.RectTransform localPosition={x=6,y=0}", "p6: UnityEngine.RectTransform localPosition={x=-6,y=-3.5}",
                    "p7: UnityEngine.RectTransform localPosition={x=0,y=-3.5}", "p8: UnityEngine.RectTransform localPosition={x=6,y=-3.5}"),
                new SceneObject("Canvas", null, "UnityEngine.Canvas",
                    "BattleView m_moveStick=moveStick m_shootStick=shootStick m_throwBombStick=bombStick m_mission=mission m_GameEndEft=endEft"
                        + " m_killCombo=combo m_GetItemEft=getEft mSettlePanel=settle",
                    "moveStick: JoyStick", "shootStick: JoyStick", "bombStick: JoyStick",
                    "mission: UnityEngine.GameObject mActiveSelf=False", "endEft: UnityEngine.GameObject mActiveSelf=False",
                    "combo: UnityEngine.GameObject mActiveSelf=False", "getEft: UnityEngine.GameObject mActiveSelf=False",
                    "settle: UnityEngine.GameObject mActiveSelf=False"),
                new SceneObject("map", null),
                // Thick walls: bodies are not pushed apart, so a role that walks in is still inside
                // when OnCollisionStay2D turns it round.
                new SceneObject("map/wallN", "map", "UnityEngine.BoxCollider2D size={x=24,y=4}", "UnityEngine.RectTransform localPosition={y=7}"),
                new SceneObject("map/wallS", "map", "UnityEngine.BoxCollider2D size={x=24,y=4}", "UnityEngine.RectTransform localPosition={y=-7}"),
                new SceneObject("map/wallW", "map", "UnityEngine.BoxCollider2D size={x=4,y=18}", "UnityEngine.RectTransform localPosition={x=-10}"),
                new SceneObject("map/wallE", "map", "UnityEngine.BoxCollider2D size={x=4,y=18}", "UnityEngine.RectTransform localPosition={x=10}"),
                new SceneObject("map/monster", "monster", "UnityEngine.RectTransform localPosition={x=3,y=-1.5}", "PhotonView", "UnityEngine.Rigidbody2D",
                    "UnityEngine.BoxCollider2D", "UnityEngine.CircleCollider2D", "Spine.Unity.SkeletonAnimation",
                    "NetMonsterAi m_AllHp=300 m_MoveSpeed=1 m_damage=20 m_attackRange=0.8 m_activeRange=4 mDropScore=100 m_atkBox=atk m_hpProgress=hp"
                        + " mDropData={mBulletRdm=40,mHpRdm=30,mBomb1Rdm=20,mDropGunIdx=[],mDropEquipIdx=[]}",
                    "atk: UnityEngine.CircleCollider2D isTrigger=True radius=0.8", "atk: NetMonsterAtkBox", "hp: HPProgress m_tagTrans=."),
                new SceneObject("map/box", null, "UnityEngine.RectTransform localPosition={x=-3,y=1.5}", "PhotonView", "Spine.Unity.SkeletonAnimation",
                    "NetBox m_spineAnimation=. mDropData={mBulletRdm=40,mHpRdm=30,mGunRdm=20,mDropGunIdx=[5,6],mEquipRdm=10,mDropEquipIdx=[5,13]}"),
                new SceneObject("map/barrel", "explosive", "UnityEngine.RectTransform localPosition={x=0,y=1}", "UnityEngine.BoxCollider2D",
                    "Spine.Unity.SkeletonAnimation",
                    "MapNetObject mDamage=300 mFireAtkDelta=1 mFireDamage=10 m_AttackBox=atk mFire=fire"
                        + " info={mAllHp=60,states=[{curHp=30,curAnimaName=hurt},{curHp=0,curAnimaName=bomb}]}",
                    "atk: UnityEngine.CircleCollider2D isTrigger=True radius=1.5", "atk: MapNetExplosivesAttackBox",
                    "fire: UnityEngine.GameObject mActiveSelf=False")),
        };

        // The scripts of each prefab that the code loads by name, each "[child/path:] Type
        // [field=value ...]"; other prefabs are not here (Resources.Load answers null).
        public static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
        {
            // Each screen that UIManager loads holds its own EventSystem, which it turns off as it
            // leaves (GameObject.Find("EventSystem")); the UIScene holds none of its own.
            // main menu
            { "Prefabs/UI_MianView", new[] { "ixbeNex.MianView", "EventSystem: UnityEngine.EventSystems.EventSystem" } },

            // menu screens: city, equip, upgrade, arsenal, shop, boxes, purchases, sell
            // (each list its cell and view sizes, on the screen; the arsenal's view holds all its rows)
            { "Prefabs/UI_city", new[] { "ixbeNex.CityView m_timePecent=Canvas/timebarbg/box1/bar,Canvas/timebarbg/box2/bar,Canvas/timebarbg/box3/bar,Canvas/timebarbg/box4/bar,Canvas/timebarbg/box5/bar m_boxAnimations=Canvas/timebarbg/box1,Canvas/timebarbg/box2,Canvas/timebarbg/box3,Canvas/timebarbg/box4,Canvas/timebarbg/box5",
                "Canvas/ListView: UnityEngine.UI.ScrollRect content=Canvas/ListView/Viewport/Content vertical=False", "Canvas/ListView: ScrollList mCellItemSize=280,300",
                "Canvas/ListView: UnityEngine.RectTransform sizeDelta=1280,300 localPosition=-640,0", "EventSystem: UnityEngine.EventSystems.EventSystem" } },
            { "Prefabs/UI_equip2", new[] { "ixbeNex.EquipView2", "Canvas/ListView: UnityEngine.UI.ScrollRect content=Canvas/ListView/Viewport/Content vertical=False", "Canvas/ListView: ScrollList mCellItemSize=120,120",
                "Canvas/ListView: UnityEngine.RectTransform sizeDelta=600,120", "Canvas/DragImg: UnityEngine.GameObject mActiveSelf=False", "EventSystem: UnityEngine.EventSystems.EventSystem",
                "Canvas/equip_btn_1: UIDragTools mUserData=0", "Canvas/equip_btn_2: UIDragTools mUserData=1", "Canvas/equip_btn_3: UIDragTools mUserData=2", "Canvas/body/cap: UIDragTools mUserData=3",
                "Canvas/body/vest/Image: UIDragTools mUserData=4", "Canvas/body/gloves/Image: UIDragTools mUserData=5", "Canvas/body/pants/Image: UIDragTools mUserData=6", "Canvas/body/shoes/Image: UIDragTools mUserData=7" } },
            { "Prefabs/UI_upgrade", new[] { "ixbeNex.UpgradeView", "Canvas/list_bg: ixbeNex.CircleList mRadius=400 mDeltaAngle=15 mObjectItem=Canvas/cellitem", "EventSystem: UnityEngine.EventSystems.EventSystem" } },
            { "Prefabs/UI_arsenal", new[] { "ixbeNex.ArsenalView mbuySlider=Canvas/img_arsenalbg_1/suipian/Slider",
                "Canvas/img_arsenalbg_1/suipian/Slider: UnityEngine.UI.Slider minValue=1 maxValue=100 handleRect=Canvas/img_arsenalbg_1/suipian/Slider/Handle",
                "Canvas/ListView: UnityEngine.UI.ScrollRect content=Canvas/ListView/Viewport/Content horizontal=False", "Canvas/ListView: ScrollList arrangement=Vertical mCellItemSize=400,100",
                "Canvas/ListView: UnityEngine.RectTransform sizeDelta=400,2200",
                "EventSystem: UnityEngine.EventSystems.EventSystem" } },
            { "Prefabs/UI_shop2_0", new[] { "ixbeNex.ShopView", "Canvas/ListView: UnityEngine.UI.ScrollRect content=Canvas/ListView/Viewport/Content vertical=False", "Canvas/ListView: ScrollList mCellItemSize=250,400",
                "Canvas/ListView: UnityEngine.RectTransform sizeDelta=1280,400 localPosition=-640,0", "EventSystem: UnityEngine.EventSystems.EventSystem" } },
            { "Prefabs/UI_shop1", new[] { "ixbeNex.ShopDialog" } },
            { "Prefabs/UI_shopgift", new[] { "ixbeNex.GiftDialog" } },
            { "Prefabs/UI_M16gift", new[] { "ixbeNex.GiftDialog m_isM16Gun=True" } },
            { "Prefabs/ui_BuyDialog", new[] { "ixbeNex.BuyDialog" } },
            { "Prefabs/ui_BuyPhyDialog", new[] { "ixbeNex.BuyPowerDialog" } },
            { "Prefabs/ui_openBoxDialog", new[] { "ixbeNex.OpenBoxDialog" } },
            { "Prefabs/UI_info", new[] { "ixbeNex.CharacterInfo" } },
            { "Prefabs/teachPanel", new[] { "GuidView", "ixbeNex.GuideHighlightMask" } },
            { "Prefabs/teachArrow", new string[0] },
            { "Prefabs/buy_ItemSuccess", new[] { "Spine.Unity.SkeletonGraphic" } },
            { "Prefabs/buy_inShopSuccess", new[] { "Spine.Unity.SkeletonGraphic" } },
            { "Prefabs/hecheng_ItemSuccess", new[] { "Spine.Unity.SkeletonGraphic" } },
            { "Prefabs/ui_upgradeSuccess", new[] { "Spine.Unity.SkeletonGraphic" } },

            // dialogs: cinema, guides, name, video, Facebook, rate, daily reward, gifts, ending, skills, achievements, code, settings, exit
            { "Prefabs/UI_StartCinema", new[] { "StartCinema", "EventSystem: UnityEngine.EventSystems.EventSystem" } },
            { "Prefabs/SelectedHeadIcon", new[] { "InputName" } },
            { "Prefabs/UI_watchad", new[] { "DialogGet" } },
            { "Prefabs/UI_showReward", new[] { "DialogGet2" } },
            { "Prefabs/UI_msgDialog", new[] { "msgDialog" } },
            { "Prefabs/UI_contact", new[] { "ixbeNex.FaceBookDialog" } },
            { "Prefabs/UI_FbDialog", new string[0] },
            { "Prefabs/UI_appraise", new[] { "RateView" } },
            { "Prefabs/UI_register", new[] { "ixbeNex.DailyReward" } },
            { "Prefabs/EndingView", new[] { "EndingView" } },
            { "Prefabs/UI_skill", new[] { "ixbeNex.SkillView", "EventSystem: UnityEngine.EventSystems.EventSystem" } },
            { "Prefabs/UI_Achivement", new[] { "ixbeNex.AchivementView", "Canvas/ListView: UnityEngine.UI.ScrollRect content=Canvas/ListView/Viewport/Content", "Canvas/ListView: ScrollList arrangement=Vertical", "EventSystem: UnityEngine.EventSystems.EventSystem" } },
            { "Prefabs/UI_activeCodeView", new[] { "ixbeNex.activeCodeView", "Canvas/InputField: UnityEngine.UI.InputField" } },
            { "Prefabs/UI_instal", new[] { "SetingView" } },
            { "Prefabs/ui_exitGame", new[] { "exitGame" } },

            // campaign levels
            // The power warning starts hidden (keyFight shows it). Its fight button is wired in
            // the inspector (no code adds a listener; the code does not name it), so here too.
            { "Prefabs/UI_mission", new[] { "ixbeNex.MissionDialog", "m_waringPanel: UnityEngine.GameObject mActiveSelf=False",
                "m_waringPanel/btn_missionfight: UnityEngine.UI.Button mOnClick.mPersistentCalls=[{m_Target=.,m_MethodName=keyFight}]" } },
            { "Prefabs/map_0", new[] { "UnityEngine.EdgeCollider2D", "MapScript mapfile=map_0.txt scenefile=level0.scn mChangeMapFlag=null",
                "target: LevelTarget tasks=[{mType=LevelTarget_killNum,mIntValue=3,mDescrib=Kill_3_zombies},{mType=LevelTarget_passLevelTime,mFloatValue=180,mDescrib=Hold_out}]",
                "talk: nearToRoleLogic mLogicType=NearToRoleType_addCinema mIntValue=0 mDistance=100 mEventEndDestroy=True",
                "move: nearToRoleLogic mLogicType=NearToRoleType_enableUi mStrData=img_battlebg_1 mBooleabValue=True mDistance=100 mEventEndDestroy=True",
                "shoot: nearToRoleLogic mLogicType=NearToRoleType_enableUi mStrData=img_battlebg_2 mBooleabValue=True mDistance=100 mEventEndDestroy=True",
                "gun: nearToRoleLogic mLogicType=NearToRoleType_enableUi mStrData=img_gunbg_1 mBooleabValue=True mDistance=100 mEventEndDestroy=True" } },
            { "Prefabs/map_1", new[] { "UnityEngine.EdgeCollider2D", "MapScript mapfile=map_1.txt scenefile=level1.scn mChangeMapFlag=null",
                "target: LevelTarget tasks=[{mType=LevelTarget_killNum,mIntValue=5,mDescrib=Kill_5_zombies},{mType=LevelTarget_passLevelTime,mFloatValue=300,mDescrib=Hold_out}]",
                "turret: UnityEngine.RectTransform mLocalPosition=-3,3,-1", "turret: Spine.Unity.SkeletonAnimation", "turret: UnityEngine.BoxCollider2D",
                "turret: Turret mAngleSpeed=90 mAtkDistance=5 mDamage=5 mHp=50 mActiveObject=null",
                "turret/mBulletObject1: BulletLogic mPrefab=Prefabs/sd_bullet", "turret/mBulletObject2: BulletLogic mPrefab=Prefabs/sd_bullet" } },
            { "Prefabs/monster_animation_1", new[] { "Spine.Unity.SkeletonAnimation skeletonDataAsset={skeletonJSON=@spine/zombie}",
                "mAtkBox: monsterAtkBox", "mAtkBox: UnityEngine.BoxCollider2D isTrigger=True size=1.2,1.2", "Spine.Unity.SkeletonUtility", "UnityEngine.Rigidbody2D gravityScale=0",
                "UnityEngine.CircleCollider2D radius=0.3", "UnityEngine.BoxCollider2D isTrigger=True", "UnityEngine.MeshRenderer",
                "MonsterData mPrefableName=Prefabs/monster_animation_1 mDrop={mMoneyRdm=30,mMoneyNum=50,mBulletRdm=10}", "MonsterAi" } },
            { "Prefabs/hit_eft", new[] { "Spine.Unity.SkeletonAnimation", "UnityEngine.MeshRenderer" } },
            { "Prefabs/sd_bullet", new[] { "UnityEngine.SpriteRenderer", "UnityEngine.TrailRenderer", "BulletLogic mPrefab=Prefabs/sd_bullet" } },
            { "Prefabs/buffer_bullet2", new[] { "UnityEngine.SpriteRenderer", "UnityEngine.TrailRenderer", "BulletLogic mPrefab=Prefabs/buffer_bullet2" } },
            { "Prefabs/bulet_hiteft2", new[] { "UnityEngine.ParticleSystem" } },
            { "Prefabs/prop_money", new[] { "Spine.Unity.SkeletonAnimation", "UnityEngine.Rigidbody2D gravityScale=0 drag=10", "UnityEngine.CircleCollider2D isTrigger=True", "DropItem" } },
            { "Prefabs/prop_box2", new[] { "Spine.Unity.SkeletonAnimation", "UnityEngine.Rigidbody2D gravityScale=0 drag=10", "UnityEngine.CircleCollider2D isTrigger=True", "DropItem" } },
            { "Prefabs/prop_bloodbox", new[] { "Spine.Unity.SkeletonAnimation", "UnityEngine.Rigidbody2D gravityScale=0 drag=10", "UnityEngine.CircleCollider2D isTrigger=True", "DropItem" } },
            { "Prefabs/prop_gun", new[] { "UnityEngine.SpriteRenderer", "UnityEngine.Rigidbody2D gravityScale=0 drag=10", "UnityEngine.CircleCollider2D isTrigger=True", "DropItem" } },
            { "Prefabs/bomb1", new[] { "UnityEngine.Rigidbody2D gravityScale=0 drag=7", "UnityEngine.PolygonCollider2D isTrigger=True", "BombLogic mBombType=BOMB_TYPE_NORMAL",
                "mBomb: Spine.Unity.SkeletonAnimation skeletonDataAsset={skeletonJSON=@spine/bomb}" } },
            { "Prefabs/bomb2", new[] { "UnityEngine.Rigidbody2D gravityScale=0 drag=7", "UnityEngine.PolygonCollider2D isTrigger=True", "BombLogic mBombType=BOMB_TYPE_ICEBOMB",
                "mBomb: Spine.Unity.SkeletonAnimation skeletonDataAsset={skeletonJSON=@spine/bomb}" } },
            { "Prefabs/CinemaView", new[] { "ixbeNex.CinemaView" } },
            { "Prefabs/UI_relifeDialog", new[] { "ixbeNex.ui_relifeDialog" } },
            { "Prefabs/UI_paused", new[] { "ixbeNex.PauseView" } },
            // the pause view's confirm dialog for a control mode: PauseView wires its buttons
            { "Prefabs/UI_ContralDialog", new string[0] },
            { "Prefabs/TrialDialog", new[] { "ixbeNex.WeaponTrialDialog" } },
            { "Prefabs/UI_MissionSuccess", new[] { "UnityEngine.AudioSource", "ixbeNex.SettlementSuccess" } },
            { "Prefabs/UI_MissionFaild", new[] { "UnityEngine.AudioSource", "ixbeNex.SettlementFaild" } },
            { "Prefabs/UI_openbox", new[] { "Spine.Unity.SkeletonGraphic" } },
            { "Prefabs/UI_equipbox 1", new[] { "ixbeNex.SellDialog" } },
            { "Prefabs/UI_GetSuipian", new[] { "ixbeNex.SuipianDialog" } },

            // endless mode
            { "Prefabs/UI_Endless", new[] { "ixbeNex.EndlessView", "EventSystem: UnityEngine.EventSystems.EventSystem" } },
            // The wave controllers release groups of monsters at their spots as their waves say
            // (the normal one each wave, past its last wave the second again; the boss one joins
            // every third wave); the map caps each wave's monsters and starts the next when they
            // are all dead. The map's script comes first for the controllers to name it (an empty
            // path is the map itself).
            { "Prefabs/mapendless", new[] { "UnityEngine.EdgeCollider2D", "MapScript mapfile= scenefile= mChangeMapFlag=null",
                "EndlessMap mWaveContralNum=1 mMonsterNumLimitInWaves=4,6,8,10 mMonsterNumLimitLoopIdx=1",
                "gate: UnityEngine.RectTransform mLocalPosition=5,0,-2", "boss: UnityEngine.RectTransform mLocalPosition=0,5,-2",
                "gate: EndLessWaveContral mEndlessMap= mLoopWaveIdx=1 waves=["
                    + "{mWaveDelta=4,mMinMonserNum=2,mMaxMonserNum=3,mMonsterDelta=1,mLoopNum=2,mDrop={mBoxId=-1},enabledMonster=[Prefabs/monster_endless]},"
                    + "{mWaveDelta=3,mMinMonserNum=3,mMaxMonserNum=4,mMonsterDelta=0.8,mLoopNum=3,mDrop={mHpRdm=10},enabledMonster=[Prefabs/monster_endless]},"
                    + "{mWaveDelta=3,mMinMonserNum=3,mMaxMonserNum=5,mMonsterDelta=0.6,mLoopNum=3,mDrop={mHpRdm=10},enabledMonster=[Prefabs/monster_endless]}]",
                "boss: EndLessWaveContral mEndlessMap= mIsBossWave=True waves=["
                    + "{mWaveDelta=5,mMinMonserNum=3,mMaxMonserNum=4,mMonsterDelta=0.5,mLoopNum=1,mDrop={mHpRdm=50},enabledMonster=[Prefabs/monster_endless]}]",
                "EndlessMap mWaveContrals=gate,boss" } },
            { "Prefabs/monster_endless", new[] { "Spine.Unity.SkeletonAnimation skeletonDataAsset={skeletonJSON=@spine/zombie}",
                "mAtkBox: monsterAtkBox", "mAtkBox: UnityEngine.BoxCollider2D isTrigger=True size=1.2,1.2",
                "Spine.Unity.SkeletonUtility", "UnityEngine.Rigidbody2D gravityScale=0",
                "UnityEngine.CircleCollider2D radius=0.3", "UnityEngine.BoxCollider2D isTrigger=True", "UnityEngine.MeshRenderer",
                "MonsterData mPrefableName=Prefabs/monster_endless mHp=20 mHpCoe=0.2 mAtk=10 mAtkCoe=0.1 mMoveSpeed=100 mDropScore=100 mDrop={mBoxId=-1}", "MonsterAi" } },
            // the monster's dot on the minimap, put back when a pooled monster wakes again
            { "Prefabs/minmap", new[] { "UnityEngine.SpriteRenderer" } },
            { "Prefabs/endlessAimTeach", new[] { "EndlessAimTeach" } },
            { "Prefabs/endless_Settlement", new[] { "UnityEngine.AudioSource", "EndlessSettlement" } },
            // The reward tiers by kills: cash, grenades, slowing grenades, grade, boxes.
            { "Prefabs/endlessReward", new[] { "EndlessReward mRewadData=["
                + "{mMinKillNum=1,mMaxKillNum=9,mCashNum=100,pj=E},{mMinKillNum=10,mMaxKillNum=29,mCashNum=300,mBomb1=1,pj=D},"
                + "{mMinKillNum=30,mMaxKillNum=59,mCashNum=600,mBomb1=2,mBomb2=1,pj=C},{mMinKillNum=60,mMaxKillNum=99,mCashNum=1000,mBomb1=2,mBomb2=2,pj=B,suipianNum=1,suipian=0},"
                + "{mMinKillNum=100,mMaxKillNum=199,mCashNum=2000,mBomb1=3,mBomb2=3,pj=A,suipianNum=1,suipian=1},{mMinKillNum=200,mMaxKillNum=100000,mCashNum=5000,mBomb1=5,mBomb2=5,pj=S,suipianNum=2,suipian=2}]" } },

            // multiplayer
            { "Prefabs/UI_MulityLaucher", new[] {
                "Launcher controlPanel=control progressLabel=lobby lobbyPanel=lobby m_List=list m_teachObject=teach", "EventSystem: UnityEngine.EventSystems.EventSystem",
                "LobbyView mProgress=lobby/progress mRoomPanel=lobby/room",
                "list: UnityEngine.UI.ScrollRect content=list/content vertical=False", "list: ScrollList mCellItemSize=180,300",
                "list: UnityEngine.RectTransform sizeDelta=1280,300 localPosition=-640,0",
                "teach: UnityEngine.GameObject mActiveSelf=False", "teach: teachInMulitiMode m_mask=teach/mask",
                // The rental prices and the ranks (junjie) that open each weapon and armour piece.
                "netdata: NetWeaponData mWeapons=["
                    + "{m_WeaponId=0,mDamage=10,mFireRate=3,mBulletNum=12,mBuletTime=1.5,mMoveSpdMole=0,mRange=5,mJunJie=0,m_price=0},"
                    + "{m_WeaponId=5,mDamage=14,mFireRate=3,mBulletNum=15,mBuletTime=1.5,mMoveSpdMole=0,mRange=5.5,mJunJie=0,m_price=300},"
                    + "{m_WeaponId=21,mDamage=12,mFireRate=3.5,mBulletNum=15,mBuletTime=1.5,mMoveSpdMole=0,mRange=5,mJunJie=0,m_price=0},"
                    + "{m_WeaponId=4,mDamage=8,mFireRate=8,mBulletNum=60,mBuletTime=3,mMoveSpdMole=-0.1,mRange=6,mJunJie=0,m_price=0},"
                    + "{m_WeaponId=20,mDamage=12,mFireRate=1.5,mBulletNum=8,mBuletTime=2.5,mMoveSpdMole=-0.05,mRange=4,mJunJie=0,m_price=0},"
                    + "{m_WeaponId=6,mDamage=9,mFireRate=8,mBulletNum=30,mBuletTime=2,mMoveSpdMole=0,mRange=6,mJunJie=0,m_price=500},"
                    + "{m_WeaponId=1,mDamage=11,mFireRate=9,mBulletNum=35,mBuletTime=2,mMoveSpdMole=0,mRange=6,mJunJie=2,m_price=900}]",
                "netdata: NetEquipData m_Equips=["
                    + "{m_EquipId=3,m_Defense=2,m_Hp=10,m_MoveSpdMole=0,mJunJie=0,m_price=0},{m_EquipId=4,m_Defense=3,m_Hp=15,m_MoveSpdMole=0,mJunJie=0,m_price=0},"
                    + "{m_EquipId=5,m_Defense=4,m_Hp=20,m_MoveSpdMole=0,mJunJie=0,m_price=200},{m_EquipId=0,m_Defense=3,m_Hp=15,m_MoveSpdMole=0,mJunJie=0,m_price=0},"
                    + "{m_EquipId=1,m_Defense=4,m_Hp=20,m_MoveSpdMole=0,mJunJie=0,m_price=0},{m_EquipId=2,m_Defense=6,m_Hp=30,m_MoveSpdMole=-0.05,mJunJie=0,m_price=300},"
                    + "{m_EquipId=6,m_Defense=1,m_Hp=5,m_MoveSpdMole=0,mJunJie=0,m_price=0},{m_EquipId=7,m_Defense=2,m_Hp=8,m_MoveSpdMole=0,mJunJie=0,m_price=0},"
                    + "{m_EquipId=22,m_Defense=2,m_Hp=8,m_MoveSpdMole=0,mJunJie=0,m_price=0},{m_EquipId=9,m_Defense=2,m_Hp=10,m_MoveSpdMole=0,mJunJie=0,m_price=0},"
                    + "{m_EquipId=11,m_Defense=3,m_Hp=12,m_MoveSpdMole=0,mJunJie=0,m_price=0},{m_EquipId=12,m_Defense=1,m_Hp=5,m_MoveSpdMole=0.05,mJunJie=0,m_price=0},"
                    + "{m_EquipId=13,m_Defense=2,m_Hp=8,m_MoveSpdMole=0.1,mJunJie=0,m_price=200}]" } },
            { "Prefabs/UI_MulityEquip", new[] { "ixbeNex.MulityEquip", "EventSystem: UnityEngine.EventSystems.EventSystem", "Canvas/ListView: UnityEngine.UI.ScrollRect content=Canvas/ListView/content vertical=False", "Canvas/ListView: ScrollList mCellItemSize=120,120",
                "Canvas/ListView: UnityEngine.RectTransform sizeDelta=600,120" } },
            { "Prefabs/ContralModeDialog", new[] { "ContralSelectedDialog" } },
            { "PlayerStateInRoom", new[] { "PhotonView", "PlayerRoomState" } },
            { "NetPlayer", new[] { "UnityEngine.GameObject tag=Player", "PhotonView", "UnityEngine.Rigidbody2D", "UnityEngine.CircleCollider2D radius=0.3",
                "Spine.Unity.SkeletonAnimation", "Evdanor.RoleControllers.NetRoleMovement m_Speed=1.5",
                "Evdanor.RoleControllers.RoleManager mHpPecent=hp m_BulletPrefab=@NetBullet", "hp: HPProgress m_tagTrans=." } },
            { "NetBullet", new[] { "PhotonView", "UnityEngine.Rigidbody2D", "UnityEngine.CircleCollider2D isTrigger=True radius=0.1", "NetBullet" } },
            { "Prefabs/net_bomb1", new[] { "UnityEngine.Rigidbody2D", "netBombLogic" } },
            { "net_prop_box2", new[] { "PhotonView", "UnityEngine.Rigidbody2D", "Spine.Unity.SkeletonAnimation", "NetDropItem" } },
            { "net_prop_bloodbox", new[] { "PhotonView", "UnityEngine.Rigidbody2D", "Spine.Unity.SkeletonAnimation", "NetDropItem mPropType=PROP_ITEM_HP" } },
            { "net_prop_money", new[] { "PhotonView", "UnityEngine.Rigidbody2D", "Spine.Unity.SkeletonAnimation", "NetDropItem mPropType=PROP_ITEM_MONEY" } },
            { "net_prop_gun", new[] { "PhotonView", "UnityEngine.Rigidbody2D", "UnityEngine.SpriteRenderer", "NetDropItem mPropType=PROP_ITEM_GUN" } },
            { "net_prop_equip", new[] { "PhotonView", "UnityEngine.Rigidbody2D", "UnityEngine.SpriteRenderer", "NetDropItem mPropType=PROP_ITEM_EQUIP" } },
            { "Prefabs/netPlayerCell", new[] { "UnityEngine.UI.Image" } },
            // The rank (junjie) badges: a sprite each.
            { "junjie/junjie0", new[] { "UnityEngine.SpriteRenderer" } }, { "junjie/junjie1", new[] { "UnityEngine.SpriteRenderer" } }, { "junjie/junjie2", new[] { "UnityEngine.SpriteRenderer" } },
            { "junjie/junjie3", new[] { "UnityEngine.SpriteRenderer" } }, { "junjie/junjie4", new[] { "UnityEngine.SpriteRenderer" } }, { "junjie/junjie5", new[] { "UnityEngine.SpriteRenderer" } },
            { "junjie/junjie6", new[] { "UnityEngine.SpriteRenderer" } }, { "junjie/junjie7", new[] { "UnityEngine.SpriteRenderer" } }, { "junjie/junjie8", new[] { "UnityEngine.SpriteRenderer" } },
            { "junjie/junjie9", new[] { "UnityEngine.SpriteRenderer" } }, { "junjie/junjie10", new[] { "UnityEngine.SpriteRenderer" } }, { "junjie/junjie11", new[] { "UnityEngine.SpriteRenderer" } },
            { "junjie/junjie12", new[] { "UnityEngine.SpriteRenderer" } }, { "junjie/junjie13", new[] { "UnityEngine.SpriteRenderer" } }, { "junjie/junjie14", new[] { "UnityEngine.SpriteRenderer" } },
            { "junjie/junjie15", new[] { "UnityEngine.SpriteRenderer" } }, { "junjie/junjie16", new[] { "UnityEngine.SpriteRenderer" } }, { "junjie/junjie17", new[] { "UnityEngine.SpriteRenderer" } },
            { "junjie/junjie18", new[] { "UnityEngine.SpriteRenderer" } },
        };

        static KeyValuePair<string, SceneObject[]> Scene(string name, params SceneObject[] objects)
        {
            return new KeyValuePair<string, SceneObject[]>(name, objects);
        }

        static Type Script(string name)
        {
            return typeof(GameObject).Assembly.GetType(name);
        }

        // Each spec is "[child/path:] Type [field=value ...]": a script on the object (or on the
        // child at that path) with the serialized values the prefab or scene gives it. The type
        // UnityEngine.GameObject stands for the object itself (tag, mActiveSelf). A value is text, a
        // number or an enum name; for a reference, the path of an object from the spec's root ("."
        // the root itself: the object, its transform or its script of the field's type, put there
        // if missing) or "@Name" for the prefab of that name; "[a,b]" is a list or array and
        // "{name=value,...}" a serializable class or struct.
        static void AddScripts(GameObject go, string[] specs, string owner)
        {
            foreach (string spec in specs)
            {
                string rest = spec;
                Transform at = go.transform;
                int colon = rest.IndexOf(':');
                int space = rest.IndexOf(' ');
                if (colon >= 0 && (space < 0 || colon < space))
                {
                    at = go.transform.Find(rest.Substring(0, colon).Trim());
                    rest = rest.Substring(colon + 1);
                }
                string[] words = rest.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Type t = Script(words[0]);
                if (t == null)
                {
                    Console.WriteLine("not built yet: " + words[0] + " (" + owner + ")");
                    continue;
                }
                object c = t == typeof(GameObject) ? at.gameObject
                    : at.gameObject.GetComponents<Component>().FirstOrDefault(x => x.GetType() == t) ?? at.gameObject.AddComponent(t);
                foreach (string setting in words.Skip(1))
                {
                    Set(c, setting, go.transform);
                }
            }
        }

        // "name=value" on a field or property of the target; a dotted name reaches into nested
        // values, a number picking an array element, as in the inspector's nested lists (e.g.
        // "df.0.m_DropGroupRdm=30,30,40").
        static void Set(object target, string setting, Transform root)
        {
            int eq = setting.IndexOf('=');
            Set(target, setting.Substring(0, eq).Split('.'), 0, setting.Substring(eq + 1), root);
        }

        static void Set(object target, string[] path, int at, string text, Transform root)
        {
            FieldInfo f = Field(target.GetType(), path[at]);
            if (f == null)
            {
                PropertyInfo p = target.GetType().GetProperty(path[at], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                p.SetValue(target, Value(text, p.PropertyType, root));
                return;
            }
            if (at == path.Length - 1)
            {
                f.SetValue(target, Value(text, f.FieldType, root));
                return;
            }
            object inner = f.GetValue(target);
            if (f.FieldType.IsArray)
            {
                int i = int.Parse(path[at + 1]);
                Array list = (Array)inner;
                if (list == null || list.Length <= i)
                {
                    Array longer = Array.CreateInstance(f.FieldType.GetElementType(), i + 1);
                    if (list != null)
                    {
                        Array.Copy(list, longer, list.Length);
                    }
                    list = longer;
                }
                object item = list.GetValue(i) ?? Activator.CreateInstance(f.FieldType.GetElementType());
                Set(item, path, at + 2, text, root);
                list.SetValue(item, i);
                inner = list;
            }
            else
            {
                inner = inner ?? Activator.CreateInstance(f.FieldType);
                Set(inner, path, at + 1, text, root);
            }
            f.SetValue(target, inner);
        }

        // A serialized field of the type or of a base type (a Transform's position lives in Transform).
        static FieldInfo Field(Type t, string name)
        {
            FieldInfo f = null;
            for (; f == null && t != null; t = t.BaseType)
            {
                f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return f;
        }

        // An inspector value: "null" for no reference; "x,y[,z]" for a vector; "[a,b]" (or plain
        // "a,b") for a list or array; "{name=value,...}" for a serializable class, struct or an
        // asset made here; "@Path" for an asset from Resources; for an object, the path of one under
        // the root ("." the root itself: the object, its transform or its component of the field's
        // type, put there if missing); otherwise text, a number or an enum name.
        static object Value(string text, Type type, Transform root)
        {
            if (text == "null" && !type.IsValueType)
            {
                return null;
            }
            if ((type == typeof(Vector2) || type == typeof(Vector3)) && !text.StartsWith("{"))
            {
                float[] v = text.Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                return type == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
            }
            Type e = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (e != null)
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (string item in text.StartsWith("[") ? Items(text) : text.Split(',').ToList())
                {
                    list.Add(Value(item, e, root));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array a = Array.CreateInstance(e, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            if (text.StartsWith("{"))
            {
                object o = Activator.CreateInstance(type, true);
                foreach (string item in Items(text))
                {
                    Set(o, item, root);
                }
                return o;
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                if (text.StartsWith("@"))
                {
                    return UnityEngine.Resources.Load(text.Substring(1), type == typeof(GameObject) ? typeof(UnityEngine.Object) : type);
                }
                Transform at = text == "." ? root : root.Find(text);
                return type == typeof(GameObject) ? at.gameObject : typeof(Transform).IsAssignableFrom(type) ? (object)at
                    : at.GetComponent(type) ?? at.gameObject.AddComponent(type);
            }
            object value = Argument(text, type);
            if (value == NoValue)
            {
                throw new FormatException(text + " is no " + type.Name);
            }
            return value;
        }

        // The items of "[a,b]" or "{a,b}": split at the commas outside inner brackets.
        static List<string> Items(string text)
        {
            List<string> items = new List<string>();
            int depth = 0, from = 1;
            for (int i = 1; i < text.Length - 1; i++)
            {
                char ch = text[i];
                depth += ch == '[' || ch == '{' ? 1 : ch == ']' || ch == '}' ? -1 : 0;
                if (ch == ',' && depth == 0)
                {
                    items.Add(text.Substring(from, i - from));
                    from = i + 1;
                }
            }
            if (text.Length > 2)
            {
                items.Add(text.Substring(from, text.Length - 1 - from));
            }
            return items;
        }

        static bool BuildScene(string name)
        {
            SceneObject[] objects = Scenes.FirstOrDefault(s => s.Key == name).Value;
            if (objects == null)
            {
                return false;
            }
            Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
            foreach (SceneObject o in objects)
            {
                int cut = o.Path.LastIndexOf('/');
                GameObject go = Placeholders.Blank(o.Path.Substring(cut + 1), false);
                if (o.Tag != null)
                {
                    go.tag = o.Tag;
                }
                if (cut >= 0)
                {
                    go.transform.SetParent(made[o.Path.Substring(0, cut)].transform, false);
                }
                else
                {
                    go.SetActive(false);
                }
                made[o.Path] = go;
            }
            // Scripts come in with their values once every object is there; then the scene wakes.
            foreach (SceneObject o in objects)
            {
                AddScripts(made[o.Path], o.Scripts, name);
            }
            foreach (SceneObject o in objects)
            {
                if (!o.Path.Contains("/"))
                {
                    made[o.Path].SetActive(true);
                }
            }
            return true;
        }

        static GameObject BuildPrefab(string path)
        {
            string[] scripts;
            if (!Prefabs.TryGetValue(path, out scripts))
            {
                return null;
            }
            GameObject go = Placeholders.Blank(System.IO.Path.GetFileName(path), true);
            AddScripts(go, scripts, path);
            return go;
        }

        // A new run in this working folder: the saved files and the level files live there.
        public static void Boot(string workDir)
        {
            Directory.CreateDirectory(workDir);
            Environment.CurrentDirectory = workDir;
            foreach (string dir in new[] { "scn", "map" })
            {
                string from = System.IO.Path.Combine(UnityEngine.Resources.Root, dir);
                if (Directory.Exists(from))
                {
                    Directory.CreateDirectory(dir);
                    foreach (string f in Directory.GetFiles(from))
                    {
                        File.Copy(f, System.IO.Path.Combine(dir, System.IO.Path.GetFileName(f)), true);
                    }
                }
            }
            EngineLoop.Reset();
            EngineLoop.SceneBuilder = BuildScene;
            UnityEngine.Resources.PrefabBuilder = BuildPrefab;
            SceneManager.BuildScenes = Scenes.Select(s => s.Key).ToArray();
            EngineLoop.StartScene(Scenes[0].Key);
        }

        // The live object at a path of names, its first part any live object of that name (the
        // newest first, so a dialog on top wins). Only objects that are there: unlike
        // Transform.Find on a placeholder, it makes no blank child.
        public static GameObject Live(string path)
        {
            string[] parts = path.Split('/');
            foreach (GameObject go in EngineLoop.AllObjects().Reverse())
            {
                Transform t = go.name == parts[0] ? go.transform : null;
                foreach (string part in parts.Skip(1))
                {
                    t = t == null ? null : Enumerable.Range(0, t.childCount).Select(t.GetChild)
                        .FirstOrDefault(c => c.name == part && c.gameObject.activeInHierarchy);
                }
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        // A click on the Button at the path, as the EventSystem sends it.
        public static bool Tap(string path)
        {
            // As in Unity, input goes on while some EventSystem is on (another takes over when the
            // current one is turned off).
            if (!EngineLoop.AllObjects().Any(g => g.activeInHierarchy && g.GetComponents<UnityEngine.EventSystems.EventSystem>().Length > 0))
            {
                Console.WriteLine("tap ignored: no EventSystem is on");
                return false;
            }
            GameObject go = Live(path);
            Button b = go == null ? null : go.GetComponents<Button>().FirstOrDefault();
            if (b == null)
            {
                Console.WriteLine("nothing to tap at " + path);
                return false;
            }
            // The EventSystem's raycast passes over a graphic that is not a raycast target (as
            // MissionDialog.keyFight makes its buttons, against a second press).
            Graphic g = b.targetGraphic ?? go.GetComponents<Graphic>().FirstOrDefault();
            string ignored = g != null && !g.raycastTarget ? "is not a raycast target" : !b.IsActive() || !b.interactable ? "is turned off" : null;
            if (ignored != null)
            {
                Console.WriteLine("tap ignored: " + path + " " + ignored);
                return false;
            }
            b.OnPointerClick(null);
            return true;
        }

        // A finger on the object at the path (a joystick): down at a screen point, dragged to
        // another, up; sent to its pointer handlers as the EventSystem sends them.
        public static bool Touch(string phase, string path, string at)
        {
            GameObject go = Live(path);
            if (go == null)
            {
                Console.WriteLine("nothing to touch at " + path);
                return false;
            }
            UnityEngine.EventSystems.PointerEventData e = new UnityEngine.EventSystems.PointerEventData(null);
            e.position = e.pressPosition = at == null ? Vector2.zero : (Vector2)Value(at, typeof(Vector2), go.transform);
            // As the EventSystem does: only to scripts that are on, an exception logged.
            foreach (Component c in go.GetComponents<Component>().Where(x => !(x is Behaviour) || ((Behaviour)x).isActiveAndEnabled))
            {
                try
                {
                    if (phase == "down" && c is UnityEngine.EventSystems.IPointerDownHandler)
                    {
                        ((UnityEngine.EventSystems.IPointerDownHandler)c).OnPointerDown(e);
                    }
                    else if (phase == "drag" && c is UnityEngine.EventSystems.IDragHandler)
                    {
                        ((UnityEngine.EventSystems.IDragHandler)c).OnDrag(e);
                    }
                    else if (phase == "up" && c is UnityEngine.EventSystems.IPointerUpHandler)
                    {
                        ((UnityEngine.EventSystems.IPointerUpHandler)c).OnPointerUp(e);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            return true;
        }

        // The host's answers, not the player's input: the native side's UnitySendMessage targets
        // (the billing's PauchesComplete, the signature, the quit, the ad SDK's events; no C#
        // calls them). The ad and Facebook result handlers are private, so the rule that a button
        // reaches only public handlers keeps them out too. A test may call them in C# itself.
        // Each is the start of a name (AdsScript.onRewardedVideo* are all the ad SDK's events).
        static readonly string[] HostAnswers = { "MianCamera.PauchesComplete", "MianCamera.Signaturestr", "MianCamera.QuitGame",
            "MianCamera.AdsComplete", "MianCamera.showInsitlAds", "AdsScript.onRewardedVideo" };

        // Runs a handler of the first live component of the type, as a button wired to it in the
        // inspector does: a public method of the script, not one of the engine's own members
        // (SendMessage, Invoke or StartCoroutine would reach any method by name), nor the host's
        // answers. It says why it refuses.
        public static object Call(string typeName, string method, params string[] args)
        {
            Type t = Script(typeName);
            string name = typeName + "." + method;
            if (HostAnswers.Any(name.StartsWith))
            {
                Console.WriteLine("call refused: " + name + " is the host's answer (billing, ads or the native side), not a player's input");
                return null;
            }
            MethodInfo[] named = t == null ? new MethodInfo[0] : t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => x.Name == method).ToArray();
            MethodInfo[] handlers = named.Where(x => x.IsPublic && !x.DeclaringType.IsAssignableFrom(typeof(MonoBehaviour))).ToArray();
            if (named.Length > 0 && handlers.Length == 0)
            {
                Console.WriteLine("call refused: " + name + " is no public handler of the script, and a button reaches only those");
                return null;
            }
            Component target = t == null ? null : EngineLoop.AllObjects().Where(g => g.activeInHierarchy)
                .Select(g => g.GetComponents<Component>().FirstOrDefault(c => t.IsInstanceOfType(c))).FirstOrDefault(c => c != null);
            if (target == null)
            {
                Console.WriteLine("no live " + typeName);
                return null;
            }
            // Of the handlers of that name, the first whose parameters the typed words make.
            MethodInfo m = null;
            object[] values = null;
            foreach (MethodInfo x in handlers.Where(x => x.GetParameters().Length == args.Length))
            {
                values = x.GetParameters().Select((p, i) => Argument(args[i], p.ParameterType)).ToArray();
                if (!values.Contains(NoValue))
                {
                    m = x;
                    break;
                }
            }
            if (m == null)
            {
                Console.WriteLine("no method " + typeName + "." + method + " for " + string.Join(" ", args));
                return null;
            }
            try
            {
                return m.Invoke(target, values);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
                return null;
            }
        }

        static readonly object NoValue = new object();

        // A typed word as a handler's argument: a value, an enum name, "x,y" for a point, the
        // path of a live object or "null"; NoValue when it makes none.
        static object Argument(string text, Type type)
        {
            try
            {
                if (text == "null" && !type.IsValueType)
                {
                    return null;
                }
                if (type == typeof(GameObject))
                {
                    return (object)Live(text) ?? NoValue;
                }
                if (type == typeof(Vector2))
                {
                    string[] xy = text.Split(',');
                    return new Vector2(float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture));
                }
                return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return NoValue;
            }
        }

        // One typed line; false when the run should end.
        public static bool Command(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return true;
            }
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "quit":
                    return false;
                case "wait":
                    EngineLoop.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    Tap(line.Trim().Substring(4).Trim());
                    EngineLoop.Frame();
                    break;
                case "down":
                case "drag":
                case "up":
                    Touch(words[0], words[1], words.Length > 2 ? words[2] : null);
                    EngineLoop.Frame();
                    break;
                case "key":
                    UnityEngine.Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    EngineLoop.Frame();
                    break;
                case "call":
                    int dot = words[1].LastIndexOf('.');
                    Call(words[1].Substring(0, dot), words[1].Substring(dot + 1), words.Skip(2).ToArray());
                    EngineLoop.Frame();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            return !UnityEngine.Application.QuitRequested;
        }

        public static void Main(string[] args)
        {
            Boot(args.Length > 0 ? args[0] : System.IO.Path.Combine(AppContext.BaseDirectory, "run"));
            string line;
            while ((line = Console.ReadLine()) != null && Command(line))
            {
            }
            Leave();
        }

        // The player leaves the game: a phone sends pause as the app goes to the background.
        public static void Leave()
        {
            EngineLoop.Broadcast("OnApplicationPause", true);
            EngineLoop.Broadcast("OnApplicationQuit", null);
        }
    }
}
