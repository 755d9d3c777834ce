using UnityEngine;

/// <summary>
/// The saved game: integer values under the keys of StaticVar.keySaveGame, and the gem balance.
/// </summary>
public class SaveGame : MonoBehaviour
{
    public static SaveGame instance;

    void Awake()
    {
        instance = this;
    }
    public int getKey(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }
    public void setKey(int value, string key)
    {
        PlayerPrefs.SetInt(key, value);
    }
    public bool checkDiamond(int cost)
    {
        return getKey(StaticVar.keySaveGame[1], 0) >= cost;
    }
    /// <summary>
    /// Adds delta to the gems; a change that would leave fewer than 0 is refused and returns false.
    /// </summary>
    public bool setDiamond(int delta)
    {
        int diamond = getKey(StaticVar.keySaveGame[1], 0) + delta;
        if (diamond < 0)
        {
            return false;
        }
        setKey(diamond, StaticVar.keySaveGame[1]);
        UIController.instance.setDiamond();
        return true;
    }
}
