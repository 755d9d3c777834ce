using UnityEngine;

/// <summary>
/// The prefabs that the scripts instantiate, set in the scene.
/// </summary>
public class PrefapList : MonoBehaviour
{
    public static PrefapList instance;
    public GameObject[] heroListPrefaps, heroVipListPrefaps, bulletListPrefaps, bulletVipListPrefaps, boomBulletPrefaps, bloodListPrefaps;
    public GameObject cardPrefap, damagePrefap;

    void Awake()
    {
        instance = this;
    }
}
