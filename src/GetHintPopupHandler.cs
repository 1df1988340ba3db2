/*
 * Plays a gift-box opening that reveals a number of hints, in one of two modes. OnEnterPopup reads
 * a hint count and a GETHINT_STAT, resets the objects with InitPopupObj, then in CLEAR waits for a
 * tap under an animated finger and blinking prompt, or in AD_REWARD plays the opening at once.
 * CoHintReward runs the timed opening and then a callback: in CLEAR it closes the popup, in
 * AD_REWARD it shows the get button, whose press adds one hint to the wallet.
 */
using PriveLio;
using PriveLio.Diagnostics;
using SeltaVex;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GetHintPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
    public tk2dTextMesh content;
    public tk2dTextMesh hintCountText;
    public tk2dTextMesh touchText;
    public tk2dSprite wordText;
    public tk2dSprite hintIcon;
    public tk2dSprite finger;
    public GameObject shine;
    public GameObject hintRoot;
    public GameObject hintCount;
    public GameObject dust;
    public GameObject gift;
    public GameObject giftOpened;
    public GameObject coloredPapaer;
    public GameObject title;
    public GameObject getButton;
    private float timer;
    /// <summary>
    /// Set on each enter; it picks the layout in InitPopupObj, the flow in OnEnterPopup and whether
    /// taps and the get button act.
    /// </summary>
    private GETHINT_STAT stat;

    private void Update()
    {
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        // param is an object array of a boxed int hint count and a GETHINT_STAT; here the count is
        // only displayed.
        object[] args = (object[]) param;
        int num = (int) args[0];
        this.stat = (GETHINT_STAT) args[1];
        this.hintCountText.text = num.ToString();
        // Runs after stat is set, because InitPopupObj lays objects out by stat.
        this.InitPopupObj();
        if (this.stat == GETHINT_STAT.CLEAR)
        {
            this.AnimateFinger();
            this.touchText.gameObject.Blink(1f);
            this.wordText.spriteName = "good";
            // Singular for exactly 1, plural above it, e.g. 3 gives You gained 3 hints!; 0 or less
            // leaves content unchanged.
            if (num == 1)
            {
                this.content.text = $"You gained {num} hint!";
            }
            else if (num > 1)
            {
                this.content.text = $"You gained {num} hints!";
            }
        }
        else if (this.stat == GETHINT_STAT.AD_REWARD)
        {
            this.content.text = $"Thank you for watching\nour Advertising!";
            this.wordText.spriteName = "newhint";
            // The ad reward opens the box with no tap and ends by showing the get button instead
            // of closing.
            base.StartCoroutine(this.CoHintReward(delegate {
                this.coloredPapaer.SetActive(false);
                this.getButton.SetActive(true);
                return;
            }));
        }
        BMSoundHelper.Play("popup_in", false, 1f);
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popup_out", false, 1f);
        this.timer = 0f;
        // The finger and the touch text loop without end; a reopened popup starts them anew.
        HOTween.Kill(this.finger.transform.GetInstanceID());
        HOTween.Kill(this.touchText);
    }

    public void OnDidEnterPopup()
    {
    }

    private void OnClickPopup()
    {
        // The finger is hidden from the first tap on, so a tap during the opening does nothing.
        if (this.stat == GETHINT_STAT.CLEAR && this.finger.gameObject.activeSelf)
        {
            BMSoundHelper.Play("button_click", false, 1f);
            this.finger.gameObject.SetActive(false);
            this.touchText.gameObject.SetActive(false);
            // The popup closes itself once the 2.5 second opening finishes.
            base.StartCoroutine(this.CoHintReward(delegate {
                this.coloredPapaer.SetActive(false);
                Scene.ClosePopup("GetHintPopup", null);
                return;
            }));
        }
    }

    private void OnClickGet()
    {
        Debug.Log("OnClickGet!!");
        BMSoundHelper.Play("button_click", false, 1f);
        // The ad reward grants one hint here; a clear reward was granted by the popup's opener.
        if (this.stat == GETHINT_STAT.AD_REWARD)
            Wallet.Gain("Hint", 1, "INTAD_REWARD");
        DWATTHelper.logEvent("SurpriseGift", new object[] { "Get", string.Empty });
        Scene.ClosePopup("GetHintPopup", null);
    }

    private void OnEscape()
    {
        BMSoundHelper.Play("button_click", false, 1f);
        Scene.ClosePopup("GetHintPopup", null);
    }

    private IEnumerator CoHintReward(Action callback = null)
    {
        EaseType easeType = EaseType.EaseInOutCubic;
        // x goes to 1.1 over 0.15 s; 0.1 s later y goes to 0.8, and when that tween ends the scale
        // returns to one.
        TweenParms X = new TweenParms().Prop("localScale", new PlugVector3X(1.1f, easeType, false));
        HOTween.To(this.gift.transform, 0.15f, X);
        yield return new WaitForSeconds(0.1f);
        TweenParms Y = new TweenParms().Prop("localScale", new PlugVector3Y(0.8f, easeType, false));
        Y.OnComplete(delegate {
            HOTween.To(this.gift.transform, 0.15f, "localScale", Vector3.one * 1f);
            return;
        });
        HOTween.To(this.gift.transform, 0.15f, Y);
        // The 0.3 s wait spans the y tween and the return to one, 0.15 s each, before the box
        // opens.
        yield return new WaitForSeconds(0.3f);
        BMSoundHelper.Play("giftbox_open", false, 1f);
        this.coloredPapaer.SetActive(true);
        this.dust.SetActive(true);
        // In AD_REWARD InitPopupObj hid the word sprite, so it first appears here.
        if (!this.wordText.gameObject.activeSelf)
        {
            this.wordText.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(0.1f);
        BMSoundHelper.Play("giftbox_reward", false, 1f);
        this.gift.FadeOut(0.5f, false, null);
        this.giftOpened.FadeIn(0.5f, 1f, null);
        yield return new WaitForSeconds(0.4f);
        this.content.gameObject.SetActive(true);
        this.shine.SetActive(true);
        this.hintRoot.SetActive(true);
        // Scale is zeroed just before Popup(0.5f) runs on the group, and the count label follows
        // 0.1 s later.
        this.hintRoot.transform.localScale = Vector3.zero;
        this.hintCount.SetActive(false);
        this.hintRoot.Popup(0.5f);
        yield return new WaitForSeconds(0.1f);
        this.hintCount.SetActive(true);
        // Waits summed from the start: 0.1 + 0.3 + 0.1 + 0.4 + 0.1 + 1.5 = 2.5 s before the
        // callback.
        yield return new WaitForSeconds(1.5f);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Restores full alpha and an enabled renderer so the object starts fully visible on each
    /// opening; obj needs a tk2dSprite and a Renderer.
    /// </summary>
    private void InitGameObjectAlpha(GameObject obj)
    {
        Color color = obj.GetComponent<tk2dSprite>().color;
        color.a = 1f;
        obj.GetComponent<tk2dSprite>().color = color;
        obj.GetComponent<Renderer>().enabled = true;
    }

    private void InitTk2dTextMeshAlpha(tk2dTextMesh text)
    {
        Color color = text.color;
        color.a = 1f;
        text.color = color;
        text.GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// Puts back the gift and hides every reveal piece, so each opening starts from a closed box.
    /// </summary>
    private void InitPopupObj()
    {
        this.dust.SetActive(false);
        this.giftOpened.SetActive(false);
        this.gift.SetActive(true);
        this.hintRoot.SetActive(false);
        this.shine.SetActive(false);
        this.getButton.SetActive(false);
        this.content.gameObject.SetActive(true);
        // CLEAR shows finger, prompt and word sprite without the title; AD_REWARD shows the title
        // and hides those three.
        if (this.stat == GETHINT_STAT.CLEAR)
        {
            this.title.SetActive(false);
            this.finger.gameObject.SetActive(true);
            this.touchText.gameObject.SetActive(true);
            this.wordText.gameObject.SetActive(true);
            this.InitGameObjectAlpha(this.finger.gameObject);
            this.InitTk2dTextMeshAlpha(this.touchText);
        }
        else
        {
            this.title.SetActive(true);
            this.finger.gameObject.SetActive(false);
            this.touchText.gameObject.SetActive(false);
            this.wordText.gameObject.SetActive(false);
        }
        this.InitGameObjectAlpha(this.gift);
        this.InitGameObjectAlpha(this.giftOpened);
    }

    private void AnimateFinger()
	{
		Vector3[] path = new Vector3[]{
			new Vector3 (1.54f, -0.4f, -3f),
			new Vector3 (0.77f, 0.1f, -3f),
			new Vector3 (1.54f, -0.4f, -3f)
		};
		// Three points give 1.5 s per lap; the colour yoyo takes half, 0.75 s each way, so one
		// fade in and out spans one lap.
		float time = path.Length / 2f;
        this.finger.transform.localPosition = path[0];
        // Both finger tweens carry the transform's instance ID so OnLeavePopup can kill them by
        // that ID.
        TweenParms parms = new TweenParms().Prop("localPosition", new PlugVector3Path(path, PathType.Curved)).IntId(this.finger.transform.GetInstanceID()).Loops(-1).Ease(EaseType.EaseInOutQuad);
        HOTween.To(this.finger.transform, time, parms);
        this.finger.color = new Color(1f, 1f, 1f, 0f);
        // OnStart clears alpha again so the fade begins from transparent.
        parms = new TweenParms().Prop("color", Color.white).IntId(this.finger.transform.GetInstanceID()).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseOutQuad).OnStart(delegate {
            this.finger.color = new Color(1f, 1f, 1f, 0f);
            return;
        });
        HOTween.To(this.finger, time * 0.5f, parms);
	}
}
