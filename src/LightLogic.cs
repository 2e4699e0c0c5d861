/*
 * Moves this object to the spot where a beam from the role meets the map. On each frame that the
 * role's rigidbody moves or its z rotation changes, a ray is cast from the role's position. Its
 * direction is the role's rotation plus the chosen facing, and the object jumps to the first hit
 * tagged "map". Start must run before Update, because it caches the rigidbody and the starting
 * angle that Update compares against.
 */
using UnityEngine;
using DG.Tweening;

//手电筒光照物体的逻辑
public class LightLogic : MonoBehaviour {


    //手电筒所指向的对象舞功能层
    public GameObject mRole;

    //角色的碰撞体
    private Rigidbody2D mRoleRbd;



    /// <summary>
    /// Z rotation seen on the previous frame, so Update can tell that the role turned even when it
    /// has no velocity.
    /// </summary>
    private float mLastRoleAngle;

    //手电筒的朝向
    public LightDir mDir=LightDir.LightDir_FRONT;
    /// <summary>
    /// Each facing becomes an angle offset in Update.
    /// </summary>
    public enum LightDir
    {
        LightDir_FRONT=0,
        LightDir_LEFT,
        LightDir_RIGTH,
    }
	// Use this for initialization
	void Start () {
        mRoleRbd = mRole.GetComponent<Rigidbody2D>();
        mLastRoleAngle = mRole.transform.rotation.eulerAngles.z;
    }

    public void setRole(GameObject obj)
    {
        mRole = obj;
    }
	
	// Update is called once per frame
	void Update () {

        //更新手电筒的位置和朝向
        Vector3 rotation = mRole.transform.rotation.eulerAngles;

        if (mRoleRbd.velocity.x != 0 || mRoleRbd.velocity.y != 0 || rotation.z != mLastRoleAngle)
        {
            //设光源的其实点为功能而其实点
            Vector2 startPos = Vector2.zero;
            startPos.x = mRole.transform.position.x;
            startPos.y = mRole.transform.position.y;


            // Offset added to the role's z angle: front 90, left 180, right 0. With z = 0, front
            // points along +y.
            float mLightDirAngle = 90;
            if (mDir == LightDir.LightDir_FRONT)
            {
                mLightDirAngle = 90;
            }
            else if (mDir == LightDir.LightDir_LEFT)
            {
                mLightDirAngle = 180;
            }
            else if (mDir == LightDir.LightDir_RIGTH)
            {
                mLightDirAngle = 0;
            }
            float sinValue = Mathf.Sin((rotation.z + mLightDirAngle) * Mathf.Deg2Rad);
            float cosValue = Mathf.Cos((rotation.z + mLightDirAngle) * Mathf.Deg2Rad);

            Vector2 incVec = Vector2.zero;
            // Direction vector of length 6. For example, z = 30 facing front gives 120 degrees,
            // about (-3, 5.2). RaycastAll gets no distance argument, so the 6 only sets how long
            // the debug ray is drawn.
            incVec.x = 6f * cosValue;
            incVec.y = 6f * sinValue;
            RaycastHit2D[] hits = Physics2D.RaycastAll(startPos,incVec);
            Debug.DrawRay(startPos, incVec);
            for (int i = 0; i < hits.Length; i++)
            {
                RaycastHit2D hit = hits[i];
                if (hit.collider.CompareTag("map"))
                {
                    Vector3 pos = Vector3.zero;
                    pos.x = hit.point.x;
                    pos.y = hit.point.y;
                    // A RaycastHit2D point has no z, so the light is placed at a fixed depth of
                    // -4.
                    pos.z = -4;
                    transform.position = pos;
                    break;
                }
            }
        }

        // Stored on every frame, moving or not, so the next frame compares against this frame's
        // angle.
        mLastRoleAngle = mRole.transform.rotation.eulerAngles.z;
    }
}
