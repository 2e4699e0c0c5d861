using UnityEngine;
using UnityEngine.UI;

namespace ixbeNex
{
    // SKELETON: the revive offer after the hero dies; behaviour to come with playerContral.
    public class ui_relifeDialog : BaseUI
    {
        public BattleUi mBulletUi;
    }
}
