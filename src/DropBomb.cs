/*
 * A carrier object glides to mTargetPos with a DOTween move and destroys itself when that tween
 * completes. While it travels it spawns a bomb prefab every mDropDelta seconds at its own
 * position, and each bomb gets this component's damage and radius.
 */
using DG.Tweening;
using UnityEngine;

public class DropBomb : MonoBehaviour
{
    [TooltipAttribute("是否炸主角")]
    public bool mDamageRole;
    [TooltipAttribute("掉炸弹的时间间隔")]
    public float mDropDelta = 0.5f;
    [TooltipAttribute("爆炸伤害范围")]
    public float mBombRange = 3;
    [TooltipAttribute("爆炸伤害值")]
    public float mBombDamage = 100000f;
    [TooltipAttribute("移动的终点")]
    public GameObject mTargetPos;
    [TooltipAttribute("移到终点的时间")]
    public float mMoveTime = 3f;

    private float mTiming ;
	// Use this for initialization
	void Start () {
        mTiming = 0;
        gameObject.transform.DOMove(mTargetPos.transform.position, mMoveTime).OnComplete(actionEnd);

        Vector2 position = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
        Vector2 pos2 = new Vector2(mTargetPos.transform.position.x, mTargetPos.transform.position.y) - position;
        // Vector2.Angle is unsigned (0 to 180), so a downward direction is negated to make the
        // angle signed. Subtracting 180 turns the local negative x axis toward the target: a
        // target straight to the right gives angle 0 and a z rotation of -180.
        float angle = Vector2.Angle(Vector2.right, pos2);
        if (pos2.y < 0)
        {
            angle = -angle;
        }
        Vector3 rot = Vector3.zero;
        rot.z = angle-180;
        this.gameObject.transform.rotation = Quaternion.Euler(rot);
    }

    void actionEnd()
    {
        GameObject.Destroy(this.gameObject);
    }
	
	// Update is called once per frame
	void Update () {
        mTiming += Time.deltaTime;
        if (mTiming >= mDropDelta)
        {
            // Resetting to zero rather than subtracting mDropDelta throws away the time that ran
            // past the interval.
            mTiming = 0;
            GameObject bomb = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/bufferBomb1")) ;
            GameBufferItem gbi = bomb.GetComponent<GameBufferItem>();
            gbi.mDamage = this.mBombDamage;
            gbi.mDamageRadius = mBombRange;
            gbi.mActiveDistance = 1000f;
            bomb.transform.parent = this.transform.parent;
            Vector3 pos = this.transform.position;
            pos.z = -2;
            bomb.transform.position = pos;
        }
	}
}
