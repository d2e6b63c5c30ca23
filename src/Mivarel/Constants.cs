/*
 * Collects compile-time strings and numbers shared across the game's networking, interface and
 * settings code. A base server address is joined with relative paths to form every endpoint URL,
 * alongside HTTP header names and values, a response fragment, user-facing message texts,
 * saved-setting key strings and a team-size count. Nothing here holds state or runs logic; every
 * member is a const, so its value is copied into the code that reads it when that code compiles.
 */
using UnityEngine;
namespace Mivarel
{
    public class Constants
    {
        public const string TAG_FOOTBALL = "Ball";
        public const string KEY_OUTH_TOKEN = "access_token";
        /// <summary>
        /// Every URL_ constant below is built from this value, so moving to another server means
        /// editing only this line and rebuilding all code that reads the URLs.
        /// </summary>
        public const string URL_BASE="https://203.0.113.10";
    /// <summary>
    /// Holds the literal text of a JSON key and value with no space after the colon, so a plain
    /// substring search finds it only in compactly serialized bodies.
    /// </summary>
    public const string RESPONSE_ERROR = "\"responseCode\":501";

        /// <summary>
        /// TOKEN_ACCEPT and TOKEN_CONTENT_TYPE are header names paired with the matching _VALUE
        /// constants below; TOKEN_AUTHTOKEN has no paired value here.
        /// </summary>
        public const string TOKEN_AUTHTOKEN = "AUTHTOKEN";
        public const string TOKEN_ACCEPT = "Accept";
        public const string TOKEN_CONTENT_TYPE = "Content-type";
        public const string TOKEN_ACCEPT_VALUE = "application/mivarel.com; version=1";
        public const string TOKEN_CONTENT_TYPE_VALUE = "application/json";
        
        /// <summary>
        /// Joining two constants is done at compile time, so each URL is still a const string.
        /// </summary>
        public const string URL_GET_LEAGUES = URL_BASE+"/managers/league_list.json";
        public const string URL_CREATEMANAGER = URL_BASE+"/managers/create_manager.json";
        public const string URL_SETHOME = URL_BASE+"/managers/user_details.json";
        public const string URL_GETREWARDSTATUS = URL_BASE+"/rewards/check_eligibility.json";
        public const string URL_SETREWARDVALUE = URL_BASE+"/rewards.json";
        public const string URL_ALLMONEY = URL_BASE+"/manager_accounts/money.json";
        public const string URL_ALLMORALE = URL_BASE+"/manager_accounts/morale.json";
        public const string URL_ALLTREATMENTS = URL_BASE+"/manager_accounts/treatments.json";
        public const string URL_ALLREST = URL_BASE+"/manager_accounts/rest.json";
        public const string URL_TOPVALUEBUYDETAIL = URL_BASE+"/manager_accounts/buy_user_account.json";
        public const string URL_PLAYERTRANSFERLIST = URL_BASE+"/players/transfer_players_list.json";
        public const string URL_PLAYERPROFILE = URL_BASE+"/players/profile.json";
        public const string URL_MYTEAM = URL_BASE+"/managers/my_team.json";
        public const string URL_EDITMYTEAM = URL_BASE+"/managers/edit_my_team.json";
        public const string URL_BUYPLAYER = URL_BASE+"/players/buy_transfer_player.json";
        public const string URL_ACHIEVEMENTLIST = URL_BASE+"/managers/my_achievements.json";
        public const string URL_ACHIEVEMENTREDEEM = URL_BASE+"/managers/redeem_achievement.json";
        public const string URL_GETPLAYERENDURANCE = URL_BASE+"/players/update_player_endurance.json";
        public const string URL_CAREER_GAME_RESULT = URL_BASE+"/game_plays/end_game.json";
        public const string URL_LEAGUEBUY = URL_BASE+"/managers/purchase_league.json";
        public const string URL_InAppPurchase = URL_BASE+"/in_app_purchases.json";
        public const string URL_OPPONENTDETAIL= URL_BASE+"/game_plays/next_opposition";

		public const string RESPONSE_CREATE_MANGER = "";
        /// <summary>
        /// The strings from here on are plain English text with no format placeholders, so none can
        /// carry values such as prices or counts.
        /// </summary>
        public const string ERROR_SOMETINGWRONG="Something went wrong.";
		public const string BUYLEAGUESUCCES = "You have successfully bought this league.";
        public const string BUYPLAYERSUCCES = "You have successfully bought this player.";
        public const string ENTER_MANAGRNAME = "Please enter manager name first.";
        public const string ENTER_CLUBNAME = "Please enter club name first.";
        public const string NOTENOUGHTOKEN_MONEY = "You don't have enough token to buy money, Please buy token first.";
        public const string NOTENOUGHTOKEN_TREATMENTS = "you don't have enough token to buy treatments.Please buy token first.";
        public const string NOTENOUGHTOKEN_MORALE = "You don’t have enough token to buy morale. Please buy token first.";
        public const string NOTENOUGHTOKEN_RESTS = "You don’t have enough token to buy rest. Please buy token first.";
        public const string NO_PLAYER = "There is no player.";
        public const string BETTERLUCKNEXTTIME = "Better luck next time.";
        public const string NEXT_PHASE = "This feature will come soon.";
        /// <summary>
        /// NEXT_PHASE and WORK_IN_PROGRESS hold identical text; editing one leaves the other
        /// unchanged.
        /// </summary>
        public const string WORK_IN_PROGRESS = "This feature will come soon.";
        public const string DAILYREWARD_STATUS = "Come back tomorrow to get your reward.";
        public const string NO_CLUB = "There is no club in this league";
        public const string NO_ENDURANCE = "Your player has less endurance.";
        public const string MONEY_LESS = "You don’t have money.";
        public const string ERROR_BUYLOCKEDLEAGUE = "Please buy league first,By tapping on lock button.";
        public const string LESS_COINTOBUY_LEAGUE = "You don't have enough coin to buy league.";
        public const string FULLENDURANCE = "You Have full value.";
        public const string NOINTERNET = "Pleaase check your internet connection.";
        public const string LESS11PLAYE="You don't have 11 players in your Team, Go and Buy the Player";
        public const string NO_PLAYERCLUB = "There is no player in this Club";
        public const string NOGOALKEEPER = "You can not play with no GoalKeeper in a Team";

        /// <summary>
        /// Key strings for saved settings; renaming one makes values already saved under the old
        /// key unreachable.
        /// </summary>
        public const string PREFS_BGVOLUME = "BGSLIDERVOLUME";
        public const string PREFS_FXVOLUME = "FXSLIDERVOLUME";
        public const string PREFS_SOUNDSTATUS = "SOUNDSTATUS";
        public const string PREFS_LOGOUT = "is_logout_game";
        public const string PREFS_LOGOUTVALUE = "yes";
        /// <summary>
        /// The same eleven that the LESS11PLAYE message refers to.
        /// </summary>
        public const int PLAYING_COUNT = 11;
    }
}
