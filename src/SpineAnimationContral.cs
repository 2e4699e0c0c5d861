/*
 * Plays a list of Spine animations one after another on track 0, advancing on each completion, and
 * only the last entry may loop. When the list runs out it either keeps looping the last entry,
 * destroys the animated object, or hides it and rewinds to the first entry.
 */
using UnityEngine;

public class SpineAnimationContral : MonoBehaviour
{
    public Spine.Unity.SkeletonAnimation m_spineAnimation;

    [Tooltip("动画列表")]
    public string[] m_listAction;


    [Tooltip("最后一个动画是否循环")]
    public bool m_lastActionLoop;

    [Tooltip("所有动画播放完毕后是否消耗对象")]
    public bool m_endDestory;

    [Tooltip("所有动画完毕后隐藏对象")]
    public bool m_endDisable;

    private int m_curIndex;

	// Use this for initialization
	void Start ()
    {
        // With a single entry, index 0 is already the last one, so it plays with m_lastActionLoop.
        if (m_curIndex >= m_listAction.Length - 1)
        {
            m_spineAnimation.state.SetAnimation(0, m_listAction[m_curIndex], m_lastActionLoop);
        }
        else
        {
            m_spineAnimation.state.SetAnimation(0, m_listAction[m_curIndex], false);
        }
        
        m_spineAnimation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(acionComplete);
	}

    void OnEnable()
    {
        // Returns while the Spine state does not exist yet; Start then plays the first animation.
        if(m_spineAnimation.state == null)
        {
            return;
        }

        m_curIndex = 0;
        if (m_curIndex >= m_listAction.Length - 1)
        {
            m_spineAnimation.state.SetAnimation(0, m_listAction[m_curIndex], m_lastActionLoop);
        }
        else
        {
            m_spineAnimation.state.SetAnimation(0, m_listAction[m_curIndex], false);
        }

    }

    private void acionComplete(Spine.TrackEntry entry)
    {
        // Completions of any animation other than the current entry, or after the list has ended,
        // are ignored.
        if(m_curIndex >= m_listAction.Length || entry.animation.name != m_listAction[m_curIndex])
        {
            return;
        }

        m_curIndex++;
        // Example with ["a", "b"] and no loop: a completes and index 1 plays b once; b completes,
        // index 2 reaches the end, and the object is destroyed or hidden.
        if(m_curIndex >= m_listAction.Length)
        {
            if(m_lastActionLoop)
            {
                // Stays on the last entry, which is replayed looping below.
                m_curIndex = m_listAction.Length - 1;
            }
            else
            {
                if(m_endDestory)
                {
                    GameObject.Destroy(m_spineAnimation.gameObject);
                }
                else if(m_endDisable)
                {
                    m_curIndex = 0;
                    m_spineAnimation.gameObject.SetActive(false);
                }

                // If neither end flag is set, the index stays past the end, and later completions
                // are ignored by the first check.
                return;
            }

        }

        if (m_curIndex >= m_listAction.Length - 1)
        {
            m_spineAnimation.state.SetAnimation(0, m_listAction[m_curIndex], m_lastActionLoop);
        }
        else
        {
            m_spineAnimation.state.SetAnimation(0, m_listAction[m_curIndex], false);
        }
    }
	
}
