/*
 * Controls a pooled bullet that is tweened to its end point rather than moved by physics, and is
 * drawn with a trail. A shooter calls reset, then MovetTo or ScaleXToZero. Both tweens end in
 * compelteMove, which plays the hit particle, hides the sprite and calls recyle after
 * waiteForRecy. recyle returns the object to BulletPool under mPrefab, or destroys it; if
 * mEnableShootChildren is set, it first fires six child bullets in a ring. Each bullet owns a
 * separate hit-effect instance, created in Awake and destroyed in OnDestroy, and shootChildren
 * places each child's effect at its ray hit.
 */
using UnityEngine;
using DG.Tweening;
using lormeRel;
public class BulletLogic : BaseScript
{
    //是否需要回收至对象池还是直接销毁
    public bool mNeedRecycle = true;
    //预制体的名字
    public string mPrefab;

    //运动时间计时器
    private float mTimeCount;

    //击中之后的粒子特效
    public GameObject mHitEft;
    private ParticleSystem mHitParticle;

    private TrailRenderer mTrender;
    private SpriteRenderer mSpRender;

    private bool showeft = true;
    [HideInInspector]
    /// <summary>
    /// 回收后要等待多长时间才让子弹消失
    /// </summary>
    public float waiteForRecy = 0.3f;

    [HideInInspector]
    public bool mEnableShootChildren;

    // Use this for initialization
    void Awake()
    {
        mTimeCount = 0;
        //击中之后的粒子特效
        if (mHitEft == null)
        {
            // The effect is a separate scene object, not a child, which lets shootChildren move it
            // to a hit point.
            mHitEft = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/bulet_hiteft2"));
        }
        else
        {
            mHitEft = GameObject.Instantiate(mHitEft);
        }

        mHitParticle = mHitEft.GetComponent<ParticleSystem>();
        mHitParticle.Stop();

        mTrender = gameObject.GetComponent<TrailRenderer>();
        mTrender.enabled = false;
        mTrender.Clear();

        mSpRender = gameObject.GetComponent<SpriteRenderer>();

        //一开始时是看不见拖尾的
        Color c0 = mTrender.endColor;
        // With alpha 0 at the end colour, the trail fades out toward its tail.
        c0.a = 0;
        mTrender.endColor = c0;
    }

    void OnDisable()
    {
        // Stops the effect when the pooled bullet is deactivated.
        if (mHitParticle != null)
        {
            mHitParticle.Stop();
        }
    }

    void OnDestroy()
    {
        // The hit effect is not a child, so it has to be destroyed along with the bullet.
        if (mHitEft != null)
        {
            Destroy(mHitEft);
        }


    }


    /// <summary>
    /// 子弹是怎么运作的，这个函数就有着怎样的操作
    /// </summary>
    public void reset(float delay = 0.0f)
    {


        //排除幽灵子弹，一定要让子弹激活
        if (gameObject.activeSelf == false)
        {
            // A pooled bullet may come back inactive, and the tween and trail need the object
            // active.
            gameObject.SetActive(true);
        }


        // Without this, a previous setEftVisiavle(false) would carry over to the next shot.
        showeft = true;

        // Recreates the hit effect and the trail setup when their references are missing.
        if (mHitEft == null)
        {
            mHitEft = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/bulet_hiteft2"));
            mHitParticle = mHitEft.GetComponent<ParticleSystem>();
            mHitParticle.Stop();
        }

        if (mTrender == null)
        {
            mTrender = gameObject.GetComponent<TrailRenderer>();
            mTrender.enabled = false;

            Color c0 = mTrender.endColor;
            c0.a = 0;
            mTrender.endColor = c0;
        }
        // Clearing here stops the trail from streaking from the bullet's last position.
        mTrender.Clear();

    }

    private void resetDely()
    {
        // Called halfway through ScaleXToZero, so the particle starts before the squash ends.
        mHitParticle.Play();
        mTimeCount = 0;
    }

    public void setEftVisiavle(bool visiable)
    {
        if (visiable)
        {
            mHitParticle.Play();
            showeft = true;
        }
        else
        {
            mHitParticle.Stop();
            // compelteMove reads showeft, so hiding here also skips the particle at the end of the
            // move.
            showeft = false;
        }
    }
    //这个函数是真·挪动子弹的函数
    /// <param name="targetpos">挪动到哪里</param>
    /// <param name="time">挪动多久捏</param>
    /// <param name="delay">延迟多久开始挪动</param>
    public void MovetTo(Vector2 targetpos, float time, float delay = 0.0f)
    {
        Vector3 target = Vector3.zero;
        target.x = targetpos.x;
        target.y = targetpos.y;
        // Keeps the current z, so only x and y are tweened.
        target.z = transform.position.z;
        var ret = transform.DOMove(target, time, false);
        // A linear ease gives constant speed, so the delayed damage that shootChildren computes as
        // distance / speed lines up with the bullet's arrival.
        ret.SetEase(Ease.Linear);
        ret.OnComplete(compelteMove);

        mTrender.Clear();//清除上一次的拖尾
        if (delay > 0)
        {
            //如果需要延迟，就延时显示拖尾。
            ret.SetDelay(delay);


            // The trail and sprite appear only when the delayed tween starts, so the bullet is not
            // seen waiting at its start point.
            CallBackDelay(delay, showTrailDelay);
        }
        else
        {
            //如果不需要延迟就直接显示拖尾
            mTrender.enabled = true;
            if (mSpRender != null)
            {
                mSpRender.enabled = true;
            }
        }
    }

    /// <summary>
    /// 延时显示拖尾
    /// </summary>
    private void showTrailDelay()
    {
        mTrender.enabled = true;
        if (mSpRender != null)
        {
            mSpRender.enabled = true;
        }
    }

    /// <summary>
    /// x轴压缩到0；
    /// </summary>
    /// <param name="time"></param>
    /// <param name="delay"></param>
    public void ScaleXToZero(float time = 0.08f, float delay = 0f)
    {
        // The squash ends in compelteMove just as a move does, so the bullet is recycled the same
        // way.
        var ret = transform.DOScaleX(0, time);
        ret.OnComplete(compelteMove);
        if (delay > 0)
        {
            ret.SetDelay(delay);
        }

        // With the default 0.08 s, the hit particle starts at 0.04 s.
        CallBackDelay(time / 2, resetDely);
    }


    //子弹移动结束，SetActive为false，子弹结束生命周期。
    private void compelteMove()
    {

        if (showeft == true)
        {
            mHitParticle.Play();
        }

        if (mSpRender != null)
        {
            mSpRender.enabled = false;
        }

        if (waiteForRecy <= 0.0f)
        {
            // With waiteForRecy at 0, recyle runs immediately inside the tween callback.
            recyle();
        }
        else
        {
            CallBackDelay(waiteForRecy, recyle);
        }


        // The particle stops 0.2 s after arrival, before the recycle at the default 0.3 s.
        CallBackDelay(0.2f, stopParticle);

    }
    //停止粒子播放。
    void stopParticle()
    {
        mHitParticle.Stop();


    }

    //回收子弹。
    private void recyle()
    {
        if (mEnableShootChildren)
        {

            // Cleared before shooting, so later recycles of this object do not fire the burst
            // again.
            mEnableShootChildren = false;
            shootChildren();
        }

        mTrender.Clear();

        if (mTrender != null)
        {
            mTrender.enabled = false;
        }

        if (mSpRender != null)
        {
            mSpRender.enabled = false;
        }

        if (mNeedRecycle)
        {
            // Returned to the pool under mPrefab. The per-shot setup then comes from reset.
            BulletPool.getInstance().RecycleBullet(gameObject, mPrefab);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        base.Update();
    }

    /// <summary>
    /// 射击子弹
    /// </summary>
    private void shootChildren()
    {
        //计算墙壁碰撞射线

        //初速度越快，子弹在拖动的画面看起来越像条线丝，没有爆炸的效果。
        float shootSpeed = 10f;

        //先射出六根子弹
        int mask = LayerMask.GetMask("maplayer", "door", "turret", "egg", "monsterlayer");

        // Six rays at 0, 60, ..., 300 degrees form an even ring around the bullet's position.
        for (int i = 0; i < 6; i++)
        {

            Vector3 rotation = transform.rotation.eulerAngles;
            //计算射线的方向
            float drection_y = Mathf.Sin(i * 60 * Mathf.Deg2Rad);

            float drection_x = Mathf.Cos(i * 60 * Mathf.Deg2Rad);
            Vector2 send_point = transform.position;
            Vector2 direction = Vector2.zero;
            direction.x = drection_x;
            direction.y = drection_y;
            // The mask limits hits to the listed layers. Physics2D.RaycastAll returns hits ordered
            // by distance, so the loop meets the nearest collider first and stops at the first
            // blocking one.
            RaycastHit2D[] rs = Physics2D.RaycastAll(send_point, direction, 30f, mask);

            //实例化两部分，撞上墙壁的子弹小火花
            GameObject childbullt = BulletPool.getInstance().GetBullet("Prefabs/buffer_bullet2");
            Vector3 rot1 = Vector3.zero;
            rot1.z = i * 60;
            childbullt.transform.rotation = Quaternion.Euler(rot1);//设置方向
            BulletLogic bl = childbullt.GetComponent<BulletLogic>();
            bl.reset(0);

            //子弹飞行的距离和终点
            float distance = 0f;
            Vector2 hitPoint = Vector2.zero;

            foreach (RaycastHit2D r in rs)
            {
                // A wall stops the ray at the hit point and takes no damage.
                if (r.collider.CompareTag("map"))
                {
                    distance = r.distance;
                    //创建火花，设置位置为射线碰撞点
                    bl.mHitEft.transform.position = r.point;
                    Vector3 p = bl.mHitEft.transform.position;
                    p.z = -2.1f;
                    bl.mHitEft.transform.position = p;
                    hitPoint = r.point;
                    break;
                }
                else if (r.collider.CompareTag("door"))
                {
                    // The extra 0.1 only lengthens the travel time; the end point stays at the
                    // hit. For example, a door 3 units away gives 3.1 / 10 = 0.31 s.
                    distance = r.distance + 0.1f;
                    //创建火花，设置位置为射线碰撞点
                    bl.mHitEft.transform.position = r.point;
                    Vector3 p = bl.mHitEft.transform.position;
                    p.z = -2.1f;
                    bl.mHitEft.transform.position = p;
                    hitPoint = r.point;
                    DoorLogic dorlog = r.rigidbody.gameObject.GetComponent<DoorLogic>();

                    // Only these two door types take damage from the burst.
                    if (dorlog.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE ||
                        dorlog.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)
                    {
                        //破坏门(仅仅可以触发的)
                        dorlog.excuteDamage(Global.mBuffer2ChildBulletDamage, false);
                    }


                    break;
                }
                else if (r.collider.CompareTag("explosive"))
                {
                    // The explosive's damage is delayed by r.distance / shootSpeed, the child's
                    // travel time. For example, a target 5 units away is hit after 0.5 s.
                    distance = r.distance + 0.1f;
                    //创建火花，设置位置为射线碰撞点
                    bl.mHitEft.transform.position = r.point;
                    Vector3 p = bl.mHitEft.transform.position;
                    p.z = -2.1f;
                    bl.mHitEft.transform.position = p;
                    hitPoint = r.point;

                    //伤害通过延迟去触发
                    r.rigidbody.gameObject.GetComponent<Spine.Unity.SkeletonUtility>()
                        .boneRoot.Find("root").GetComponentInChildren<explosivesLogic>().excuteDamageWithDelay(Global.mBuffer2ChildBulletDamage
                        , r.distance/shootSpeed);
                    break;
                }
                else if (r.collider.CompareTag("turret"))
                {
                    distance = r.distance + 0.1f;
                    //创建火花，设置位置为射线碰撞点
                    bl.mHitEft.transform.position = r.point;
                    Vector3 p = bl.mHitEft.transform.position;
                    p.z = -2.1f;
                    bl.mHitEft.transform.position = p;
                    hitPoint = r.point;
                    // Turret damage is applied at once, unlike the delayed damage for explosives,
                    // eggs and monsters.
                    r.rigidbody.gameObject.GetComponent<Turret>().excuteDamage(Global.mBuffer2ChildBulletDamage);
                    break;
                }
                else if (r.collider.CompareTag("egg"))
                {
                    distance = r.distance + 0.1f;
                    //创建火花，设置位置为射线碰撞点
                    bl.mHitEft.transform.position = r.point;
                    Vector3 p = bl.mHitEft.transform.position;
                    p.z = -2.1f;
                    bl.mHitEft.transform.position = p;
                    hitPoint = r.point;
                    r.collider.gameObject.GetComponent<MonsterEggs>().excuteDamageWithDelay(Global.mBuffer2ChildBulletDamage, r.distance / shootSpeed);
                    break;
                }
                else if (r.collider.CompareTag("monster"))
                {
                    // Only the trigger colliders of monsters count. Monsters do not stop the ray,
                    // so every monster before the first blocking hit is damaged.
                    if (r.collider.isTrigger)
                    {
                        r.rigidbody.gameObject.GetComponent<MonsterAi>().excuteDamageWithDelay(Global.mBuffer2ChildBulletDamage, r.distance/shootSpeed);
                    }
                }
            }



            Vector3 s1 = Vector3.zero;
            // A zero delay makes each child recycle as soon as it arrives.
            bl.waiteForRecy = 0.0f;
            s1.x = send_point.x;
            s1.y = send_point.y;
            // Children fly at z -0.5, while the hit effects sit at -2.1 and the burst effect at
            // -2.5.
            s1.z = -0.5f;
            childbullt.transform.position = s1;
            // Gives a constant 10 units per second; for example, 6 units takes 0.6 s.
            float time = distance / shootSpeed;
            bl.waiteForRecy = 0.0f;
            bl.MovetTo(hitPoint, time);
            Vector3 r1 = childbullt.transform.eulerAngles;
            // Turns the child's hit effect to face along its flight direction.
            bl.mHitEft.transform.rotation = Quaternion.Euler(r1);
        }


        //爆炸瞬发特效
        GameObject eft = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/bufferbulleteft"));
        Vector3 eftw = transform.position;
        eftw.z = -2.5f;
        eft.transform.position = eftw;
        // The burst effect is removed after 0.733 s.
        Destroy(eft, 0.733f);


        Camera.main.SendMessage("playeSound", "buffer2_brust");


    }


}
