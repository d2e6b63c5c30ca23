namespace Mivarel
{
    public enum Tactics
    {
        Attacking, Defencive, Balanced
    }

    /// <summary>Positions on the pitch, as SquadPlayerRole names them.</summary>
    public enum EPlayerPositions
    {
        GK, DC, DL, DR, DMC, MC, ML, MR, AMC, AML, AMR, ST
    }

    public enum PlayerRole
    {
        DF, MF, FW
    }
}
