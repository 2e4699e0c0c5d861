/*
 * On entering the settlement scene, clears the object pool and unused assets, then spawns the
 * endless result screen, or otherwise the failed or success mission UI according to
 * Global.mGameState.
 */
using UnityEngine;
using lormeRel;

namespace ixbeNex
{
    public class SettlementScene : MonoBehaviour
    {

        void Start()
        {
            GameObjectPool.getInstance().ClearAll();
            Resources.UnloadUnusedAssets();
            // Endless mode takes priority over the game state. If the state is neither failed nor
            // success, no screen is spawned.
            if (Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
            {
                Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "endless_Settlement"));
            }
            else if (Global.mGameState == Game_State.Game_State_faild)
            {
                Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_MissionFaild"));
            }
            else if (Global.mGameState == Game_State.Game_State_success)
            {
                Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_MissionSuccess"));
            }
            Global.mRequestIntisAds = true;
        
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
