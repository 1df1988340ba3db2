/*
 * Draws one cell of a tutorial hex board. Init places the cell by grid coordinates and hides its
 * overlays. Render works out the directions toward the neighbours the path comes from and goes to,
 * orders them and measures their gap around the hexagon. It then rotates an end cap, a 60 or 120
 * degree bend, or a straight line to match. RenderReset hides the path sprites before a cell is
 * redrawn.
 */
using UnityEngine;
using PriveLio.Diagnostics;

public class TutorialHexagon : BMRecycler {	
	public int X {get;set;}		
	public int Y {get;set;}	
	
	public GameObject start = null;
	public GameObject round60 = null;
	public GameObject round120 = null;	
	public GameObject line = null;

	public GameObject start2 = null;
	public GameObject line2 = null;
	public GameObject effect = null;
	public GameObject warn = null;
	public tk2dSprite warnStart;
	
	public void Init (int _x, int _y) {
		X = _x;
		Y = _y;
		Vector3 pos = CommonFunc.GetPos (_x, _y);
		pos.z = -1.0f;
		transform.localPosition = pos;
		transform.localRotation = Quaternion.Euler (Vector3.zero);
		transform.localScale = new Vector3(ConstData.HEXAGON_SCALE, ConstData.HEXAGON_SCALE, 1.0f);
		
		effect.SetActive (false);
		warn.SetActive (false);
		RenderReset ();
	}
	
	/// <summary>
	/// Only caseIndex 1 gets the darker colour; any other value gets the brighter one, and both use
	/// the same rotation.
	/// </summary>
	public void SetWarning(int caseIndex) {
		warn.SetActive(true);
		if(caseIndex == 1) {
			warnStart.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -120f));
			warnStart.color = new Color(0.4117647f, 0.3882353f, 0f);
		} 
		else {
			warnStart.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -120f));
			warnStart.color = new Color(0.92156863f, 0.6784314f, 0.07450981f);
		}
	}
	
	public Vector2 GetLogicalPosition () {
		return new Vector2 (X, Y);
	}	

	//h1Pos 에서 h2Pos 로 갔을때 h1Pos의 방향
	public ConstData.Dir GetDir (Vector2 h1Pos, Vector2 h2Pos) {		
		// The grid uses offset columns, so the diagonal neighbours depend on whether h1's column
		// is even, and a (-1,-1) position on either side yields NONE. For example, from even
		// column (2,3) to (3,2) the offset (1,-1) gives RD, and from odd column (3,3) to (4,4) the
		// offset (1,1) gives RU.
		ConstData.Dir returnDir = ConstData.Dir.NONE;
		
		if (h1Pos.x == -1.0f && h1Pos.y == -1.0f) {
			return returnDir;
		}	
			
		if (h2Pos.x == -1.0f && h2Pos.y == -1.0f) {
			return returnDir;
		}	
		
		int x = (int)(h2Pos.x - h1Pos.x);
		int y = (int)(h2Pos.y - h1Pos.y);
		
		if (0 == x && 1 == y) {
			returnDir = ConstData.Dir.U;	
		}
		
		if (0 == x && -1 == y) {
			returnDir = ConstData.Dir.D;
		}
		
		if (0 == h1Pos.x % 2.0f) {
			if (1 == x && 0 == y) {
				returnDir = ConstData.Dir.RU;
			}
			
			if (1 == x && -1 == y) {
				returnDir = ConstData.Dir.RD;
			}
			
			if ((-1 == x && -1 == y)) {
				returnDir = ConstData.Dir.LD;
			}
			
			if ((-1 == x && 0 == y)) {
				returnDir = ConstData.Dir.LU;
			}
		}
		else {
			if (1 == x && 1 == y) {
				returnDir = ConstData.Dir.RU;
			}		
			
			if (1 == x && 0 == y) {
				returnDir = ConstData.Dir.RD;
			}
			
			if (-1 == x && 0 == y) {
				returnDir = ConstData.Dir.LD;
			}	
			
			if (-1 == x && 1 == y) {
				returnDir = ConstData.Dir.LU;
			}	
		}
		
		return returnDir;
	}
	
	public ConstData.Dir GetReverseDir (ConstData.Dir dir) {
		ConstData.Dir returnDir = ConstData.Dir.NONE;
		switch (dir) {
		case ConstData.Dir.U:
			returnDir = ConstData.Dir.D;
			break;
		case ConstData.Dir.D:
			returnDir = ConstData.Dir.U;
			break;
		case ConstData.Dir.RU:
			returnDir = ConstData.Dir.LD;
			break;
		case ConstData.Dir.RD:
			returnDir = ConstData.Dir.LU;
			break;
		case ConstData.Dir.LU:
			returnDir = ConstData.Dir.RD;
			break;
		case ConstData.Dir.LD:
			returnDir = ConstData.Dir.RU;
			break;
		}
		
		return returnDir;
	}	
	
	/// <summary>
	/// Each entry packs the smaller direction from bit 4 up and the larger in the low bits,
	/// matching dirVal in Render; the entry's index times 60 degrees is the sprite rotation.
	/// </summary>
	static int [] rot120 = {
		3 | (1 << 4),
		2 | (0 << 4),
		5 | (1 << 4),
		4 | (0 << 4),	
		5 | (3 << 4),
		4 | (2 << 4)
		
	};
	
	static int [] rot60 = {
		4 | (3 << 4),
		3 | (2 << 4),
		2 | (1 << 4),
		1 | (0 << 4),
		5 | (0 << 4),
		5 | (4 << 4)
	};	
	
	//http://en.wikipedia.org/wiki/Hexagon
	//0도가 3시방향
	public void RenderReset () {
		line.SetActive (false);		
		start.SetActive (false);	
		round60.SetActive (false);
		round120.SetActive (false);
		start2.SetActive (false);	
		line2.SetActive (false);		
	}
	
	public void ActiveEffect() {
		effect.SetActive(true);
	}
	
	
	/*
	 * case1
	 * U
	 *  \ o
	 *   \	
	 * 
	 * case 2
	 * 
	 *    o
	 *   /
	 * U   
	 */ 
	public void Render (Vector2 from, Vector2 to) {		
		ConstData.Dir d1 = ConstData.Dir.NONE;
		ConstData.Dir d2 = ConstData.Dir.NONE;
		
		Vector2 curPos = GetLogicalPosition();
		d1 = GetDir(curPos, from);
		d2 = GetDir(curPos, to);

		int dir1 = (int)d1;
		int dir2 = (int)d2;
		
		// Ordering the pair makes from-to and to-from render the same sprite.
		if (dir1 > dir2 ) {
			int temp = dir1;
			dir1 = dir2;
			dir2 = temp;
		}	
		
		if((int)ConstData.Dir.NONE == dir1) {
			RenderReset ();
			return;
		}
		
		// With only one real neighbour an end cap is drawn; if start is already shown, start2 is
		// used so one cell can show two caps.
		if((int)ConstData.Dir.NONE == dir2) {								
			GameObject obj = start.activeSelf ? start2 : start;					 
			obj.transform.localRotation = Quaternion.Euler (new Vector3(0, 0, dir1 * -60 + 180));		
			obj.SetActive (true);
			return;
		}
		
		Debugger.Assert (d1 != d2, "Render fail  d1:" + d1 + " d2:" + d2);
		
		// The gap is measured the short way round six sides. Directions 0 and 5 give 5, folded to
		// 1, a 60 degree bend, and dirVal 5 matches rot60[4], giving 240 degrees. Directions 1 and
		// 3 give gap 2 and dirVal 19, matching rot120[0], giving rotation 0.
		int dirDiff = dir2 - dir1;			
		if (dirDiff > 3) {
			dirDiff = 6 - dirDiff;		
		}
		
		Debugger.Assert (dirDiff > 0 && dirDiff <= 3, "dirDiff out of range : " + dirDiff);
		
		int dirVal = dir1 << 4 | dir2;
		int arrIdx = 0;
		switch (dirDiff) {
		case 1:
			round60.SetActive (true);
			arrIdx = System.Array.IndexOf(rot60, dirVal);
			Debugger.Assert (arrIdx != -1);
			round60.transform.localRotation = Quaternion.Euler (new Vector3(0, 0, 60 * arrIdx));
			break;
		case 2:
			round120.SetActive (true);			
			arrIdx = System.Array.IndexOf(rot120, dirVal);
			Debugger.Assert (arrIdx != -1);
			round120.transform.localRotation = Quaternion.Euler (new Vector3(0, 0, 60 * arrIdx));
			break;
		case 3:
			// For opposite sides, dir1 % 3 gives one angle for either end of the straight line,
			// such as -60 for directions 1 and 4; the second line object lets a cell hold two
			// straight lines.
			GameObject obj = line.activeSelf ? line2 : line;
			obj.transform.localRotation = Quaternion.Euler (new Vector3(0, 0, -60 * (dir1 % 3)));	
			obj.SetActive (true);
			break;
		}		
	}
	
}
