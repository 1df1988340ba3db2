/*
 * Holds a fixed table of tutorial steps and shows them during play. Each Tutorial row is keyed by
 * package name, level number and step. It carries the message, text position and flags for guide,
 * path, blocker, warning and background. Init stores the package and level with step -1.
 * tutorialStep is public and is not advanced in this code, so it must be set from outside before
 * SetTutorial finds the matching row and SetTutorialText displays it. Steps with neither blocker
 * nor full background tell the play scene the tutorial ended, then after about three seconds send
 * ShowTutorial; taps send ShowTutorial only on steps without a guide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Data for one tutorial step; a row is picked by matching packageName, levelNum and step together.
/// </summary>
public class Tutorial {
	public string packageName = string.Empty;
	public int levelNum;
    public int step;
    public string messages = string.Empty;
    public Vector3 textPos;
    public bool isShowGuide;
    /// <summary>
    /// Returned by GetPathIndex for the caller's guide path; the table uses values 0 to 4.
    /// </summary>
    public int pathIndex;
    public bool isShowBlocker;
    public bool isWarning;
    /// <summary>
    /// The constructor overwrites this default. False selects the small background and smaller
    /// text, and, together with isShowBlocker false, makes the step move on by timer.
    /// </summary>
    public bool isShowBG = true;
    
    
    

    public Tutorial(string _packageName,
                    int _levelNum,
                    int _step,
                    string _messages,
                    Vector3 _textPos,
                    bool _isShowGuide,
                    int _pathIndex,
                    bool _isShowBlocker,
					bool _isWarning,
                    bool _isShowBG){
		
		packageName = _packageName;
	
        levelNum = _levelNum;

        step = _step;
        
        messages = _messages;

        textPos = _textPos;

        isShowGuide = _isShowGuide;

        pathIndex = _pathIndex;

        isShowBlocker = _isShowBlocker;
        isWarning = _isWarning;
        isShowBG = _isShowBG;
    }
}

public class TutorialHandler : MonoBehaviour {
    [HideInInspector]
    public int tutorialStep;

    public FingerAnimation finger;

    public tk2dTextMesh tutorialText;

    public GameObject timerMask;
    public GameObject bg;
    public GameObject smallBg;

    private int levelNum;
	private string packageName;

    private Tutorial tuto;

    #region Tutorial
    /// <summary>
    /// Each package, level and step combination appears once, so SetTutorial's first match is the
    /// only match. A step with no row counts as the end through IsEnd; for example, beginner2 level
    /// 10 ends when the step reaches 4.
    /// </summary>
    private Tutorial[] tutorials = new Tutorial[]{
        new Tutorial("beginner1", 0, 00, "Connect the transports\nin same color.", new Vector3(0f, 6.0f, -2f), true, 0, false, false, true),
        new Tutorial("beginner1", 0, 01, "Connect the transports\nin same color.", new Vector3(0f, 6.0f, -2f), true, 1, false, false, true),
        new Tutorial("beginner1", 0, 02, "Connect the transports\nin same color.", new Vector3(0f, 6.0f, -2f), true, 2, false, false, true),
        new Tutorial("beginner1", 0, 03, "Fill in all the blanks.", new Vector3(0f, 6.3f, -2f), true, 3, false, false, true),
        new Tutorial("beginner1", 0, 04, "Fill in all the blanks.", new Vector3(0f, 6.3f, -2f), true, 4, false, false, true),
        new Tutorial("beginner1", 60, 00, "Connect the transports\nin same color\nwithin the time limit.", new Vector3(0f, 4.5f, -2f), false, 0, false, false, true),
        
        new Tutorial("beginner2", 0, 00, "Crossing tiles let two routes can pass.", new Vector3(0f, 6.0f, -2f), false, 0, true, false, true),
        new Tutorial("beginner2", 0, 01, "Follow the guide.", new Vector3(0f, 6.3f, -2f), true, 0, false, false, true),
        new Tutorial("beginner2", 0, 02, "Follow the guide.", new Vector3(0f, 6.3f, -2f), true, 1, false, false, true),
        new Tutorial("beginner2", 0, 03, "Amazing!\nYou used Crossing tiles perfectly.", new Vector3(0f, 6.2f, -2f), false, 1, false, false, false),

        new Tutorial("beginner2", 10, 00, "Transfer tiles can be destination of two different routes.", new Vector3(0f, 4.0f, -2f), false, 0, true, false, true),
        new Tutorial("beginner2", 10, 01, "Follow the guide.\nTransfer tiles are only available for arrival.", new Vector3(0f, 6.5f, -2f), true, 0, false, false, true),
        new Tutorial("beginner2", 10, 02, "Follow the guide.", new Vector3(0f, 5.5f, -2f), true, 1, false, false, true),
        new Tutorial("beginner2", 10, 03, "Fantastic!\nYou used Transfer tiles perfectly.", new Vector3(0f, 6.2f, -2f), false, 1, false, false, false),

        new Tutorial("challenger2", 0, 00, "Only cruise can pass through the sea tiles.", new Vector3(0f, 4.0f, -2f), false, 0, true, false, true),
        new Tutorial("challenger2", 0, 01, "No other transportation can pass.", new Vector3(0f, 5.5f, -2f), false, 1, true, true, true),
        new Tutorial("challenger2", 0, 02, "Follow the guide.", new Vector3(0f, 5.5f, -2f), true, 0, false, false, true),
        new Tutorial("challenger2", 0, 03, "Incredible!\nYou used Sea tiles perfectly.", new Vector3(0f, 6.2f, -2f), false, 0, false, false, false),
        
        new Tutorial("challenger2", 10, 00, "Only airliner can pass\nthrough the sky tiles.", new Vector3(0f, 4.0f, -2f), false, 0, true, false, true),
        new Tutorial("challenger2", 10, 01, "No other transportation can pass.", new Vector3(0f, 5.5f, -2f), false, 1, true, true, true),
        new Tutorial("challenger2", 10, 02, "Follow the guide.", new Vector3(0f, 5.5f, -2f), true, 0, false, false, true),
        new Tutorial("challenger2", 10, 03, "Fantastic!\nYou used Sky tiles perfectly.", new Vector3(0f, 6.2f, -2f), false, 0, false, false, false)
	};
    #endregion

    /// <summary>
    /// Init the specified _packageName and levelNum.
    /// </summary>
    /// <param name="_packageName">Package name.</param>
    /// <param name="levelNum">Level number.</param>
    public void Init(string _packageName, int _levelNum, float z) {
        // Step -1 matches no row, so IsEnd is true and SetTutorial fails until the step is set to
        // 0 or more.
        this.tutorialStep = -1;

        this.packageName = _packageName;

        this.levelNum = _levelNum;
        
        this.transform.localPosition = new Vector3(0f, 0f, z);

        // Cancels a pending timed ShowTutorial left over from an earlier level.
        StopCoroutine("CoNext");
    }

    /// <summary>
    /// Determines whether this instance is show tutorial the specified _packageName _levelNum.
    /// </summary>
    /// <returns><c>true</c> if this instance is show tutorial the specified _packageName _levelNum; otherwise, <c>false</c>.</returns>
    /// <param name="levelNum">Level number.</param>
    public bool IsShowTutorial(string _packageName, int _levelNum){
        // Compares package and level only, ignoring step, so this is true if the level has any row
        // at all.
        for (int i = 0, c = this.tutorials.Length ; i < c ; i ++){
            if (this.tutorials[i].packageName == _packageName && this.tutorials[i].levelNum == _levelNum)  return true;
        }

		return false;
    }

    /// <summary>
    /// Set the tutorial.
    /// </summary>
    /// <returns><c>true</c>, if tutorial was set, <c>false</c> otherwise.</returns>
    public bool SetTutorial(){
		
		for (int i = 0, c = this.tutorials.Length ; i < c ; i ++){
			// When nothing matches, tuto keeps the row from the last successful match, or null
			// before the first one.
			if (this.tutorials[i].packageName == this.packageName && this.tutorials[i].levelNum == this.levelNum && this.tutorials[i].step == this.tutorialStep) {
				this.tuto = this.tutorials[i];
                
				return true;
			}
		}

        return false;
    }

    /// <summary>
    /// Sets the tutorial text.
    /// </summary>
    public void SetTutorialText(){
	    // A failed lookup is only logged, and the code below still runs with whatever row tuto
	    // held before.
	    if (!SetTutorial()){
	        Debug.LogError("SetTutorial Error");
	    }
		
        //Set text position.
        this.tutorialText.transform.localPosition = this.tuto.textPos;
		
		//Set text string.
        this.tutorialText.text = this.tuto.messages;
        this.tutorialText.Commit();
        
        //Timer mask sprite setting
        if(this.packageName == "beginner1" && this.levelNum == 60)
        {
            // Shown only for beginner1 level 60, the one row that mentions a time limit.
            this.timerMask.SetActive(true);
        }
        else
        {
            this.timerMask.SetActive(false);
        }

        this.finger.gameObject.SetActive(false);

        // Rows without the full background use the small one and 0.6 text scale; the rest use the
        // full background and 0.7.
        if ( !this.tuto.isShowBG)
        {
            this.smallBg.SetActive(true);
            this.bg.SetActive(false);

            this.tutorialText.scale = new Vector3(0.6f, 0.6f, 1);
        }
        else
        {
            this.smallBg.SetActive(false);
            this.bg.SetActive(true);

            this.tutorialText.scale = new Vector3(0.7f, 0.7f, 1);
        }

        // In the table this holds only for the closing step 3 rows of each level, such as
        // beginner2 level 0 step 3.
        if (!this.tuto.isShowBlocker && !this.tuto.isShowBG)
        {
            Scene.SendMessage<PlaySceneHandler>("EndTutorial", null, SendMessageOptions.RequireReceiver);

            StartCoroutine("CoNext");
        }
    }
    
    /// <summary>
    /// Shows the finger.
    /// </summary>
    /// <param name="posList">Position list.</param>
    public void SetFinger(List<Vector3> posList) {
        this.finger.gameObject.SetActive(true);
        this.finger.SetPath(posList);
        this.finger.Show();
    }

    /// <summary>
    /// Determines whether this instance is end.
    /// </summary>
    /// <returns><c>true</c> if this instance is end; otherwise, <c>false</c>.</returns>
    public bool IsEnd() {
		// The end is reached when no row matches the current step; when one does match, the call
		// also updates tuto.
		return !this.SetTutorial();
    }

    /// <summary>
    /// Determines whether this instance is show guide.
    /// </summary>
    /// <returns><c>true</c> if this instance is show guide; otherwise, <c>false</c>.</returns>
    public bool IsShowGuide() {
        // Reads the row chosen by the last successful SetTutorial, so SetTutorial or
        // SetTutorialText must have run first.
        return this.tuto.isShowGuide;
    }

    /// <summary>
    /// Gets the index of the path.
    /// </summary>
    /// <returns>The path index.</returns>
    public int GetPathIndex() {
        return this.tuto.pathIndex;
    }

    /// <summary>
    /// Determines whether this instance is show blocker.
    /// </summary>
    /// <returns><c>true</c> if this instance is show blocker; otherwise, <c>false</c>.</returns>
    public bool IsShowBlocker() {
        return this.tuto.isShowBlocker;
    }

    /// <summary>
    /// Determines whether this instance is warning.
    /// </summary>
    /// <returns><c>true</c> if this instance is warning; otherwise, <c>false</c>.</returns>
    public bool IsWarning() {
        return this.tuto.isWarning;
    }
    
    /// <summary>
    /// Raises the click next event.
    /// </summary>
    private void OnClickNext() {		
		bool isShowGuide = IsShowGuide();
		//Next step.
		if (isShowGuide){
			return;
		}
		
		// Stops the timed advance so the same step does not send ShowTutorial a second time.
		StopCoroutine("CoNext");
		Scene.SendMessage<PlaySceneHandler>("ShowTutorial", null, SendMessageOptions.RequireReceiver);
    }

    /// <summary>
    /// Coroutine for next.
    /// </summary>
    /// <returns>Nothing.</returns>
	IEnumerator CoNext() {
        float time = 0.0f;
        // Counts scaled frame time up to about three seconds; with a time scale of zero, deltaTime
        // is zero and the wait never ends.
        while (time <= 3.0f) {
            time += Time.deltaTime;            
            yield return null;
        }
		
		Scene.SendMessage<PlaySceneHandler>("ShowTutorial", null, SendMessageOptions.RequireReceiver);
	}
}
