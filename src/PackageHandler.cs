/*
 * Drives one package tile on the package selection screen. SetData reads a Data.Package, unlocks
 * it when its rules are met, saves the change, and then chooses which sprites, stamp, badge and
 * envelope are shown. The record's show* flags track which one-time animations have already
 * played; each is set to true and saved as its animation runs, so the next SetData shows the
 * settled state. OnClickPackage sends taps to a popup or to the level scene, using the
 * CoOpenPackage envelope bounce first. The public AnimateLockIcon plays the envelope opening and
 * then any pending clear animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using PriveLio;

public class PackageHandler : BMRecycler
{
	// Editable fields
	public tk2dSprite icon;
	public tk2dSprite stamp;		// Completion certificate
	public tk2dSlicedSprite bg;
	public tk2dSlicedSprite descBg;
	public tk2dSlicedSprite innerProgressLeft;
	public tk2dSlicedSprite innerProgressCenter;
	public tk2dSlicedSprite innerProgressRight;
	public tk2dSlicedSprite progressBg;
	public tk2dTextMesh name;
	public tk2dTextMesh descText;
	public tk2dTextMesh starProgressText;	// Number of stars acquired in this package
	public tk2dTextMesh unlockNeedForStarText;
	public GameObject form;
	public GameObject perfectComplete;
	public GameObject packageClear;
	public GameObject newBadge;
	public GameObject starProgress;
	public GameObject envelop;
	public GameObject allclear;
	public ButtonScaleUp buttonScaleup;
	public Animator animator;

	// Private fields
	private Transform transformCache;
	/// <summary>
	/// Envelope scale captured in Awake; CoOpenPackage and the unlock popup callback return the
	/// envelope to it.
	/// </summary>
	private Vector3 originalScale;
	/// <summary>
	/// Overwritten in CoOpenPackage before each use, first with the stretched scale and then with
	/// originalScale, so this starting value is never what the bounce uses.
	/// </summary>
	private Vector2 targetScale = new Vector2(1.02f, 0.97f);
	private EaseType ease = EaseType.EaseInOutCubic;
	/// <summary>
	/// Width in sprite units that the centre progress piece reaches when every star of the package
	/// is collected.
	/// </summary>
	private float progressMaxValue = 111f;
	/// <summary>
	/// Base length of the envelope bounce; each of the four axis tweens in CoOpenPackage lasts 30%
	/// of it, 0.36 s.
	/// </summary>
	private float duration = 1.2f;

	// Public fields
	public Data.Package package;
	public bool isAnimating;

	// Member fields
	bool isPerfectClear;
	bool isClear;

	#region PackageHandler Methods
	void Awake ()
	{
		// transformCache holds the envelope's transform, not this tile's, so the bounce tweens
		// move only the envelope.
		transformCache = envelop.transform;
		originalScale = transformCache.localScale;
	}

	void Reset ()
	{
		base.Reset();
	}

	public void SetData(Data.Package _package)
	{
		package = _package;

		icon.spriteName = this.package.icon;
		bg.color = ConstData.packageColors[this.package.colorIndex];
		descBg.color = ConstData.packageColors[this.package.colorIndex];
		progressBg.color = ConstData.packageColors[this.package.colorIndex];

		name.text = this.package.display;
		descText.text = package.description;

		// Names longer than eight characters get a slightly smaller scale, 0.63 instead of 0.65.
		if (name.text.Length > 8)
		{
			name.scale = new Vector3(0.63f, 0.63f, 1);
		}
		else
		{
			name.scale = new Vector3(0.65f, 0.65f, 1);
		}

		// Descriptions longer than 26 characters get tighter letter spacing.
		if (descText.text.Length > 26)
		{
			descText.Spacing = -0.07f;
		}
		else
		{
			descText.Spacing = -0.02f;
		}

		// A package with no purchase id, no reward id and a zero star requirement is free. It is
		// unlocked at once and both unlock animations are marked as played, so it never shows the
		// closed envelope.
		if (IsPaidPackage() == false && IsRewardPackage() == false && this.package.needForUnlockStarCount == 0)
		{
			if(package.record.showUnlockAnimation == false)
				package.record.showUnlockAnimation = true;
			
			if(package.record.showLockIconAnimation == false)
				package.record.showLockIconAnimation = true;

			package.record.locked = false;

			package.SaveContext();
		}
		else
		{
			// Coming-soon packages are never unlocked here.
			if (package.isCommingSoon == false)
			{
				if (package.record.locked)
				{
					bool unlock = false;

					// A paid package opens if the wallet holds its purchase item or, failing that,
					// if the total star count meets its requirement.
					if (IsPaidPackage())
					{
						if (Wallet.GetItemCount(this.package.iap) > 0)
						{
							unlock = true;
						}
						else
						{
							if (IsUnlockPackageByStarCount())
							{
								unlock = true;
							}
						}
					}
					else if (IsRewardPackage())
					{
						// A reward package opens only through its reward item; stars never unlock
						// it.
						if (Wallet.GetItemCount(this.package.reward) > 0)
						{
							unlock = true;
						}
					}
					else
					{
						// Star-unlocked packages are also marked as having played both unlock
						// animations. Packages opened through the paid or reward branches are not
						// marked, so their envelope still opens later through AnimateLockIcon.
						if (IsUnlockPackageByStarCount())
						{
							unlock = true;

							if (package.record.showUnlockAnimation == false)
								package.record.showUnlockAnimation = true;
							
							if (package.record.showLockIconAnimation == false)
								package.record.showLockIconAnimation = true;
						}
					}

					// The record is saved only when the lock actually changes.
					if (unlock)
					{
						package.record.locked = false;
						package.SaveContext();
					}
				}
			}
		}

		packageClear.SetActive (false);

		// A cleared package whose clear animation has not played yet runs AnimationAllClear, which
		// sets and saves the flags. Otherwise the stamp and the perfect or partial layout are
		// shown straight away.
		if(package.record.didClear)
		{
			isPerfectClear = package.IsPerfectClear();
			// A perfect clear with a pending perfect animation plays it even if the plain clear
			// animation already ran.
			if(isPerfectClear && package.record.showPerfectClearAnimation == false)
			{
				AnimationAllClear();
			}
			else if(package.record.showClearAnimation == false)
			{
				AnimationAllClear();
				SetProgress();
			}
			else
			{
				stamp.gameObject.SetActive(true);

				if(isPerfectClear)
				{
					isPerfectClear = true;
					perfectComplete.SetActive(true);
					stamp.spriteName = "complete";
					bg.gameObject.SetActive(false);
					allclear.SetActive(true);
					starProgress.SetActive(false);
				}
				else
				{
					isClear = true;
					bg.gameObject.SetActive(true);
					perfectComplete.SetActive(false);
					allclear.SetActive(false);
					stamp.spriteName = "complete_notallstar";
					SetProgress();
				}
			}
		}
		else
		{
			stamp.gameObject.SetActive(false);
			bg.gameObject.SetActive(true);
			perfectComplete.SetActive(false);
			allclear.SetActive(false);
			starProgress.SetActive(true);
			SetProgress();
		}

		// The badge stays visible until the first tap sets showNewBadge in OnClickPackage.
		if(this.package.isNew && this.package.record.showNewBadge == false)
			newBadge.SetActive(true);
		else
			newBadge.SetActive(false);

		// An unlocked package keeps the closed envelope and the locked description until
		// showLockIconAnimation is set. The free and star unlock paths or AnimationLockIcon set
		// it. This replaces the description assigned earlier.
		if(package.record.locked)
		{
			envelop.SetActive(true);
			form.transform.localScale = Vector3.one;
			animator.Play("idle");
			buttonScaleup.withParticle = true;
			descText.text = this.package.lockedDescription;
		}
		else
		{
			if(package.record.showLockIconAnimation)
			{
				envelop.SetActive(false);
				// Tiles that are unlocked and already opened sit slightly enlarged, at 1.06.
				form.transform.localScale = new Vector3(1.06f, 1.06f, 1);
				buttonScaleup.withParticle = false;
				descText.text = this.package.description;
			}
			else
			{
				envelop.SetActive(true);
				form.transform.localScale = Vector3.one;
				animator.Play("idle");
				buttonScaleup.withParticle = true;
				descText.text = this.package.lockedDescription;
			}
		}
	}

	void OnClickPackage()
	{
		BMSoundHelper.Play ("button_click");

		if( this.package.isNew && this.package.record.showNewBadge == false )
		{
			this.package.record.showNewBadge = true;
			this.package.SaveContext ();
		}

		// Coming-soon tiles queue the rate popup instead, unless it is already open.
		if(this.package.isCommingSoon)
		{
			if(Scene.IsPopupOpen("RatePopup"))
			{
				return;
			}
			Scene.QueuePopup("RatePopup", RATE_POPUP_TYPE.PACKAGE_RATE);
		}
		else
		{
			// Locked paid and reward packages bounce the envelope first and then queue the unlock
			// popup; the open-popup check runs once the bounce ends.
			if(IsPaidPackage() && package.record.locked)
			{
				BMSoundHelper.Play("envelop");
				StartCoroutine(CoOpenPackage(()=>
				{
					if(Scene.IsPopupOpen("UnlockPackagePopup"))
					{
						return;
					}
					Scene.QueuePopup("UnlockPackagePopup", package, delegate(object result)
					{
						// When the popup returns, the envelope goes back to its original scale and
						// the package scene is sent Refresh.
						envelop.transform.localScale = originalScale;
						Scene.SendMessage<PackageSceneHandler>("Refresh");
						});
				}));
			}
			else if(IsRewardPackage() && package.record.locked)
			{
				BMSoundHelper.Play("envelop");
				StartCoroutine(CoOpenPackage(()=>
				{
					if(Scene.IsPopupOpen("UnlockPackagePopup"))
					{
						return;
					}
					Scene.QueuePopup("UnlockPackagePopup", package, delegate(object result)
					{
						envelop.transform.localScale = originalScale;
						Scene.SendMessage<PackageSceneHandler>("Refresh");
					});
				}));
			}
			else if(package.record.locked == false)
			{
				// The first tap on a newly unlocked package plays the envelope bounce before
				// entering the level list. A package still locked for want of stars stays shut.
				if(package.record.showUnlockAnimation == false)
				{
					StartCoroutine(CoOpenPackage(()=>
					{
						package.record.showUnlockAnimation = true;
						package.SaveContext();
						DataContainer<Data.Root>.Data.currentPackage = package;
						Scene.ChangeTo("LevelScene", null);
					}));
				}
				else
				{
					DataContainer<Data.Root>.Data.currentPackage = package;
					Scene.ChangeTo("LevelScene", null);
				}
			}
		}
	}
	#endregion PackageHandler Methods

	void AnimationAllClear()
	{
		// Sets showClearAnimation, and for a perfect clear also showPerfectClearAnimation, before
		// saving, so each animation plays once.
		isPerfectClear = package.IsPerfectClear();
		package.record.showClearAnimation = true;

		if(isPerfectClear)
		{
			packageClear.SetActive (true);
			package.record.showPerfectClearAnimation = true;
			stamp.spriteName = "complete";
			perfectComplete.SetActive(true);
			bg.gameObject.SetActive(false);
			starProgress.SetActive(false);
			allclear.gameObject.SetActive(true);

			// The all-clear badge starts at zero scale. The sequence grows it to 1.3 by 0.6 s,
			// shrinks it to 0.8 by 0.8 s and settles it at 1 at 0.9 s. The glow sound and star
			// particles fire at 0.3 s, and packageClear is hidden when the sequence completes.
			allclear.gameObject.transform.localScale = Vector3.zero;
			Sequence sequence = new Sequence(new SequenceParms().OnComplete(delegate()
			{
				packageClear.SetActive(false);
			}));

			sequence.Insert(0.3f, HOTween.To(allclear.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one * 1.3f)));
			sequence.InsertCallback(0.3f, delegate()
			{
				BMSoundHelper.Play( "glowing" );
				allclear.transform.Find("Star/StarParticle").GetComponent<ParticleSystem>().Play();
			});
			sequence.Insert(0.6f, HOTween.To(allclear.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 0.8f)));
			sequence.Insert(0.8f, HOTween.To(allclear.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one)));
			sequence.Play();
		}
		else
		{
			stamp.spriteName = "complete_notallstar";
			bg.gameObject.SetActive(true);
			perfectComplete.SetActive(false);
			allclear.SetActive(false);
		}
		package.SaveContext();

		// The stamp drops in 1.1 s later, after the 0.9 s badge sequence has finished.
		StartCoroutine("CoAnimationStamp");
	}

	IEnumerator CoAnimationStamp()
	{
		yield return new WaitForSeconds(1.1f);

		stamp.gameObject.SetActive(true);
		// HOTween.From starts the stamp at ten times its scale and eases it back to its current
		// scale over 0.2 s; the stamp sound plays halfway through.
		TweenParms parms = new TweenParms().Prop("localScale", Vector3.one * 10f).Ease(EaseType.EaseInQuad);
		HOTween.From(stamp.transform, 0.2f, parms);
		yield return new WaitForSeconds(0.1f);
		BMSoundHelper.Play("stamp");
	}

	public void AnimateLockIcon(Action<bool> callback)
	{
		// The callback receives false when there is nothing to animate: the package is still
		// locked, or its envelope has already opened.
		if (package.record.locked || package.record.showLockIconAnimation)
		{
			callback.Invoke (false);
		}
		else
		{
			StartCoroutine (AnimationLockIcon (callback));
		}
	}

	IEnumerator AnimationLockIcon(Action<bool> callback)
	{
		// The all-clear badge is hidden during the opening and comes back through
		// AnimationAllClear.
		if (package.record.didClear) 
		{
			allclear.SetActive(false);
		}
		// Timeline: wait 0.7 s, play the open animation and sound, wait 1 s more, then save the
		// flag and switch the description and star progress to the unlocked state before the
		// callback receives true.
		float delay = 0.7f;
		yield return new WaitForSeconds(delay);
		animator.Play("open");
		BMSoundHelper.Play("envelop");
		yield return new WaitForSeconds(1);
		package.record.showLockIconAnimation = true;
		package.SaveContext ();
		descText.text = this.package.description;
		starProgress.SetActive(true);

		if(package.record.didClear) 
		{
			AnimationAllClear();
		}

		callback.Invoke (true);
	}

	private bool IsUnlockPackageByStarCount()
	{
		int totalStarCount = DataContainer<Data.Root>.Data.GetTotalStarCount();
		// Returns false for unlocked packages even when enough stars are held; for example, 40
		// stars against a requirement of 30 gives true only while the package is locked.
		if (totalStarCount >= package.needForUnlockStarCount && package.record.locked)
		{
			return true;
		}
		return false;
	}

	private void SetProgress()
	{
		// Locked tiles hide the star bar and show the number of stars required, except reward
		// packages, which show nothing.
		if(package.record.locked)
		{
			starProgress.SetActive(false);
			if (IsRewardPackage())
			{
				unlockNeedForStarText.text = string.Empty;
			}
			else
			{
				unlockNeedForStarText.text = this.package.needForUnlockStarCount.ToString();
			}
		}
		else
		{
			if (this.package.isCommingSoon)
			{
				starProgress.SetActive(false);
				return;
			}

			// The star bar stays hidden until the envelope-open animation has played.
			if(package.record.showLockIconAnimation)
				starProgress.SetActive(true);
			else
				starProgress.SetActive(false);

			int star = this.package.GetPackageStarCount();
			// Each level is worth three stars, so 10 levels give 30.
			int totalStarPerPackage = package.GetLevelCount() * 3;
			
			starProgressText.text = string.Format("{0}/{1}", star, totalStarPerPackage);
			
			if(star < 0)
			{
				innerProgressLeft.gameObject.SetActive(false);
				innerProgressCenter.gameObject.SetActive(false);
				innerProgressRight.gameObject.SetActive(false);
			}
			// The bar has three pieces: the left cap shows from one star, the centre from two
			// stars, and the right cap only at the full count.
			if(star >= 1)
				innerProgressLeft.gameObject.SetActive(true);
			else
				innerProgressLeft.gameObject.SetActive(false);
			if(star >= 2)
			{
				innerProgressCenter.gameObject.SetActive(true);
				Vector2 dimensions = innerProgressCenter.dimensions;
				// Float division, since progressMaxValue is a float: 15 of 30 stars gives 111 × 15
				// / 30 = 55.5.
				dimensions.x = progressMaxValue * star / totalStarPerPackage;
				innerProgressCenter.dimensions = dimensions;
			}
			else
				innerProgressCenter.gameObject.SetActive(false);
			if(star == totalStarPerPackage)
				innerProgressRight.gameObject.SetActive(true);
			else
				innerProgressRight.gameObject.SetActive(false);
		}
	}

	IEnumerator CoOpenPackage(Action callback = null)
	{
		// Stops any running tween on the envelope and resets its scale, so a repeated tap restarts
		// the bounce from rest.
		HOTween.Kill(transformCache);
		transformCache.localScale = originalScale;
		
		// X then Y stretch out to 1.1 and 1.08, offset by 0.1 s, then both tween back to the
		// original scale in the same way. Starts fall at 0, 0.1, 0.46 and 0.56 s, and the callback
		// runs at about 0.92 s.
		targetScale = new Vector2(1.1f, 1.08f);
		TweenParms parmsX = new TweenParms().Prop("localScale", new PlugVector3X(targetScale.x, ease));
		HOTween.To(transformCache, duration * 0.3f, parmsX);
		
		yield return new WaitForSeconds(0.1f);
		
		TweenParms parmsY = new TweenParms().Prop("localScale", new PlugVector3Y(targetScale.y, ease));
		HOTween.To(transformCache, duration * 0.3f, parmsY);

		yield return new WaitForSeconds(duration * 0.3f);

		// originalScale converts to Vector2 here, keeping only x and y for the two single-axis
		// plugs.
		targetScale = originalScale;
		parmsX = new TweenParms().Prop("localScale", new PlugVector3X(targetScale.x, ease));
		HOTween.To(transformCache, duration * 0.3f, parmsX);
		
		yield return new WaitForSeconds(0.1f);
		
		parmsY = new TweenParms().Prop("localScale", new PlugVector3Y(targetScale.y, ease));
		HOTween.To(transformCache, duration * 0.3f, parmsY);

		yield return new WaitForSeconds(duration * 0.3f);
		if (callback != null)
		{
			callback.Invoke();
		}
	}

	bool IsRewardPackage()
	{
		// A non-empty reward id marks a reward package, and the paid check below uses the purchase
		// id the same way. A package can match both; SetData and OnClickPackage test paid first.
		if( this.package.reward != null && this.package.reward != string.Empty )
		{
			return true;
		}
		return false;
	}

	bool IsPaidPackage()
	{
		if( this.package.iap != null && this.package.iap != string.Empty )
		{
			return true;
		}
		return false;
	}
}
