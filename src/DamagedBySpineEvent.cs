/*
 * Deals damage when a Spine animation fires events. The trigger tracks which Player-tagged objects
 * are inside, and each "attacking" event calls playerContral.excuteDamage with mDamage on them and
 * on those listed by an optional SpineBox. A "playsound" event sends the event's string to the
 * main camera, but only while this object lies in a fixed rectangle around the camera. With
 * mCompleteDestory set, the object is destroyed whenever an animation completes.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamagedBySpineEvent : MonoBehaviour
{
    [Tooltip("伤害")]
    public float mDamage = 200;
    [Tooltip("是否会攻击主角")]
    public bool attackRole;
    /// <summary>
    /// Players inside the trigger, one entry each; filled only when attackRole is set.
    /// </summary>
    private List<GameObject> collderRole = new List<GameObject>();
    // How many of each player's colliders are inside, so the player leaves the list with its last.
    private Dictionary<GameObject, int> colliderCount = new Dictionary<GameObject, int>();

    [Tooltip("动画完毕后是否销毁")]
    public bool mCompleteDestory;
    [Tooltip("spine中其他子物体下的碰撞框")]
    public SpineBox m_spineBox;

    Spine.Unity.SkeletonAnimation spineAnimation;
    // Start is called before the first frame update
    void Start()
    {
        spineAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
        spineAnimation.AnimationState.Event += spineEvent;
        spineAnimation.AnimationState.Complete += spineActionComplete;
    }

    /// <summary>
    /// Re-enabling the object clears tracking, so entries from an earlier activation do not carry
    /// over.
    /// </summary>
    void OnEnable() {
        collderRole.Clear();
        colliderCount.Clear();
    }

    public void setAnimation(string anima) {
        spineAnimation.AnimationState.SetAnimation(0,anima,true);
    }

    private void spineActionComplete (Spine.TrackEntry entry) {
        if(mCompleteDestory){
            Destroy(gameObject);
        }
    }

    private void spineEvent(Spine.TrackEntry entry, Spine.Event e){
        if(e.data.Name == "attacking") {
            for(int i = 0;i < collderRole.Count;i++){
                if(collderRole[i] != null){
                    collderRole[i].GetComponent<playerContral>().excuteDamage(mDamage);
                }
            }
            if(m_spineBox != null){
                for(int i = 0;i < m_spineBox.collderRole.Count;i++){
                    if(m_spineBox.collderRole[i] != null){
                        m_spineBox.collderRole[i].GetComponent<playerContral>().excuteDamage(mDamage);
                    }
                }
            }
        }else if(e.data.Name == "playsound") {
            if(isInCamera()){
                Camera.main.SendMessage("playeSound",e.stringValue);
            }
        }
    }
    /// <summary>
    /// Tests against an 11.6 by 7.4 rectangle centred on the camera, shifted by half its size to
    /// the bottom-left corner; a camera at (0,0) covers x from -5.8 to 5.8 and y from -3.7 to 3.7.
    /// </summary>
    protected bool isInCamera(){
        Vector2 cameraPos = Camera.main.transform.position;
        Vector2 mPos = transform.position;
        Rect r = Rect.zero;
        Vector2 size = Vector2.zero;
        size.x = 11.6f;
        size.y = 7.4f;
        r.size = size;
        cameraPos.x -= 5.8f;
        cameraPos.y -= 3.7f;
        r.position = cameraPos;
        return r.Contains(mPos);
    }

    public void OnTriggerEnter2D(Collider2D other) {
        if(attackRole && other.gameObject.CompareTag("Player")){
            int n;
            // TryGetValue leaves n at 0 for a new player, so the first collider stores 1.
            colliderCount.TryGetValue(other.gameObject, out n);
            colliderCount[other.gameObject] = n + 1;
            if(!collderRole.Contains(other.gameObject)){
                collderRole.Add(other.gameObject);
            }
        }
    }
    public void OnTriggerExit2D(Collider2D other){
        if(attackRole && other.gameObject.CompareTag("Player")){
            int n;
            // A missing count or a count of 1 removes the player; above 1 the count just drops.
            if(colliderCount.TryGetValue(other.gameObject, out n) && n > 1){
                colliderCount[other.gameObject] = n - 1;
            }else{
                colliderCount.Remove(other.gameObject);
                collderRole.Remove(other.gameObject);
            }
        }
    }
}
