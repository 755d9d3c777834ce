using UnityEngine;

/// <summary>
/// Kept across scene loads: the first copy becomes instance, a later one destroys itself. Holds the stats
/// of the 15 normal hero levels.
/// </summary>
public class DontDestroyOnload : MonoBehaviour
{
    public static DontDestroyOnload instance;
    public HeroData[] listHero;
    // LifeTime (shots), Dame, SpeedAttack (shots a second) and Distance of hero level 0 to 14.
    static float[,] heroStats = {
        { 10, 10, 1f, 10 }, { 10, 14, 1f, 10 }, { 11, 18, 1f, 10.5f }, { 11, 24, 1.1f, 10.5f }, { 12, 30, 1.1f, 11 },
        { 12, 38, 1.1f, 11 }, { 13, 46, 1.2f, 11.5f }, { 13, 56, 1.2f, 11.5f }, { 14, 68, 1.2f, 12 }, { 14, 80, 1.3f, 12 },
        { 15, 95, 1.3f, 12.5f }, { 15, 110, 1.3f, 12.5f }, { 16, 130, 1.4f, 13 }, { 16, 150, 1.4f, 13 }, { 17, 175, 1.5f, 13.5f } };

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            listHero = new HeroData[heroStats.GetLength(0)];
            for (int i = 0; i < listHero.Length; i++)
            {
                listHero[i] = new HeroData("Hero_" + i, i, (int)heroStats[i, 0], (int)heroStats[i, 1], heroStats[i, 2], new Vector2(0, 0), heroStats[i, 3]);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
