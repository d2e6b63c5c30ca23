/*
 * Holds one player's match-side state: a numbered slot plus identity, condition values and role
 * strings. The constructors set this state, and read-write properties expose it with no checks or
 * conversions.
 */
using UnityEngine;

/// <summary>
/// With Unity's serializer only the public index is saved, because the other fields are private and
/// lack SerializeField; properties are never serialized.
/// </summary>
[System.Serializable]
public class GroundPlayerData
{
    public int index;
    string groundPlayerID;
    string groundPlayerName;
    float groundPlayerEndurence;
    string groundPlayerRole;
    string groundPlayerPosition;
    float groundPlayerHealth;
    float groundPlayerRest;
    float groundPlayerMoral;
    string groundCurrentRole;
    string groundJurseyNumber;
    string groundRatings;
    /// <summary>
    /// Arguments are stored as given, so their order matters: role comes before endurance here,
    /// though the fields list endurance first, and ratings and jersey number stay strings.
    /// </summary>
    public GroundPlayerData(int _index, string gpID, string gpName,string gpRole ,float gPEndurence, string gPPosition, float gPlayerHealth, float gPlayerRest, float gPlayerMoral, string gCurrentRole,string gJurseyNumber,string gRatings)
    {
        index = _index;
        groundPlayerID = gpID;
        groundPlayerName = gpName;                      
        groundPlayerRole = gpRole;
        groundPlayerEndurence = gPEndurence;
        groundPlayerPosition = gPPosition;
        groundPlayerHealth = gPlayerHealth;
        groundPlayerRest = gPlayerRest;
        groundPlayerMoral = gPlayerMoral;
        groundCurrentRole = gCurrentRole;
        groundJurseyNumber = gJurseyNumber;
        groundRatings = gRatings;
    }
    /// <summary>
    /// Leaves every field at its default: index 0, floats 0 and strings null.
    /// </summary>
    public GroundPlayerData()
    {

    }
    public GroundPlayerData(string pID)
    {
        groundPlayerID = pID;
    }
    public string GroundPlayerID { get { return groundPlayerID; } set { groundPlayerID = value; } }
    public string GroundPlayerName { get { return groundPlayerName; } set { groundPlayerName = value; } }   
    public float GroundPlayerEndurence { get { return groundPlayerEndurence; } set { groundPlayerEndurence = value; } }
    /// <summary>
    /// Reads and writes the field filled from gpRole, while actualRole below maps to the field
    /// filled from gPPosition.
    /// </summary>
    public string positionOnGround { get { return groundPlayerRole; } set { groundPlayerRole = value; } }
    public string actualRole { get { return groundPlayerPosition; } set { groundPlayerPosition = value; } }
    public float GroundPlayerHealth { get { return groundPlayerHealth; } set { groundPlayerHealth = value; } }
    public float GroundPlayerRest { get { return groundPlayerRest; } set { groundPlayerRest = value; } }
    public float GroundPlayerMoral { get { return groundPlayerMoral; } set { groundPlayerMoral = value; } }
    public string GroundCurrentRole { get { return groundCurrentRole; } set { groundCurrentRole = value; } }
    public string GroundJurseyNumber { get { return groundJurseyNumber; } set { groundJurseyNumber = value; } }
    public string GroundRatings { get { return groundRatings; } set { groundRatings = value; } }

}
