/*
 * Counts mission progress in PlayerPrefs: each counter lives under a key picked by index from one
 * of two key arrays, and the event methods add to the stored value, starting from 0 when the key
 * is unset.
 */
using UnityEngine;

/// <summary>
/// Progress of the group missions and the daily missions, stored in PlayerPrefs under their keys.
/// </summary>
public class MissionController : MonoBehaviour
{
    public static MissionController instance;
    public string[] keyProcessGroupMission = { "groupPlay", "groupRestart", "groupMerge", "groupHero", "groupCardMax", "groupKill", "groupScore" };
    public string[] keyDailyMission = { "dailyPlay", "dailyVideo", "dailyMerge", "dailyRestart", "dailyHero", "dailyKill", "dailyScore", "dailyUpgrade", "dailySpin" };

    void Awake()
    {
        instance = this;
    }
    public int getKey(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }
    public void setEventGroupMission(int group, int value)
    {
        PlayerPrefs.SetInt(keyProcessGroupMission[group], value);
    }
    /// <summary>
    /// eventGroupMission(2, 3) on a stored 4 writes 7 under "groupMerge"; an index past the array
    /// throws IndexOutOfRangeException.
    /// </summary>
    public void eventGroupMission(int group, int count)
    {
        setEventGroupMission(group, getKey(keyProcessGroupMission[group], 0) + count);
    }
    /// <summary>
    /// eventDailyMission(1, 1), as watchVideoFinish calls it, adds one to "dailyVideo".
    /// </summary>
    public void eventDailyMission(int mission, int count)
    {
        PlayerPrefs.SetInt(keyDailyMission[mission], getKey(keyDailyMission[mission], 0) + count);
    }
}
