/*
 * Declares the constants, enums, callback delegate types and interfaces for scenes, popups,
 * overlays, scroll pages and path nodes. The scene, popup and overlay interfaces each extend
 * IHandlerBase, so any such handler provides DoDataExchange alongside its enter and leave
 * callbacks.
 */
using UnityEngine;
using System;

/// <summary>
/// Values are separate bits (1, 16 and 256), so modes can be combined with bitwise OR and tested
/// with AND; for example, Banner | Video is 257.
/// </summary>
public static class AdManagerMode {
	public const int Banner = 1;
	public const int Interstitial = 1<<4;
	public const int Video = 1<<8;
};

public enum BAND_POPUP_TYPE
{
	SUCCESS = 0,
	/// <summary>
	/// CLEAR is an alias of SUCCESS and both are 0, so FAIL takes 1 and the later members count up
	/// from there.
	/// </summary>
	CLEAR = SUCCESS,
	FAIL,
	NOTFILL,
	ROTATION,
	
	NEWSIZE,
	TIMEATTACK,
};

public enum CLEAR_POPUP_CLOSE_TYPE
{
	NEXT = 0,
	RETRY,
	OK,
	CLOSE,
	PROGRESS_SYNC,
	UNLOCK_PACKAGE,
	GOOGLEPLAY_LOGIN,
};

/// <summary>
/// Callback delegates for zero to three arguments; the overloads are told apart by their number of
/// type parameters.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>( T arg1 );
public delegate void Callback<T, U>( T arg1, U arg2 );
public delegate void Callback<T, U, V>( T arg1, U arg2, V arg3 );

public enum DIRECTION
{
	NONE = 0,
	UP = 1,				// 상
	DOWN = 2,			// 하
	LEFT = 3,			// 좌
	RIGHT = 4,			// 우
	RANDOM = 5,			// 랜덤
};

public enum FAIL_POPUP_CLOSE_TYPE{
	RETRY = 0,
	CONTINUE,
	CLOSE,
};

public enum FacebookConnectState
{
	LOGIN_STEP1 = 0,
	LOGIN_STEP2,
	LOGIN_FAIL,
	LOGOUT_STEP1,
	LOGOUT_STEP2,
};

public enum GETHINT_STAT
{
	CLEAR = 0,
	AD_REWARD,	
	PUSH_REWARD,
};

public enum GOOGLEPLAY_LOGIN_TYPE
{
	LOGIN = 0,
	ACHIEVEMENT,
	LEADERBOARD,
};

public interface IAnimationHandler
{
	System.Collections.IEnumerator CoShowAnimation();
	System.Collections.IEnumerator CoHideAnimation();
};

public interface ICloneable<T> {
	T	Clone();
};

public interface IGameScene : IHandlerBase {
	void	OnEnterScene(object param);
	void	OnLeaveScene();
};

public interface IHandlerBase {
	void	DoDataExchange();
};

public enum INFO_POPUP_TYPE
{
	DAILY_PUZZLE = 0,
	FBSHARE_SUCCESS,
	FBSHARE_FAIL,
	NETWORK_ERROR,
	
};

/// <summary>
/// Extends IPriorityQueue, so every path node also carries the Weight used to order it.
/// </summary>
public interface IPathNode<T> : IPriorityQueue {
	T		Target { set; get; }		//원본데이터
	T		Parent { set; get; }
	int		F { get; }
	int		G { get; }
	int		H { get; }
	
	int		X { set; get; }
	int		Y { set; get; }
	
	System.Collections.Generic.List<T>		GetNeighboursExclusiveNull();
	System.Collections.Generic.List<T>		GetClosedNeighbourList(Hexagon.TRANSPORT beginTransport, int num, T prevCurrent, T current);
	bool		Equal(T other);
};

public interface IPopupWnd : IHandlerBase {
	void	OnEnterPopup(object param);
	void	OnLeavePopup();
};

public interface IPriorityQueue {
	int		Weight { get; }
};

public interface IScrollLevel : IScrollPage {
	void	OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable);
}

public interface IScrollPage {
	void	OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
	void	OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
};

public interface IUIOverlay : IHandlerBase {
	void	OnEnterUIOveray(object param);
	void	OnLeaveUIOveray();
};

public enum LocaleType
{
	EN = 0,
	SE,		// 스웨덴
	DK,	// 덴마크
	NO,	// 노르웨이
	DE,	// 독일
	
	MAX_LOCALE,
};

public enum MODE {
	PLAY,
	/// <summary>
	/// GAME and NORMAL are aliases of PLAY and all are 0, so EDITOR is 1 and DAILYPUZZLE is 3.
	/// </summary>
	GAME = PLAY,
	NORMAL = PLAY,
	EDITOR,
	TUTORIAL,
	DAILYPUZZLE,
};

public enum MessengerMode {
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
};

public enum PAGE_ICON_ALIGN {
	/// <summary>
	/// These are bit flags: DISABLE is 0, and TOP (1) and BOTTOM (2) use separate bits.
	/// </summary>
	DISABLE = 0x0,
	TOP = 0x01,
	BOTTOM = 0x02,
};

public enum PRIORITY_SORT_TYPE
{
	ASCENDING = 0,
	DESCENDING
};

public enum RATE_POPUP_TYPE
{
	RATE = 0,
	PACKAGE_RATE,
	PLAY_RATE,
	ENJOYING_LINECONNECT,
};

public enum RATE_SELECTION_POPUP_CLOSE_TYPE
{
	YES = 0,
	NO,
	CANCEL,
};

public enum RECYCLE_STATE {
	ABANDONED,
	PREPARED,
	OCCUPIED,
}

public enum STRETCH_SIDE {
	VIRTICAL,
	HORIZONTAL,
	BOTH,
};

public enum SYNC_MESSAGE
{
	FAIL = 0,
	SUCCESS_CHANGED,
	SUCCESS_NOTCHANGED,
	NO_UPDATE,
	CONFLICT_DEFAULT,
};
