using UnityEngine;

/// <summary>One level slot on the level screen: its number, best stars and lock.</summary>
public class LevelHandler : MonoBehaviour {
	public tk2dTextMesh numberText;
	public GameObject[] stars = new GameObject[3];
	public GameObject lockIcon;

	public Data.Level Level { get; private set; }
	public int Number { get; private set; }

	public void SetData(string packageGroupName, Data.Level level, int number) {
		Level = level;
		Number = number;
		numberText.text = number.ToString();
		numberText.Commit();
		for (int i = 0; i < stars.Length; i++) stars[i].SetActive(!level.record.locked && i < level.record.bestStarCount);
		lockIcon.SetActive(level.record.locked);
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
