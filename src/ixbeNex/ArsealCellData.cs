using UnityEngine;

namespace ixbeNex
{
    /// <summary>
    /// Tags a cell of the arsenal list: the list row it shows and the item index it stands for.
    /// </summary>
    public class ArsealCellData : MonoBehaviour
    {
        public int mCllItemIdx;
        public int mUserData;
    }
}
