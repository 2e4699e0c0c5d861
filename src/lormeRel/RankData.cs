/*
 * Holds one ranking entry: id, name, image texture, long score, rank and description.
 */
using UnityEngine;

namespace lormeRel
{
    public struct RankData
    {
        public string mId;
        public string mName;
        public Texture2D img;
        public long score;
        public int rank;
        public string mDes;
    }
}
