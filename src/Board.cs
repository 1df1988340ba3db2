/*
 * Builds and runs one hexagon-grid path-drawing puzzle level. Make turns a Data.Level into pooled
 * Hexagon cells, marks deactivated, block, cross, river and cloud cells, creates one FlowPath per
 * level path from its two end dots, and then links each cell to its six neighbours. Update feeds
 * mouse press, drag and release into TouchHexagon, OnMouseDrag and OnMouseUp, which pick the
 * touched path, extend or cut it, cut other paths it runs over, and commit all paths on release.
 * Each release then checks for a full clear to score and save, or shows the not-filled warning.
 * Hints rebuild a path from the level's solution points, and Undo restores one snapshot taken when
 * a drag broke another path.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PriveLio;
using DorvoTec;
using PriveLio.ScreenEffects;
using PriveLio.Diagnostics;
using System.Linq;

public class Board : BMRecycler
{
	public GameObject  boardRoot;  
	/// <summary>
	/// Touch marker that follows the pointer while pressed; it takes the touched dot's colour at
	/// half alpha on a dot press and is hidden on every release.
	/// </summary>
	public tk2dSprite  spot;
	public Camera cam;
	public tk2dSprite fillBg;
	public Progress progress;
	/// <summary>
	/// While true, Update ignores all input; ShowNotFilled sets it, and the popup callback, the
	/// timed daily-puzzle unblink, Make and ResetBoard clear it.
	/// </summary>
	public bool isLock = false;
	/// <summary>
	/// True when Width is even. On odd-width boards outside tutorial mode, odd columns have one
	/// cell fewer, so (odd x, Height - 1) holds no Hexagon and every grid loop skips that slot.
	/// </summary>
	public bool isEvenBoard;
	private MODE mode;
	public int Width { get; set; }
	public int Height { get; set; }
	public int MoveCount { get; set; }
	public int TotalHexagonCount { get; set; }
	public int StarCount { get; set; }

	/// <summary>
	/// The path being drawn by the current press; TouchHexagon sets it, OnMouseDrag edits it and
	/// OnMouseUp commits it and sets it back to null.
	/// </summary>
	private FlowPath currentPath;
	/// <summary>
	/// This field and capturedFlowPaths form a single-level undo snapshot written by
	/// SnapShotFlowPath and consumed and cleared by Undo.
	/// </summary>
	private FlowPath capturedCurrentPath;
	private List<FlowPath> flowPaths;
	private List<FlowPath> capturedFlowPaths;
	/// <summary>
	/// Paths already produced by UseHint; a path Num found here is not recorded or reported to the
	/// scene a second time.
	/// </summary>
	private List<FlowPath> capturedHintPaths = new List<FlowPath>();
	/// <summary>
	/// Set on a press the board saw, so drag and release are handled only after a matching press; a
	/// press that starts while input is blocked is never tracked.
	/// </summary>
	private bool buttonDown = false;
	private bool isLevelClear = false;
	/// <summary>
	/// In GAME mode the not-filled popup is shown only on the first occurrence after a ResetBoard;
	/// later occurrences only trigger the hint message.
	/// </summary>
	private bool isShowNotFilledPopup = false;
	/// <summary>
	/// At step 0, airliner and cruise dots cannot start a path.
	/// </summary>
	[HideInInspector] public int tutorialStep = 0;
	public static event System.Action<int> OnClearTutorialLevel;

	/// <summary>
	/// Indexed [x column][y row]; slots skipped on odd-width boards stay null.
	/// </summary>
	private Hexagon[][] hexagons;
	private List<Hexagon> deActiveHexagons = new List<Hexagon>();
	private List<Hexagon> blockHexagons = new List<Hexagon>();
	private List<Hexagon> crossHexagons = new List<Hexagon>();
	private List<Hexagon> riverHexagons = new List<Hexagon>();
	private List<Hexagon> cloudHexagons = new List<Hexagon>();
	private List<TutorialHexagon> tutorialHexagons = new List<TutorialHexagon>();

	private Data.Level[] levels;
	private Data.Level currentLevel;

	public bool IsTutorial { get; set; }
	/// <summary>
	/// Seconds since the last press, accumulated only on frames where input is accepted.
	/// </summary>
	public float StateElpSec { get; set; }

	private int currentLevelIndex = 0;
	/// <summary>
	/// Index into currentLevel.paths of the path the tutorial guides; in tutorial it also selects
	/// the path touched when a press lands on a cell with no dot.
	/// </summary>
	private int tutorialPathIndex;
	private float rotationAngle = 0;
	/// <summary>
	/// Last hexagon counted as a move by CalculateMoveCount.
	/// </summary>
	private Hexagon prevHexagon;

	void Update () 
	{
		// The three early returns mean no input is read and the idle timer stops while locked,
		// while a popup is open, or once the level is cleared.
		if (isLock)  
		{
			return;
		}
		if (Scene.IsPopupOpen()) 
		{
			return;
		}
		if (isLevelClear) 
		{
			return;
		}
		StateElpSec += Time.deltaTime;
		// Press, drag and release are exclusive per frame; buttonDown keeps Down from firing twice
		// and makes Drag and Up require an earlier Down.
		if ( !buttonDown && Input.GetMouseButtonDown(0)) 
		{ 
		    buttonDown = true;  
            OnMouseDown();
        } 
		else if ( buttonDown && Input.GetMouseButton(0)) 
		{   
        	OnMouseDrag(); 
        } 
		else if ( buttonDown && Input.GetMouseButtonUp(0)) 
		{  
			buttonDown = false;   
            OnMouseUp();  
        }
	}

	/// <summary>
	/// Must run before Make; the scene camera is used only when no camera was assigned in the
	/// Inspector.
	/// </summary>
	public void Init (Data.Level[] _levels, MODE _mode)   
	{
		if(cam == null) cam = Scene.SceneCamera;
		levels = _levels;
		mode = _mode;
	}

	/// <summary>
	/// Rebuilds the board for levels[index]; the steps run in a fixed order because flow paths need
	/// created cells and neighbour links need the final block and deactivated state.
	/// </summary>
	public void Make (int index)  
	{  
		currentLevel = levels[index];
		currentLevelIndex = index;
		// Returns the previous level's pooled hexagons and tutorial markers before new ones are
		// taken from the pool.
		AbandonUsingHexagon();
		deActiveHexagons = new List<Hexagon>();
		blockHexagons = new List<Hexagon>();
		crossHexagons = new List<Hexagon>();
		riverHexagons = new List<Hexagon>();
		cloudHexagons = new List<Hexagon>();
		this.Width = currentLevel.width;
		this.Height = currentLevel.height;
		// For example Width 5 gives an odd board whose columns 1 and 3 are one cell shorter
		// outside tutorial mode.
		if(this.Width % 2 == 0) this.isEvenBoard = true;
		else this.isEvenBoard = false;
		this.MoveCount = 0;
		this.isLevelClear = false;
		this.isLock = false;
		IsTutorial = false;
		TotalHexagonCount = 0;   
  		this.hexagons = null;
		this.hexagons = new Hexagon[Width][];
		currentPath = new FlowPath();
		DrawHexagon();
		DrawCross();
		DrawRiver();
		DrawCloud();
		// Only the end dots of each level path are used here; the inner points serve as solutions
		// for hints and guides.
		InitFlowPaths(currentLevel.paths, currentLevel.dots);
		// Runs last so IsInvalidHexagon already sees hidden and block cells and returns no links
		// into them.
		UpdateHexagonNeighbours();
	}

	/// <summary>
	/// Stores for every usable cell its neighbour in each of the six directions, with null where
	/// the neighbour is off the board, missing, hidden or a block.
	/// </summary>
	void UpdateHexagonNeighbours()
	{
		for(int i = 0; i < this.Width; i++)
		{
			for(int j = 0; j < this.Height; j++)
			{
				// Skips the missing top slot of odd columns on odd-width boards, matching
				// DrawHexagon.
				if(!isEvenBoard && mode != MODE.TUTORIAL && i % 2 != 0 && j == Height - 1) continue;
				if(IsInvalidHexagon(i,j)) continue;
				hexagons[i][j].UpdateNeighbours(ConstData.Dir.U, GetNeighbours(i, j, ConstData.Dir.U));
				hexagons[i][j].UpdateNeighbours(ConstData.Dir.RU, GetNeighbours(i, j, ConstData.Dir.RU));
				hexagons[i][j].UpdateNeighbours(ConstData.Dir.RD, GetNeighbours(i, j, ConstData.Dir.RD));
				hexagons[i][j].UpdateNeighbours(ConstData.Dir.D, GetNeighbours(i, j, ConstData.Dir.D));
				hexagons[i][j].UpdateNeighbours(ConstData.Dir.LD, GetNeighbours(i, j, ConstData.Dir.LD));
				hexagons[i][j].UpdateNeighbours(ConstData.Dir.LU, GetNeighbours(i, j, ConstData.Dir.LU));
			}
		}
	}

	/// <summary>
	/// Odd columns sit half a row above even ones. From even (2,3): RU is (3,3) and RD is (3,2);
	/// from odd (3,3): RU is (4,4) and RD is (4,3). U and D stay in the same column, and LU and LD
	/// mirror RU and RD.
	/// </summary>
	Hexagon GetNeighbours(int x, int y, ConstData.Dir d)
	{
		switch(d)
		{
		case ConstData.Dir.U:
			// GetColumnHeight gives the top row index, so the top cell of a column has no upper
			// neighbour.
			if(y < GetColumnHeight(x))
			{
				if(IsInvalidHexagon(x,y+1))
				{
					return null;
				} else {
					return hexagons[x][y+1];
				}
			} else {
				return null;
			}
		case ConstData.Dir.RU:
			if(x < Width - 1)
			{
				// On even-width boards every column has Height cells; an odd column's RU target is
				// one row up, so the top cell of an odd column has none.
				if(isEvenBoard)
				{
					if(x % 2 == 0)
					{
						if(IsInvalidHexagon(x+1,y))
						{
							return null;
						} else {
							return hexagons[x+1][y];
						}
					}
					else
					{
						if(y >= GetColumnHeight(x) || IsInvalidHexagon(x+1,y+1))
						{
							return null;
						} else {
							if(y < GetColumnHeight(x)) return hexagons[x+1][y+1];
							else return null;
						}
					}
				}
				else
				{
					if(x % 2 == 0)
					{
						// Tutorial odd-width boards keep full-height columns, so no row bound is
						// needed beyond the column top and no IsInvalidHexagon check is made here.
						if(mode == MODE.TUTORIAL)
						{
							if(y <= GetColumnHeight(x))
								return hexagons[x+1][y];
							else return null;
						} else {
							// With Height 5, odd columns hold rows 0 to 3, so from even column
							// cell (0,4) there is no RU neighbour; only rows below the even column
							// top (row 4) pass.
							if(y >= GetColumnHeight(x) || IsInvalidHexagon(x+1,y))
							{
								return null;
							} 
							else 
							{
								if(y < GetColumnHeight(x))
									return hexagons[x+1][y];
								else return null;
							}
						}
					}
					else
					{
						if(mode == MODE.TUTORIAL)
						{
							if(y < GetColumnHeight(x))
								return hexagons[x+1][y+1];
							else return null;
						}
						else
						{
							// From an odd column, y is at most Height - 2, so y + 1 stays inside
							// the taller even column.
							if(IsInvalidHexagon(x+1,y+1))
							{
								return null;
							} else {
								return hexagons[x+1][y+1];
							}
						}
					}
				}
			}
			else
			{
				return null;
			}
		case ConstData.Dir.RD:
			if(x < Width - 1)
			{
				// On row 0 an even column's down-right target would be row -1, so it returns null,
				// while an odd column's target is row 0 of the next column.
				if(y > 0)
				{
					if(x % 2 == 0)
					{
						if(IsInvalidHexagon(x+1,y-1))
						{
							return null;
						} else {
							return hexagons[x+1][y-1];
						}
					} else {
						if(IsInvalidHexagon(x+1,y))
						{
							return null;
						} else {
							return hexagons[x+1][y];
						}
					}
				}
				else
				{
					if(x % 2 == 0)
					{
						return null;
					} 
					else 
					{
						if(IsInvalidHexagon(x+1,y))
						{
							return null;
						} else {
							return hexagons[x+1][y];
						}
					}
				}
			}
			else
			{
				return null;
			}
		case ConstData.Dir.D:
			if(y > 0)
			{
				if(IsInvalidHexagon(x,y-1))
				{
					return null;
				} else {
					return hexagons[x][y-1];
				}
			} else {
				return null;
			}
		case ConstData.Dir.LD:	
			// Mirror of RD toward column x - 1 with the same even/odd row offsets.
			if(x > 0)
			{
				if(y > 0)
				{
					if(x % 2 == 0)
					{
						if(IsInvalidHexagon(x-1,y-1))
						{
							return null;
						} else {
							return hexagons[x-1][y-1];
						}
					} else {
						if(IsInvalidHexagon(x-1,y))
						{
							return null;
						} else {
							return hexagons[x-1][y];
						}
					}
				}
				else
				{
					if(x % 2 == 0)
					{
						return null;
					} 
					else 
					{
						if(IsInvalidHexagon(x-1,y))
						{
							return null;
						} else {
							return hexagons[x-1][y];
						}
					}
				}
			}
			else
			{
				return null;
			}
		case ConstData.Dir.LU:
			// Mirror of RU toward column x - 1 with the same board-parity and tutorial rules.
			if(x > 0)
			{
				if(isEvenBoard)
				{
					if(x % 2 == 0)
					{
						if(IsInvalidHexagon(x-1,y))
						{
							return null;
						} else {
							return hexagons[x-1][y];
						}
					}
					else
					{
						if(y >= GetColumnHeight(x) || IsInvalidHexagon(x-1,y+1))
						{
							return null;
						} else {
							if(y < GetColumnHeight(x)) return hexagons[x-1][y+1];
							else return null;
						}
					}
				}
				else
				{
					if(x % 2 == 0)
					{
						if(mode == MODE.TUTORIAL)
						{
							if(y <= GetColumnHeight(x))
								return hexagons[x-1][y];
							else return null;
						} else {
							if(y >= GetColumnHeight(x) || IsInvalidHexagon(x-1,y))
							{
								return null;
							} 
							else {
								if(y < GetColumnHeight(x))
									return hexagons[x-1][y];
								else return null;
							}
						}
					}
					else
					{
						if(mode == MODE.TUTORIAL)
						{
							if(y < GetColumnHeight(x))
								return hexagons[x-1][y+1];
							else return null;
						}
						else
						{
							if(IsInvalidHexagon(x-1,y+1))
							{
								return null;
							} else {
								return hexagons[x-1][y+1];
							}
						}
					}
				}
			}
			else
			{
				return null;
			}
		}
		// Reached only by a direction value not handled above.
		return null;
	}

	/// <summary>
	/// Returns the index of a column's top row, not a count: with Height 5 this is 4, or 3 for odd
	/// columns of odd-width boards outside tutorial.
	/// </summary>
	private int GetColumnHeight(int index)  
	{
		if(this.isEvenBoard) return this.Height - 1;
		else
		{
			if(index % 2 == 0) return this.Height - 1;
			else
			{
				if(mode == MODE.TUTORIAL) return this.Height - 1;
				else return this.Height - 2;
			}
		}
	}

	/// <summary>
	/// Fills the grid column by column from the pool; deactivated cells are tested before block
	/// cells, so a cell listed in both is treated only as deactivated.
	/// </summary>
	private void DrawHexagon() 
	{
		for(int i = 0; i < this.Width; i++) 
		{
			// Arrays always have Height slots, so skipped slots remain null and other code must
			// check for them.
			this.hexagons[i] = new Hexagon[Height];
			for(int j = 0; j < this.Height; j++) 
			{
				if(!this.isEvenBoard && mode != MODE.TUTORIAL && i % 2 != 0 && j == Height - 1) continue;
				GameObject go = BMPool.GetItem("Hexagon");
				go.transform.parent = this.boardRoot.transform; 
				Hexagon hexagon = go.GetComponent<Hexagon>();
				// Pooled cells may carry state from an earlier level, so Reset runs before Init
				// sets the new coordinates.
				hexagon.Reset();
				hexagon.Init(i, j);
				if(IsDeActiveHexagon(i, j))
				{
					hexagon.GetComponent<Renderer>().enabled = false;
					// Outside GAME and DAILYPUZZLE modes deactivated and block cells keep their
					// colliders and can still be hit by the raycast.
					if((mode == MODE.GAME) || (mode == MODE.DAILYPUZZLE))
					{
						hexagon.circleCollider.enabled = false;
					}
					deActiveHexagons.Add(hexagon);
				}
				else if(IsBlockHexagon(i, j))
				{
					if((mode == MODE.GAME) || (mode == MODE.DAILYPUZZLE))
					{
						hexagon.circleCollider.enabled = false;
					}
					hexagon.block.SetActive(true);
					blockHexagons.Add(hexagon);
					hexagon.type = Hexagon.TYPE.BLOCK;
				}
				else this.TotalHexagonCount++;
				this.hexagons[i][j] = hexagon;
			}
		}
	}

	private void DrawCross()
	{
		// Level coordinates are used directly as indices, so they must name created cells.
		Data.Cross[] crosses = currentLevel.crossCells;
		if(crosses == null) return;
		for(int i = 0; i < crosses.Length; i++)
		{
			int x = crosses[i].x;
			int y = crosses[i].y;
			int type = crosses[i].t;
			hexagons[x][y].SetCross(type);
			crossHexagons.Add(hexagons[x][y]);
		}
	}

	private void DrawRiver()
	{
		// A missing river list or missing points means no river cells.
		Data.Path pathRiver = currentLevel.riverCells;
		int riverLength = 0;
		if(pathRiver != null)
		{
			if(pathRiver.points != null)
				riverLength = pathRiver.points.Length;
		}
		for(int i = 0; i < riverLength; i++)
		{
			Hexagon hexa = hexagons[pathRiver.points[i][0]][pathRiver.points[i][1]];
			hexa.river.SetActive(true);
			riverHexagons.Add(hexa);
			// DrawCloud runs after this, so a cell listed in both ends up typed CLOUD.
			hexa.type = Hexagon.TYPE.RIVER;
		}
	}

	private void DrawCloud()
	{
		Data.Path pathCloud = currentLevel.cloudCells;
		int cloudLength = 0;
		if(pathCloud != null)
		{
			if(pathCloud.points != null)
				cloudLength = pathCloud.points.Length;
		}
		for(int i = 0; i < cloudLength; i++)
		{
			Hexagon hexa = hexagons[pathCloud.points[i][0]][pathCloud.points[i][1]];
			hexa.cloud.SetActive(true);
			cloudHexagons.Add(hexa);
			hexa.type = Hexagon.TYPE.CLOUD;
		}
	}

	/// <summary>
	/// Builds flowPaths in level order; a null paths array leaves an empty list.
	/// </summary>
	private void InitFlowPaths(Data.Path[] paths, Data.Dot[] dots) 
	{
		flowPaths = new List<FlowPath>();
		if(paths == null) return;
		for(int i = 0; i < paths.Length; ++i) 
		{
			byte [][] points = paths[i].points; 
			int lastIndex = paths[i].points.Length - 1;
			int transport; int color;
			// When dots are missing or shorter than paths, CommonFunc.GetDot supplies the
			// transport and colour for index i.
			if(dots == null || dots.Length <= i)
			{
				Data.Dot d = CommonFunc.GetDot(i);
				transport = d.t;
				color = d.c;
			}
			else
			{
				transport = dots[i].t;
				color = dots[i].c;
			}
			int x1 = points[0][0];
			int y1 = points[0][1];
			int x2 = points[lastIndex][0];
			int y2 = points[lastIndex][1];
			FlowPath newPath = new FlowPath(); 
			// The last argument is false here and true for hint paths built in UseHint.
			newPath.Create(hexagons[x1][y1], hexagons[x2][y2], transport, color, false);
			flowPaths.Add(newPath);
		}
	}

	/// <summary>
	/// Replaces the first path whose Num equals key; an unknown key leaves the list unchanged.
	/// </summary>
	private void SetFlowPath(int key, FlowPath _flowPath)
	{
		for(int i=0, count=flowPaths.Count; i<count; i++)
		{
			if(flowPaths[i].Num == key)
			{
				flowPaths[i] = _flowPath;
				break;
			}
		}
	}

	private FlowPath GetFlowPath(int key) 
	{
		for(int i=0, count=flowPaths.Count; i<count; i++)
		{
			if(flowPaths[i].Num == key) return flowPaths[i];
		}
		return null;
	}

	/// <summary>
	/// Lookup by the cell's own Num; no match trips a debug assertion and returns null.
	/// </summary>
	private FlowPath GetFlowPath(Hexagon hexa) 
	{
		for(int i=0, count=flowPaths.Count; i<count; i++)
		{
			if(flowPaths[i].Num == hexa.Num) return flowPaths[i];
		}
		Debugger.Assert(false, "GetFlowPath  hexa : " + hexa.Num);
		return null;
	}

	private void TouchHexagon () 
	{
		Vector3 pos = Input.mousePosition;
		Ray ray = cam.ScreenPointToRay (pos);
		// The 2D raycast from the screen ray picks the collider under the pointer, while the spot
		// follows the pointer whether or not anything is hit.
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction);
		Vector3 vPoint = cam.ScreenToWorldPoint(pos);
		vPoint.z = -26f;
		spot.transform.position = vPoint;
		if (hit.collider != null) 
		{
			Hexagon hexagon = null;
			if(IsTutorial)
			{
				// In tutorial the hit object is a TutorialHexagon overlay, mapped back to the grid
				// cell by its X and Y, so touches outside the overlay are ignored.
				TutorialHexagon th =  hit.transform.GetComponent<TutorialHexagon>();
				if(th != null) 
				{
					hexagon =  hexagons[th.X][th.Y];
				}
			} else {
				hexagon = hit.transform.GetComponent<Hexagon>();
			}
			if( hexagon == null) return;
			if(hexagon.hasDot)
			{
				if(IsTutorial && tutorialStep == 0) 
				{
					if(hexagon.transport == Hexagon.TRANSPORT.AIRLINER) return;
					if(hexagon.transport == Hexagon.TRANSPORT.CRUISE) return;
				}
				// TRANSFER dots cannot start a path.
				if(hexagon.type == Hexagon.TYPE.TRANSFER) return;
				this.currentPath = GetFlowPath(hexagon);
				// Pressing a dot restarts its path from that dot.
				this.currentPath.Clear(false);
				this.currentPath.Add(hexagon);
				CalculateMoveCount(hexagon);
				if(hexagon.pair != null) hexagon.pair.AnimationBlink();
				// The colour is taken only when the spot was hidden, so it matches the dot of the
				// press that showed it.
				if(!spot.gameObject.activeSelf)
				{
					Color c = ConstData.GetColor(hexagon.transport, hexagon.transportColor);
					c.a = 0.5f;
					spot.color = c;
					spot.gameObject.SetActive(true);
				}
			}
			else 
			{
				if(IsTutorial)
				{
					if(hexagon.hasDot)
						CalculateMoveCount(hexagon);
										
					// Builds the tutorial path key as transport * 10 + colour; dot t 2 and c 3
					// give 23.
					Data.Dot dot = (currentLevel.dots == null || currentLevel.dots.Length <= tutorialPathIndex) ? CommonFunc.GetDot(tutorialPathIndex) : currentLevel.dots[tutorialPathIndex];
					int key = dot.t * 10 + dot.c;
					this.currentPath = GetFlowPath(key);
					// A crossing cell on an already complete tutorial path is left as is.
					if(hexagon.type == Hexagon.TYPE.CROSS && this.currentPath.IsComplete) return;
					this.currentPath.Remove(hexagon);
				} else {
					// A crossing cell belongs to its crossing path first; the move is counted
					// against that path's start dot and the path is cut at this cell.
					if(hexagon.CrossNum >= 0)
					{
						CalculateMoveCount(GetFlowPath(hexagon.CrossNum).GetStartHexagon());
						this.currentPath = GetFlowPath(hexagon.CrossNum); 
						this.currentPath.Remove(hexagon); 
					}
					else 
					{
						// A press on a cell with no path changes nothing and leaves currentPath as
						// it was.
						if(hexagon.Num >= 0) 
						{
							CalculateMoveCount(hexagon);
							this.currentPath = GetFlowPath(hexagon.Num); 
							this.currentPath.Remove(hexagon);             
						}
					}
				}
			}
		}
	}

	private void OnMouseDown () 
	{
		// Resets the idle timer; in GAME mode the scene's hint and spot animation timers are also
		// reset.
		this.StateElpSec = 0;
		if(mode == MODE.GAME)
		{
			Scene.SendMessage<PlaySceneHandler>("ResetHintAnimationTimeStamp");
			Scene.SendMessage<PlaySceneHandler>("ResetSpotAnimationTimeStamp");
		}
		this.TouchHexagon();
	}

	/// <summary>
	/// Handles the pointer entering a new cell: checks whether the drawn path may step there, cuts
	/// whatever path owns the cell, then extends the drawn path and refreshes the scene's play
	/// text.
	/// </summary>
	private void OnMouseDrag () 
	{
		Vector3 pos = Input.mousePosition;
		Ray ray = cam.ScreenPointToRay (pos);
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction);
		Vector3 vPoint = cam.ScreenToWorldPoint(pos);
		vPoint.z = -26f;
		spot.transform.position = vPoint;
		if ( hit.collider != null ) 
		{
			int key;
			Hexagon hexagon = null;
			if(IsTutorial)
			{
				TutorialHexagon th =  hit.transform.GetComponent<TutorialHexagon>();
				if(th != null) 
				{
					hexagon =  hexagons[th.X][th.Y];
				}
			} else {
				hexagon = hit.transform.GetComponent<Hexagon>();
			}
			
			if( hexagon == null) return;
			// After a release currentPath is null until a press lands on a dot or path cell, so
			// such drags are ignored.
			if(currentPath == null) return;
			// key starts as the cell's owner and may switch to its crossing owner below.
			key = hexagon.Num;
			Hexagon lastHexagon = currentPath.GetLastHexagon();
			// Nothing happens while the pointer stays on the path's end cell.
			if(lastHexagon != null && lastHexagon != hexagon)
			{		
				// In tutorial the step must go to a neighbour of the path end.
				if(IsTutorial && !lastHexagon.neighbours.Contains(hexagon)) return;
				Hexagon prev = currentPath.GetPrevLastHexagon();
				Hexagon firstHexa = currentPath.GetFirstHexagon();
				// IsMovable is given the start dot's transport and the last two path cells; a
				// refused step plays the fail sound and stops.
				if(!hexagon.IsMovable(firstHexa.transport, prev, lastHexagon)) 
				{
					BMSoundHelper.Play("connect_fail",false, 1f);
					return;
				}
				// Entering a cell owned by a path that currentPath may not move into requires
				// adjacency, and a path that has already reached a dot other than its start cannot
				// continue.
				if(hexagon.Num > -1 && !currentPath.IsMovable(hexagon)) 
				{
					if(!lastHexagon.neighbours.Contains(hexagon)) return;
					if(firstHexa != lastHexagon && lastHexagon.hasDot) return;
				}
				// An occupied cell with no dot: its owning path loses the cell, and a complete
				// owner is flagged broken, which later lets SnapShotFlowPath take an undo
				// snapshot.
				if(hexagon.Count() > 0 && !hexagon.hasDot) 
				{
					// Entering a crossing cell along its crossing direction switches the owner key
					// to the crossing path.
					if(hexagon.type == Hexagon.TYPE.CROSS && hexagon.IsOnCross(lastHexagon))
						key = hexagon.CrossNum;
					if( key >= 0)
					{
						currentPath.Remove(hexagon);
						// If the drawn path is already complete, other paths are left untouched.
						if(currentPath.IsComplete) return;
						if(GetFlowPath(key).IsComplete)
						{
							BMSoundHelper.Play("disconnect",false, 1f);
							GetFlowPath(key).IsBroken = true;
						}
						GetFlowPath(key).Remove(hexagon);
					}
					else {
						currentPath.Remove(hexagon);
						if(currentPath.IsComplete) return;
						// While the drawn path still runs through another path, other paths are
						// not reverted.
						if(currentPath.PassOtherPath())
						{
							return;
						}
						RevertOtherPath(currentPath.Num);
					}
				} 
				else if(hexagon.Count() > 0 && hexagon.hasDot)
				{
					// Returning to the path's own start dot drops the temporary cells and restarts
					// from the dot.
					if(firstHexa != null && firstHexa == hexagon)
					{
						currentPath.ClearTempPath();
						currentPath.Add(hexagon);
					}
					if(key >= 0)   
					{   
						// A transfer start dot may connect to a dot whose number it accepts, and a
						// transfer dot may accept the start dot's path.
						if(firstHexa.type == Hexagon.TYPE.TRANSFER && hexagon.hasDot && firstHexa.transfer.IsNum(key))
						{
							currentPath.Add(hexagon);
						}
						else if(hexagon.type == Hexagon.TYPE.TRANSFER && hexagon.hasDot && hexagon.transfer.IsNum(firstHexa.Num))
						{
							currentPath.Add(hexagon);
						}
						else 
						{
							// A complete path on either side blocks cutting into another path's
							// dot.
							if(currentPath.IsComplete || GetFlowPath(key).IsComplete) return;
							if(currentPath.Num != key  && currentPath.PassOtherPath())
							{
								return;
							}
							GetFlowPath(key).Remove(hexagon);
							RevertOtherPath(currentPath.Num);
						}
					}	
					else
					{
						Debug.LogError("이런 경우가 있어????");
						currentPath.Remove(hexagon);
						RevertOtherPath(currentPath.Num);
					}
				}
				
				// HasPass false means the cell is free after the cuts above, so the drawn path may
				// take it unless it is already complete.
				if(!hexagon.HasPass)
				{
					if(!currentPath.IsComplete)
					{
						// The extension rules test transfer start dots first, then transfer target
						// cells, then foreign dots, which only trigger a revert and are never
						// added.
						if(firstHexa.type == Hexagon.TYPE.TRANSFER 
							&& hexagon.hasDot  
							&& firstHexa != lastHexagon && firstHexa.transfer.IsNum(key))
						{
							currentPath.Add(hexagon);
						}
						else if(hexagon.type == Hexagon.TYPE.TRANSFER  
							&& hexagon.transfer.IsNum(currentPath.Num))
						{
							currentPath.Add(hexagon);
						}
						else if(hexagon.hasDot && key != currentPath.Num) 
						{
							if(!currentPath.PassOtherPath())
							{
								RevertOtherPath(currentPath.Num);
							}
						}
						else if(!hexagon.hasDot && key < 0) 
						{
							if(!currentPath.PassOtherPath())
							{
								RevertOtherPath(currentPath.Num);
							}
							currentPath.Add(hexagon);
						}
						else 
						{
							currentPath.Add(hexagon);
						}
					}
				}
				if(mode == MODE.DAILYPUZZLE)
				{
					Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetPlayInfoText");
				} else {
					Scene.SendMessage<PlaySceneHandler>("SetPlayInfoText");
				}
			}
		}
	}

	/// <summary>
	/// 연결된 패스들을 snapshot 떠뜬다
	/// </summary>
	private void ShowSnapShot()
	{
		// Only GAME and DAILYPUZZLE modes take snapshots; the undo button is enabled when this
		// release captured one and disabled otherwise.
		if(mode == MODE.GAME)
		{
			if(SnapShotFlowPath())
			{
				Scene.SendMessage<PlaySceneHandler>("SetUndoButton", true);
			}
			else 
			{
				Scene.SendMessage<PlaySceneHandler>("SetUndoButton", false);
			}
		}
		else if(mode == MODE.DAILYPUZZLE)
		{
			if(SnapShotFlowPath())
			{
				Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetUndoButton", true);
			}
			else 
			{
				Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetUndoButton", false);
			}
		}
	}

	/// <summary>
	/// Commits the drawn path on release, handles tutorial progress, then checks for a clear or a
	/// connected-but-unfilled board; the spot is hidden on every release.
	/// </summary>
	void OnMouseUp()
	{
		if(currentPath != null && currentPath.Num >= 0)
		{
			// The snapshot clones paths before FixAllPath commits them.
			ShowSnapShot();
			FixAllPath(currentPath.Num);
			if(currentPath.IsComplete)
			{
				CommonFunc.PlayConnect(currentPath.GetStartHexagon().transport);
				currentPath.AnimatePath();
				if(IsTutorial)
				{
					IsTutorial = false;
					// The tutorial continues while any NORMAL cell under a guide marker is still
					// uncovered; those cells play the not-filled animation.
					for(int i=0, count=tutorialHexagons.Count; i<count; i++)
					{
						if(hexagons[tutorialHexagons[i].X][tutorialHexagons[i].Y].type == Hexagon.TYPE.NORMAL  
							&& !hexagons[tutorialHexagons[i].X][tutorialHexagons[i].Y].HasPass)
						{
							hexagons[tutorialHexagons[i].X][tutorialHexagons[i].Y].TutorialShowNotFilledAnimation();
							IsTutorial = true;
						}
					}

					// Only when every guide cell is covered does the dot animation stop and the
					// scene move to the next tutorial step.
					if(!IsTutorial)
					{
						StopDotAnimation(tutorialPathIndex);
						Scene.SendMessage<PlaySceneHandler>("ShowTutorial");
					}
				}
			}
			currentPath = null;
			if(mode == MODE.DAILYPUZZLE)
			{
				Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetPlayInfoText");
			} else {
				Scene.SendMessage<PlaySceneHandler>("SetPlayInfoText");
			}
			// isLevelClear prevents ProcessClear from running twice for one level.
			if((mode == MODE.GAME || mode == MODE.TUTORIAL || mode == MODE.DAILYPUZZLE)
				&& IsClear() && !isLevelClear)
			{
				ProcessClear();
			}
			else if(mode == MODE.GAME && IsConnectedAllPath() && !IsFilledAllHexagon())
			{
				if(isShowNotFilledPopup == false){
					ShowNotFilled();
					Scene.SendMessage<PlaySceneHandler>("HintTongTongManually");
				}
				else{
					Scene.SendMessage<PlaySceneHandler>("HintTongTongManually");
				}
			}
			else if(mode == MODE.DAILYPUZZLE && IsConnectedAllPath() && !IsFilledAllHexagon())
			{
				ShowNotFilled();
				Scene.SendMessage<DailyPuzzlePlaySceneHandler>("StopTimer");
			}
		}
		spot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Calls RevertPath on every path except the one numbered currentPathNum, skipping null
	/// entries.
	/// </summary>
	private void RevertOtherPath(int currentPathNum)
	{
		for(int i=0; i<flowPaths.Count; i++)
		{
			if(flowPaths[i] == null) continue;
			if(flowPaths[i].Num == currentPathNum) continue;
			flowPaths[i].RevertPath();
		}
	}

	/// <summary>
	/// Captures only when a path is incomplete, broken and non-empty after this drag; then deep
	/// copies of all paths and of the drawn path replace the earlier snapshot.
	/// </summary>
	private bool SnapShotFlowPath()
	{
		bool didCapture = false;
		for(int i=0; i<flowPaths.Count; i++)
		{
			if(flowPaths[i] == null) continue;
			if(!flowPaths[i].IsComplete && flowPaths[i].IsBroken && flowPaths[i].GetHexagons().Count > 0)
			{
				didCapture = true;
				break;
			}
		}
		if(didCapture)
		{
			capturedFlowPaths = flowPaths.ConvertAll<FlowPath>((FlowPath item) => {
				return item.Clone();
			});
			capturedCurrentPath = currentPath.Clone();
			// Only the captured copy is fixed; the live current path is committed separately by
			// FixAllPath.
			capturedCurrentPath.FixPath();
		}
		return didCapture;
	}

	/// <summary>
	/// Fixes every other path first and the path numbered currentPathNum last; if that number has
	/// no path, it is logged and skipped.
	/// </summary>
	private void FixAllPath(int currentPathNum)
	{
		for(int i=0; i<flowPaths.Count; i++)
		{
			if(flowPaths[i] == null) continue;
			if(flowPaths[i].Num == currentPathNum) continue;
			flowPaths[i].FixPath();
		}
		if(flowPaths != null && flowPaths.Count > 0)
		{
			if(GetFlowPath(currentPathNum) == null)
			{
				Debug.Log("currentPathNum : " + currentPathNum);
				return;
			}
			GetFlowPath(currentPathNum).FixPath();
		}
	}

	/// <summary>
	/// Moves back moveCount levels only if the target index is 0 or more; otherwise nothing
	/// happens.
	/// </summary>
	public void PrevLevel(int moveCount=1)
	{
		if(currentLevelIndex - moveCount >= 0)
		{
			this.ResetBoard();
			Make((currentLevelIndex - moveCount));
		}
	}

	public void NextLevel(int moveCount=1)
	{
		// With 10 levels, index 8 and moveCount 1 gives 8 < 9, so level 9 is built; at index 9
		// nothing happens.
		if(currentLevelIndex < levels.Length - moveCount)
		{
			this.ResetBoard();
			Make((currentLevelIndex + moveCount));
		}
	}

	/// <summary>
	/// Clears every path with Clear(true) and resets flags, move count, undo snapshot and hint
	/// history; the scene's play text is refreshed unless in tutorial or when leaving the scene.
	/// </summary>
	public void ResetBoard(bool isLeaveScene=false)  
	{
		if(flowPaths != null)
		{
			for(int i=0; i<flowPaths.Count; i++)
			{
				if(flowPaths[i] == null) continue;
				flowPaths[i].Clear(true);
			}
		}
		isShowNotFilledPopup = false;
		this.isLevelClear = false;
		this.isLock = false;
		this.prevHexagon = null;
		this.MoveCount = 0;
		this.capturedFlowPaths = null;
		this.capturedHintPaths.Clear();
		if(mode != MODE.TUTORIAL && !isLeaveScene)
		{
			if(mode == MODE.GAME || mode == MODE.EDITOR)
			{
				Scene.SendMessage<PlaySceneHandler>("SetPlayInfoText");
			}
			else if(mode == MODE.DAILYPUZZLE)
			{
				Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetPlayInfoText");
			}
		}
	}

	public Data.Level GetCurrentLevel()
	{
		return currentLevel;
	}

	public int GetCurrentLevelIndex()
	{
		return currentLevelIndex;
	}

	public int GetCurrentLevelPathCount()
	{
		if(currentLevel.paths == null) return 0;
		else return currentLevel.paths.Length;
	}

	/// <summary>
	/// True only when every path is complete and every cell that is not missing, hidden or a block
	/// has a pass through it.
	/// </summary>
	public bool IsClear()
	{
		if(!IsConnectedAllPath()) return false;

		bool clear = true;
		for(int i = 0; i < Width; i++)
		{
			for(int j = 0; j < Height; j++)
			{
				if(!isEvenBoard && mode != MODE.TUTORIAL && i % 2 != 0 && j == Height - 1) continue;
				if(IsInvalidHexagon(i,j)) continue;
				if(!hexagons[i][j].HasPass)	
				{
					clear = false;
					break;
				}
			}
		}
		return clear;
	}

	/// <summary>
	/// Counts covered cells, skipping only null slots, so hidden and block cells are counted if
	/// they have a pass.
	/// </summary>
	public int GetFilledHexagon()
	{
		int count = 0;
		for(int i = 0; i < Width; i++)
		{
			for(int j = 0; j < Height; j++)
			{
				if(!isEvenBoard && mode != MODE.TUTORIAL && i % 2 != 0 && j == Height - 1) continue;
				if(hexagons[i][j] == null) continue;
				if(hexagons[i][j].HasPass)	
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Returns at the first uncovered cell; unlike IsClear, hidden and block cells are not skipped
	/// here.
	/// </summary>
	public bool IsFilledAllHexagon()
	{
		bool filled = true;
		for(int i = 0; i < Width; i++)
		{
			for(int j = 0; j < Height; j++)
			{
				if(!isEvenBoard && mode != MODE.TUTORIAL && i % 2 != 0 && j == Height - 1) continue;
				if(!hexagons[i][j].HasPass)	
				{
					filled = false;
					return filled;
				}
			}
		}
		return filled;
	}

	/// <summary>
	/// True when every level path's FlowPath is complete; a level with zero paths counts as
	/// connected.
	/// </summary>
	public bool IsConnectedAllPath()
	{
		bool connected = true;

		Data.Path[] paths = currentLevel.paths;
		for (int i = 0, count = paths.Length; i < count; ++i) 
		{
			int x1 = paths[i].points[0][0];
			int y1 = paths[i].points[0][1];
			Hexagon aHexagon = hexagons[x1][y1];
			// When the first end is a TRANSFER dot, the path is looked up through its other end.
			if(aHexagon.type == Hexagon.TYPE.TRANSFER)
			{
				x1 = paths[i].points[paths[i].points.Length - 1][0];
				y1 = paths[i].points[paths[i].points.Length - 1][1];
				aHexagon = hexagons[x1][y1];
			}

			FlowPath path = GetFlowPath(aHexagon.Num);
			if(!path.IsComplete)
			{
				connected = false;
				break;
			}
		}
		return connected;
	}

	/// <summary>
	/// Replaces the best candidate path with the level's solution route, clearing any cells of
	/// other paths in the way; does nothing if the board is already clear.
	/// </summary>
	public void UseHint()
	{
		Debugger.Assert(flowPaths != null);
		if(IsClear()) return;
		Data.Path[] paths = currentLevel.paths;
		Data.Dot[] dots = currentLevel.dots;
		// Picks the longest solution path that is incomplete or complete but not matching the
		// solution; -1 means no candidate.
		int index = GetMaxFlowPathIndex(paths);
		if(index >= 0) 
		{
			FlowPath path;
			int level; 
			int color; 
			if(dots == null || dots.Length <= index)
			{
				Data.Dot d = CommonFunc.GetDot(index);
				level = d.t;
				color = d.c;
			}
			else
			{
				level = dots[index].t;
				color = dots[index].c;
			}
			// Key as transport * 10 + colour, the same value a FlowPath Num is compared with.
			int key = level * 10 + color;
			FlowPath _path = new FlowPath();
			// GetPoints reverses the route when it starts on a TRANSFER dot, so the hint is laid
			// from the other end.
			byte[][] points = this.GetPoints(paths[index]);
			int lastIndex = paths[index].points.Length - 1;
			int x1 = points[0][0];
			int y1 = points[0][1];
			int x2 = points[lastIndex][0];
			int y2 = points[lastIndex][1];
			
			_path.Create(hexagons[x1][y1], hexagons[x2][y2], level, color, true);
			CalculateMoveCount(hexagons[x1][y1]);
			for(int j = 0; j <= lastIndex; j++)
			{
				Hexagon hexa = hexagons[points[j][0]][points[j][1]];
				// Each solution cell already used by a path is removed from that path and that
				// path is committed before the hint claims the cell.
				if(hexa.HasPass && hexa.Num >= 0)
				{
					path = GetFlowPath(hexa.Num);
					path.ClearHexagon(hexa);
					path.FixPath();
				}
				_path.Add(hexa);
			}
			// The hint path replaces the existing path with this key in flowPaths.
			SetFlowPath(key, _path);
			path = GetFlowPath(key);
			path.FixPath();
			path.AnimatePath();
			// Only the first hint for a given path Num is recorded and, outside EDITOR and
			// DAILYPUZZLE, reported to the scene.
			if (!IsAlreadyUsedHintPath(_path)) {
				capturedHintPaths.Add(_path);
				if((mode != MODE.EDITOR) && (mode != MODE.DAILYPUZZLE))
				{
					Scene.SendMessage<PlaySceneHandler>("UseHint");
				}
			}
			if (!IsAlreadyUsedHintPath(_path)) {
				capturedHintPaths.Add(_path);
				if((mode != MODE.EDITOR) && (mode != MODE.DAILYPUZZLE))
				{
					Scene.SendMessage<PlaySceneHandler>("UseHint");
				}
			}
			_path = null;
			if(mode == MODE.DAILYPUZZLE)
			{
				Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetPlayInfoText");
			} else {
				Scene.SendMessage<PlaySceneHandler>("SetPlayInfoText");
			}
			if(mode == MODE.GAME || mode == MODE.DAILYPUZZLE)
			{
				if(IsClear() && !isLevelClear)
				{
					ProcessClear();
				}
			}
		}
		// The hint counter is saved on every call that gets past the clear check, even when no
		// candidate path was found.
		DataContainer<Data.Root>.Data.gameData.record.hintCount++;
		DataContainer<Data.Root>.Data.gameData.SaveContext();
		AchievementHandler.ReportHintCountAchievement();
	}	

	/// <summary>
	/// Returns null when pathIndex is out of range; otherwise lays TutorialHexagon markers along
	/// the path's solution route and returns their world positions in route order.
	/// </summary>
	public List<Vector3> ShowGuide(int pathIndex)
	{
		Data.Path[] paths = currentLevel.paths;
		if(pathIndex >= paths.Length)
		{
			return null;
		}
		// Stops the end-dot animation of the previously guided path before switching
		// tutorialPathIndex.
		StopDotAnimation(tutorialPathIndex);
		this.tutorialPathIndex = pathIndex;
		CommonFunc.AbandonUsingGameObject("TutorialHexagon");
		tutorialHexagons = new List<TutorialHexagon>();
		this.IsTutorial = true;
		List<Vector3> vPoints = new List<Vector3>();
		Vector3 vPos = new Vector3();
		byte[][] tempPoints = this.GetPoints(paths[pathIndex]);
		int lastNum = tempPoints.Length - 1;
		hexagons[tempPoints[0][0]][tempPoints[0][1]].ShowDotAnimation();
		hexagons[tempPoints[lastNum][0]][tempPoints[lastNum][1]].ShowDotAnimation();
		for(int j = 0; j <= lastNum; j++)
		{
			TutorialHexagon hexa = BMPool.GetItem<TutorialHexagon>("TutorialHexagon", this.boardRoot.transform);
			hexa.Init(tempPoints[j][0], tempPoints[j][1]);
			// (-1, -1) marks a missing previous or next point at the ends of the route.
			Vector2 prev = j > 0 ? new Vector2(tempPoints[j-1][0], tempPoints[j-1][1]) : new Vector2(-1, -1);
			Vector2 next = j < lastNum ? new Vector2(tempPoints[j+1][0], tempPoints[j+1][1]) : new Vector2(-1, -1);
			hexa.Render(prev, next);
			tutorialHexagons.Add(hexa);
			vPos = hexa.transform.position;
			vPoints.Add(vPos);
		}
		return vPoints;
	}	

	/// <summary>
	/// Highlights tutorial markers on end dots shared by more than one path, on every cross, river
	/// and cloud cell, and on the guided path's ends when the level has rivers or clouds.
	/// </summary>
	public void ShowBlocker(int pathIndex, bool isWarning)
	{
		StopDotAnimation(tutorialPathIndex);
		this.tutorialPathIndex = pathIndex;
		CommonFunc.AbandonUsingGameObject("TutorialHexagon");
		tutorialHexagons = new List<TutorialHexagon>();
		this.IsTutorial = true;
		Data.Path[] paths = currentLevel.paths;

		List<Point> seenPoints = new List<Point>();
		Point pt;
		for(int i = 0, count = paths.Length; i < count; i++)
		{
			pt = new Point(paths[i].points[0][0], paths[i].points[0][1]);
			// A coordinate is highlighted from its second appearance as an endpoint onward; its
			// first appearance is only recorded.
			if(seenPoints.Contains(pt))
			{
				TutorialHexagon hexaD = BMPool.GetItem<TutorialHexagon>("TutorialHexagon", this.boardRoot.transform);
				hexaD.Init(pt.x, pt.y);
				hexaD.ActiveEffect();
				tutorialHexagons.Add(hexaD);
			}
			else 
			{
				seenPoints.Add(pt);
			}
			pt = new Point(paths[i].points[paths[i].points.Length-1][0], paths[i].points[paths[i].points.Length-1][1]);
			if(seenPoints.Contains(pt))
			{
				TutorialHexagon hexaD = BMPool.GetItem<TutorialHexagon>("TutorialHexagon", this.boardRoot.transform);
				hexaD.Init(pt.x, pt.y);
				hexaD.ActiveEffect();
				tutorialHexagons.Add(hexaD);
			}
			else 
			{
				seenPoints.Add(pt);
			}
		}
		for(int i = 0, count = crossHexagons.Count; i < count; i++)
		{
			TutorialHexagon hexa = BMPool.GetItem<TutorialHexagon>("TutorialHexagon", this.boardRoot.transform);
			hexa.Init(crossHexagons[i].X, crossHexagons[i].Y);
			hexa.ActiveEffect();
			tutorialHexagons.Add(hexa);
		}
		for(int i = 0, count = riverHexagons.Count; i < count; i++)
		{
			TutorialHexagon hexa = BMPool.GetItem<TutorialHexagon>("TutorialHexagon", this.boardRoot.transform);
			hexa.Init(riverHexagons[i].X, riverHexagons[i].Y);
			// Rivers use warning code 1 and clouds code 2 when isWarning is set.
			if(isWarning) hexa.SetWarning(1);
			hexa.ActiveEffect();
			tutorialHexagons.Add(hexa);
		}
		for(int i = 0, count = cloudHexagons.Count; i < count; i++)
		{
			TutorialHexagon hexa = BMPool.GetItem<TutorialHexagon>("TutorialHexagon", this.boardRoot.transform);
			hexa.Init(cloudHexagons[i].X, cloudHexagons[i].Y);
			if(isWarning) hexa.SetWarning(2);
			hexa.ActiveEffect();
			tutorialHexagons.Add(hexa);
		}

		if(riverHexagons.Count > 0 || cloudHexagons.Count > 0)
		{
			if(pathIndex < paths.Length)
			{
				byte[][] tempPoints = this.GetPoints(paths[pathIndex]);
				int lastNum = tempPoints.Length - 1;
				hexagons[tempPoints[0][0]][tempPoints[0][1]].ShowDotAnimation();
				hexagons[tempPoints[lastNum][0]][tempPoints[lastNum][1]].ShowDotAnimation();
				TutorialHexagon hexa = BMPool.GetItem<TutorialHexagon>("TutorialHexagon", this.boardRoot.transform);
				hexa.Init(tempPoints[0][0], tempPoints[0][1]);
				hexa.ActiveEffect();
				tutorialHexagons.Add(hexa);
				hexa = BMPool.GetItem<TutorialHexagon>("TutorialHexagon", this.boardRoot.transform);
				hexa.Init(tempPoints[lastNum][0], tempPoints[lastNum][1]);
				hexa.ActiveEffect();
				tutorialHexagons.Add(hexa);
			}
		}
	}

	/// <summary>
	/// Stops the dot animation on both ends of the path at pathIndex, which must be a valid index
	/// into currentLevel.paths.
	/// </summary>
	public void StopDotAnimation(int pathIndex)
	{
		byte[][] tempPoints = this.GetPoints(currentLevel.paths[pathIndex]);
		int lastNum = tempPoints.Length -1;
		hexagons[tempPoints[0][0]][tempPoints[0][1]].StopDotAnimation();
		hexagons[tempPoints[lastNum][0]][tempPoints[lastNum][1]].StopDotAnimation();
	}

	/// <summary>
	/// For a route A, B, C whose first cell is a TRANSFER the result is a new array C, B, A;
	/// otherwise the level's own array is returned, so writing to it would change the level data.
	/// </summary>
	private byte[][] GetPoints(Data.Path path)
	{
		byte[][] points = path.points; 
		byte[][] copiedPoints = new byte[points.Length][];
		int lastIndex = points.Length - 1;
		int x1 = points[0][0];
		int y1 = points[0][1];
		
		if(hexagons[x1][y1].type == Hexagon.TYPE.TRANSFER)
		{
			for(int i = 0; i <= lastIndex; i++)
			{
				copiedPoints[i] = new byte[2];
				copiedPoints[i][0] = points[lastIndex-i][0];
				copiedPoints[i][1] = points[lastIndex-i][1];
			}
			return copiedPoints;
		}
		return points;
	}

	/// <summary>
	/// Returns the index of the longest solution route, by point count, among paths that are
	/// incomplete or, when isCorrect is set, complete but different from the solution; ties keep
	/// the earlier index.
	/// </summary>
	private int GetMaxFlowPathIndex(Data.Path[] hintPaths, bool isCorrect=true) 
	{
		int index = -1;
		int maxPointsCount = 0;
		Data.Dot[] dots = currentLevel.dots;
		FlowPath path;
		for(int i = 0; i < hintPaths.Length; i++)
		{
			if(hintPaths[i].points != null)
			{
				if(dots == null || dots.Length <= i)
				{
					Data.Dot d = CommonFunc.GetDot(i);
					path = GetFlowPath(d.t * 10 + d.c);
				}
				else
				{
					path = GetFlowPath(dots[i].t * 10 + dots[i].c);
				}
				// Paths with no matching FlowPath are skipped.
				if(path == null) continue;
				int newPointsCount = hintPaths[i].points.Length;
				if(!path.IsComplete)
				{
					if(newPointsCount > maxPointsCount)
					{
						maxPointsCount = newPointsCount;
						index = i;
					}
				} 
				else if(isCorrect)
				{
					bool bEqualResult = path.IsEqualPath(hintPaths[i]);
					if(!bEqualResult)
					{
						if(newPointsCount > maxPointsCount)
						{
							maxPointsCount = newPointsCount;
							index = i;
						}
					}
				}
			}
		}
		return index;
	}

	/// <summary>
	/// Restores the single snapshot: copies are cloned again so the snapshot stays untouched, every
	/// path is redrawn, the current path is cleared, and the snapshot is dropped so a second Undo
	/// does nothing.
	/// </summary>
	public void Undo()
	{	
		if(capturedFlowPaths == null) return;

		flowPaths = capturedFlowPaths.ConvertAll<FlowPath>((FlowPath item) => {
			return item.Clone();
		});
		currentPath = capturedCurrentPath.Clone();  
		currentPath.Clear(false); 
		for(int i=0; i<flowPaths.Count; i++)
		{
			if(flowPaths[i] == null) continue;
			flowPaths[i].ReDrawPath();
		}
		this.capturedFlowPaths = null;
		this.capturedCurrentPath = null;
		if(mode == MODE.DAILYPUZZLE)
		{
			Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetPlayInfoText");
			Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetUndoButton", false);
		} 
		else 
		{
			Scene.SendMessage<PlaySceneHandler>("SetPlayInfoText");
			Scene.SendMessage<PlaySceneHandler>("SetUndoButton", false);
		}
	}

	/// <summary>
	/// Counts a move only when the touched path differs from the last counted one: touching paths
	/// 11, 11, then 23 adds 2.
	/// </summary>
	private void CalculateMoveCount(Hexagon hexa)
	{
		if(prevHexagon == null)
		{
			this.MoveCount++;
			prevHexagon = hexa;
		}
		else if(hexa.Num != prevHexagon.Num)
		{
			this.MoveCount++;
			prevHexagon = hexa;
		}
	}

	/// <summary>
	/// Timer levels take stars from progress; otherwise with 4 paths, 4 moves give 3 stars, up to
	/// round(4 * 1.3) = 5 give 2, and more give 1.
	/// </summary>
	private void CalculateStarCount()
	{
		if(currentLevel.isTimer)
		{
			this.StarCount = progress.starCount;
		}
		else
		{
			int PathCount = this.GetCurrentLevelPathCount();
			if(PathCount == MoveCount)
			{
				this.StarCount = 3;

			}
			else
			{
				int moveLimit = (int)Mathf.Round(PathCount * 1.3f);
				if(MoveCount <= moveLimit)
					this.StarCount = 2;
				else 
					this.StarCount = 1;
			}
		}
	}

	private void ProcessClear()
	{
		Debug.Log("clear!!!!");
		// Tutorial mode only raises OnClearTutorialLevel and does not set isLevelClear, so input
		// stays active.
		if(mode == MODE.TUTORIAL)
		{
			if(OnClearTutorialLevel != null)
				OnClearTutorialLevel(currentLevelIndex);
		} 
		else 
		{
			// Setting isLevelClear makes Update ignore input from now on.
			this.isLevelClear = true;

			if(mode == MODE.DAILYPUZZLE)
			{
				Scene.SendMessage<DailyPuzzlePlaySceneHandler>("ClearLevel");
			} else {
				// Records the first clear, the better star count and unlocks the next level, each
				// saved only when it changes.
				if(!currentLevel.record.didClear)
				{
					currentLevel.record.didClear = true;
					currentLevel.SaveContext();
				}
				this.CalculateStarCount();
				int prevStarCount = currentLevel.record.bestStarCount;
				if(this.StarCount > prevStarCount)
				{
					currentLevel.record.bestStarCount = this.StarCount;
					currentLevel.SaveContext();
					prevStarCount = this.StarCount;
				}
				int nextLevelIndex = currentLevelIndex + 1;
				if(nextLevelIndex < levels.Length)
				{
					if(levels[nextLevelIndex].record.locked)
					{
						levels[nextLevelIndex].record.locked = false;
						levels[nextLevelIndex].SaveContext();
					}
				}

				string strClearAnswer = string.Empty;
				bool isBestRecordAchieved = false;
				if(currentLevel.isTimer)
				{
					float bestClearTime = currentLevel.record.bestClearTime;
					if(progress.clearTime < bestClearTime)
					{
						isBestRecordAchieved = true;
						currentLevel.record.bestClearTime = progress.clearTime;
						currentLevel.SaveContext();
						bestClearTime = progress.clearTime;
					}
					// Formats with up to two decimals and no fixed zeros, so 7.5 prints "7.5" and
					// 12.0 prints "12".
					strClearAnswer = string.Format("{0:#.##}", bestClearTime);

					int bestMoveCount = currentLevel.record.bestMoveCount;
					// A stored best below the path count, such as zero, is overwritten by the
					// current move count; on timer levels this does not set the best-record flag.
					if(bestMoveCount < currentLevel.paths.Length || MoveCount < bestMoveCount)
					{
						currentLevel.record.bestMoveCount = MoveCount;
						currentLevel.SaveContext();
					}
				}
				else
				{
					int bestMoveCount = currentLevel.record.bestMoveCount;
					if(bestMoveCount < currentLevel.paths.Length || MoveCount < bestMoveCount)
					{
						isBestRecordAchieved = true;
						currentLevel.record.bestMoveCount = MoveCount;
						currentLevel.SaveContext();
						bestMoveCount = MoveCount;
					}
					strClearAnswer = bestMoveCount.ToString();
				}
				// The scene receives stars, this clear's time or move count, the best value, the
				// best-record flag and false.
				Scene.SendMessage<PlaySceneHandler>("ClearLevel", new object[5]{this.StarCount, 
					currentLevel.isTimer ? string.Format("{0:#.##}", progress.clearTime) : MoveCount.ToString(),strClearAnswer, isBestRecordAchieved, false});
			}
		}
	}

	/// <summary>
	/// Returns all pooled Hexagon and TutorialHexagon objects and drops the tutorial marker list.
	/// </summary>
	public void AbandonUsingHexagon()
	{
		CommonFunc.AbandonUsingGameObject("Hexagon");
		CommonFunc.AbandonUsingGameObject("TutorialHexagon");
		if(tutorialHexagons != null)
		{
			tutorialHexagons = null;
		}
	}

	/// <summary>
	/// Plays the empty sound, blinks uncovered cells and locks input; DAILYPUZZLE unlocks after one
	/// second, other modes when the queued popup closes.
	/// </summary>
	private void ShowNotFilled()
	{
		BMSoundHelper.Play("empty", false, 1f);
		this.isShowNotFilledPopup = true;
		BlinkNotFilledHexagon(true);
		this.isLock = true;

		object[] parameters = new object[] { BAND_POPUP_TYPE.NOTFILL, 0f };
		if(mode == MODE.DAILYPUZZLE)
		{
			Invoke("StopDailyPuzzleBlinkNotFilledHexagon", 1f);
		}
		else 
		{
			Scene.QueuePopup("BandPopup", parameters, (result) => {
				BlinkNotFilledHexagon(false);
				this.isLock = false;
			});
		}
	}

	/// <summary>
	/// Invoked by name from ShowNotFilled; stops the blink, resumes the daily puzzle timer and
	/// unlocks input.
	/// </summary>
	private void StopDailyPuzzleBlinkNotFilledHexagon()
	{
		BlinkNotFilledHexagon(false);
		Scene.SendMessage<DailyPuzzlePlaySceneHandler>("ContinueTimer");
		this.isLock = false;
	}

	private void BlinkNotFilledHexagon(bool isShow)
	{
		List<Hexagon> notFilled = GetNotFilledHexagons();
		// Expects at least one uncovered cell, which holds when called after IsFilledAllHexagon
		// returned false.
		Debugger.Assert(notFilled.Count > 0);
		for(int i=0; i<notFilled.Count; i++)
		{
			notFilled[i].ShowNotFilledAnimation(isShow);
		}
	}

	private List<Hexagon> GetNotFilledHexagons()
	{
		List<Hexagon> notFilled = new List<Hexagon>();
		for(int i = 0; i < Width; i++)
		{
			for(int j = 0; j < Height; j++)
			{
				if(!isEvenBoard && mode != MODE.TUTORIAL && i % 2 != 0 && j == Height - 1) continue;
				// Shape levels skip hidden cells, so only visible uncovered cells are returned.
				if(currentLevel != null && currentLevel.IsShapeLevel())
				{
					if(hexagons[i][j].gameObject.GetComponent<Renderer>().enabled &&  !hexagons[i][j].HasPass)
					{ 
						notFilled.Add(hexagons[i][j]);
					}
				}
				else
				{
					if(!hexagons[i][j].HasPass)
					{
						notFilled.Add(hexagons[i][j]);
					}
				}
			}
		}
		return notFilled;
	}
	
	/// <summary>
	/// Matches by path Num only, so any earlier hint for the same path counts.
	/// </summary>
	private bool IsAlreadyUsedHintPath(FlowPath path) 
	{ 
		bool containsSamePath = false; 
		for (int i = 0; i < capturedHintPaths.Count; ++i) 
		{ 
			if (capturedHintPaths[i].Num == path.Num) 
			{  
				containsSamePath = true; 
				break; 
			} 
		} 
		return containsSamePath; 
	}

	#region DailyPuzzle
	/// <summary>
	/// Passes isCorrect false, so only the longest incomplete path has its spot spread toggled.
	/// </summary>
	public void SpreadSpot(bool isActive)
	{
		Data.Path[] paths = currentLevel.paths;
		int index = GetMaxFlowPathIndex(paths, false);
		if(index >= 0) 
		{
			int key;
			if(currentLevel.dots == null || currentLevel.dots.Length <= index)
			{
				Data.Dot d = CommonFunc.GetDot(index);
				key = d.t * 10 + d.c;
			}
			else
			{
				key = currentLevel.dots[index].t * 10 + currentLevel.dots[index].c;
			}

			FlowPath path = GetFlowPath(key);
			path.SpreadSpot(isActive);
		}
	}

	/// <summary>
	/// Number of complete paths, skipping null entries.
	/// </summary>
	private int GetConnectedFlowCount()
	{
		int count = 0;
		for(int i=0; i<flowPaths.Count; i++)
		{
			if(flowPaths[i] == null) continue;
			if(flowPaths[i].IsComplete)
			{
				count ++;
			}
		}
		return count;
	}

	public void SpotSetActive(bool isActive)
	{
		spot.gameObject.SetActive(isActive);
	} 
	#endregion

	public void ResizeFillBG(float size)
	{
		fillBg.gameObject.SetActive(true);
		// The background is scaled to 0.7 times size: with size 2 and a measured width of 0.5 the
		// uniform scale becomes 2.8; a width of 1 or more leaves it unchanged.
		float resizeRatio = size * 0.7f;
		float width = fillBg.gameObject.GetBoundsRecursive(false).size.x;
		if(width >= 1.0f) return;
		Vector3 scale = Vector3.one;
		scale = Vector3.one * (resizeRatio / width);
		fillBg.transform.localScale = scale;
		fillBg.transform.localPosition = new Vector3(0f, 0f, 5f);
		// The world position is moved to the centre of the recursive bounds after the local
		// position is reset.
		fillBg.transform.position = fillBg.gameObject.GetBoundsRecursive(true).center;
	}

	public Vector3 GetHexagonLocalPos(int x, int y)
	{
		return hexagons[x][y].gameObject.transform.localPosition;
	}

	/// <summary>
	/// Calls UseHint once per path; each call places at most one candidate path and stops early
	/// once the board is clear.
	/// </summary>
	public void AutoHint()
	{
		for(int i = 0; i < flowPaths.Count; i++)
		{
			this.UseHint();
		}
	}

	/// <summary>
	/// Rotates dots and letters on every flow path and on block, river and cloud cells.
	/// </summary>
	public void RotateDotAndLetter(float angle)
	{
		for(int i = 0; i < flowPaths.Count; i++)
		{
			flowPaths[i].RotateDotAndLetter(angle);
		}
		
		for(int i = 0; i < blockHexagons.Count; i++)
		{
			blockHexagons[i].RotateDotAndLetter(angle);
		}
		
		for(int i = 0; i < riverHexagons.Count; i++)
		{
			riverHexagons[i].RotateDotAndLetter(angle);
		}

		for(int i = 0; i < cloudHexagons.Count; i++)
		{
			cloudHexagons[i].RotateDotAndLetter(angle);
		}
	}

	/// <summary>
	/// True when (x, y) is listed in the level's deactivated cells; a missing level or list gives
	/// false.
	/// </summary>
	private bool IsDeActiveHexagon(int x, int y)
	{
		if(currentLevel == null) return false;

		Data.Path pathDeActive = currentLevel.deActiveCells;
		if(pathDeActive == null) return false;
		if(pathDeActive.points == null) return false;

		for(int i=0; i<pathDeActive.points.Length; i++)
		{
			if(x == pathDeActive.points[i][0] && y == pathDeActive.points[i][1])
			{
				return true;
			}
		}
		return false;
	}

	private bool IsBlockHexagon(int x, int y)
	{
		if(currentLevel == null) return false;

		Data.Path pathBlock = currentLevel.blockCells;
		if(pathBlock == null) return false;
		if(pathBlock.points == null) return false;

		for(int i=0; i<pathBlock.points.Length; i++)
		{
			if(x == pathBlock.points[i][0] && y == pathBlock.points[i][1])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A slot is unusable when it is null, its renderer is hidden (deactivated) or its block is
	/// shown; x and y must already be in range.
	/// </summary>
	private bool IsInvalidHexagon(int x, int y)
	{
		if(hexagons[x][y] == null
			  || !(hexagons[x][y].GetComponent<Renderer>().enabled)
		      || hexagons[x][y].block.activeSelf
		)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Measures empty margins from fully deactivated outer columns and rows: each column adds 0.75
	/// to x or width, the first row on a side adds 0.5 and further rows 1.0 to y or height; two
	/// empty left columns give x = 1.5.
	/// </summary>
	public Rect Reposition()
	{
		Rect rt = new Rect(0f, 0f, 0f, 0f);
		for(int i=0; i<Width; i++)
		{
			bool end = true;
			for(int j=0; j<Height; j++)
			{
				if(!IsDeActiveHexagon(i, j))
				{
					end = false;
					break;
				}
			}
			if(!end) break;
			rt.x += 0.75f;
		}
		for(int i=Width-1; i>=0; i--)
		{
			bool end = true;
			for(int j=0; j<Height; j++)
			{
				if(!IsDeActiveHexagon(i, j))
				{
					end = false;
					break;
				}
			}
			if(!end) break;
			rt.width += 0.75f;
		}
		for(int i=0; i<Height; i++)
		{
			bool end = true;
			for(int j=0; j<Width; j++)
			{
				// On even boards the bottom row ignores odd columns and the top row ignores even
				// columns when deciding whether that row is empty.
				if(isEvenBoard && i == 0 && j % 2 == 1) continue;
				if(!IsDeActiveHexagon(j, i))
				{
					end = false;
					break;
				}
			}
			if(!end) break;
			if(i == 0) rt.y += 0.5f;
			else rt.y += 1.0f;
		}
		for(int i=Height-1; i>=0; i--)
		{
			bool end = true;
			for(int j=0; j<Width; j++)
			{
				if(isEvenBoard && i == Height - 1 && j % 2 == 0) continue;
				if(!IsDeActiveHexagon(j, i))
				{
					end = false;
					break;
				}
			}
			if(!end) break;
			if(i == Height - 1) rt.height += 0.5f;
			else rt.height += 1.0f;
		}
		return rt;
	}

	/// <summary>
	/// Size of the bounding box of local positions of cells that are not deactivated: width is the
	/// x span plus 1 and height the y span plus one HEXAGON_HEIGHT.
	/// </summary>
	public Vector2 GetActiveBoardSize()
	{
		Vector2 retValue;
		retValue = new Vector2();
		retValue.x = Width;
		retValue.y = Height;
		float minX = -1f;
		float maxX = -1f;
		float minY = -1f;
		float maxY = -1f;
		for(int i = 0; i < Width; i++)
		{
			for(int j = 0; j < Height; j++)
			{
				if(!isEvenBoard && mode != MODE.TUTORIAL && i % 2 != 0 && j == Height - 1) continue;
				if(!IsDeActiveHexagon(i,j))
				{
					Vector3 pos = GetLogicalPosToLocalPos(i,j);
					if(minX == -1f)
					{
						minX = pos.x;
						minY = pos.y;
						maxX = pos.x;
						maxY = pos.y;
					}
					else
					{
						if(pos.x <= minX) minX = pos.x;
					}
					if(pos.x >= maxX) maxX = pos.x;
					if(pos.y <= minY) minY = pos.y;
					if(pos.y >= maxY) maxY = pos.y;
				}
			}
		}
		retValue.x = maxX - minX + 1.0f;
		retValue.y = (maxY - minY) + (1.0f * ConstData.HEXAGON_HEIGHT);
		Debug.Log("min x : " + minX + ", min Y : " + minY + ", maxX : " + maxX + ", maxY : " + maxY);
		Debug.Log("pos : " + retValue);
		return retValue;
	}

	public Vector3 GetLogicalPosToLocalPos(int x, int y)
	{
		return hexagons[x][y].transform.localPosition;
	}
	
	/// <summary>
	/// Reports a stage start named from the package name in upper case and the 1-based level, such
	/// as index 2 giving "NAME_3"; tutorial and daily puzzle modes report nothing.
	/// </summary>
	public void StartDWATTStage()
	{
		string stageName = String.Empty;
		if (mode == MODE.TUTORIAL) {
			stageName = "Tutorial";
		} else {
			stageName = DataContainer<Data.Root>.Data.currentPackage.name.ToUpper();
		}
		if(mode != MODE.TUTORIAL && mode != MODE.DAILYPUZZLE)
		{
			DWATTHelper.startStageEvent( string.Format("{0}_{1}", stageName, currentLevelIndex + 1 ));
			Scene.SendMessage<PlaySceneHandler>("InitDWATTFlag");
		}
	}
}
