/*
 * Runs the title screen: on entry it sets the scene transition, starts the main background music
 * and plays the idle animation, and after entry it may queue the daily attendance popup. The play
 * button unlocks the first package and its first level on first use, then sends a player who has
 * not cleared that level straight into it and everyone else to the package list. The daily reward
 * check reads a date string stored under the "REWARD_TIME" preference key.
 */
using System;
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using Data;

public class MainSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    [SerializeField] Camera cam;
    [SerializeField] GameObject curtain;

    public GameObject setting;
    public Animator animator;

    public Transform buttonsRoot;

    void Awake ()
    {
        Debugger.Assert(cam != null, "MainSceneHandler.cam");
        Debugger.Assert(curtain != null, "MainSceneHandler.curtain");
        Debugger.Assert(setting != null, "MainSceneHandler.setting");
        Debugger.Assert(buttonsRoot != null, "MainSceneHandler.buttonsRoot");

        // The animator starts in the idle state here and is reset to it on each scene entry.
        animator.Play("idle");
    }
    
    public void DoDataExchange () {}

    public void OnEnterScene (object param)
    {
        Scene.TransitionName = "HexagonSpotlight";
        // These transition settings are global to Scene, so they stay in effect for later scene
        // changes started from here.
        Scene.SceneChangeTime = 1f;

        if (PriveLio.Store.UncleBill.IsRich) {
            RefreshUI();
        }
        
        // BGM
        if (BMSoundHelper.EnableBGM && !BMSoundHelper.IsPlaying("main_bg")) {
            BMSoundHelper.PlayBGM("main_bg", 0, true, true);
        }
        
        animator.Play("idle");
    }

    public void OnDidEnterScene() {
        DailyReward();
    }

    public void OnLeaveScene ()
    {
    }

    private void OnClickPlay ()
    {
        BMSoundHelper.Play("button_click");
        // Unlocking happens once: the flags ask for the unlock and lock-icon animations, and both
        // the package and its first level are saved.
        if (DataContainer<Data.Root>.Data.packageTables[0].record.locked) {
            DataContainer<Data.Root>.Data.packageTables[0].record.locked = false;
            DataContainer<Data.Root>.Data.packageTables[0].record.showUnlockAnimation = true;
            DataContainer<Data.Root>.Data.packageTables[0].record.showLockIconAnimation = true;
            DataContainer<Data.Root>.Data.packageTables[0].SaveContext();
            DataContainer<Data.Root>.Data.packageTables[0].levels[0].record.locked = false;
            DataContainer<Data.Root>.Data.packageTables[0].levels[0].SaveContext();
        }
        // While the first level is uncleared, Play skips the package list and loads level number 1
        // directly, with the current package and level set to match.
        if (DataContainer<Data.Root>.Data.packageTables[0].levels[0].record.didClear == false)
        {
         	DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.packageTables[0];
            DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.packageTables[0].levels[0];
            DataContainer<Data.Root>.Data.currentLevelNumber = 1;

            var param = new object[] { MODE.PLAY, DataContainer<Data.Root>.Data.currentPackage.levels, DataContainer<Data.Root>.Data.currentLevelNumber };
            Scene.ChangeTo("PlayScene", param);  
            
        } else {
            Scene.ChangeTo("PackageScene");        
        }
    }

    private void OnClickSetting()
    {
        BMSoundHelper.Play("button_click");
        Scene.ShowPopup("MenuPopup");
    }

    private void OnClickPrivacyNotice()
    {
        BMSoundHelper.Play("button_click");
    }

    private void OnClickFacebook()
    {
        BMSoundHelper.Play("button_click");
    }

    private void OnEscape()
    {
        Scene.QueuePopup("EscapeAlertPopup", string.Empty, result => {
            // The popup's result is cast to bool, and the application quits only when it is false.
            if ((bool)result == false) {
                PriveLio.NativeInterface.ApplicationQuit();
            }
        });
    }

    private void DailyReward()
    {
        // "NONE" is the default used when no date has been stored, and it is treated as due for a
        // reward.
        string rewardTime = PlayerPrefs.GetString("REWARD_TIME", "NONE");
        if (rewardTime.Equals("NONE")) {
            Scene.QueuePopup("AttendPopup", null, result => {});
        } else if ((DateTime.Today - DateTime.Parse(rewardTime)).Days > 0) {
            Scene.QueuePopup("AttendPopup", null, result => {});
        }
    }
        
    private void RefreshUI() {        
        CommonFunc.ReArrangeBottomUI(this.gameObject, buttonsRoot);
    }

    /// <summary>
    /// Applies the same rule as DailyReward but returns whether a reward is due instead of queuing
    /// the popup.
    /// </summary>
    private bool IsValidDailyReward()
    {
        string rewardTime = PlayerPrefs.GetString("REWARD_TIME", "NONE");
        if (rewardTime.Equals("NONE")) {
            return true;
        }
        if ((DateTime.Today - DateTime.Parse(rewardTime)).Days > 0) {
            return true;
        }
        return false;
    }

}
