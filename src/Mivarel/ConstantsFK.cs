/*
 * Holds the tag strings the game uses to find and compare scene objects such as the match manager,
 * both teams and goalkeepers, the ball, goals and trigger areas.
 */
using UnityEngine;

namespace Mivarel
{
    /// <summary>
    /// This class stores all the constant values for the game 
    /// </summary>
    public class ConstantsFK
    {
        public const string TAG_MATCH_MANAGER = "MatchManager";

        public const string TAG_AI_TEAM = "OpponentTeam";
        public const string TAG_HOME_TEAM = "HomeTeam";
        /// <summary>
        /// Unity compares tags by exact string, so each value must match its entry in the project's
        /// tag list letter for letter.
        /// </summary>
        public const string TAG_AI_TEAM_GK = "GoalKeeper_Oponent";
        public const string TAG_HOME_TEAM_GK = "GoalKeeper";

        public const string TAG_FOOTBALL = "Ball";
        public const string TAG_CORNER_OPPONENT = "Corner_Oponent";
        public const string TAG_GK_JUMP_LEFT = "GoalKeeper_Jump_Left";
        public const string TAG_GK_JUMP_RIGHT = "GoalKeeper_Jump_Right";

        public const string TAG_OPP_GOAL = "OppGoal";
        public const string TAG_HOME_GOAL = "HomeGoal";

        public const string TAG_BACK_UP_AREA = "BackUpArea";

    }
}
