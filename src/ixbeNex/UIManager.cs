/*
 * Shows one full-screen UI prefab at a time. The component keeps a pending view and a current
 * view. loadView destroys the previous instance, unloads unused assets and instantiates the prefab
 * that matches the pending view. Start picks the first view from the game state and from a static
 * one-shot request, then loads it. After that, callers set the pending view with setNextView and
 * call loadView themselves.
 */
using UnityEngine;


namespace ixbeNex
{
    //-----------------------------------------------------
    // Initialize - 加载各个窗口
    //-----------------------------------------------------
    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Records the view that loadView last instantiated.
        /// </summary>
        private ui_view mCurView = ui_view.ui_view_none;
        /// <summary>
        /// Pending view; it defaults to ui_view_mian, so while the game state is still
        /// Game_State_none Start opens the UI_MianView prefab.
        /// </summary>
        private ui_view mNextView = ui_view.ui_view_mian;
        [HideInInspector]
        public static ui_view next_PrefabView = ui_view.ui_view_none;

        private GameObject mViewObject;

        // Use this for initialization
        void Start()
        {

            // Once the game has left Game_State_none, the default becomes ui_view_city unless
            // next_PrefabView holds a request. For example, a set game state with next_PrefabView
            // = ui_view_shop loads UI_shop2_0.
            if (Global.mGameState != Game_State.Game_State_none)
            {
                mNextView = ui_view.ui_view_city;
                if (next_PrefabView != ui_view.ui_view_none)
                {
                    mNextView = next_PrefabView;
                }
                
            }
            // Cleared on both branches, so a request affects only the next Start.
            next_PrefabView = ui_view.ui_view_none;

            loadView();
        }

        // 导入视图
        public void setNextView(ui_view view)
        {
            mNextView = view;
        }

        // next view
        public ui_view NextView
        {
            get { return mNextView; }
        }

        public void loadView()
        {

            // Each load resets mNextView to none, so a second loadView call without a new
            // setNextView keeps the current view.
            if (mNextView == ui_view.ui_view_none)
            {
                return;
            }
            // Only one view instance is held; the old one is destroyed before its replacement is
            // created.
            if (mViewObject != null)
            {
                Destroy(mViewObject);
            }

            // Frees assets that only the destroyed view was using.
            Resources.UnloadUnusedAssets();

          
           
            // Each path is "Prefabs/" plus Global.mResRoottPath plus a prefab name; only
            // ui_view_startcinema loads without the root path. A value with no matching case
            // instantiates nothing but is still recorded as current.
            switch (mNextView)
            {

                case ui_view.ui_view_city:
                    mViewObject = (GameObject)Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_city"));
                    break;
                case ui_view.ui_view_equip:
                    mViewObject = (GameObject)Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_equip2"));
                    break;
                case ui_view.ui_view_upgrade:
                    mViewObject = (GameObject)Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_upgrade"));
                    break;
                case ui_view.ui_view_skill:
                    mViewObject = (GameObject)Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_skill"));
                    break;
                case ui_view.ui_view_shop:
                    mViewObject = (GameObject)Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_shop2_0"));
                    break;
                case ui_view.ui_view_mian:
                    mViewObject = (GameObject)Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_MianView"));
                    break;
                case ui_view.ui_view_startcinema:
                    mViewObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI_StartCinema"));
                    break;
                case ui_view.ui_view_arsenal:
                    mViewObject = (GameObject)Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_arsenal"));
                    break;
                case ui_view.ui_view_achive:
                    mViewObject = (GameObject)Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_Achivement"));
                    break;
                case ui_view.ui_view_endless:
                    mViewObject = (GameObject)Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_Endless"));
                    break;
                case ui_view.ui_view_mulity:
                    mViewObject = (GameObject)Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_MulityLaucher"));
                    break;

                case ui_view.ui_view_mulityequip:
                    mViewObject = (GameObject)Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_MulityEquip"));
                    break;
            }
            mCurView = mNextView;
            mNextView = ui_view.ui_view_none;

        }
        // 更新
        void Update()
        {

        }
    }
}
