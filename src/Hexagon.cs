/*
 * Models one pooled cell of a hexagonal grid: its tile kind, the transport dot on it, the pipe
 * pieces drawn through it, and how a path search may step through it. Init places the cell and
 * clears its route data, Reset hides every visual and stops its tweens, and neighbours is filled
 * separately through UpdateNeighbours. For path searching the cell exposes G, H and F through
 * Parent and Target, plus GetClosedNeighbourList and IsMovable. Render turns the directions to the
 * previous and next cells into a rotated start cap, bend or straight piece. Cross and transfer
 * cells can carry two routes, so their HasPass and Count come from what is drawn or matched, not
 * from the stored flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio.Diagnostics;
using Holoville.HOTween;

public class Hexagon : BMRecycler, IPathNode<Hexagon>, IPriorityQueue
{
	/// <summary>
	/// Each value is one above a zero-based transport index, so the code converts with
	/// (TRANSPORT)(index + 1); LENGTH marks a transfer cell, whose transportIndex is set to 6.
	/// </summary>
	public enum TRANSPORT
	{
		NONE = 0,
		TRAIN = 1,
		TRAM = 2,
		BUS = 3,
		TAXI = 4,
		CRUISE = 5,
		AIRLINER = 6,
		
		LENGTH,		
	}

	/// <summary>
	/// BLOCK cells refuse every move, RIVER and CLOUD admit only CRUISE and AIRLINER routes, and
	/// CROSS and TRANSFER cells can hold two routes at once.
	/// </summary>
	public enum TYPE
	{
		NORMAL = 0,
		BLOCK = 1,
		CROSS = 2,		
		RIVER = 3,	
		CLOUD = 4,		
		TRANSFER = 5,		
	}

	public GameObject dot;	
	public GameObject filled;
	public GameObject block;
	public GameObject cross;		
	public GameObject river;	
	public GameObject cloud;		
	/// <summary>
	/// Flashed in random level path colours by NotFilledAnimation.
	/// </summary>
	public tk2dSprite notFilled;
	/// <summary>
	/// Shared by AnimationSpreadSpot and AnimationBlink; its colour comes from this cell's own
	/// transport and colour.
	/// </summary>
	public tk2dSprite spot;
	public tk2dSprite icon;
	
	public GameObject start;
	public tk2dBaseSprite startPattern;
	public GameObject round60;
	public tk2dBaseSprite round60Sprite;	
	public tk2dBaseSprite round60Pattern;
	public tk2dBaseSprite round60Pattern2;
	public GameObject round120;
	public tk2dBaseSprite round120Sprite;	
	public tk2dBaseSprite round120Pattern;
	public tk2dBaseSprite round120Pattern2;
	public GameObject line;
	public tk2dBaseSprite lineSprite;	
	public tk2dBaseSprite lineSpritePattern;
	public GameObject crossStart;
	public tk2dBaseSprite crossStartPattern;	
	public GameObject crossLine;
	public tk2dBaseSprite crossLinePattern;	
	
	/// <summary>
	/// Exists only after a second dot arrives in ActivateDot; it is taken from BMPool there and
	/// handed back by Init or DeActivateDot.
	/// </summary>
	public Transfer transfer;

	/// <summary>
	/// -1 means no dot; otherwise a zero-based index, so transport equals index + 1.
	/// </summary>
	public int transportIndex = -1;
	public int transportColor = -1;	

	public int crossTransportIndex = -1;
	public int crossTransportColor = -1;	

	/// <summary>
	/// Indexed by ConstData.Dir cast to int; NeighboursInfo prints slots 0 to 5 as U, RU, RD, D,
	/// LD, LU. Null slots are skipped by GetNeighboursExclusiveNull.
	/// </summary>
	public Hexagon[] neighbours = new Hexagon[6];
	public Hexagon pair = null;
	public CircleCollider2D circleCollider;
	
	public TYPE type = TYPE.NORMAL;
	public TRANSPORT transport = TRANSPORT.NONE;
	public bool hasDot = false;
	public bool hasPass = false;		
	
	/// <summary>
	/// Axis of a cross cell, set by SetCross: 0 for U-D, 1 for LU-RD, 2 for RU-LD, the same pairs
	/// IsOnCross, IsMovable and Render test.
	/// </summary>
	private int _crossType = 0;

	const float WIDTH = 1.000f;
	const float HEIGHT = 0.868f;
	/// <summary>
	/// Applied to x and y in Init.
	/// </summary>
	const float SCALE = 0.2835f;

	/// <summary>
	/// One stop flag shared by every running NotFilledAnimation coroutine.
	/// </summary>
	bool isNotFilled = false;

	/// <summary>
	/// For CROSS and TRANSFER cells the getter ignores hasPass and reports true once Count reaches
	/// 2, that is, both routes are present. Count reads HasPass only in its branch for the other
	/// types, so the two never call each other in a loop.
	/// </summary>
	public bool HasPass
	{
		set
		{
			hasPass = value;
		}
		get
		{
			if(type == TYPE.CROSS || type == TYPE.TRANSFER)
			{
				return Count() >= 2;
			}
			else
			{
				return hasPass;
			}
		}
	}

	/// <summary>
	/// Number of routes now through the cell. A cross cell counts its cross lane (crossStart or
	/// crossLine shown) and its main lane (round60, round120 or line shown) separately, giving 0 to
	/// 2; a transfer cell asks its Transfer; any other cell gives 1 or 0 from HasPass.
	/// </summary>
	public int Count()
	{
		if(type == TYPE.CROSS)
		{
			int count = 0;

			if(crossStart.activeSelf || crossLine.activeSelf)
			{
				count ++;
			}

			if(round60.activeSelf || round120.activeSelf || line.activeSelf)
			{
				count ++;
			}

			return count;
		}
		else if(type == TYPE.TRANSFER)
		{
			return transfer.GetMatchCount();
		}
		else
		{
			if(HasPass)
				return 1;
			else
				return 0;
		}
	}

	public int crossType
	{
		get
		{
			return _crossType;
		}
		private set
		{
			_crossType = value;
		}
	}

	/// <summary>
	/// Packs index and colour into one code, e.g. index 2 and colour 3 give 23; with no dot both
	/// are -1, giving -11. Codes stay distinct only while colour is below 10.
	/// </summary>
	public int Num { get { return transportIndex * 10 + transportColor; } }
	public int CrossNum { get { return crossTransportIndex * 10 + crossTransportColor; } }

	/// <summary>
	/// Kept so the looping spot tweens can be killed in Reset, AnimationSpreadSpot and
	/// AnimationBlink.
	/// </summary>
	Holoville.HOTween.Tweener spotSpreadColorTweener = null;
	Holoville.HOTween.Tweener spotSpreadScaleTweener = null;

	/// <summary>
	/// Returns the cell to a blank pooled state: clears both pipe layers, the dot and pass flags
	/// and the search links Parent and Target, hides every overlay, zeroes the rotations set by
	/// RotateDotAndLetter and kills its tweens. transportIndex, type, transfer and neighbours are
	/// left untouched here; Init clears the data fields.
	/// </summary>
	public override void Reset()
	{
		base.Reset();

		RenderReset();
		RenderCrossReset();

		hasDot = false;
		HasPass = false;	
		Parent = null;		
		Target = null;

		filled.SetActive(false);
		dot.SetActive(false);
		block.SetActive(false);
		cross.SetActive(false);			
		river.SetActive(false);			
		cloud.SetActive(false);		

		dot.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		river.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));		
		cloud.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));		

		spot.gameObject.SetActive(false);		

		if(spotSpreadColorTweener != null)
		{
			HOTween.Kill(spotSpreadColorTweener);
			spotSpreadColorTweener = null;
		}

		if(spotSpreadScaleTweener != null)
		{
			HOTween.Kill(spotSpreadScaleTweener);
			spotSpreadScaleTweener = null;
		}

		HOTween.Kill(icon.transform);

		// Picks transfer.dot when a Transfer is still attached at this point, otherwise the plain
		// dot.
		StopDotAnimation();
	}

	/// <summary>
	/// Sets grid coordinates, clears dot, pass, type and transport data, places the cell at
	/// CommonFunc.GetPos with a fixed scale and returns any attached Transfer to the pool.
	/// Neighbours and pipe pieces are not touched here.
	/// </summary>
	public void Init(int _x, int _y)
	{
		X = _x;
		Y = _y;		

		transportIndex = -1;
		transportColor = -1;

		crossTransportIndex = -1;
		crossTransportColor = -1;

		hasDot = false;
		HasPass = false;
		type = TYPE.NORMAL;
		transport = TRANSPORT.NONE;

		GetComponent<Renderer>().enabled = true;
		circleCollider.enabled = true;


		Vector3 pos = CommonFunc.GetPos(_x, _y);
		transform.localPosition = pos;		
		transform.localRotation = Quaternion.Euler(Vector3.zero);
		transform.localScale = new Vector3(SCALE, SCALE, 1);

		if(transfer != null)		
		{
			BMPool.Abandon(transfer.gameObject);		
			transfer = null;
		}

		HOTween.Kill(icon.transform);
		icon.transform.localPosition = new Vector3(0, 0, -3);
	}

	public Vector2 GetLogicalPosition()
	{
		return new Vector2(X, Y);
	}

	/// <summary>
	/// A temporary call changes nothing. The first real call makes this a dot cell; a second call
	/// on a cell that already has a dot turns it into a transfer cell holding both routes.
	/// </summary>
	public void ActivateDot(int _transportIndex, int _transportColor, bool isTemp)
	{
		if(isTemp) return;

		if(hasDot)
		{
			transfer = BMPool.GetItem<Transfer>("Transfer", transform);
			transfer.transform.localPosition = new Vector3(0, 0, -4);
			transfer.transform.localScale = Vector3.one;
			transfer.transform.localRotation = Quaternion.Euler(Vector3.zero);
			// SetData has to read transport and transportColor before they are overwritten below,
			// so the first route comes from the old fields and the second from the arguments.
			transfer.SetData(transport, transportColor, (TRANSPORT)(_transportIndex + 1), _transportColor);			

			type = TYPE.TRANSFER;
			
			dot.SetActive(false);

			// 환승셀의 색을 동적으로 생성
			transportColor = Num + (_transportIndex * 10 + _transportColor);

			// transportColor now holds the sum of both route codes: old index 1 colour 2 (Num 12)
			// plus new index 3 colour 0 (30) gives 42, and with transportIndex 6 Num then reads
			// 102.
			transportIndex = 6;
			transport = TRANSPORT.LENGTH;
		}
		else
		{
			hasDot = true;
			transportIndex = _transportIndex;
			transportColor = _transportColor;

			// E.g. index 0 gives TRAIN.
			transport = (TRANSPORT)(transportIndex + 1);
			
			string postfix = "icon_bg" + CommonFunc.GetSpritePostFixByColorIndex(transport, transportColor);
			
			tk2dSprite sprite = dot.GetComponent<tk2dSprite>();
			sprite.spriteName = postfix;		
			
			HOTween.Kill(icon.transform);
			// Lower-case transport name, an underscore and the one-based colour, e.g. index 1 with
			// colour 0 gives tram_1.
			icon.spriteName = transport.ToString().ToLower() + "_" + (transportColor + 1);
			icon.transform.localPosition = new Vector3(0, 0, -3);
			dot.SetActive(true);
		}
	}

	/// <summary>
	/// Clears the dot and both lanes' route data, returns any Transfer to the pool and hides the
	/// dot and cross overlays; type is not changed here.
	/// </summary>
	public void DeActivateDot()
	{
		hasDot = false;
		transportIndex = -1;
		transportColor = -1;

		crossTransportIndex = -1;
		crossTransportColor = -1;

		if(transfer != null)
		{			
			BMPool.Abandon(transfer.gameObject);						
		}

		transfer = null;
		transport = TRANSPORT.NONE;
		dot.SetActive(false);		
		cross.SetActive(false);		
	}

	/// <summary>
	/// colorIndex uses the same packing as Num; for transport NONE it is -10 plus the colour, so a
	/// colour below 10 leaves the fill unchanged. The fill is shown with the colour's alpha forced
	/// to 0.
	/// </summary>
	public void SetBackgroundColor(TRANSPORT transport, int _color)
	{
		int colorIndex = ((int)(transport - 1) * 10) + _color;
		if(colorIndex >= 0)
		{	
			Color color = ConstData.GetColor(transport, _color);
			color.a = 0f;

			filled.GetComponent<tk2dSprite>().color = color;
			filled.SetActive(true);
		}		
	}

	public void InitBackgroundColor()
	{
		filled.SetActive(false);
	}

	public int X { get; set; }
	public int Y { get; set; }

	public Hexagon Parent { get; set; }
	public Hexagon Target { get; set; }
	/// <summary>
	/// Steps from the search start, recomputed on every read by walking the Parent chain and adding
	/// 1 per link; a cell three links from a cell with no Parent gives 3.
	/// </summary>
	public int G
	{
		get
		{
			int res = 0;
			if(Parent != null)
			{
				res += Parent.G;
				res++;									
			}
			return res;
		}
	}
	/// <summary>
	/// Ten times the straight-line local-space distance to Target, truncated, e.g. 1.5 units gives
	/// 15; 0 when Target is null.
	/// </summary>
	public int H
	{
		get
		{
			int res = 0;
			if(Target != null)
			{
				Vector3 tpos = Target.transform.localPosition;
				Vector3 pos = transform.localPosition;				
				
				res = (int)(Vector3.Distance(tpos, pos) * 10);
			}			
			
			return res;
		}
	}

	public int F { get { return G + H;}}

	public Hexagon this[ConstData.Dir d]
	{
		get { return neighbours[(int)d]; }
	}
	
	/// <summary>
	/// The value reported through IPriorityQueue is F.
	/// </summary>
	public int Weight { get { return F; }}

	/// <summary>
	/// Compares grid coordinates, not references; h is dereferenced, so it must not be null.
	/// </summary>
	public bool Equal(Hexagon h)
	{
		return h.X == this.X && h.Y == this.Y;
	}

	public void UpdateNeighbours(ConstData.Dir d, Hexagon h)
	{
		neighbours[(int)d] = h;
	}

	/// <summary>
	/// Direction of h2 as seen from h1, using only the two arguments. U and D are y plus or minus 1
	/// in any column, but the diagonals depend on h1's column parity: from (2,5), (3,5) is RU and
	/// (3,4) is RD; from (3,5), (4,6) is RU and (4,5) is RD. Null or non-adjacent cells give NONE.
	/// </summary>
	public ConstData.Dir GetDir(Hexagon h1, Hexagon h2)
	{
		ConstData.Dir ret = ConstData.Dir.NONE;
		if(h1 == null)
			return ret;

		if(h2 == null)
			return ret;
		
		Vector2 pos1 = h1.GetLogicalPosition();
		Vector2 pos2 = h2.GetLogicalPosition();
		
		int xdiff = (int)(pos2.x - pos1.x);
		int ydiff = (int)(pos2.y - pos1.y);
		
		if(xdiff == 0 && ydiff == 1)
			ret = ConstData.Dir.U;
		
		if(xdiff == 0 && ydiff == -1)
			ret = ConstData.Dir.D;
		
		if(pos1.x % 2 == 0)
		{
			if(xdiff == 1 && ydiff == 0)
				ret = ConstData.Dir.RU;
			
			if(xdiff == 1 && ydiff == -1)
				ret = ConstData.Dir.RD;
			
			if(xdiff == -1 && ydiff == -1)
				ret = ConstData.Dir.LD;
			
			if(xdiff == -1 && ydiff == 0)
				ret = ConstData.Dir.LU;
		}
		else
		{
			if(xdiff == 1 && ydiff == 1)
				ret = ConstData.Dir.RU;
			
			if(xdiff == 1 && ydiff == 0)
				ret = ConstData.Dir.RD;
			
			if(xdiff == -1 && ydiff == 0)
				ret = ConstData.Dir.LD;
			
			if(xdiff == -1 && ydiff == 1)
				ret = ConstData.Dir.LU;
		}
		
		return ret;
	}

	/// <summary>
	/// NONE and any unlisted value map to NONE.
	/// </summary>
	public ConstData.Dir GetReverseDir(ConstData.Dir dir)
	{
		ConstData.Dir ret = ConstData.Dir.NONE;
		switch(dir)
		{ 
		case ConstData.Dir.U:
			ret = ConstData.Dir.D;
			break;
		case ConstData.Dir.D:
			ret = ConstData.Dir.U;
			break;
		case ConstData.Dir.RU:
			ret = ConstData.Dir.LD;
			break;
		case ConstData.Dir.RD:
			ret = ConstData.Dir.LU;
			break;
		case ConstData.Dir.LU:
			ret = ConstData.Dir.RD;
			break;
		case ConstData.Dir.LD:
			ret = ConstData.Dir.RU;
			break;	
		}
		
		return ret;
	}

	public void StopDotAnimation()
	{
		if(transfer != null)
		{
			HOTween.Kill(transfer.dot.transform);
			transfer.dot.transform.localScale = Vector3.one;
		}
		else
		{
			HOTween.Kill(dot.transform);
			dot.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Pulses the dot to 1.1 scale and back every 0.4 seconds forever, on the Transfer's dot when
	/// one is attached; StopDotAnimation kills it and restores scale 1.
	/// </summary>
	public void ShowDotAnimation()
	{
		TweenParms prms = new TweenParms().Prop("localScale", new Vector3(1.1f, 1.1f, 1f)).Loops(-1, LoopType.Yoyo).Ease(EaseType.Linear);	
		
		if(transfer != null)
		{
			HOTween.To(transfer.dot.transform, 0.4f, prms);						
		}
		else
		{
			HOTween.To(dot.transform, 0.4f, prms);			
		}
	}

	/// <summary>
	/// A positive count makes the flash stop on its own after about five or six colour changes.
	/// </summary>
	public void TutorialShowNotFilledAnimation()
	{
		isNotFilled = true;
		StartCoroutine(NotFilledAnimation(5));
	}

	/// <summary>
	/// Does nothing while the block overlay is active. Each true starts another coroutine; false
	/// clears the shared flag, so every running flash ends after its current wait.
	/// </summary>
	public void ShowNotFilledAnimation(bool isShow)
	{
		if(block.activeSelf) return;

		if(isShow)
		{
			isNotFilled = true;
			StartCoroutine(NotFilledAnimation(-1));
		}
		else
		{
			isNotFilled = false;
		}
	}

	/// <summary>
	/// A count of 0 or less runs until the flag is cleared elsewhere; a positive count clears the
	/// flag itself once i reaches count, after which one more colour may still show. The overlay is
	/// hidden once the loop ends.
	/// </summary>
	IEnumerator NotFilledAnimation(int count)
	{
		int index = 0;		

		notFilled.gameObject.SetActive(true);

		int i = 0;
		while(isNotFilled)
		{
			if(count > 0 && i >= count)
			{
				isNotFilled = false;
			}
			
			int newIndex = Random.Range(0, DataContainer<Data.Root>.Data.currentLevel.paths.Length);
			// A repeated colour loops again at once without yielding. With one path there is no
			// other colour, so it is kept.
			if(index == newIndex && DataContainer<Data.Root>.Data.currentLevel.paths.Length > 1) continue;
			
			index = newIndex;
			// index ranges over the level's paths, so notFillColors needs at least as many entries
			// as there are paths.
			notFilled.color = ConstData.notFillColors[index];			

			yield return new WaitForSeconds(0.2f);

			i++;
		}	

		notFilled.gameObject.SetActive(false);
	}
	
	public override string ToString()
	{
		return string.Format ("[{0},{1} : {2} : {3}, F:{4}, G:{5}, H:{6}]",X, Y, Num, HasPass, F, G, H);	
	}
	
	/// <summary>
	/// Null neighbours come out as empty text through string.Format.
	/// </summary>
	public string NeighboursInfo()
	{
		return string.Format ("{0} - U : {1} RU : {2} RD : {3} D : {4} LD : {5} LU : {6}", this, neighbours[0], neighbours[1], neighbours[2], neighbours[3], neighbours[4], neighbours[5]);
	}

	/// <summary>
	/// Any earlier spread is killed and the spot's colour and scale restored first, so repeated
	/// calls do not stack tweens. With isActive the spot fades to alpha 0 while growing to three
	/// times its size over 0.8 seconds, restarting forever; otherwise it is hidden.
	/// </summary>
	public void AnimationSpreadSpot(bool isActive)
	{
		if(spotSpreadColorTweener != null)
		{
			HOTween.Kill(spotSpreadColorTweener);			
			spot.color = ConstData.GetColor((TRANSPORT)(transportIndex + 1), transportColor);
		}
		
		if(spotSpreadScaleTweener != null)
		{
			HOTween.Kill(spotSpreadScaleTweener);			
			spot.scale = Vector3.one;
		}

		if(isActive)
		{			
			spot.gameObject.SetActive(true);
			
			spot.color = ConstData.GetColor((TRANSPORT)(transportIndex + 1), transportColor);
			Color color = spot.color;
			color.a = 0f;

			TweenParms prms = new TweenParms().Prop("color", color).Loops(-1, LoopType.Restart).Ease(EaseType.EaseOutQuad);				
			spotSpreadColorTweener = HOTween.To(spot, 0.8f, prms);
			
			prms = new TweenParms().Prop("scale", Vector3.one * 3f).Loops(-1, LoopType.Restart).Ease(EaseType.EaseOutQuad);				
			spotSpreadScaleTweener = HOTween.To(spot, 0.8f, prms);
		}
		else
		{
			spot.gameObject.SetActive(false);
		}		
	}

	/// <summary>
	/// Same spread for a single 0.8-second pass; the spot object stays active afterwards at alpha
	/// 0.
	/// </summary>
	public void AnimationBlink()
	{
		if(spotSpreadColorTweener != null)
		{
			HOTween.Kill(spotSpreadColorTweener);
			spotSpreadColorTweener = null;
		}
		
		if(spotSpreadScaleTweener != null)
		{
			HOTween.Kill(spotSpreadScaleTweener);			
			spotSpreadScaleTweener = null;
		}

		spot.gameObject.SetActive(true);
		
		spot.color = ConstData.GetColor((TRANSPORT)(transportIndex + 1), transportColor);
		Color color = spot.color;
		color.a = 0f;

		TweenParms prms = new TweenParms().Prop("color", color).Loops(1, LoopType.Restart).Ease(EaseType.EaseOutQuad);				
		spotSpreadColorTweener = HOTween.To(spot, 0.8f, prms);
		
		prms = new TweenParms().Prop("scale", Vector3.one * 3f).Loops(1, LoopType.Restart).Ease(EaseType.EaseOutQuad);				
		spotSpreadScaleTweener = HOTween.To(spot, 0.8f, prms);	
	}

	tk2dBaseSprite GetSprite(GameObject obj)
	{
		return obj.GetComponent<tk2dBaseSprite>();
	}
	
	/// <summary>
	/// Colours the cross-lane pieces and switches their pattern sprites to the transport's postfix,
	/// taking the transport as index + 1.
	/// </summary>
	public void SetCrossPipeColor(int _transportIndex, int _transportColor)
	{
		Color color = ConstData.GetColor((TRANSPORT)(_transportIndex + 1), _transportColor);	
		string postFix = CommonFunc.GetSpritePostFix((TRANSPORT)(_transportIndex + 1));

		tk2dBaseSprite sprite = GetSprite(crossLine);
		sprite.color = color;
		crossLinePattern.spriteName = "pipe_line" + postFix;
		
		sprite = GetSprite(crossStart);
		sprite.color = color;
		crossStartPattern.spriteName = "pipe_line_start" + postFix;				
	}
	
	/// <summary>
	/// Same for the main lane: line, start cap and both bends, including their second pattern
	/// layers.
	/// </summary>
	public void SetPipeColor(int _transportIndex, int _transportColor)
	{
		Color color = ConstData.GetColor((TRANSPORT)(_transportIndex + 1), _transportColor);	
		
		string postFix = CommonFunc.GetSpritePostFix((TRANSPORT)(_transportIndex + 1));
		
		lineSprite.color = color;
		lineSpritePattern.spriteName = "pipe_line" + postFix;
		
		tk2dBaseSprite sprite = GetSprite(start);
		sprite.color = color;
		startPattern.spriteName = "pipe_line_start" + postFix;		
		
		sprite = GetSprite(round60);
		sprite.color = color;	
		round60Sprite.color = color;			
		round60Pattern.spriteName = "pipe_line_60" + postFix;		
		round60Pattern2.spriteName = "pipe_line_60" + postFix;		

		sprite = GetSprite(round120);
		sprite.color = color;	
		round120Sprite.color = color;					
		round120Pattern.spriteName = "pipe_line_120" + postFix;		
		round120Pattern2.spriteName = "pipe_line_120" + postFix;		

		sprite.color = color;	
	}	

	/// <summary>
	/// Hides the main lane only; RenderCrossReset handles the cross lane, so one lane can be
	/// redrawn without erasing the other.
	/// </summary>
	public void RenderReset()
	{
		line.SetActive(false);
		start.SetActive(false);
		round60.SetActive(false);
		round120.SetActive(false);
	}

	public void RenderCrossReset()
	{
		crossStart.SetActive(false);
		crossLine.SetActive(false);
	}
	
	/// <summary>
	/// Each entry is a direction pair packed as v1 &lt;&lt; 4 | v2 with v1 below v2, and its index
	/// times 60 is the piece's rotation in degrees. E.g. v1 = 0 and v2 = 1 pack to 1, found at
	/// index 3 of rot60, so that bend turns 180 degrees.
	/// </summary>
	static int[] rot120 = new int[6]{ 19, 2, 21, 4, 53, 36};
	static int[] rot60 = new int[6]{ 52, 35, 18, 1, 5, 69 };				

	/// <summary>
	/// Draws this cell's piece of a route from the directions towards from and to: nothing, a start
	/// cap, a bend or a straight piece, chosen by how far apart the two directions lie on the
	/// six-step ring.
	/// </summary>
	public void Render(int _transportIndex, int _transportColor, Hexagon from, Hexagon to)
	{
		ConstData.Dir d1 = ConstData.Dir.NONE;
		ConstData.Dir d2 = ConstData.Dir.NONE;
		d1 = GetDir(this, from);
		d2 = GetDir(this, to);
		
		int v1 = (int)d1;
		int v2 = (int)d2;
		
		// Sorting makes the result independent of which neighbour is from and which is to, for
		// both the piece and the hashCode key.
		if(v1 > v2)
		{
			int tmp = v1;
			v1 = v2;
			v2 = tmp;
		}		
		
		// After the swap v1 holds the smaller value; when it equals NONE both layers are cleared,
		// and when only v2 equals NONE the next branch draws a start cap.
		if(v1 == (int)ConstData.Dir.NONE)
		{
//			Start
			
			RenderReset();
			RenderCrossReset();

			return;
		}
		else if(v2 == (int)ConstData.Dir.NONE)
		{
//			End
			
			GameObject takeObject = start;
			// On a cross cell, when the direction towards from lies on the cross axis the
			// crossStart cap is used, turned 180 for the first direction of the axis pair; any
			// other end uses the main start cap. Only the lane being drawn is cleared, so the
			// other lane stays visible.
			if(type == TYPE.CROSS)
			{ 
				if(crossType == 0 && (d1 == ConstData.Dir.U || d1 == ConstData.Dir.D))
				{
					RenderCrossReset();															
					SetCrossPipeColor(_transportIndex, _transportColor);
					takeObject = crossStart;
					takeObject.transform.localRotation = Quaternion.Euler(0, 0, (d1 == ConstData.Dir.U) ? 180 : 0);
				}
				else if(crossType == 1 && (d1 == ConstData.Dir.LU || d1 == ConstData.Dir.RD))
				{
					RenderCrossReset();															
					SetCrossPipeColor(_transportIndex, _transportColor);
					takeObject = crossStart;
					takeObject.transform.localRotation = Quaternion.Euler(0, 0, (d1 == ConstData.Dir.LU) ? 180 : 0);
				}
				else if(crossType == 2 && (d1 == ConstData.Dir.RU || d1 == ConstData.Dir.LD))
				{
					RenderCrossReset();															
					SetCrossPipeColor(_transportIndex, _transportColor);
					takeObject = crossStart;
					takeObject.transform.localRotation = Quaternion.Euler(0, 0, (d1 == ConstData.Dir.RU) ? 180 : 0);
				}
				else
				{
					RenderReset();
					SetPipeColor(_transportIndex, _transportColor);					
					// E.g. v1 = 2 gives 2 * -60 + 180 = 60 degrees.
					takeObject.transform.localRotation = Quaternion.Euler(0, 0, v1 * -60 + 180);
				}
			}
			else if(type == TYPE.TRANSFER)
			{				
				// A transfer cell draws the start piece its Transfer holds for this route code,
				// index * 10 + colour.
				takeObject = transfer.GetStart(_transportIndex * 10 + _transportColor);
				transfer.Render(_transportIndex, _transportColor);				
				takeObject.transform.localRotation = Quaternion.Euler(0, 0, v1 * -60 + 180);				
			}
			else
			{
				RenderReset();
				SetPipeColor(_transportIndex, _transportColor);

				takeObject.transform.localRotation = Quaternion.Euler(0, 0, v1 * -60 + 180);				
			}
			
			takeObject.SetActive(true);

			return;
		}
		
		Debugger.Assert(d1 != d2, "Render fail  d1:" + d1 + " d2:" + d2);
		
		// Shortest distance between the two directions around the six steps: 0 and 5 give 5,
		// folded to 6 - 5 = 1 and drawn with round60; 1 and 3 give 2, drawn with round120; 0 and 3
		// give 3, a straight line.
		int dirDiff = v2 - v1;

		if(dirDiff > 3)
			dirDiff = 6 - dirDiff;
		
		Debugger.Assert(dirDiff > 0 && dirDiff <= 3, "dirDiff out of range : " + dirDiff);
		
		// Key searched in rot60 or rot120 below.
		int hashCode = v1 << 4 | v2;		
		int index = 0;
		switch(dirDiff)
		{
		case 1:
			// Bends clear only the main lane, leaving any cross-lane pipe in place.
			RenderReset();			
			SetPipeColor(_transportIndex, _transportColor);
			round60.SetActive(true);
			index = System.Array.IndexOf(rot60, hashCode);
			Debugger.Assert(index != -1);
			round60.transform.localRotation = Quaternion.Euler(0, 0, 60 * index);
			
			break;
		case 2:
			RenderReset();			
			SetPipeColor(_transportIndex, _transportColor);
			round120.SetActive(true);
			index = System.Array.IndexOf(rot120, hashCode);
			Debugger.Assert(index != -1);
			round120.transform.localRotation = Quaternion.Euler(0, 0, 60 * index);
			break;
		case 3:
		{			
			GameObject takeObject = line;
			if(type == TYPE.CROSS)
			{ 
				// A straight run along the cross axis uses crossLine without changing its
				// rotation; other straight runs use the main line.
				if(crossType == 0 && (d1 == ConstData.Dir.U || d1 == ConstData.Dir.D))
				{
					RenderCrossReset();															
					SetCrossPipeColor(_transportIndex, _transportColor);
					takeObject = crossLine;
				}
				else if(crossType == 1 && (d1 == ConstData.Dir.LU || d1 == ConstData.Dir.RD))
				{
					RenderCrossReset();															
					SetCrossPipeColor(_transportIndex, _transportColor);
					takeObject = crossLine;
				}
				else if(crossType == 2 && (d1 == ConstData.Dir.RU || d1 == ConstData.Dir.LD))
				{
					RenderCrossReset();															
					SetCrossPipeColor(_transportIndex, _transportColor);
					takeObject = crossLine;
				}
				else
				{
					RenderReset();
					SetPipeColor(_transportIndex, _transportColor);
					// Opposite directions differ by 3 in value, so d1 % 3 gives the same angle
					// from either end, e.g. values 1 and 4 both give -60.
					takeObject.transform.localRotation = Quaternion.Euler(0, 0, -60 * ((int)d1 % 3));
				}
			}
			else
			{
				RenderReset();
				SetPipeColor(_transportIndex, _transportColor);
				takeObject.transform.localRotation = Quaternion.Euler(0, 0, -60 * ((int)d1 % 3));
			}
			
			takeObject.SetActive(true);
		} 
			break;
		}
	}

	/// <summary>
	/// Builds a new ShortestPath on each call and returns what it finds.
	/// </summary>
	public static List<Hexagon> FindPath2(Hexagon prevFrom, Hexagon from, Hexagon to, TRANSPORT beginTransport, int _color)
	{
		ShortestPath finder = new ShortestPath();		
		return finder.Find(prevFrom, from, to, beginTransport, _color);
	}	

	/// <summary>
	/// Lists the neighbours a search may not enter next from this cell, given route code _num and
	/// the cell before this one (_prevCur). A neighbour is closed when IsMovable refuses the step,
	/// when it holds an unpassed dot of another route (for a transfer, one whose Transfer does not
	/// accept _num), when a normal, cloud or river cell is already passed, or when the cross-cell
	/// lane the step would use is already drawn.
	/// </summary>
	public List<Hexagon> GetClosedNeighbourList(TRANSPORT beginTransport, int _num, Hexagon _prevPrevCur, Hexagon _prevCur)
	{
		List<Hexagon> closed = new List<Hexagon>();
		List<Hexagon> neighbours = GetNeighboursExclusiveNull();
		
		Hexagon prev = _prevCur;
		
		for(int i=0; i<neighbours.Count; i++)
		{	
			Hexagon hexa = neighbours[i];

			// Argument order matches IsMovable: the cell before this one, then this cell as the
			// one being left.
			bool isMovable = hexa.IsMovable(beginTransport, prev, this);
			
			if(!isMovable)
			{
				closed.Add(hexa);
			}
			else if(!hexa.HasPass && hexa.hasDot) 
			{				
				if(hexa.type == TYPE.TRANSFER)
				{
					if(!hexa.transfer.IsNum(_num))
					{
						closed.Add(hexa);            
					}
				}
				else
				{
					if(hexa.Num != _num)
					{
						closed.Add(hexa);
					}
				}
			}
			else
			{	
				if(hexa.type == TYPE.NORMAL || hexa.type == TYPE.CLOUD || hexa.type == TYPE.RIVER)
				{
					if(hexa.HasPass)
					{						
						closed.Add(hexa);
					}
				}
				else if(hexa.type == TYPE.CROSS)
				{	
					if(hexa.HasPass)
					{								
						closed.Add(hexa);
					}
					else if(hexa.Count() > 0)
					{
						// IsOnCross(this) tells whether stepping in from this cell runs along the
						// cross axis; that lane must then be free, otherwise the main lane must
						// be.
						if(hexa.IsOnCross(this))
						{							
							if(hexa.crossStart.activeSelf || hexa.crossLine.activeSelf)
							{
								closed.Add(hexa);
							}
						}
						else
						{						
							if(hexa.round60.activeSelf || hexa.round120.activeSelf || hexa.line.activeSelf)
							{
								closed.Add(hexa);
							}
						}
					}
				}
			}						
		}
		
		return closed;
	}
	
	/// <summary>
	/// Tells whether a route that began with firstTransport may step from prev into this cell after
	/// entering prev from prevprev. Through a cross cell the step must continue straight along the
	/// axis or stay off the axis on both sides; e.g. with crossType 0, moving U then U is allowed,
	/// RU then U is not. After that, blocks refuse every route.
	/// </summary>
	public bool IsMovable(TRANSPORT firstTransport, Hexagon prevprev, Hexagon prev)
	{
		bool isNormal = true;

		if(prev.type == TYPE.CROSS)
		{
			ConstData.Dir d1 = GetDir(prevprev, prev);			
			ConstData.Dir d2 = GetDir(prev, this);		
			int crossType = prev.crossType;

			// 돌아 갈 수는 없다
			if(GetReverseDir(d1) == d2)
			{	
				isNormal = true;				
			}
			else if(crossType == 0) 
			{
				if((d1 == ConstData.Dir.U || d1 == ConstData.Dir.D) && (d1 == d2))
				{
					isNormal = true;
				}
				else if(d1 != ConstData.Dir.U && d1 != ConstData.Dir.D &&
				        d2 != ConstData.Dir.U && d2 != ConstData.Dir.D)
				{
					isNormal = true;
				}
				else
				{
					isNormal = false;
				}
			}
			else if(crossType == 1) 
			{
				if((d1 == ConstData.Dir.LU || d1 == ConstData.Dir.RD) && (d1 == d2))
				{
					isNormal = true;
				}
				else if(d1 != ConstData.Dir.LU && d1 != ConstData.Dir.RD && 
				        d2 != ConstData.Dir.LU && d2 != ConstData.Dir.RD)
				{
					isNormal = true;
				}
				else
				{
					isNormal = false;
				}
			}
			else if(crossType == 2) 
			{
				if((d1 == ConstData.Dir.RU || d1 == ConstData.Dir.LD) && (d1 == d2))
				{
					isNormal = true;
				}
				else if(d1 != ConstData.Dir.RU && d1 != ConstData.Dir.LD && 
				        d2 != ConstData.Dir.RU && d2 != ConstData.Dir.LD)
				{
					isNormal = true;
				}
				else
				{
					isNormal = false;
				}
			}
			else
			{
				isNormal = false;
			}
		}
		
		if(!isNormal) return false;
		
		if(type == TYPE.BLOCK)
		{
			return false;
		}
		
		// River is checked before cloud, so a step between a river and a cloud cell follows the
		// river rule.
		if(type == TYPE.RIVER || prev.type == TYPE.RIVER)
		{
			if(firstTransport == TRANSPORT.CRUISE)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else if(type == TYPE.CLOUD || prev.type == TYPE.CLOUD)
		{
			if(firstTransport == TRANSPORT.AIRLINER)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else if(type == TYPE.CROSS)
		{			
			return true;
		}
		
		return true;
	}	

	public List<Hexagon> GetNeighboursExclusiveNull()
	{
		List<Hexagon> ret = new List<Hexagon>();

		for(int i=0; i<neighbours.Length; i++)
		{
			if(neighbours[i] != null)
			{
				ret.Add(neighbours[i]);
			}
		}

		return ret;
	}	

	public void RotateDotAndLetter(float angle)
	{
		dot.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
		river.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
		cloud.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));		
	}

	/// <summary>
	/// Sets the axis read by IsOnCross, IsMovable and Render and turns the cross overlay to match:
	/// 0 keeps 0 degrees, 1 turns 60 and 2 turns -60. Any other value draws at 0 but is stored as
	/// given, and no axis check then matches it.
	/// </summary>
	public void SetCross(int _type)
	{
		crossType = _type;

		int degree = 0;
		switch(_type)
		{
		case 0:
			degree = 0;
			break;
		case 1:
			degree = 60;
			break;
		case 2:
			degree = -60;
			break;
		default:
			degree = 0;			
			break;
		}

		cross.SetActive(true);
		cross.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, degree));

		type = TYPE.CROSS;
	}

	/// <summary>
	/// True only for a cross cell when from lies in one of its axis's two directions; a
	/// non-adjacent or null from gives NONE and so false.
	/// </summary>
	public bool IsOnCross(Hexagon from)
	{
		if(type != TYPE.CROSS) return false;

		ConstData.Dir d = GetDir(this, from);				
		if(crossType == 0 && (d == ConstData.Dir.U || d == ConstData.Dir.D))
		{				
			return true;
		}
		else if(crossType == 1 && (d == ConstData.Dir.LU || d == ConstData.Dir.RD))
		{
			return true;
		}
		else if(crossType == 2 && (d == ConstData.Dir.RU || d == ConstData.Dir.LD))
		{
			return true;
		}

		return false;
	}		
} 
