using System;

/// <summary>
/// One leaderboard row: a player's totals, and whether it is the current user.
/// </summary>
[Serializable]
public class UserCompact : IComparable
{
    public string name;
    public int points;
    public int kills;
    public int deads;
    public bool itsMY;

    public UserCompact(string name, int points, int kills, int deads, bool itsMY)
    {
        this.name = name;
        this.points = points;
        this.kills = kills;
        this.deads = deads;
        this.itsMY = itsMY;
    }

    /// <summary>
    /// A row with no totals yet.
    /// </summary>
    public UserCompact(string name, bool itsMY) : this(name, 0, 0, 0, itsMY)
    {
    }

    /// <summary>
    /// Sorts by points, highest first, like SimplePlayersData.
    /// </summary>
    public int CompareTo(object obj)
    {
        return (obj as UserCompact).points.CompareTo(points);
    }
}
