using System.Collections.Generic;

namespace lormeRel
{
    /// <summary>
    /// Shortest path (Dijkstra over the lines' distances) on a StEvdanorGraph. Set mTarget, call
    /// Execute, then walk mTarget.mpParent back to the start.
    /// </summary>
    public static class Pathfinding
    {
        public static StEvdanorPoint mTarget;

        // Tells this search's state on a point from a stale one left by an earlier search.
        private static int mSearchMark;

        /// <summary>
        /// Afterwards the mpParent chain from mTarget ends at the start point, whose mpParent is
        /// null. When mTarget cannot be reached from the start its mpParent is null.
        /// </summary>
        public static void Execute(StEvdanorGraph graph, int startPointId)
        {
            // Parents left from the last search are cleared first, so a chain never loops.
            foreach (KeyValuePair<int, StEvdanorPoint> kvp in graph.mPoints)
            {
                kvp.Value.mpParent = null;
            }
            if (mTarget != null)
            {
                mTarget.mpParent = null;
            }
            StEvdanorPoint start;
            if (!graph.mPoints.TryGetValue(startPointId, out start))
            {
                return;
            }

            mSearchMark++;
            List<StEvdanorPoint> open = new List<StEvdanorPoint>();
            mark(start);
            start.mCost = 0;
            open.Add(start);
            while (open.Count > 0)
            {
                int minIdx = 0;
                for (int i = 1; i < open.Count; i++)
                {
                    if (open[i].mCost < open[minIdx].mCost)
                    {
                        minIdx = i;
                    }
                }
                StEvdanorPoint cur = open[minIdx];
                open.RemoveAt(minIdx);
                cur.mClosed = true;
                if (cur == mTarget)
                {
                    break;
                }
                for (int i = 0; i < cur.mLinesOut.Count; i++)
                {
                    StEvdanorLine line = cur.mLinesOut[i];
                    StEvdanorPoint next = line.mTo;
                    if (next.mSearchMark != mSearchMark)
                    {
                        mark(next);
                        next.mCost = cur.mCost + line.mDistance;
                        next.mpParent = cur;
                        open.Add(next);
                    }
                    else if (!next.mClosed && cur.mCost + line.mDistance < next.mCost)
                    {
                        next.mCost = cur.mCost + line.mDistance;
                        next.mpParent = cur;
                    }
                }
            }
            start.mpParent = null;
        }

        private static void mark(StEvdanorPoint p)
        {
            p.mSearchMark = mSearchMark;
            p.mClosed = false;
            p.mCost = float.MaxValue;
        }
    }
}
