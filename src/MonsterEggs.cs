/*
 * A stationary, destructible spawner. It waits until the battle role comes within activeDis, then
 * spawns waves from mmonsterList, one prefab every monsterDelta seconds, with mWaveDelta seconds
 * between the end of one wave and the start of the next. It registers itself in the parent
 * MapScript's mmonstereggs on Start and on re-enable. Damage comes through excuteDamage or
 * excuteDamageWithDelay, and each hit flashes the skeleton red for 0.1 seconds. At zero hit points
 * it plays "bomb", raises an achievement count and unregisters itself. Nothing advances unless the
 * game state is running and the camera state is normal.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class MonsterEggs : BaseScript
{

        [Tooltip("总血量")]
        public float mHp;
        private float mCurHp;
        private SkeletonAnimation mAnimation;

        [Tooltip("每一波出现的时间间隔")]
        public float mWaveDelta;
        private float mWaveTime;
        [Tooltip("每只怪物出现的时间间隔")]
        public float monsterDelta;
        private float monsterTime;
        private bool callMonster;
        [Tooltip("每一波出现的怪物的预制体名称")]
        public List<string> mmonsterList = new List<string>();

        [Tooltip("激活的触发距离")]
        public float activeDis;

        private bool isActive = false;
        private GameObject mRole;
        private int callMonsterIdx;

        [HideInInspector]
        public bool misDie;

        [Tooltip("被子弹攻击的音效")]
        public AudioClip mHitedAudio;
        [Tooltip("被打爆的音效")]
        public AudioClip mDestroyAudio;

        private AudioSource mAudioSource;

        [Tooltip("怪物等级")]
        public int monsterLevel;
        [Tooltip("血量为0时不销毁")]
        public bool m_DonotDestory;

        public float curHp
        {
                get
                {
                        return mCurHp;
                }
        }
        /// <summary>
        /// Needs an AudioSource on Camera.main, a SkeletonAnimation and a BoxCollider2D here, and a
        /// MapScript on the parent. The collider starts disabled, so nothing can hit the egg before
        /// activation.
        /// </summary>
        void Start()
        {
                mAudioSource = Camera.main.GetComponent<AudioSource>();
                mAnimation = GetComponent<SkeletonAnimation>();
                mCurHp = mHp;
                mAnimation.state.SetAnimation(0, "standby", true);
                mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
                GetComponent<BoxCollider2D>().enabled = false;
                mMapScript = transform.parent.GetComponent<MapScript>();
                mMapScript.mmonstereggs.Add(this);
        }

        /// <summary>
        /// Resets the egg for reuse after the m_DonotDestory path deactivates it.
        /// </summary>
        private void OnEnable()
        {
                mCurHp = mHp;
                isActive = false;
                misDie = false;
                if (mAnimation != null)
                {
                        mAnimation.state.SetAnimation(0, "standby", true);
                }
                // On the very first enable Start has not run yet, so mMapScript is null and Start
                // does the registration. Contains stops a duplicate entry on later enables.
                if (mMapScript!=null&&!mMapScript.mmonstereggs.Contains(this))
                {
                        mMapScript.mmonstereggs.Add(this);
                }
        }

        private MapScript mMapScript;
        // Update is called once per frame
        void Update()
        {
                if (Global.mGameState != Game_State.Game_State_Runing || Global.mCameraState != Camera_state.Camera_state_normal)
                {
                        return;
                }
                base.Update();

                // Activation is one-way until OnEnable resets isActive.
                if (!isActive)
                {
                        if (Vector2.Distance(mRole.transform.position, gameObject.transform.position) <= activeDis)
                        {
                                GetComponent<BoxCollider2D>().enabled = true;
                                isActive = true;

                                // Presetting the wave timer to its interval starts the first wave
                                // on the next frame instead of after a full mWaveDelta.
                                mWaveTime = mWaveDelta;
                        }
                        return;
                }

                // -1 means no hit flash is running. showDamageEft sets it to 0, and after 0.1
                // seconds the color goes back to white.
                if (mDamageTime >= 0)
                {
                        mDamageTime += Time.deltaTime;
                        if (mDamageTime > 0.1f)
                        {
                                mAnimation.skeleton.SetColor(Color.white);
                                mDamageTime = -1;
                        }
                }
                // The wave timer only runs while no wave is spawning, so the interval is measured
                // from when the last monster of the previous wave appeared.
                if (!callMonster)
                {
                        mWaveTime += Time.deltaTime;
                        if (mWaveTime >= mWaveDelta)
                        {
                                callMonster = true;
                                mWaveTime = 0;

                                callMonsterIdx = 0;
                                // Presetting monsterTime makes the first monster of a wave appear
                                // on that same frame's check.
                                monsterTime = monsterDelta;
                        }
                }
                if (callMonster)
                {
                        monsterTime += Time.deltaTime;
                        if (monsterTime >= monsterDelta)
                        {
                                monsterTime = 0;

                                // The prefab is loaded by its Resources path on every spawn and
                                // placed under the egg's parent at the egg's position.
                                GameObject newItem = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(mmonsterList[callMonsterIdx]));

                                newItem.transform.parent = transform.parent;
                                newItem.transform.position = transform.position;


                                MonsterData monsterData = newItem.GetComponent<MonsterData>();
                                newItem.GetComponent<MonsterAi>().wakeUp();
                                monsterData.mLevel = monsterLevel;
                                callMonsterIdx += 1;
                        }
                        if (callMonsterIdx >= mmonsterList.Count)
                        {
                                callMonster = false;
                        }
                }
        }

        /// <summary>
        /// Hit points drop at once, but showDamageEft, which plays the hit effect and checks for
        /// death, is handed to CallBackDelay along with delay.
        /// </summary>
        public void excuteDamageWithDelay(float damge, float delay)
        {
                if (!isActive)
                {
                        return;
                }
                if (misDie)
                {
                        return;
                }
                if (Global.mGameState != Game_State.Game_State_Runing || Global.mCameraState != Camera_state.Camera_state_normal)
                {
                        return;
                }
                mCurHp -= damge;
                CallBackDelay(delay, showDamageEft);
        }

        public void excuteDamage(float damge)
        {
                if (!isActive)
                {
                        return;
                }
                if (misDie)
                {
                        return;
                }
                if (Global.mGameState != Game_State.Game_State_Runing || Global.mCameraState != Camera_state.Camera_state_normal)
                {
                        return;
                }
                mCurHp -= damge;
                showDamageEft();
        }
        private float mDamageTime = -1;
        /// <summary>
        /// Death is checked after every hit. misDie is set first, so both damage methods ignore any
        /// later hits.
        /// </summary>
        private void showDamageEft()
        {
                if (mHitedAudio != null)
                {
                        lormeRel.AudioManager.playAudio(mAudioSource, mHitedAudio);
                }
                mDamageTime = 0;
                if (mCurHp <= 0)
                {
                        misDie = true;
                        if (mDestroyAudio != null)
                        {
                                lormeRel.AudioManager.playAudio(mAudioSource, mDestroyAudio);
                        }
                        Vector3 pos = transform.position;
                        pos.z = -0.1f;
                        transform.position = pos;
                        mAnimation.skeleton.SetColor(Color.white);
                        GetComponent<BoxCollider2D>().enabled = false;
                        mAnimation.state.SetAnimation(0, "bomb", false);
                        // The normal path keeps the object for 5 seconds so "bomb" can play, and
                        // disables this script so Update stops. With m_DonotDestory the object is
                        // deactivated at once, and OnEnable restores it later.
                        if (!m_DonotDestory)
                        {
                                GameObject.Destroy(gameObject, 5);
                                this.enabled = false;
                        }
                        else
                        {
                                gameObject.SetActive(false);

                        }
                        // The achievement counter is read and written back plus one.
                        lormeRel.PlayerData.setAvhiveValue((int)AchiveType.HIT_DROP_SHELLS,
                        lormeRel.PlayerData.getAchiveValues((int)AchiveType.HIT_DROP_SHELLS) + 1);

                        clearTimeCounter();
                        mMapScript.mmonstereggs.Remove(this);
                }
                else
                {
                        mAnimation.skeleton.SetColor(Color.red);
                }
        }
}
