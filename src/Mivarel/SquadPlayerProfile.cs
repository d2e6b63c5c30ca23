/*
 * Plain holder of one player's profile: every value is a string, with no parsing, checks or
 * behaviour, and unlike SquadPlayer it carries no XML mapping attributes or Serializable mark.
 */
namespace Mivarel
{
    /// <summary>
    /// The squad player whose profile is opened from the squad screen.
    /// </summary>
    public class SquadPlayerProfile
    {
        public string PlayerID;
        public string PlayerName;
        public string PlayerAge;
        public string PlayerNationality;
        public string PlayerSpeciality;
        public string PlayerHeight;
        public string PlayerWeight;
        public string PlayerFoot;
        public string PlayerInjuries;
        public string PlayerMorale;
        public string PlayerCondition;
        public string PlayerRating;
        public string PlayerImage;
        public string playerMoraleMessage;
        public string playerInjuryMessage;
        public string playerConditionMessage;
    }
}
