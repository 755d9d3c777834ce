using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The state of a run (level, life, coins, best card, tower bonuses) and the hand of cards on the 12
/// CardPoints, each card a child of "CardList" named after its slot.
/// </summary>
public class GameplayController : MonoBehaviour
{
    public static GameplayController instance;
    public Level level;
    public bool play;
    public int coin, blood, cardMax;
    public float speedAttack = 1f, plusDameTower, plusSpeedTower, plusBulletTower;
    // Arrow type of each hero level: 0 plain, 1 slows, 2 explodes.
    public int[] typeBullet = { 0, 1, 2, 0, 1, 2, 0, 1, 2, 0, 1, 2, 0, 1, 2 };
    public int layerEnemy;
    public Transform listBulletTranform, transformHeroList, cardPoints, cardList, tutorial, background;
    public GameObject lvUpEffectCenter, ratePanel;
    GameObject[] cards = new GameObject[12];

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        // Each upgrade level of the tower adds 3%, as the HUD shows.
        plusDameTower = 0.03f * SaveGame.instance.getKey(StaticVar.keySaveGame[20], 0);
        plusSpeedTower = 0.03f * SaveGame.instance.getKey(StaticVar.keySaveGame[21], 0);
        plusBulletTower = 0.03f * SaveGame.instance.getKey(StaticVar.keySaveGame[22], 0);
        blood = level.blood;
        play = true;
        setTopCenter();
        setCoinBuy();
    }
    public GameObject addCard(int lv, string slot)
    {
        int i = int.Parse(slot);
        GameObject g = Instantiate(PrefapList.instance.cardPrefap, cardList);
        g.GetComponent<Card>().defaultCard(slot, cardPoints.GetChild(i).position, lv);
        g.transform.GetChild(0).GetComponent<Text>().text = lv + "";
        cards[i] = g;
        return g;
    }
    /// <summary>
    /// The same card, hidden until the level-up effect shows it.
    /// </summary>
    public GameObject addCard(int lv, int slot)
    {
        GameObject g = addCard(lv, slot + "");
        g.SetActive(false);
        return g;
    }
    public void delCard(int slot)
    {
        Destroy(cards[slot]);
        cards[slot] = null;
    }
    public bool checkCardList(string slot)
    {
        return cards[int.Parse(slot)] != null;
    }
    public void setLvUpEffect(int lv, int slot)
    {
        addCard(lv, slot + "");
    }
    /// <summary>
    /// A new best card: the centre effect plays, and its animation shows the card when it ends.
    /// </summary>
    public void setLvUpEffect(int lv, int slot, int k)
    {
        lvUpEffectCenter.GetComponent<LvUpEffect>().setSkins(lv, slot);
        lvUpEffectCenter.GetComponent<Animator>().SetTrigger("LvUp");
    }
    /// <summary>
    /// The next card costs 100 coins a level of the best card so far, and shows that hero.
    /// </summary>
    public void setCoinBuy()
    {
        UIController.instance.setCoinBuy((cardMax + 1) * 100, cardMax);
    }
    public void setTopCenter()
    {
        UIController.instance.setLifeCount(blood + "/" + level.blood, blood * 1f / level.blood);
        UIController.instance.setLevel(level.level + 1);
        UIController.instance.setCoin(coin);
        UIController.instance.setSkill(SaveGame.instance.getKey(StaticVar.keySaveGame[18], 0), SaveGame.instance.getKey(StaticVar.keySaveGame[19], 0));
    }
    public void damageEffect(Vector3 position, int dame)
    {
        GameObject g = Instantiate(PrefapList.instance.damagePrefap, position, Quaternion.identity);
        g.GetComponent<Text>().text = dame + "";
        Destroy(g, 0.5f);
    }
    /// <summary>
    /// Shows the hint of that step, one child of tutorial each.
    /// </summary>
    public void setTutorial(int step)
    {
        for (int i = 0; i < tutorial.childCount; i++)
        {
            tutorial.GetChild(i).gameObject.SetActive(i == step);
        }
    }
    /// <summary>
    /// The boss wave's background, child 1 of background, replaces the normal one.
    /// </summary>
    public void setBG()
    {
        background.GetChild(0).gameObject.SetActive(false);
        background.GetChild(1).gameObject.SetActive(true);
    }
    public void watchVideoFinish()
    {
        MissionController.instance.eventDailyMission(1, 1);
    }
}
