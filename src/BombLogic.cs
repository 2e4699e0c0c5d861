/*
 * Runs a thrown bomb's fuse, explosion and area damage. Update counts mDelta down: while it is
 * above 0.6 it shrinks the bomb sprite and turns on the trigger collider, and when it reaches zero
 * it starts the one-shot explosion animation and removes the bomb's physics. The trigger callbacks
 * keep lists of the monsters and turrets that are inside the collider. The animation's "attacking"
 * event damages whatever is listed at that moment, and the end of the animation destroys mBomb.
 */
using UnityEngine;
using System.Collections.Generic;


public class BombLogic : BaseScript
{
    GameObject mRole;
    public GameObject mBomb;

    //需要帧动画
    Spine.Unity.SkeletonAnimation skeletonAnimation;
    /// <summary>
    /// Fuse time in seconds, counted down by Update. From the default 1.0, the shrink phase covers
    /// the first 0.4 s.
    /// </summary>
    public float mDelta = 1.0f;

    /// <summary>
    /// Set once the explosion starts, so the explosion block in Update runs only once.
    /// </summary>
    bool mIsbomb;

    public enum BOMB_TYPE{
        BOMB_TYPE_NORMAL = 1,
        BOMB_TYPE_ICEBOMB = 2
    }

    public BOMB_TYPE mBombType;

    /// <summary>
    /// Monsters that entered the trigger while active and have not left yet. OnTriggerEnter2D fills
    /// it, and it is read when the explosion event fires.
    /// </summary>
    List<GameObject> attackedMonster;

    List<GameObject> attackedTurret;

    // Use this for initialization
    private void Awake()
    {
        // Awake needs mBomb assigned in the inspector. The standby animation loops until the fuse
        // ends.
        skeletonAnimation = mBomb.GetComponent<Spine.Unity.SkeletonAnimation>();
        skeletonAnimation.state.SetAnimation(0, "standby", true);

        attackedMonster = new List<GameObject>();

        attackedTurret = new List<GameObject>();
    }
    void Start ()
    {
        // The trigger stays off until the first Update, so nothing is collected before the fuse
        // starts running.
        gameObject.GetComponent<PolygonCollider2D>().enabled = false;

        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
        // The first Update frame overwrites this through the shrink formula.
        mBomb.transform.localScale = new Vector3(2, 2, 2); 

       
    }

    // Update is called once per frame
    public void Update()
    {
        mDelta -= Time.deltaTime;

        if (mDelta > 0.6f)
        {
            Vector3 sc = mBomb.transform.localScale;
            // Scale falls linearly from 1.5 at mDelta 1.0 to 1.0 at mDelta 0.6. For example,
            // mDelta 0.8 gives 1 + 0.5*0.2/0.4 = 1.25. Between 0.6 and 0 the scale stays as it was
            // last set.
            sc.x = 1+0.5f*(mDelta - 0.6f) / 0.4f;
            sc.y = 1+0.5f*(mDelta - 0.6f) / 0.4f;
            sc.z = 1+0.5f*(mDelta - 0.6f) / 0.4f;
            mBomb.transform.localScale = sc;

            gameObject.GetComponent<PolygonCollider2D>().enabled = true;
        }else if(!mIsbomb && mDelta<=0)
        {
            //爆炸开始
            mIsbomb = true;

            //加上动画
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "bomb", false);
            // No damage is applied here. Damage comes from bombEvent on the animation's events,
            // and bombCompelte removes the bomb object when the clip finishes.
            skeletonAnimation.state.Complete += bombCompelte;
            skeletonAnimation.state.Event += bombEvent;
            //刚体销毁
            Rigidbody2D r2d = mBomb.GetComponent<Rigidbody2D>();
            BoxCollider2D bc = mBomb.GetComponent<BoxCollider2D>();
            // Removing the body and the box collider stops the bomb moving and colliding while it
            // explodes.
            Destroy(r2d);
            Destroy(bc);

            //播放声音
            Camera.main.SendMessage("playeSound", "explode_grenade1");
        }
    }

    /// <summary>
    /// 炸弹动画播放完成
    /// </summary>
    /// <param name="entry"></param>
    private void bombCompelte(Spine.TrackEntry entry)
    {
        // Guards against mBomb having already been destroyed.
        if (mBomb == null)
        {
            return;
        }

        Destroy(mBomb);
    }

    /// <summary>
    /// 爆炸动画事件
    /// </summary>
    /// <param name="entry"></param>
    /// <param name="e"></param>
    private void bombEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        // All damage happens at this event and uses whoever is in the lists at that moment.
        if(e.data.name == "attacking")
        {
            //播放相机震动
            Camera.main.SendMessage("shake",6.0f);

            for (int i = 0; i < attackedMonster.Count; i++)
            {

                    

                // Destroyed monsters leave null entries, and these are skipped.
                if (attackedMonster[i] == null)
                {

                    continue;
                }

                MonsterAi monsterAi = attackedMonster[i].GetComponent<MonsterAi>();
                // Monsters that are no longer active take no damage.
                if(monsterAi.monsterState == MONSTER_STATE.MONSTER_STATE_ACTIVE)
                {

                    if (mBombType == BOMB_TYPE.BOMB_TYPE_ICEBOMB)
                        {

                        //霜冻状态持续5秒，减速效果
                        monsterAi.mSpeedMole = 0.5f;
                        monsterAi.mSpeedMoleTime = 5f;

                        //冰冻一下额外伤害
                        monsterAi.excuteDamage(400, false);

                        // A child named "iceeft" means the frost effect is already showing, so a
                        // second one is not stacked on top.
                        if (monsterAi.transform.Find("iceeft") != null)
                        {

                        }
                        else
                        {
                            GameObject iceffect = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/hurt_bomb2"));
                            iceffect.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationState.SetAnimation(0, "animation", true);
                            iceffect.name = "iceeft";
                            iceffect.transform.parent = monsterAi.transform;
                            iceffect.transform.localPosition = new Vector3(0, 0, -0.1f);
                            // The effect lives 5 seconds, the same as the slow duration set above.
                            GameObject.Destroy(iceffect, 5);
                            
                        }
                    }
                    else
                    {
                        //根据炸弹爆炸的距离来计算伤害大小
                        Vector2 bombPosition = transform.position;
                        Vector2 monsterPosition = monsterAi.transform.position;
                        float distance = Vector2.Distance(bombPosition, monsterPosition);

                        // Damage falls linearly with distance: 1500 at the centre, 1150 at 0.75
                        // units and 800 at 1.5 units.
                        float demage = 800f + 700f * (1.5f - distance) / 1.5f;

                        //为了适合新手引导
                        if (lormeRel.PlayerData.OpenedLevel==0)
                        {
                            // While no level is opened, a fixed 400 replaces the distance formula.
                            demage = 400f;
                        }
                        monsterAi.excuteDamage(demage,false);

                        

                    }
                }

                //怪物死亡计算成就
                if (monsterAi.monsterState==MONSTER_STATE.MONSTER_STATE_DETH)
                {
                    // This check runs for every non-null listed monster after the damage step,
                    // including monsters that were skipped because they were not active.
                    lormeRel.PlayerData.setAvhiveValue(7, lormeRel.PlayerData.getAchiveValues(7) + 1);
                }


            }

            for (int i = 0; i < attackedTurret.Count; i++)
            {                  

                if (attackedTurret[i] == null)
                {
                    continue;
                }

                //需要开火的炮台也受伤
                Turret monsterAi = attackedTurret[i].GetComponent<Turret>();
                if (mBombType == BOMB_TYPE.BOMB_TYPE_ICEBOMB)
                {
                    // The ice bomb deals a flat 400 to turrets and applies no slow.
                    monsterAi.excuteDamage(400);
                }
                else
                {
                    //计算伤害大小
                    Vector2 bombPosition = transform.position;
                    Vector2 turretPosition = monsterAi.transform.position;
                    float distance = Vector2.Distance(bombPosition, turretPosition);

                    //炸弹装置对炮台的伤害比怪小
                    float demage = 700f * (1.5f - distance) / 1.5f;
                    monsterAi.excuteDamage(demage);
                }
                    



            }
        }

        
    }


    //对于那些镶嵌在墙上的物体，比如炮台，本该设置到新的图层，不需要和炸弹产生触碰事件
    //但是为了方便调试，就任由怪物撞到炮台了，炮台多少有点倒霉
    public void OnTriggerExit2D(Collider2D other)
    {
        // Only the trigger colliders of monsters count, which matches the rule in
        // OnTriggerEnter2D.
        if (other.gameObject.CompareTag("monster") && other.isTrigger)
        {
            attackedMonster.Remove(other.gameObject);
        }else if (other.gameObject.CompareTag("turret"))
        {
            // List.Remove drops only the first matching entry.
            attackedTurret.Remove(other.gameObject);
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("monster")&&other.isTrigger)
        {
            // A monster is listed only if it is active when it enters. Its state is not checked
            // again until the explosion event.
            if(other.gameObject.GetComponent<MonsterAi>().monsterState == MONSTER_STATE.MONSTER_STATE_ACTIVE)
                attackedMonster.Add(other.gameObject);
        }else if (other.gameObject.CompareTag("turret"))
        {
            // Turrets are added on every entry, with no check for duplicates.
            attackedTurret.Add(other.gameObject);
        }
    }


}
