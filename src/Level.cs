/*
 * Serializable settings record for one level of play.
 */
using UnityEngine;

[System.Serializable]
public class Level
{
    public string iD;
    public int level;
    public int blood;
    public float time;
    public string enemy;
    public int timeDelayCard;
}
