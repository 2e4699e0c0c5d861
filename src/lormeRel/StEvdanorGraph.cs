using System.Collections.Generic;
using UnityEngine;

namespace lormeRel
{
    /// <summary>
    /// A node of a map's path graph, in map-local coordinates. MapScript makes the permanent nodes
    /// from the map file; monsters, civilians and the player add temporary ones around a search.
    /// </summary>
    public class StEvdanorPoint
    {
        public int mId;
        public Vector2 mVec2;
        public StEvdanorGraph mGraph;
        public List<StEvdanorLine> mLinesOut = new List<StEvdanorLine>();

        /// <summary>
        /// The previous node on the path found by Pathfinding.Execute; null at the start and on
        /// nodes that the search did not reach.
        /// </summary>
        public StEvdanorPoint mpParent;

        // Search state, valid only while mSearchMark equals Pathfinding's current search.
        internal float mCost;
        internal bool mClosed;
        internal int mSearchMark;

        public StEvdanorPoint()
        {
        }

        public StEvdanorPoint(float x, float y)
        {
            mVec2.x = x;
            mVec2.y = y;
        }

        /// <summary>
        /// Clears the search state and the outgoing lines, so the object can be added again as a
        /// new temporary node.
        /// </summary>
        public void reset()
        {
            mpParent = null;
            mCost = 0;
            mClosed = false;
            mSearchMark = 0;
            mLinesOut.Clear();
        }
    }

    /// <summary>
    /// A directed edge of the path graph; a walkable segment is stored as two lines, one each way.
    /// </summary>
    public class StEvdanorLine
    {
        public int mId;
        public StEvdanorPoint mFrom;
        public StEvdanorPoint mTo;
        public float mDistance;
    }

    public class StEvdanorGraph
    {
        public Dictionary<int, StEvdanorPoint> mPoints = new Dictionary<int, StEvdanorPoint>();

        // The longest segment of the map file.
        public float mMaxDistance;
        // The highest point id added so far; ids can have gaps below it.
        public int mMaxPoibtId;
        // The number of the map file's points: ids below it are permanent, the others temporary.
        public int mSrcPointNum;

        // The id the next line made by cheackPointCanLink gets.
        private int mNextLineId;

        // The first id from the point count up that no point holds.
        public int nextFreeId()
        {
            int id = mPoints.Count;
            while (mPoints.ContainsKey(id))
            {
                id++;
            }
            return id;
        }

        public void addPoint(StEvdanorPoint p)
        {
            mPoints[p.mId] = p;
            if (p.mId > mMaxPoibtId)
            {
                mMaxPoibtId = p.mId;
            }
        }

        /// <summary>
        /// Removes the point with this id and every line of the other points that leads to it. The
        /// point keeps its own lines until reset.
        /// </summary>
        public void deltPoint(int id)
        {
            StEvdanorPoint p;
            if (!mPoints.TryGetValue(id, out p))
            {
                return;
            }
            mPoints.Remove(id);
            foreach (KeyValuePair<int, StEvdanorPoint> kvp in mPoints)
            {
                kvp.Value.mLinesOut.RemoveAll(line => line.mTo == p);
            }
        }

        public void AddLine(StEvdanorPoint from, StEvdanorPoint to, float distance, int lineId)
        {
            StEvdanorLine line = new StEvdanorLine();
            line.mId = lineId;
            line.mFrom = from;
            line.mTo = to;
            line.mDistance = distance;
            from.mLinesOut.Add(line);
            if (lineId >= mNextLineId)
            {
                mNextLineId = lineId + 1;
            }
        }

        /// <summary>
        /// Whether a can see b: a ray along the segment, in world space through the map's
        /// transform, hits nothing on "maplayer". If so both points are linked both ways (once)
        /// and true is returned.
        /// </summary>
        public bool cheackPointCanLink(StEvdanorPoint a, StEvdanorPoint b, GameObject map)
        {
            Vector2 posA = map.transform.TransformPoint(a.mVec2);
            Vector2 posB = map.transform.TransformPoint(b.mVec2);
            Vector2 dir = posB - posA;
            float dis = dir.magnitude;
            if (dis > 0)
            {
                int mask = LayerMask.GetMask("maplayer");
                RaycastHit2D result = Physics2D.Raycast(posA, dir, dis, mask);
                if (result.collider != null)
                {
                    return false;
                }
            }
            float delta = Vector2.Distance(a.mVec2, b.mVec2);
            if (!hasLine(a, b))
            {
                AddLine(a, b, delta, mNextLineId);
            }
            if (!hasLine(b, a))
            {
                AddLine(b, a, delta, mNextLineId);
            }
            return true;
        }

        /// <summary>
        /// The point already at (x, y), so that segments sharing an end join; null if none.
        /// </summary>
        public StEvdanorPoint cheakRepeatPoint(float x, float y)
        {
            foreach (KeyValuePair<int, StEvdanorPoint> kvp in mPoints)
            {
                Vector2 v = kvp.Value.mVec2;
                if (Mathf.Abs(v.x - x) <= 0.0001f && Mathf.Abs(v.y - y) <= 0.0001f)
                {
                    return kvp.Value;
                }
            }
            return null;
        }

        private static bool hasLine(StEvdanorPoint from, StEvdanorPoint to)
        {
            for (int i = 0; i < from.mLinesOut.Count; i++)
            {
                if (from.mLinesOut[i].mTo == to)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
