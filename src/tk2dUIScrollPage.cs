using UnityEngine;

/// <summary>
/// A pager over pages: either the customPages laid out side by side, the shown one in view, or
/// PageCount pages shown in one page object whose level slots are refilled for each page. On
/// every change it asks the IScrollPage (and IScrollLevel) handler above it to update the page
/// and its slots.
/// </summary>
public class tk2dUIScrollPage : MonoBehaviour {
	public GameObject[] customPages;
	public GameObject page;
	public GameObject[] levels;
	public float pageWidth = 10f;

	int pageCount;

	public int PageIndex { get; private set; }

	public int PageCount {
		get { return customPages.Length > 0 ? customPages.Length : pageCount; }
		set { pageCount = value; }
	}

	public void ChangePage(int index, bool animate, float time) {
		PageIndex = Mathf.Clamp(index, 0, Mathf.Max(PageCount - 1, 0));
		for (int i = 0; i < customPages.Length; i++)
			customPages[i].transform.localPosition = new Vector3((i - PageIndex) * pageWidth, 0, 0);
		GameObject shown = customPages.Length > 0 ? customPages[PageIndex] : page;
		IScrollPage handler = GetComponentInParent<IScrollPage>();
		if (handler == null) return;
		handler.OnUpdatePage(this, shown, PageIndex);
		IScrollLevel levelHandler = handler as IScrollLevel;
		if (levelHandler != null) {
			for (int i = 0; i < levels.Length; i++) {
				bool enable;
				levelHandler.OnUpdateLevel(this, levels[i], PageIndex, PageIndex * levels.Length + i, out enable);
				levels[i].SetActive(enable);
			}
		}
		handler.OnChangedPage(this, shown, PageIndex);
	}

	public void GoToNextPage() {
		if (PageIndex < PageCount - 1) ChangePage(PageIndex + 1, true, 0.5f);
	}

	public void GoToPrevPage() {
		if (PageIndex > 0) ChangePage(PageIndex - 1, true, 0.5f);
	}
}

/// <summary>A text mesh showing a value, through a format or a converter.</summary>
public class tk2dTextWrap<T> {
	readonly tk2dTextMesh mesh;
	readonly string format;
	System.Func<T, string> converter;
	T value;

	public tk2dTextWrap(tk2dTextMesh mesh, T value, string format) {
		this.mesh = mesh;
		this.format = format;
		Value = value;
	}

	public void SetCustomConverter(System.Func<T, string> converter) {
		this.converter = converter;
		Value = value;
	}

	public T Value {
		get { return value; }
		set {
			this.value = value;
			mesh.text = converter != null ? converter(value) : string.IsNullOrEmpty(format) ? value.ToString() : string.Format(format, value);
			mesh.Commit();
		}
	}
}

/// <summary>A gauge filled to Percent (0 to 100).</summary>
public class tk2dProgress : MonoBehaviour {
	public float Percent { get; set; }
}
