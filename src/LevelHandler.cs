using UnityEngine;

/// <summary>One level slot on the level screen: its number and best stars, or a lock.</summary>
public class LevelHandler : MonoBehaviour {
	public tk2dTextMesh numberText;
	public tk2dTextMesh starText;
	public GameObject lockIcon;

	Data.Level level;
	int number;

	public void SetData(string packageGroupName, Data.Level level, int number) {
		this.level = level;
		this.number = number;
		numberText.text = number.ToString();
		numberText.Commit();
		starText.text = new string('*', level.record.bestStarCount);
		starText.Commit();
		numberText.gameObject.SetActive(!level.record.locked);
		starText.gameObject.SetActive(!level.record.locked);
		lockIcon.SetActive(level.record.locked);
	}

	/// <summary>A tap plays the level, unless it is locked.</summary>
	void OnClickLevel() {
		if (level.record.locked) return;
		GetComponentInParent<LevelSceneHandler>().SendMessage("ClickLevel", number);
	}
}

/// <summary>The board size of a level page, e.g. "5x7".</summary>
public class LevelBoardSizeLabelHandler : MonoBehaviour {
	public tk2dTextMesh sizeText;

	public void SetBoardSizeText(int width, int height, bool isShow) {
		sizeText.gameObject.SetActive(isShow);
		sizeText.text = string.Format("{0}x{1}", width, height);
		sizeText.Commit();
	}
}
