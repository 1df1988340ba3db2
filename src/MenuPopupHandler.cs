/*
 * Runs an animated settings menu whose five icon buttons slide out from the menu sprite on open
 * and back into it on close. OnEnterPopup rebuilds the shared items list in a fixed order,
 * refreshes icon sprites from the current sound and notice settings, picks the store-specific
 * social icon, stacks every icon at the menu's position, then starts the open tween. The curtain
 * is active while tweens run and goes off after 0.2 seconds. Toggles write to BMSoundHelper or the
 * saved game record and then redraw through SetBtn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using PriveLio;
using Data;
using Holoville.HOTween;

public class MenuPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	public tk2dSprite menu;
	public tk2dSprite bgmIcon;
	public tk2dSprite sfxIcon;
	public tk2dSprite noticeIcon;
    public tk2dSprite feedback;
    public tk2dSprite gamecenterIcon;

    List<GameObject> items = new List<GameObject> ();

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup( object param )
	{
		noticeIcon.gameObject.SetActive (true);
        feedback.gameObject.SetActive (true);

		// Clearing first stops repeated openings from duplicating entries; list order decides each
		// icon's slot in the open animation.
		items.Clear ();
		items.Add (bgmIcon.gameObject);
		items.Add (sfxIcon.gameObject);
		items.Add (noticeIcon.gameObject);
		items.Add (feedback.gameObject);
        items.Add (gamecenterIcon.gameObject);
		SetBtn ();
        SetButtonsByStore();
		// Resetting positions before the tween makes each opening start from the menu's position.
		InitBtnPosition ();
		StartCoroutine ( CoBtnOpenAnimation() );
	}

	public void OnLeavePopup()
	{
	}

	void InitBtnPosition()
	{
		// Icons share the menu's x and y and differ only in z, by 1 through 5, so the stacked
		// icons do not sit at the same depth.
		bgmIcon.transform.localPosition = menu.transform.localPosition + Vector3.forward * 1f;
		sfxIcon.transform.localPosition = menu.transform.localPosition + Vector3.forward * 2f;
		noticeIcon.transform.localPosition = menu.transform.localPosition + Vector3.forward * 3f;
		feedback.transform.localPosition = menu.transform.localPosition + Vector3.forward * 4f;
        gamecenterIcon.transform.localPosition = menu.transform.localPosition + Vector3.forward * 5f;
	}
	
	IEnumerator CoBtnOpenAnimation()
	{
		curtain.SetActive (true);
		// Targets start at x -2.67 and step 1.7 to the right, so the five items land at -2.67,
		// -0.97, 0.73, 2.43 and 4.13, all at y 0.17 and z 0.
		Vector3 pos = new Vector3 (-2.67f, 0.17f, 0f);
		for( int i = 0; i < items.Count; i++ )
        {
            HOTween.To(items[i].transform, 0.2f, new TweenParms().
                Prop("localPosition", pos));
            pos.x += 1.7f;
        }

        // The wait equals the 0.2-second tween length, so the curtain lifts once the icons arrive.
        yield return new WaitForSeconds (0.2f);
		curtain.SetActive (false);
	}

	IEnumerator CoBtnCloseAnimation( Action end )
	{	
		curtain.SetActive (true);
        // Every item gets the same target at the menu's x, y 0.17 and z 1, so they all converge
        // there.
        Vector3 pos = new Vector3(menu.transform.localPosition.x, 0.17f, 1f);
		for (int i = 0; i < items.Count; i++) {
            HOTween.To(items[i].transform, 0.2f, new TweenParms().
                Prop("localPosition", pos));
		}
		yield return new WaitForSeconds (0.2f);
		// end runs before the curtain goes off, so the ClosePopup callback from OnClickClose fires
		// only after the tweens' duration has passed.
		if( end != null ) end();
		curtain.SetActive (false);
	}

	void OnClickSettingBgm()
	{
		BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;
		if (BMSoundHelper.EnableBGM) {
			BMSoundHelper.PlayBGM ("main_bg", 0, true);
		} else {
			BMSoundHelper.StopBGM ( 0, true );
		}
		BMSoundHelper.Play ("button_click");
		SetBtn ();
	}

	void OnClickSettingSfx()
	{
		BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;
		BMSoundHelper.Play ("button_click");
		SetBtn ();
	}
    
	void OnClickSettingNotice()
	{
		BMSoundHelper.Play ("button_click");
		// The notice flag is flipped and saved first, then alarms are registered or cleared to
		// match the new value.
		DataContainer<Root>.Data.gameData.record.notice = !DataContainer<Root>.Data.gameData.record.notice;
		DataContainer<Root>.Data.gameData.SaveContext ();
		if (DataContainer<Root>.Data.gameData.record.notice) {
			LCHAlarm.RegisterAlarm();
		} else {
			LCHAlarm.AllUnRegister();
		}
		SetBtn ();
	}

    void OnClickFeedBack()
    {
        BMSoundHelper.Play ("button_click");
        SeltaVex.Share.SendFeedback ();
        OnClickClose ();
    }

	void OnClickClose()
	{
		BMSoundHelper.Play ("button_click");
		StartCoroutine( CoBtnCloseAnimation( ()=> 
		{
			Scene.ClosePopup ("MenuPopup");
		}));
	}

    void OnClickAchievement()
    {
        BMSoundHelper.Play("button_click");

        // Under StoreType.AppleAppStore the achievements UI is handled here; any other store opens
        // GoogleGameServicePopup instead.
        if (PriveLio.Platform.Info.storeType == StoreType.AppleAppStore) {
            if (Context.SocialPlatformBase.Authenticated) {
                Context.SocialPlatformBase.ShowAchievementsUI();
            } else {
                Scene.Lock("Loading");
                Context.SocialPlatformBase.Authenticate((success) => {
                    Scene.Unlock();
                    if (success) {
                        Context.SocialPlatformBase.ShowAchievementsUI();
                        Context.SocialPlatformBase.Authenticate(null);
                    } else {
                        Debug.LogWarning("SocialInit Fail");
                    }
                });
            }

        } else {
            Scene.ShowPopup ("GoogleGameServicePopup");
        }

    }

	void SetBtn()
	{
		bgmIcon.spriteName = BMSoundHelper.EnableBGM ? "btn_bgm_on" : "btn_bgm_off";
		sfxIcon.spriteName = BMSoundHelper.EnableSFX ? "btn_sound_on" : "btn_sound_off";
		noticeIcon.spriteName = DataContainer<Root>.Data.gameData.record.notice ? "btn_pushmsg_on" : "btn_pushmsg_off";
	}

    void SetButtonsByStore()
    {
        if (PriveLio.Platform.Info.storeType == StoreType.AppleAppStore) {
            gamecenterIcon.spriteName = "btn_gamecenter";
        } else {
            gamecenterIcon.spriteName = "btn_googleplay";
        }
    }

	void OnEscape()
	{
		OnClickClose ();
	}
}
