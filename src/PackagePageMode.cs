/*
 * Inspector data for one package page: its mode, default or daily puzzle, its page name, classic
 * by default, and a daily puzzle page reference.
 */
using UnityEngine;

public class PackagePageMode : MonoBehaviour
{
	public enum PACKAGE_PAGE_MODE
	{
		DEFAULT,
		DAILY_PUZZLE,
	}

	public enum PACKAGE_PAGE_NAME
	{
		DAILYPUZZLE,
		CLASSIC,
		TERMINAL,
		RUSHHOUR,
		REWARD
	}
		
	public PACKAGE_PAGE_MODE mode;

	public DailyPuzzlePage dailyPuzzlePage;
	public PackagePageMode.PACKAGE_PAGE_NAME name = PackagePageMode.PACKAGE_PAGE_NAME.CLASSIC;
}
