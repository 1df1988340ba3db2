using UnityEngine;
using System.Collections;

/// <summary>
/// Countdown gauge for a level: the remaining fraction of the initial time sets the star count (3
/// at 50% or more, 2 at 25% or more, 1 above 0, 0 at 0).
/// </summary>
public class Progress : MonoBehaviour {
	
	//Progress gauge.
	public tk2dProgress gauge;
	//Text for showing timer.
	public tk2dTextMesh timerText;
	
	//To check star count.
	[HideInInspector]
	public int starCount = 3;
	//To save every stars.
	public tk2dSprite[] stars;
	
	//To check time of clear.
	public float clearTime;
	
	//Animator for change star image.
	public Animator animator;
	
	/// <summary>
	/// Init progress bar.
	/// </summary>
	/// <param name='_timer'>Timer.</param>
	public void Init(float _timer){
		this.initTimer = _timer;
		this.timer = _timer;
		this.clearTime = 0.0f;
		this.gauge.Percent = 100f;
		
		//Timer string.
		this.timerText.text = this.timer.ToString();
		
		//Reset star count.
		this.starCount = 3;
		// Gauge was just set to 100, so this always restores three filled stars before the timer
		// starts.
		SetStar();
		
		//Initialize coroutine.
		StopCoroutine("CoTimer");
	}
	
	/// <summary>
	/// Add the specified _timer.
	/// </summary>
	/// <param name='_timer'>Timer.</param>
	public void Add(float _timer){
		StopCoroutine("CoTimer");
		
		// Replaces the remaining time rather than adding to it, but initTimer stays the same, so a
		// value above initTimer makes the gauge exceed 100%.
		this.timer = _timer;
		
		//Timer string.
		this.timerText.text = this.timer.ToString();
		
		StartCoroutine("CoTimer");
	}
	
	/// <summary>
	/// Run this instance.
	/// </summary>
	public void Run(){
		StopCoroutine("CoTimer");
		StartCoroutine("CoTimer");
	}
	
	/// <summary>
	/// Stop coroutine CoTimer.
	/// </summary>
	public void Stop(){
		StopCoroutine("CoTimer");
		
		
	BMSoundHelper.StopBGM(1, true, 0.5f);
	if(BMSoundHelper.EnableBGM && !BMSoundHelper.IsPlaying("play_bg")) BMSoundHelper.PlayBGM("play_bg", 0, true);
		
		
	}
	
	private float initTimer;
	private float timer;
	/// <summary>
	/// Coroutine to check timer from initial timer's value.
	/// </summary>
	/// <returns>Nothing.</returns>
	IEnumerator CoTimer(){

		// Time does not run while any popup is open; the loop just waits a frame.
		while (this.timer > 0.0f){
			if(Scene.IsPopupOpen()){
				yield return null;
			}else{
				if(timer <= 10.0f && BMSoundHelper.EnableBGM){
					if(!BMSoundHelper.IsPlaying("tiktok"))	BMSoundHelper.PlayBGM("tiktok", 1, true);
					if(!BMSoundHelper.IsPlaying("time_bg"))	BMSoundHelper.PlayBGM("time_bg", 0, true);
				}
				

				// Yields before subtracting deltaTime so the first step after a start or resume
				// uses a full frame's time.
				yield return null;
			
				this.timer -= Time.deltaTime;
				this.clearTime += Time.deltaTime;

				//Update timer.
				this.timerText.text = ((int) this.timer).ToString();
			
				//Update Progress gauge.
				this.gauge.Percent = (this.timer/this.initTimer) * 100f;
				SetStar();
				
			}

		}
		
		// The last frame can push timer below zero, so the gauge is clamped to 0 to give a star
		// count of 0.
		this.gauge.Percent = 0f;
		SetStar();
		
		//Timer string.
		this.timerText.text = "0";
		// RequireReceiver makes a missing PlaySceneHandler an error, not a silent skip.
		Scene.SendMessage<PlaySceneHandler>("TimeOut", null, SendMessageOptions.RequireReceiver);
		Stop();
	}
	/// <summary>
	/// The star thresholds read gauge.Percent, so the gauge must be updated before this is called.
	/// </summary>
	private void SetStar() {
		//Set number of star.
		if (this.gauge.Percent >= 50f) {
			this.starCount = 3;
			
		animator.Play("first");
			
			
			
		}else if(this.gauge.Percent >= 25f){
			this.starCount = 2;
		animator.Play("second");
			
			
			
		}
		else if (this.gauge.Percent > 0f){
			this.starCount = 1;
		animator.Play("third");
			
			
		}else {
			this.starCount = 0;
		}
		
		for (int i = 0 ; i < 3 ; i ++){
			if (this.starCount > i){
				this.stars[i].spriteName = "icon_star_filled";
			} else {
				this.stars[i].spriteName = "icon_star_blank";
			}
		}
	}
}
