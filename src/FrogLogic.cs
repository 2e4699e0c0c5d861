/*
 * Lets a trigger area report the battle hero's presence: entering calls addFlog on his controller
 * and hides mBlack, and leaving shows it again and calls RemoveFlog.
 */
using UnityEngine;

public class FrogLogic : MonoBehaviour
{
    public playerContral mRole = null;
    public SpriteRenderer mBlack = null;
    /// <summary>
    /// False while an addFlog is outstanding, so OnDestroy can call RemoveFlog if the object goes
    /// away with the hero still inside.
    /// </summary>
    private bool mremoved = true;

    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName).GetComponent<playerContral>();
    }

    void Update()
    {

    }



    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject == mRole.gameObject)
        {
            mRole.addFlog();
            if (mBlack != null)
                mBlack.enabled = false;
            mremoved = false;
        }
    }

    public void OnDestroy()
    {
        if (!mremoved)
            mRole.RemoveFlog();
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject == mRole.gameObject)
        {
            if (mBlack != null)
                mBlack.enabled = true;
            mRole.RemoveFlog();
            mremoved = true;
        }
    }

    //end class
}
