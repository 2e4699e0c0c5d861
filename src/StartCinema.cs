/*
 * Plays the opening Spine animation with the camera's music paused, then loads LoadingScene when
 * the player presses skip or when an animation completes. Both exits reset the fight level and
 * apply the same stamina charge.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;
using UnityEngine.SceneManagement;

public class StartCinema : MonoBehaviour {

    public Spine.Unity.SkeletonGraphic mAnima;
    public Button mSkip;
    // Use this for initialization
    void Start () {
        AudioSource source= Camera.main.GetComponent<AudioSource>();
        source.Pause();
        mSkip.onClick.AddListener(keySkip);
        mAnima.AnimationState.Complete += animaCompelte;
        
        // A missing key reads as 0, so the teach event is logged only on the first run, while the
        // two events below are logged every time.
        if (PlayerPrefs.GetString("teachCinema", "0") == "0")
        {
            lormeRel.androidMethd.onEvent("teach", "tid,1");
            PlayerPrefs.SetString("teachCinema", "1");
            PlayerPrefs.Save();
        }
        lormeRel.androidMethd.onEvent("teach-1", "tid,1");
        lormeRel.androidMethd.onEvent("teach-StartCinema", "param,1");
    }
    void keySkip() {
        lormeRel.PlayerData.mCurFightLevel = 0;
        // Charges 2 only when Phy is at least 10: 12 becomes 10, while 9 stays 9. animaCompelte
        // repeats the same rule.
        if (lormeRel.PlayerData.Phy >= 10)
        {
            lormeRel.PlayerData.Phy -= 2;
        }
        SceneManager.LoadScene("LoadingScene");
        
    }
    void animaCompelte(TrackEntry entry) {
        lormeRel.PlayerData.mCurFightLevel = 0;
        if (lormeRel.PlayerData.Phy >= 10)
        {
            lormeRel.PlayerData.Phy -= 2;
        }
        SceneManager.LoadScene("LoadingScene");
        
    }
    // Update is called once per frame
    void Update () {
	
	}
}
