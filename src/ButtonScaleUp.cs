/*
 * Scales a tk2d UI item to onDownScale while it is pressed and back to its starting scale when it
 * is let go, tweening with HOTween unless tweenDuration is zero or less. OnEnable attaches
 * ButtonDown to the item's down event and ButtonUp to its release or up event, chosen by
 * useOnReleaseInsteadOfOnUp, and OnDisable detaches them by the same flag.
 */
using UnityEngine;

public class ButtonScaleUp : tk2dUIBaseItemControl
{
    public bool withParticle;

    /// <summary>
    /// An absolute local scale, not a multiplier of the starting scale.
    /// </summary>
    public Vector3 onDownScale = new Vector3(1.1f, 1.1f, 1.1f);

    public float tweenDuration = 0.1f;

    /// <summary>
    /// Captured in Awake from the scale the object starts with and used as the rest scale.
    /// </summary>
    Vector3 onUpScale;

    [SerializeField]
    private bool useOnReleaseInsteadOfOnUp;
    public bool UseOnReleaseInsteadOfOnUp
    {
        get
        {
            return useOnReleaseInsteadOfOnUp;
        }
    }

    Vector3 tweenTargetScale = Vector3.one;

    /// <summary>
    /// Set after the first tween and cleared only in OnEnable, so after one press every later press
    /// or release completes the earlier tween first.
    /// </summary>
    bool internalTweenInProgress;

    void Awake()
    {
        onUpScale = transform.localScale;
    }

    void OnEnable()
    {
        if (uiItem != null)
        {
            uiItem.OnDown += ButtonDown;
            if (useOnReleaseInsteadOfOnUp)
                uiItem.OnRelease += ButtonUp;
            else
                uiItem.OnUp += ButtonUp;
        }
        internalTweenInProgress = false;
        transform.localScale = onUpScale;
    }

    void OnDisable()
    {
        if (uiItem != null)
        {
            uiItem.OnDown -= ButtonDown;
            if (useOnReleaseInsteadOfOnUp)
                uiItem.OnRelease -= ButtonUp;
            else
                uiItem.OnUp -= ButtonUp;
        }
    }

    protected void ButtonDown()
    {
        if (tweenDuration <= 0)
        {
            transform.localScale = onDownScale;
        }
        else
        {
            transform.localScale = onUpScale;

            tweenTargetScale = onDownScale;
            if (!internalTweenInProgress)
            {
                TweenButton();
                internalTweenInProgress = true;
            }
            else
            {
                // Tweens carry gameObject.name as their id, so completing by that id jumps a
                // running press or release tween to its end before the new one starts, and the two
                // never drive the scale at once.
                Holoville.HOTween.HOTween.Complete(gameObject.name);

                TweenButton();

                internalTweenInProgress = true;
            }
        }

        if (withParticle)
            ShowParticle();
    }

    protected void ButtonUp()
    {
        if (tweenDuration <= 0)
        {
            transform.localScale = onUpScale;
        }
        else
        {
            tweenTargetScale = onUpScale;
            if (!internalTweenInProgress)
            {
                TweenButton();
                internalTweenInProgress = true;
            }
            else
            {
                Holoville.HOTween.HOTween.Complete(gameObject.name);

                TweenButton();

                internalTweenInProgress = true;
            }
        }
    }

    void TweenButton()
    {
        var tweenParams = new Holoville.HOTween.TweenParms().Prop("localScale", tweenTargetScale).Id(gameObject.name).Ease(Holoville.HOTween.EaseType.Linear, 1.2f, 0.15f);

        Holoville.HOTween.HOTween.To(uiItem.transform, tweenDuration, tweenParams);
    }

    void ShowParticle()
    { }

    /// <summary>
    /// Takes effect at the next OnEnable; OnDisable detaches from whichever event the flag names
    /// when it runs.
    /// </summary>
    public void InternalSetUseOnReleaseInsteadOfOnUp(bool state)
    {
        useOnReleaseInsteadOfOnUp = state;
    }
}
