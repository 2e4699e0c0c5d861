/*
 * Holds the settings of a monster-trigger area: half-extents max_X and max_Y around the object, a
 * trigger count, an interval, and a list of monsters with show times. drawLine outlines the area
 * with green debug lines and links the trigger to each listed monster object.
 */
using UnityEngine;

public class TriggerParam : MonoBehaviour {
    [Tooltip("触发怪物区域X的最大值")]
    public float max_X;
    [Tooltip("触发怪物区域Y的最大值")]
    public float max_Y;

    [System.Serializable]
    public class Monster {
        public float mShowTime;
        public GameObject mObject;
    }
    public void drawLine() {
        Vector2 pos = transform.position;
        Vector2 pos1 = new Vector2();
        Vector2 pos2 = new Vector2();

        // Edges are drawn top, left, bottom, then right. For a position at (0,0) with max_X 2 and
        // max_Y 1, the corners are (-2,1), (2,1), (-2,-1) and (2,-1).
        pos1.x = pos.x - max_X;
        pos1.y = pos.y + max_Y;

        pos2.x = pos.x + max_X;
        pos2.y = pos.y + max_Y;
        Debug.DrawLine(pos1, pos2, Color.green);

        pos2.x = pos.x - max_X;
        pos2.y = pos.y - max_Y;
        Debug.DrawLine(pos1, pos2, Color.green);

        pos1.x = pos.x + max_X;
        pos1.y = pos.y - max_Y;
        Debug.DrawLine(pos2, pos1, Color.green);

        pos2.x = pos.x + max_X;
        pos2.y = pos.y + max_Y;
        Debug.DrawLine(pos1, pos2, Color.green);



        if (gameobj == null || gameobj.Length == 0) {
            return;
        }
        for (int i = 0; i < gameobj.Length; i++) {
            // Empty slots in the monster array are skipped.
            if (gameobj[i] == null) {
                continue;
            }
            Debug.DrawLine(transform.position, gameobj[i].mObject.transform.position, Color.green);
        }
    }
    [Tooltip("触发器触发的次数")]
    public int mTriggerCount = 1;
    [Tooltip("触发的时间间隔")]
    public float mDelta = 5;
    public Monster[] gameobj;
}
