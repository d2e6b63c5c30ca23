/*
 * Records a squad member's id, playing flag, current role and integer x and y values; the detail
 * type is empty.
 */
using UnityEngine;
using System;

namespace Mivarel
{
    [Serializable]
    public class TeamSquad
    {
        public bool is_playing;
        public string id;
        public string current_role;
        public int x_axis;
        public int y_axis;
    }

    [Serializable]
    public class TeamSquadDetail
    {

    }
}
