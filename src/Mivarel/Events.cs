/*
 * Supplies string event names for asset downloads and loading screens and for match flow such as
 * start, time up, tactics and goals.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace Mivarel;

internal class Events {
    public Events ()
	{



	}


	#region assets bundle
	/// <summary>
	/// These are assignable statics, so a reassignment changes the name for every reader after it.
	/// </summary>
	public static string CLOSE_ERROR_SCREEN = "On_Error_Closed";
	public static string CLOSE_ERROR_SCREENTWO = "On_Error_Closed_Two";
	public static string DOWNLOAD_PROGRESS = "On_Download_Progress";
	public static string ON_DOWNLOAD_FAILED = "On_Download_Failed";
	public static string DOWNLOAD_COMPLETE = "On_Download_Completed";
	public static string REMOVE_LOADING_SCREEN = "On_Loading_Complete";


	#endregion

	#region gameEvent
	public static string GAME_STARTED = "On_Game_Start";
	public static string GAME_TIME_UP = "On_Game_Finished";
	public static string GAME_HOME_TEAM_TACTICS_UPDATE = "On_Tactics_Change";
	public static string GAME_GOAL_SCORED = "On_Goal_Scored";
	#endregion
}
