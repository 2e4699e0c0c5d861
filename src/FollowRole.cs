/*
 * Moves a companion after the battle hero using its own Rigidbody2D, and turns it so its local up
 * axis points at him. It picks between stopping, following and catching up by planar distance to
 * the hero. Start finds the hero by the object name held in Global and caches his transform,
 * controller and body. Update checks the global game state each frame and does nothing else until
 * the hero has first come within mActiveDis. AnimaIdx remembers which looping Spine animation is
 * set (0 standby, 1 move), so each one is set only when it changes.
 */
using Spine.Unity;
using UnityEngine;

public class FollowRole : MonoBehaviour {

    [Tooltip("与主角保持的距离")]
    public float mDisToRole = 2.0f;

    [Tooltip("被主角激活的距离")]
    public float mActiveDis = 1.5f;

    private Transform mRole;
    private playerContral mPlayer;
    private SkeletonAnimation mSpineAnimation;
    /// <summary>
    /// Latches true the first time the hero comes within mActiveDis and is never cleared, so the
    /// companion stays put until then.
    /// </summary>
    private bool isActive = false;
    private Rigidbody2D mRigidbody;
    private Rigidbody2D mRoleRigidbody;
    private int AnimaIdx = 0;


    void Start() {

        mRole = GameObject.Find(Global.mcurBattleRoleObjectName).transform;
        mPlayer = mRole.GetComponent<playerContral>();

        mRigidbody = gameObject.GetComponent<Rigidbody2D>();
        mRoleRigidbody = mRole.GetComponent<Rigidbody2D>();

        mSpineAnimation = GetComponent<SkeletonAnimation>();
        mSpineAnimation.state.SetAnimation(0, "standby", loop: true);

        // Puts the companion at a fixed depth; Update zeroes z on both positions before measuring,
        // so this offset never counts as distance.
        Vector3 pos = this.transform.position;
        pos.z = -1.1f;
        this.transform.position = pos;
        AnimaIdx = 0;
    }

    void Update() {


        // Outside the running state the companion is hidden at game end, or otherwise halted and
        // set back to standby.
        if (Global.mGameState != Game_State.Game_State_Runing) {
            if (Global.mGameState == Game_State.Game_State_end) {
                gameObject.SetActive(false);
            }
            else {
                mRigidbody.velocity = Vector2.zero;
                if (AnimaIdx != 0) {
                    AnimaIdx = 0;
                    mSpineAnimation.state.SetAnimation(0, "standby", loop: true);
                }
            }
            return;
        }

        Vector3 curPos = this.transform.position;
        Vector3 rolePos = mRole.position;
        curPos.z = 0;
        rolePos.z = 0;
        float curDis = Vector3.Distance(curPos, rolePos);
        if (!isActive) {
            if (curDis < mActiveDis) {
                isActive = true;
            }
            return;
        }

        // Beyond mDisToRole it catches up one unit faster than the hero; while he stands, his
        // mMoveSpeed is used instead, so speed 5 gives velocity 6 toward him.
        if (curDis > mDisToRole) {
            Vector3 dir = rolePos - curPos;
            Vector2 dir2d = Vector2.zero;
            dir2d.x = dir.x;
            dir2d.y = dir.y;

            float velocityMag2d = mRoleRigidbody.velocity.magnitude;
            if (velocityMag2d == 0) {
                velocityMag2d = mPlayer.mMoveSpeed;
            }
            mRigidbody.velocity = (velocityMag2d + 1) * dir2d.normalized;
            if (AnimaIdx != 1) {
                AnimaIdx = 1;
                mSpineAnimation.state.SetAnimation(0, "move", loop: true);
            }

            // Vector2.Angle is unsigned, so it is negated below the x axis, and subtracting 90
            // turns local up toward the hero; direction (0,-1) gives 90, then -90, then -180.
            float angle = Vector2.Angle(Vector2.right, dir2d.normalized);
            if (dir2d.normalized.y < 0) {
                angle = -angle;
            }
            angle -= 90;
            Vector3 euler = Vector3.zero;
            euler.z = angle;
            this.transform.rotation = Quaternion.Euler(euler);
            return;
        }

        // Between half of mDisToRole and mDisToRole it matches the hero's speed, or mMoveSpeed
        // minus one while he stands; with the default 2, this band runs from 1 to 2 units.
        if (curDis > mDisToRole / 2.0f) {
            Vector3 dir = rolePos - curPos;
            Vector2 dir2d = Vector2.zero;
            dir2d.x = dir.x;
            dir2d.y = dir.y;

            float velocityMag2d = mRoleRigidbody.velocity.magnitude;
            if (velocityMag2d == 0) {
                velocityMag2d = mPlayer.mMoveSpeed - 1;
            }
            mRigidbody.velocity = velocityMag2d * dir2d.normalized;
            if (AnimaIdx != 1) {
                AnimaIdx = 1;
                mSpineAnimation.state.SetAnimation(0, "move", loop: true);
            }

            float angle = Vector2.Angle(Vector2.right, dir2d.normalized);
            if (dir2d.normalized.y < 0) {
                angle = -angle;
            }
            angle -= 90;
            Vector3 euler = Vector3.zero;
            euler.z = angle;
            this.transform.rotation = Quaternion.Euler(euler);
            return;
        }

        // Within half of mDisToRole it stops, but it drops to standby only once the hero stops;
        // while he moves, it keeps turning toward him in place.
        mRigidbody.velocity = Vector2.zero;

        float velocityMag2d1 = mRoleRigidbody.velocity.magnitude;
        if (AnimaIdx != 0 && velocityMag2d1 == 0) {
            AnimaIdx = 0;
            mSpineAnimation.state.SetAnimation(0, "standby", loop: true);
        }
        else if (velocityMag2d1 != 0) {
            Vector3 dir = rolePos - curPos;
            Vector2 dir2d = Vector2.zero;
            dir2d.x = dir.x;
            dir2d.y = dir.y;

            float angle = Vector2.Angle(Vector2.right, dir2d.normalized);
            if (dir2d.normalized.y < 0) {
                angle = -angle;
            }
            angle -= 90;
            Vector3 euler = Vector3.zero;
            euler.z = angle;
            this.transform.rotation = Quaternion.Euler(euler);
        }

    }

    //end class
}
