/*
 * Keeps one route of hexagon cells between two dot cells, the start and end, for a transport index
 * and color. Two lists hold the route: fixedHexagons is the committed route and tempHexagons is a
 * working copy during an edit, and the Hexagons property returns the working copy whenever it
 * exists. Add and IsMovable extend the working route through Hexagon.FindPath2, and Remove trims
 * it back to a cell. FixPath commits the working list, writes this path's transport onto each
 * cell's main or cross layer, recolors backgrounds and swaps start and end so start sits at entry
 * 0. Clear, ClearTempPath and RevertPath undo or redraw cells, and AnimatePath tweens fills and an
 * icon along the committed route.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System.Linq;
using Data;

public class FlowPath : ICloneable<FlowPath>
{
	public int transportIndex;
	public int transportColor;
	CustomLineRenderer lineRender;
	/// <summary>
	/// Null means no edit is in progress; once set, it replaces fixedHexagons as what Hexagons
	/// returns.
	/// </summary>
	List<Hexagon> tempHexagons = null;
	List<Hexagon> fixedHexagons = new List<Hexagon>();
	Hexagon start = null;
	Hexagon end = null;
	/// <summary>
	/// Holds the last fill animation so a new AnimatePath call can complete it first.
	/// </summary>
	Sequence animatePathSeq = null;

	public int Num
	{
		// Packs index and color into one code, e.g. index 2 and color 3 give 23; distinct pairs
		// give distinct codes only while transportColor stays between 0 and 9.
		get { return transportIndex * 10 + transportColor; }
	}

	public List<Hexagon> Hexagons
	{
		get
		{
			List<Hexagon> res = null;
			// Because the working list wins, IsComplete, UpdateLine and the Get*Hexagon helpers
			// all read the in-progress route during an edit.
			if (tempHexagons == null) {
				res = fixedHexagons;
			}
			else {
				res = tempHexagons;
			}

			return res;
		}
	}

	public bool IsBroken { get; set; }

	public bool IsComplete
	{
		// Needs at least two cells with a dot at each end, so a lone dot cell never counts as
		// complete.
		get { return Hexagons.Count > 1 && Hexagons[0].hasDot && Hexagons[Hexagons.Count - 1].hasDot; }
	}

	/// <summary>
	/// Either dot may be null; each non-null dot is activated and its pair is set to the other,
	/// which may itself be null.
	/// </summary>
	public void Create(Hexagon _start, Hexagon _end, int _transportIndex, int _transportColor, bool isTemp = false)
	{
		start = _start;
		end = _end;
		transportIndex = _transportIndex;
		transportColor = _transportColor;

		if (start != null) {
			start.ActivateDot(transportIndex, transportColor, isTemp);
			start.pair = end;
		}
		if (end != null) {
			end.ActivateDot(transportIndex, transportColor, isTemp);
			end.pair = start;
		}
	}

	public bool IsMovable(Hexagon h)
	{
		// Creating an empty working list here switches Hexagons away from fixedHexagons, so a
		// committed route reads as empty until an edit adds cells.
		if (tempHexagons == null) {
			tempHexagons = new List<Hexagon>();
		}

		if (tempHexagons.Contains(h)) {
			return false;
		}

		if (IsComplete) {
			return false;
		}

		Hexagon prevHexa = GetPrevLastHexagon();
		Hexagon lastHexa = GetLastHexagon();

		// With no cells yet, any cell is accepted as the first.
		if (lastHexa == null) {
			return true;
		}

		// FindPath2 gets the last two cells, the target, the start dot's transport and Num; only a
		// result of more than one cell counts as reachable.
		List<Hexagon> hs = Hexagon.FindPath2(prevHexa, lastHexa, h, start.transport, Num);

		if (hs.Count > 1) {
			return true;
		}

		return false;
	}


	public void Add(Hexagon h)
	{
		if (tempHexagons == null) {
			tempHexagons = new List<Hexagon>();
		}

		if (tempHexagons.Contains(h)) {
			return;
		}

		if (IsComplete) {
			return;
		}

		Hexagon prevHexa = GetPrevLastHexagon();
		Hexagon lastHexa = GetLastHexagon();

		if (lastHexa == null) {
			AddInternal(h);
		}
		else {
			if (start == null) {
				UnityEngine.Debug.Log("start == null");
			}
			List<Hexagon> hs = Hexagon.FindPath2(prevHexa, lastHexa, h, start.transport, Num);

			if (hs.Count > 1) {
				// Walks the found cells from the last entry back to the first, skipping the
				// current tail, so they are appended in reverse of FindPath2's order; AddInternal
				// drops repeats and stops adding once the route completes.
				for (int i = hs.Count - 1; i >= 0; i--) {

					if (lastHexa != hs[i]) {
						AddInternal(hs[i]);
					}
				}
			}
		}
	}

	public bool Remove(Hexagon h)
	{
		if (tempHexagons == null) {
			// Copying the committed route here makes a removal from a finished path start a new
			// edit.
			tempHexagons = new List<Hexagon>(fixedHexagons);
		}

		int idx = tempHexagons.IndexOf(h);

		// Only one side is reset: the start transfer cell if there is one, otherwise the end.
		if (IsComplete) {
			if(start.type == Hexagon.TYPE.TRANSFER) {
				start.transfer.RenderReset(Num);  
			} 
			else if (end.type == Hexagon.TYPE.TRANSFER) {
				end.transfer.RenderReset(Num);
			}
		}

		// Puts each dot icon back at local (0, 0, -3) and shows it, undoing what AnimatePath's
		// completion hid.
		if (start != null) {
			GameObject go = start.icon.gameObject;
			HOTween.Kill(go.transform);
			go.transform.localPosition = new Vector3(0, 0, -3); 
			go.SetActive(true);
		}

		if (end != null) {
			GameObject go = end.icon.gameObject;
			HOTween.Kill(go.transform);
			go.transform.localPosition = new Vector3(0, 0, -3); 
			go.SetActive(true);
		}

		if (idx != -1) {
            // Trims from the tail down to and including h, re-reading Count since RemoveInternal
            // shrinks the list; for [A, B, C, D], removing B leaves [A]. The icon resets above
            // happen even when h is absent and false is returned.
            int i = tempHexagons.Count - 1;
            while (i >= idx) {
                RemoveInternal(tempHexagons[i]);
                i = tempHexagons.Count - 1;
			}

			return true;
		}

		return false;
	}

	void AddInternal(Hexagon h)
	{
		// Once the route is complete the cell is not added, but the line is still redrawn.
		if (!IsComplete) {
			if (tempHexagons.Contains(h)) {
				return;
			}

			h.HasPass = true;
			tempHexagons.Add(h);
		}

		UpdateLine();
	}

	void RemoveInternal(Hexagon h)
	{
		h.HasPass = false;
		h.Parent = null;
		h.Target = null;

		// A cross cell carries two layers, and each layer whose sprite color matches this path's
		// color is reset; other cells reset the layer whose code matches Num, or both when neither
		// does.
		if (h.type == Hexagon.TYPE.CROSS) {
			Color color = ConstData.GetColor(start.transport, start.transportColor);

			if (h.crossStart.GetComponent<tk2dBaseSprite>().color == color) {
				h.RenderCrossReset();
			}

			if (h.start.GetComponent<tk2dBaseSprite>().color == color) {
				h.RenderReset();
			}
		}
		else if (Num == h.Num) {
			h.RenderReset();
		}
		else if (Num == h.CrossNum) {
			h.RenderCrossReset();
		}
		else {		
			h.RenderReset();
			h.RenderCrossReset();
		}

		tempHexagons.Remove(h);
	}

	void UpdateLine()
	{
		// Handled first because the i == 0 branch below reads Hexagons[1], which a one-cell route
		// lacks.
		if (Hexagons.Count == 1)
		{
			Hexagons[0].Render(transportIndex, transportColor, null, null);
			return;
		}

		// Each cell is drawn knowing its previous and next neighbors, with null at the two ends;
		// an empty route draws nothing.
		for (int i = 0; i < Hexagons.Count; i++)
		{
			if (i == 0)
			{
				Hexagons[i].Render(transportIndex, transportColor, null, Hexagons[i + 1]);
			}
			else if (i == Hexagons.Count - 1)
			{
				Hexagons[i].Render(transportIndex, transportColor, Hexagons[i - 1], null);
			}
			else
			{
				Hexagons[i].Render(transportIndex, transportColor, Hexagons[i - 1], Hexagons[i + 1]);
			}
		}
	}

    public void ClearHexagon(Hexagon h) {
        // Dropping the working list makes Remove copy the committed route again, so trimming
        // starts from the committed cells.
        tempHexagons = null;

		h.RenderReset();
		h.RenderCrossReset();

        Remove(h);
    }

    public void TempClear() {
        // Empties the committed list without touching any cell's visuals, dots or transport
        // values.
        fixedHexagons.Clear();
        tempHexagons = null;
    }

    public void Clear(bool isAll = false)
    {
		// Dropping the working list first makes IsComplete below judge the committed route.
		tempHexagons = null;

        if (IsComplete) {
            if (start != null && start.type == Hexagon.TYPE.TRANSFER) {
                if (start.transfer != null) {
				    start.transfer.RenderReset(Num);
                }
			}
			else if (end != null && end.type == Hexagon.TYPE.TRANSFER) {
                if (end.transfer != null) {
				    end.transfer.RenderReset(Num);
                }
			}
        }

		if (start != null)
		{
			GameObject go = start.icon.gameObject;
			HOTween.Kill(go.transform);
			go.transform.localPosition = new Vector3(0, 0, -3); 
			go.SetActive(true);
		}

		if (end != null)
		{
			GameObject go = end.icon.gameObject;
			HOTween.Kill(go.transform);
			go.transform.localPosition = new Vector3(0, 0, -3); 
			go.SetActive(true);
		}

		Hexagon h;
		for (int i = 0, ie = fixedHexagons.Count; i < ie; i++)
		{
			h = fixedHexagons[i];

            h.Parent = null;
			h.Target = null;

            h.InitBackgroundColor();

            // A cell reached across a cross from its predecessor holds this path on its cross
            // layer, so only that layer is reset; dot cells keep their transport values.
            if (i > 0 && h.IsOnCross(fixedHexagons[i - 1])) {
                h.RenderCrossReset();
                if (!h.hasDot) {
				    h.crossTransportIndex = -1; 
                    h.crossTransportColor = -1;
                }
            }
			else {
                // Transfer cells reset every path's render when isAll is set, otherwise only the
                // render for the code of the route's first cell.
                if (h.type == Hexagon.TYPE.TRANSFER && h.transfer != null) {
                    if (isAll) {
                        h.transfer.RenderResetAll();
                    }
                    else {
                        h.transfer.RenderReset(fixedHexagons[0].Num);
                    }
                }else {
                    h.RenderReset();
                    if (!h.hasDot) {
                        h.transportIndex = -1;
                        h.transportColor = -1;
                    }
                }
			}

            h.HasPass = false;
		}

        fixedHexagons.Clear();

		UpdateLine();
    }

    public void ClearTempPath()
    {
		if (tempHexagons == null)
		{
			return;
		}

		// Pops from the tail and leaves an empty list rather than null, so Hexagons then reads
		// empty instead of falling back to the committed route.
		while (tempHexagons.Count > 0)
		{
			Hexagon h = tempHexagons[tempHexagons.Count - 1];

            h.HasPass = false;
			h.Parent = null;
			h.Target = null;

            h.RenderReset();
            h.RenderCrossReset();

            tempHexagons.Remove(h);
            if (h.type == Hexagon.TYPE.TRANSFER) {
                h.transfer.RenderReset(h.Num);
            }
		}
    }

	/// <summary>
	/// These helpers read Hexagons and so follow the working route during an edit; each returns
	/// null when the route is too short.
	/// </summary>
	public Hexagon GetPrevLastHexagon()
	{
		if (Hexagons.Count > 1)
			return Hexagons[Hexagons.Count - 2];
		return null;
	}

	public Hexagon GetLastHexagon()
	{
		if (Hexagons.Count > 0)
		return Hexagons[Hexagons.Count - 1];
		return null;
	}

	public Hexagon GetFirstHexagon()
	{
		if (Hexagons.Count > 0)
		return Hexagons[0];
		return null;
	}

	public Hexagon GetStartHexagon()
	{
		return start;
	}

	public Hexagon GetEndHexagon()
	{
		return end;
	}

    /// <summary>
    /// Pair links are written only when both dots are set; clearing one end leaves the other dot's
    /// pair unchanged.
    /// </summary>
    public void SetStartHexagon(Hexagon _start, int transportIndex, int transportColor, bool isTemp = false)
	{
		start = _start;
        if (start != null) {
		    start.ActivateDot(transportIndex, transportColor, isTemp);
        }
		if (end != null && start != null)
		{
			end.pair = start;
			start.pair = end;
		}
	}

    public void SetEndHexagon(Hexagon _end, int transportIndex, int transportColor, bool isTemp = false)
	{
		end = _end;
        if (end != null) {
		    end.ActivateDot(transportIndex, transportColor, isTemp);
        }
		if (end != null && start != null)
		{
			end.pair = start;
			start.pair = end;
		}
	}
	 
    /// <summary>
    /// Colors committed cells with transportIndex shifted by one and cast to Hexagon.TRANSPORT; a
    /// complete path starting on a transfer cell takes its index and color from the end dot.
    /// </summary>
    void InvalidateBackground() {
       if (fixedHexagons.Count > 0) {
            int trI = transportIndex; // transportIndex
            int trC = transportColor; // transportColor
            if (start.type == Hexagon.TYPE.TRANSFER && IsComplete) {
                trI = end.transportIndex;
				trC = end.transportColor;
            }  
            
			for (int i = 0; i < fixedHexagons.Count; i++) {
                fixedHexagons[i].SetBackgroundColor((Hexagon.TRANSPORT)(trI + 1), trC);
            }
       }
    }

    public void InitBackground() {
        if (fixedHexagons.Count > 0) {
            for (int i = 0; i < fixedHexagons.Count; i++) {
                fixedHexagons[i].InitBackgroundColor();
            }
        }
    }


	public override string ToString ()
	{
		string res = string.Empty;
		if (Hexagons != null)
		{
			res = "num : " + Num;
			for (int i = 0; i < Hexagons.Count; i++)
			{
				res += " name : " + Hexagons[i];
			}
		}
		return res;
	}

    public void InitColor() {
        if (fixedHexagons.Count == 0) {
            return;
        }

        for (int i = 0; i < fixedHexagons.Count; i++) {


            // Resets every committed cell except normal cells that the working route still
            // contains, so cells kept by the new route keep their values.
            if (tempHexagons == null || !tempHexagons.Contains(fixedHexagons[i]) || fixedHexagons[i].type != Hexagon.TYPE.NORMAL) {
                fixedHexagons[i].InitBackgroundColor();
                 
                if (i > 0 && fixedHexagons[i].IsOnCross(fixedHexagons[i - 1])) {
                    if (!fixedHexagons[i].hasDot) {
                        fixedHexagons[i].crossTransportIndex = -1;
                        fixedHexagons[i].crossTransportColor = -1;
                    }
                }
                else {
                    if (!fixedHexagons[i].hasDot) {
                        fixedHexagons[i].transportIndex = -1;
                        fixedHexagons[i].transportColor = -1;
                    }
                }
            }
        }
    }

    public void FixPath() {
        if (tempHexagons != null) {
            // Runs against the old committed list before it is replaced, so cells dropped from the
            // route lose this path's colors; the working list object itself becomes the committed
            // one.
            InitColor();
            InitBackground();
            fixedHexagons = tempHexagons;
        }

        tempHexagons = null;

        if (fixedHexagons != null && fixedHexagons.Count > 0) {
            for (int i = 0; i < fixedHexagons.Count; i ++)
			{
                Hexagon h = fixedHexagons[i];
                // Writes this path onto the layer it passes through, as Clear reads it back; dot
                // cells keep their main-layer values.
                if (i > 0 && h.IsOnCross(fixedHexagons[i - 1])) {
					if (h.CrossNum != Num) {
                    	h.crossTransportIndex = transportIndex;
                    	h.crossTransportColor = transportColor;					
					}
                }
                else {
					if (!h.hasDot && h.Num != Num) {
                    	h.transportIndex = transportIndex;
                    	h.transportColor = transportColor;
					}
                }
            }

            InvalidateBackground();
        }

        IsBroken = false;

		// Runs last so start matches entry 0 of the newly committed route.
		ExchangeStartEnd();
    }
    
	//path animation
	public void AnimatePath()
	{
		if(animatePathSeq != null)
		{
			// Completing the old sequence first lets its fills reach their final colors before new
			// tweens start.
			animatePathSeq.Complete();
		}
		animatePathSeq = new Sequence();

		if(fixedHexagons != null && fixedHexagons.Count > 0)
		{
			// Spreads start times across 0.2 seconds, e.g. 4 cells start 0.05 seconds apart.
			float sequenceInterval = 0.2f / fixedHexagons.Count;
			int trI = transportIndex; // transportIndex
            int trC = transportColor; // transportColor
			if (start.type == Hexagon.TYPE.TRANSFER && IsComplete) {
				trI = end.transportIndex;
				trC = end.transportColor;
			}
			GameObject icon = fixedHexagons[0].icon.gameObject;
			GameObject icon2 = fixedHexagons[fixedHexagons.Count - 1].icon.gameObject;
			HOTween.Kill(icon.transform);

			Vector3[] pathVectors = new Vector3[fixedHexagons.Count];
			for(int i=0; i<fixedHexagons.Count; i++)
			{
				Hexagon hexa = fixedHexagons[i];
				tk2dSprite filled = hexa.filled.GetComponent<tk2dSprite>();
				filled.color = new Color(1.0f,1.0f,1.0f,0.0f);

				Color color = ConstData.GetColor((Hexagon.TRANSPORT)(trI + 1), trC);
				color.a = 0.0f;
				pathVectors[i] = hexa.transform.position;
				// Keeps the icon's own depth so it moves in its plane while following the cell
				// positions.
				pathVectors[i].z = icon.transform.position.z;

				// Each fill goes from transparent white to opaque grey in 0.15 seconds, then to
				// the path color at zero alpha.
				animatePathSeq.Insert(i*sequenceInterval,HOTween.To(filled,0.15f,"color",new Color(0.5f,0.5f,0.5f,1.0f)));
				animatePathSeq.Insert(i*sequenceInterval+0.15f, HOTween.To(filled, 0.15f, "color", color));
			}

			TweenParms tp = new TweenParms()
				.Prop("position",new PlugVector3Path(pathVectors,PathType.Linear))
				.OnComplete(delegate
				{
					icon.transform.localPosition = new Vector3(0,0,-3);
					icon.gameObject.SetActive(false);
					icon2.gameObject.SetActive(false);
				});
			// The icon tween runs outside the sequence, lasting 0.15 seconds per cell, e.g. 0.6
			// seconds for 4 cells, so completing the sequence does not finish it; Remove and Clear
			// stop it with HOTween.Kill.
			HOTween.To(icon.transform, (float)(fixedHexagons.Count * 0.15), tp);
		}

		animatePathSeq.Play();
	}

	public void RevertPath()
	{
		// Redraws the committed route as FixPath left it: cells marked as passed, dot icons hidden
		// when complete, and transport written to the same layers.
		tempHexagons = null;

		for (int i = 0, ie = fixedHexagons.Count; i < ie; i++)
		{
			Hexagon hexa = fixedHexagons[i];

			hexa.HasPass = true;

			if (hexa.hasDot && IsComplete) {
				GameObject go = hexa.icon.gameObject;
				go.SetActive(false);
			}

			if (i > 0 && hexa.IsOnCross(fixedHexagons[i - 1]))
			{
				if (hexa.CrossNum != Num) {
                	hexa.crossTransportIndex = transportIndex;
                	hexa.crossTransportColor = transportColor;
				}
			}
			else
			{
				if (!hexa.hasDot && hexa.Num != Num) {
                	hexa.transportIndex = transportIndex;
                	hexa.transportColor = transportColor;
				}
			}
		}		

		UpdateLine();
	}

    public void DotRemove(Hexagon h) {
        // If h is neither dot, no link changes but the route is still cleared and h's dot
        // deactivated.
        if (start == h) {
            start = null;
        }
        else if (end == h){
            end = null;
        }

		Clear();

        h.DeActivateDot();
    }

	public List<Hexagon> GetHexagons()
	{
		return fixedHexagons;
	}
	
	public byte[][] GetHexagonListToByteArray() {
		int count = fixedHexagons.Count;
		byte[][] res = new byte[count][];

		for (int i = 0 ; i < count ; i++) {
			Vector2 logicalPos = fixedHexagons[i].GetLogicalPosition();
			// Coordinates are cast to byte, so only values from 0 to 255 come through intact; this
			// is the point format IsEqualPath compares against.
			res[i] = new byte[] { (byte)logicalPos.x, (byte)logicalPos.y };
		}

		return res;
	}

    public void ReDrawPath() {
        RevertPath();
        InitBackground();
        InvalidateBackground();
    }

	/// <summary>
	/// The stored route may run in either direction. Entry 0 is matched against start or end to
	/// pick the direction, and entries 1 to pathLen - 2 are then compared cell by cell. Different
	/// lengths, or an entry 0 at neither end, give false.
	/// </summary>
	public bool IsEqualPath(Data.Path path) {
		bool res = true;

		// Both dots must be set, as their positions are read before any length check.
		Vector2 startLog = start.GetLogicalPosition();
		Vector2 endLog = end.GetLogicalPosition();

		int pathLen = path.points.Length;
		int hexaLen = fixedHexagons.Count;
		if (pathLen == hexaLen) {
			if (path.points[0][0] == startLog.x && path.points[0][1] == startLog.y) {
				for (int i = 1  ; i < pathLen - 1 ; i++) {
					Vector2 logPos = fixedHexagons[i].GetLogicalPosition();

					if (path.points[i][0] != logPos.x || path.points[i][1] != logPos.y) {
						res = false;
						return res;
					}
				}
			}
			else if (path.points[0][0] == endLog.x && path.points[0][1] == endLog.y) {
				for (int i = 1  ; i < pathLen - 1 ; i++) {
					int ii = pathLen - i - 1;
					Vector2 logPos = fixedHexagons[ii].GetLogicalPosition();

					if (path.points[i][0] != logPos.x || path.points[i][1] != logPos.y) {
						res = false;
						return res;
					}
				}
			}
			else {
				res = false;
			}
		}
		else {
			res = false;
		}
		
		return res;
	}

	public bool PassOtherPath()
	{
		for (int i = 0; i < Hexagons.Count; i++)
		{
			// Cells whose code is negative are skipped; any other code differing from Num marks
			// the route as crossing another path.
			if (Num != Hexagons[i].Num && Hexagons[i].Num >= 0)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Reverses the committed list when entry 0 is not at the start dot's position; incomplete
	/// routes are left as they are.
	/// </summary>
	void RevisePath() {
		if (!IsComplete) {
			return;
		}

        Vector2 startLog = start.GetLogicalPosition();
        Vector2 endLog = end.GetLogicalPosition();

        Vector2 p1 = fixedHexagons[0].GetLogicalPosition();

		List<Hexagon> reverseList = new List<Hexagon>();
        if (startLog.x != p1.x || startLog.y != p1.y) {
            int len = fixedHexagons.Count;
            for (int i = 0 ; i < len ; i++) {

				int idx = len - 1 - i;

				reverseList.Add(fixedHexagons[idx]);
			}

			fixedHexagons = reverseList;


        }


	}

	void ExchangeStartEnd () {
		if (!IsComplete) {
			return;
		}

		Vector2 startLog = start.GetLogicalPosition();
        Vector2 endLog = end.GetLogicalPosition();

        Vector2 p1 = fixedHexagons[0].GetLogicalPosition();


		// Swaps the dots when entry 0 is not at start's position, e.g. a route drawn from the end
		// dot, so start always names the first cell afterwards.
		if (startLog.x != p1.x || startLog.y != p1.y) {
			Hexagon tempEnd = end;
			end = start;
			start = tempEnd;
		}
	}

	/// <summary>
	/// Forwards to whichever dots are set; RotateDotAndLetter below does the same.
	/// </summary>
	public void SpreadSpot(bool isActive)
	{
		if(start != null)
		{
			start.AnimationSpreadSpot(isActive);
		}

		if(end != null)
		{
			end.AnimationSpreadSpot(isActive);
		}
	}

	public void RotateDotAndLetter(float angle)
	{
		if(start != null)
		{
			start.RotateDotAndLetter(angle);
		}
		
		if(end != null)
		{
			end.RotateDotAndLetter(angle);
		}
	}

	#region ICloneable implementation

	/// <summary>
	/// Copies references only, so both paths share the same lists and dot cells and edits through
	/// either affect both; the animation sequence is not carried over.
	/// </summary>
	public FlowPath Clone ()
	{
		var path = new FlowPath();
		path.transportIndex = this.transportIndex;
		path.transportColor = this.transportColor;
		path.lineRender = this.lineRender;
		path.fixedHexagons = this.fixedHexagons;
		path.tempHexagons = this.tempHexagons;
		path.start = this.start;
		path.end = this.end;
		path.IsBroken = this.IsBroken;

		return path;
	}

	#endregion
}
