/*
 * Stores a hero's stats as a plain serializable object: the same id, level, lifeTime, dame,
 * speedAttack and distance that Hero.loadHero takes.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Serialization;
[System.Serializable]
public class HeroData
 
{
    string iD;
    int level;
    int lifeTime;
    int dame;
    float speedAttack;
    float distance;

    /// <summary>
    /// Leaves the id null and every number zero.
    /// </summary>
    public HeroData()
    {
    }
    public HeroData(string iD, int level, int lifeTime, int dame, float speedAttack, Vector2 position, float distance)
    {
        this.iD = iD;
        this.level = level;
        this.lifeTime = lifeTime;
        this.dame = dame;
        this.speedAttack = speedAttack;
        this.distance = distance;

    }
    public int Level { get => level; set => level = value; }
    public string ID { get => iD; set => iD = value; }
    public int LifeTime { get => lifeTime; set => lifeTime = value; }
    public int Dame { get => dame; set => dame = value; }
    public float SpeedAttack { get => speedAttack; set => speedAttack = value; }
    public float Distance { get => distance; set => distance = value; }
}
