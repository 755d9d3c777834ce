using UnityEngine;

/// <summary>
/// Values shared by the scripts: the arrows' physics, the PlayerPrefs keys, the wheel's gem cost and the
/// VIP heroes' stats.
/// </summary>
public static class StaticVar
{
    // Arrows fall by this much speed a second; Bullet applies it itself and aims with the same rate.
    public static float bulletDownVelocity = 20f;
    // Height of an arrow's arc above its target when the horizontal gap is 15.
    public static float bulletVy = 6f;
    // Gems that one spin of the lucky wheel costs.
    public static int costTicket = 10;
    // PlayerPrefs keys, read and written by index.
    public static string[] keySaveGame = {
        "key0", "diamond", "bestScore", "saveGameplay", "key4", "key5", "wave", "key7", "key8", "unlockSkill",
        "key10", "ticket", "key12", "key13", "timeItem0", "timeItem1", "timeItem2", "key17", "fireSkill", "iceSkill",
        "upgradeDame", "upgradeSpeed", "upgradeBullet", "staticLevel", "skillPoint", "key25", "key26", "key27", "soundOff", "musicOff",
        "rated" };
    // LifeTime, Dame, SpeedAttack and Distance of VIP hero i, whose level is 100 + i.
    static float[,] heroVip = {
        { 30, 60, 1.5f, 14 } };

    public static Hero getHeroVip(int i)
    {
        Hero hero = new Hero();
        hero.Level = 100 + i;
        hero.LifeTime = (int)heroVip[i, 0];
        hero.Dame = (int)heroVip[i, 1];
        hero.SpeedAttack = heroVip[i, 2];
        hero.Distance = heroVip[i, 3];
        return hero;
    }
}
