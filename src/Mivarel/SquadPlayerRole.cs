/*
 * Maps pitch points and position codes to roles. A point is matched against an ordered table of
 * rectangles. A position code is folded into a group, and the groups are ranked so that the
 * distance between two of them can be measured.
 */
using UnityEngine;

namespace Mivarel
{
    public class SquadPlayerRole
    {
        /// <summary>
        /// Each entry gives a centre and a full width and height. Order matters because lookups
        /// stop at the first match. GK has zero size, so it covers only the point (-54,0).
        /// </summary>
        public static SquadPlayerRoleInfo[] roleAreas = new SquadPlayerRoleInfo[]
        {
            new SquadPlayerRoleInfo("GK",new Vector2(-54,0), new Vector2(0,0)), //Goalkeeper

            //Defence
            new SquadPlayerRoleInfo("DC",new Vector2(-38,0), new Vector2(19,35)), //0
            new SquadPlayerRoleInfo("DL",new Vector2(-28,27.5f), new Vector2(28,20)), //1
            new SquadPlayerRoleInfo("DR",new Vector2(-28,-27.5f), new Vector2(28,20)), //1

            //Midcourt
            new SquadPlayerRoleInfo("DMC",new Vector2(-19,0), new Vector2(18,35)), //2
            new SquadPlayerRoleInfo("MC",new Vector2(0,0), new Vector2(18,35)), //2
            new SquadPlayerRoleInfo("ML",new Vector2(0,27.5f), new Vector2(28,20)), //3
            new SquadPlayerRoleInfo("MR",new Vector2(0,-27.5f), new Vector2(28,20)), //3

            //Attacking Midcourt
            new SquadPlayerRoleInfo("AMC",new Vector2(18,0), new Vector2(18,35)), //4
            new SquadPlayerRoleInfo("AML",new Vector2(28,27.5f), new Vector2(28,20)), //5
            new SquadPlayerRoleInfo("AMR",new Vector2(28,-27.5f), new Vector2(28,20)), //5

            //Attacking
            new SquadPlayerRoleInfo("ST",new Vector2(39,0), new Vector2(18,35)), //6
        };

        /// <summary>
        /// Returns the first table entry whose box holds the point, or null if none does. Example:
        /// (-40,10) lies in DC's span of x -47.5..-28.5 and y -17.5..17.5. On a shared edge such as
        /// (-14,20), DL wins over ML because it comes first.
        /// </summary>
        public static string GetRoleInPosition(int x, int y)
        {
            foreach (var sqRole in roleAreas)
                if (sqRole.IsInRect(new Vector2(x, y)))
                    return sqRole.roleName;
            return null;
        }

        /// <summary>
        /// Folds a position code into a group. AMC counts as MF, while AML and AMR count as ST, and
        /// an unknown code gives an empty string.
        /// </summary>
        public static string GetRoleInPosition(string position)
        {
            if (position == "DC" || position == "DL" || position == "DR")
                return "DF";
            if (position == "DMC" || position == "MC" || position == "ML" || position == "MR" || position == "AMC")
                return "MF";
            if (position == "ST" || position == "AML" || position == "AMR")
                return "ST";
            if (position == "GK")
                return "GK";
            return string.Empty;
        }

        /// <summary>
        /// Expects group names. DF against ST gives |1-3| = 2, and GK or any other name ranks 0, so
        /// GK against ST gives 3.
        /// </summary>
        public static int GetDifferenceInRole(string role1, string role2)
        {
            return Mathf.Abs(GetRoleValue(role1) - GetRoleValue(role2));
        }

        private static int GetRoleValue(string role)
        {
            if (role == "DF")
                return 1;
            if (role == "MF")
                return 2;
            if (role == "ST")
                return 3;
            return 0;
        }
    }
    public class SquadPlayerRoleInfo
    {
        public string roleName;
        public Vector2 pos;
        public Vector2 size;

        public SquadPlayerRoleInfo(string name, Vector2 _pos, Vector2 _size)
        {
            roleName = name;
            pos = _pos;
            size = _size;
        }

        /// <summary>
        /// The test is inclusive and uses a box centred on pos that extends half of size each way.
        /// </summary>
        public bool IsInRect(Vector2 v)
        {
            return pos.x - size.x/2 <= v.x && pos.y - size.y / 2 <= v.y 
                && pos.x + size.x / 2 >= v.x && pos.y + size.y / 2 >= v.y;
        }
    }
}
