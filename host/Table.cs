using UnityEngine;

/// <summary>
/// The scene table: what the scene files and prefabs would hold that code cannot infer. A name
/// not listed here, "X", is the class "XHandler" alone (the table's rule).
/// </summary>
static class Table {
	public static void Register() {
		SceneTable.Add("Empty", null, typeof(EmptyScene));
		SceneTable.Add("Loading", null, typeof(LoadingHandler));
		SceneTable.Add("Play", null, typeof(Director));
		SceneTable.Add("AttendPopup", go => go.GetComponent<AttendPopupHandler>().daily = new DayItem[7], typeof(AttendPopupHandler));
	}
}
