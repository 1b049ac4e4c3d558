/*
 * Per-player record for a match: a name set once, a free info string, turn and foul counters, and
 * the numbers of pocketed balls in order.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player
{
    private string name;
    private string info;
    private int turns;
    private int fouls;
    private List<int> collectedBalls = new List<int>();

    public Player(string username)
    {
        name = username;
        info = "";
        turns = 0;
        fouls = 0;
    }

    /// <summary>
    /// Clears the counts and the ball list but keeps the name and info.
    /// </summary>
    public void Reset()
    {
        turns = 0;
        fouls = 0;
        this.collectedBalls = new List<int>();

    }
    public string GetName()
    {
        return name;
    }
    public void SetInfo(string infoData)
    {
        info = infoData;
    }
    public string GetInfo()
    {
        return info;
    }

    public void AddTurn()
    {
        ++turns;
    }

    public int GetTurns()
    {
        return turns;
    }

    public void AddFoul()
    {
        ++fouls;
    }
    public int GetFoul()
    {
        return fouls;
    }

    public void Collect(int number)
    {
        collectedBalls.Add(number);
    }

    /// <summary>
    /// Balls collected as 3 then 1 give "3 1 ", with a trailing space.
    /// </summary>
    public string GetBalls()
    {
        var balls = "";
        foreach (var ball in this.collectedBalls)
        {
            balls += ball + " ";
        }
        return balls;
    }

}
