/*
 * Keeps game-wide state in static fields that any script can read or write: server response
 * objects, player and club identity, resource counters, cached textures, squad-building lists and
 * audio settings. Because the fields are static they outlive scene loads, so values set in one
 * scene are what the next scene sees until something overwrites them. Most reference fields start
 * null and are filled as data arrives, so readers such as ShopData depend on those assignments
 * having happened first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Mivarel
{
	/// <summary>
	/// Store all globals.
	/// </summary>
	public class Globals
	{
		#region FIELDS

        public static bool DownloadInProgress;
        public static bool isTraining;
        public static bool isProcessLoadCanceled;

        public static string AppConfigXML_PATH = string.Empty;
        public static string LoginResponseXML = "LoginResponse.xml";

        /// <summary>
        /// A plain static float rather than a const, so code can change the timeout at run time.
        /// </summary>
        public static float DownloadTimeOutTime = 400f;

        /// <summary>
        /// Starts at -1 rather than 0, so it differs from any non-negative process number until one
        /// is assigned.
        /// </summary>
        public static int CurrentProcess = -1;

        public static int stepID = 0;
        public static int countCoalKeeper = 0;
        /// <summary>
        /// Filled from the XML shop responses; ShopData loops over each one's list with no null
        /// check, so these must be assigned before its Create methods run.
        /// </summary>
        public static MoneyDetails moneyDetails;
        public static TreatmentDetails treatmentDetails;
        public static MoralDetails moralDetails;
        public static RestDetails restDetails;
        public static UserBuyDetails userBuyDetails;
        public static List<Texture2D> leagueTrophyImages;
        public static List<Texture2D> leagueLogoImages;
        public static List<Texture2D> ClubImageHomeScreen;
        public static List<Texture2D> playerImagesTexture;
        public static List<Texture2D> achievementImagesTexture;
        public static Image clubLogoImages;
        public static Texture2D LeagueTrophyImagesOnClub;
        public static Sprite homeTeamLogo;
        public static Sprite opponentTeamLogo;

        public static string userIDToken;

        public static TournamentDetails tournamentDetails;
        public static DailyRewardDetail dailyRewardDetail;
        public static UserDeatailHome userDetailHomeScreen;
        public static CreateManagerDetail createMangerDetail;
        public static AchievementDetails achievementDetails;
        public static PlayerEnduraceDetails playerEnduraceDetails;
        public static OpponentDetail opponentDetail;
        public static string managerName;
        public static string clubName;

        public static string clubID;
        public static string leagueID;
        public static bool lockStatusLeague;
        public static int leagueNo;
        public static string stateID = "5a0939e5b98c3836a7844224";
        public static string stateName;
        public static bool dailyrewardStaus = true;

        public static Texture2D selectedClubImage;

        /// <summary>
        /// Balances are held as ints, while UserAccount keeps the same kinds of values as strings,
        /// so they have to be parsed when copied across.
        /// </summary>
        public static int coin_Count;
        public static int money_Count;
        public static int health_Count;
        public static int rests_Count;
        public static int morale_Count;

        public static string matchId;
        public static int matchTime;
        public static bool isBackFromRewadScene;
        public static string VideoUrl;
        public static PlayerTransferDetails playerTransferDetails;
        public static SquadPlayerDetails squadPlayerDetails;
        public static TeamSquadDetail teamSquadDetails;
        public static BuyProfileDetails buyPlayerDetails;
        public static MatchDetails matchDetails;
        public static GameEndResultDetail gameEndResultDetail;
        public static LockedLagueBuyDetail lockedLagueBuyDetail;
        public static PlayerProfileTransferDetails playerProfileTransferDetails;
        public static Texture2D playerProfileImage;
        public static UserCoinDetailsInApp userCoinDetail;
        public static LeagueData selectedLeague;


        /// <summary>
        /// Created eagerly, unlike the other detail fields, so it can be used without a prior
        /// assignment.
        /// </summary>
        public static SquadPlayerProfile squadPlayerProfile = new SquadPlayerProfile();


        public static List<int> stPositionIndex = new List<int>();
        public static List<int> AMLPositionIndex = new List<int>();
        public static List<int> MLPositionIndex = new List<int>();
        public static List<int> DMLPositionIndex = new List<int>();
        public static List<int> DCPositionIndex = new List<int>();

        /// <summary>
        /// These lists start empty and, being static, keep their contents across scenes; anything
        /// that rebuilds a formation has to clear them itself or old entries remain.
        /// </summary>
        public static List<GroundPlayerData> groundPlayerDataLst = new List<GroundPlayerData>();
        public static List<string> playerIDScrollView = new List<string>();
        public static List<string> playerIDGround = new List<string>();
        public static List<string> allPlayerIDScrollView = new List<string>();
        public static List<GameObject> allplayerListObject = new List<GameObject>();
        public static List<GameObject> addPlayerListObjectGround = new List<GameObject>();
        public static bool movePlayerListDraggedObject = false;

        public static bool gotoHome = false;
        public static bool groundFormationObject = false;
        public static bool setTriggerFalseInGround = false;
        public static bool setScrollingObject = false;

        /// <summary>
        /// Adding an existing key with Add throws, while assigning through the indexer replaces the
        /// value.
        /// </summary>
        public static Dictionary<string, string> recipeDictionary = new Dictionary<string, string>();
        public static Dictionary<string, string> mcqDictionary = new Dictionary<string, string>();
        public static float timer = 0;
        public static float pingInterval = 2;

        public static float playerEnergy;

        #region Audio Variables
        /// <summary>
        /// 0.5 sits at the middle of the 0-to-1 range Unity uses for AudioSource volume.
        /// </summary>
        public static float gameBGVolume = 0.5f;
        public static float gameEffectsVolume = 0.5f;
        public static bool isSoundOn = true;
        #endregion Audio Variables

        #endregion //FIELDS


    }
}
