/*
 * Declares a nested Player type with an integer Id and name and role strings.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public class Player
    {
        public int Id;
        public string Name;
        public string Role;
        public string CurrentRole;
    }
}
