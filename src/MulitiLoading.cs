/*
 * Loads the game scene in the background and holds it until this client is ready. Start frees
 * unused assets and begins loadScene. Once loading reaches 0.9, Update sends a buffered SecenLoad
 * RPC with the player's name to every client, then waits one second before letting the scene
 * activate. Leaving the room returns to UIScene, and disconnects lower the shared player count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Photon;
using ExitGames.Client.Photon;

using ixbeNex;
using lormeRel;
using UnityEngine.SceneManagement;

public class MulitiLoading : PunBehaviour, IPunObservable
{
    AsyncOperation async;
    ResourceRequest req;
    private List<string> loaderPlayer = new List<string>();
    private float m_timeForInGame = 1f;
    private byte m_loadedNum=0;
    private bool iswaiting;
    private bool iscountDown;
    void Start()
    {
        Resources.UnloadUnusedAssets();
        StartCoroutine(loadScene());
        androidMethd.onEvent("muliti_OnlineMode_inGame", "param,1");
    }

    void Update()
    {
        m_loadedNum = 0;
        if (async != null)
        {
            // With activation disabled, Unity stops load progress at 0.9, so reaching it means the
            // scene is loaded.
            if (async.progress >= 0.9f && !iswaiting)
            {
                System.GC.Collect();
                string playerName = PlayerPrefs.GetString("PlayerName");
                photonView.RPC("SecenLoad", PhotonTargets.AllBuffered, playerName);
                iswaiting = true;
            }
            if (iswaiting && !iscountDown)
            {
                iscountDown = true;
            }
            if (iscountDown)
            {
                // Counts down the one second held in m_timeForInGame; activation follows once it
                // reaches 0.
                m_timeForInGame = m_timeForInGame - Time.deltaTime;
                if (m_timeForInGame <= 0)
                {
                    async.allowSceneActivation = true;
                }
            }
        }
    }

    [PunRPC]
    void SecenLoad(string playerName)
    {
        loaderPlayer.Add(playerName);
    }

    IEnumerator loadScene()
    {
        yield return new WaitForEndOfFrame();
        async = SceneManager.LoadSceneAsync("MultiModeGame");
        async.allowSceneActivation = false;
        yield return async;
    }

    public override void OnLeftRoom()
    {
        UIManager.next_PrefabView = ui_view.ui_view_mulity;
        Global.mGameState = Game_State.Game_State_end;
        SceneManager.LoadScene("UIScene");
        
    }

    /// <summary>
    /// Also removes the leaver's name from those reported as loaded, matched by nickname.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Global.m_MulitiPlayerNumToGame--;
        if(loaderPlayer.Contains(otherPlayer.NickName))
        {
            loaderPlayer.Remove(otherPlayer.NickName);
        }
    }
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
