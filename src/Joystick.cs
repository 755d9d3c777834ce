/*
 * Lets the player drag cards with the mouse and drop them to merge, deploy or move them. On press,
 * a point raycast picks a "Card" under a "CardList" parent and stores it in cardChoose. While
 * ishold is set, that card follows the pointer each frame. On release, a small circle cast picks a
 * drop target: a same-level card merges both into one card a level higher, a free hero slot tagged
 * "Fight" spawns a hero, and a "CardPoint" moves the card there. Anything else sends the card back
 * through resetPosition. All game state is read and changed through the GameplayController and
 * MissionController singletons.
 */
using UnityEngine;

public class Joystick : MonoBehaviour
{
    /// <summary>
    /// Singleton reference: Awake keeps the first Joystick and destroys the GameObject of any later
    /// one.
    /// </summary>
    public static Joystick instance;
    public GameObject cardChoose;
    public Vector2 position;
    /// <summary>
    /// isTouch gates polling in Update. ishold stays true from the press that starts a drag until
    /// the next release, even if that press hit no card.
    /// </summary>
    public bool isTouch, ishold;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else 
        {
            Destroy(gameObject);
        }
    }
    void Start()
    {
        init();
    }
    void init() 
    {
        isTouch = true;
    }
    void Update()
    {
        if (isTouch) 
        {
            checkMove();
        }
    }

    public void checkMove()
    {
        // All input is ignored while the first child of lvUpEffectCenter is active, so a release
        // in that time is never seen and ishold keeps its value.
        if (GameplayController.instance != null && !GameplayController.instance.lvUpEffectCenter.transform.GetChild(0).gameObject.activeSelf) {
            // The !ishold check stops a second pick while a drag is active.
            if (Input.GetMouseButtonDown(0) && !ishold)
            {
                ishold = true;
                cardChoose = rayCast(Camera.main.ScreenToWorldPoint(Input.mousePosition), "Card", "CardList");
            }
            if (ishold && cardChoose != null)
            {
                // position is a Vector2, so the implicit conversion to Vector3 sets the card's z
                // to 0.
                position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                cardChoose.transform.position = position;

            }
            if (Input.GetMouseButtonUp(0))
            {
                if (ishold && cardChoose != null)
                {
                    position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // Checks a 0.25 radius around the drop point, preferring a same-level card,
                    // then a "Fight" slot, then a free "CardPoint".
                    GameObject card = rayCast(position,0.25f);
                    if (card != null)
                    {
                        Card card1;
                        card1 = (Card)cardChoose.GetComponent(typeof(Card));
                        if(card.tag == "Card")
                        {
                            Card card2;
                            card2 = (Card)card.GetComponent(typeof(Card));
                            if (card2.level == card1.level)
                            {
                                int lvUp = card2.level + 1;
                                int myName = card2.name;
                                bool isLvUp = false;
                                // Example: merging two level-3 cards gives lvUp 4. If cardMax was
                                // 3, it becomes 4 and isLvUp is set, so the three-argument effect
                                // overload runs below.
                                if(GameplayController.instance.cardMax < lvUp && lvUp < 15)
                                {
                                    GameplayController.instance.cardMax = lvUp;
                                    isLvUp = true;
                                    GameplayController.instance.setCoinBuy();
                                    // blood rises by one only while play is true and blood is
                                    // below the current level's blood cap.
                                    if(GameplayController.instance.blood < GameplayController.instance.level.blood && GameplayController.instance.play)
                                    {
                                        GameplayController.instance.blood++;
                                        GameplayController.instance.setTopCenter();
                                    }
                                    int cardMaxMission = MissionController.instance.getKey(MissionController.instance.keyProcessGroupMission[4], 0);
                                    // The mission is updated only when lvUp + 1 is at least the
                                    // stored progress value.
                                    if (lvUp + 1 >= cardMaxMission)
                                    {
                                        MissionController.instance.setEventGroupMission(4, lvUp + 1);
                                    }
                                    
                                }
                                
                                // A merge that would reach level 15 or more is refused and the
                                // dragged card snaps back.
                                if (lvUp < 15)
                                {
                                    GameplayController.instance.delCard(card1.name);
                                    GameplayController.instance.delCard(card2.name);
                                    GameplayController.instance.setTutorial(2);
                                    if (!isLvUp)
                                    {
                                        GameplayController.instance.setLvUpEffect(lvUp, myName);
                                    }
                                    else
                                    {
                                        GameplayController.instance.setLvUpEffect(lvUp, myName, 0);
                                    }
                                }
                                else
                                {
                                    ((Card)cardChoose.GetComponent(typeof(Card))).resetPosition();
                                }
                            }
                            else
                            {
                                ((Card)cardChoose.GetComponent(typeof(Card))).resetPosition();
                            }
                        }else if(card.tag == "Fight")
                        {
                            // Slots are scanned in child order, and the first active slot with no
                            // children gets the hero. The return below skips the cleanup after the
                            // tag branches, which is why drag state is cleared inside each branch.
                            for (int i = 0; i < GameplayController.instance.transformHeroList.childCount; i++)
                            {
                                if (GameplayController.instance.transformHeroList.GetChild(i).gameObject.activeSelf && GameplayController.instance.transformHeroList.GetChild(i).childCount == 0)
                                {
                                    // Levels below 15 index heroListPrefaps and listHero directly.
                                    // Otherwise level minus 100 indexes the VIP tables, so level
                                    // 102 uses index 2.
                                    if (card1.level < 15)
                                    {
                                        GameObject heroObject = Instantiate(PrefapList.instance.heroListPrefaps[card1.level], GameplayController.instance.transformHeroList.GetChild(i));
                                        heroObject.transform.localScale = new Vector3(2, 2, 1);
                                        Hero hero = heroObject.GetComponent<Hero>();
                                        HeroData heroData = DontDestroyOnload.instance.listHero[card1.level];
                                        // Lifetime is LifeTime * (1 + plusBulletTower) *
                                        // speedAttack, truncated to int. For example, 10 * 1.2 * 1
                                        // gives 12.
                                        hero.loadHero("Hero_" + heroData.Level, heroData.Level, (int)(heroData.LifeTime * (1+GameplayController.instance.plusBulletTower) * GameplayController.instance.speedAttack), heroData.Dame, heroData.SpeedAttack, GameplayController.instance.transformHeroList.GetChild(i).position, heroData.Distance);


                                        GameplayController.instance.delCard(card1.name);
                                        cardChoose = null;
                                        ishold = false;

                                        // Zeroed after loadHero, so the hero sits exactly at its
                                        // slot's origin.
                                        heroObject.transform.localPosition = new Vector3(0, 0, 0);

                                        GameplayController.instance.setTutorial(3);
                                    }
                                    else
                                    {
                                        GameObject heroObject = Instantiate(PrefapList.instance.heroVipListPrefaps[card1.level - 100], GameplayController.instance.transformHeroList.GetChild(i));
                                        heroObject.transform.localScale = new Vector3(2, 2, 1);
                                        Hero hero = heroObject.GetComponent<Hero>();
                                        Hero heroData = StaticVar.getHeroVip(card1.level - 100);
                                        hero.loadHero("HeroVip_" + heroData.Level, heroData.Level, (int)(heroData.LifeTime * (1+GameplayController.instance.plusBulletTower) * GameplayController.instance.speedAttack), heroData.Dame, heroData.SpeedAttack, GameplayController.instance.transformHeroList.GetChild(i).position, heroData.Distance);


                                        GameplayController.instance.delCard(card1.name);
                                        cardChoose = null;
                                        ishold = false;

                                        heroObject.transform.localPosition = new Vector3(0, 0, 0);
                                    }
                                    
                                    return;
                                }
                            }
                            ((Card)cardChoose.GetComponent(typeof(Card))).resetPosition();
                        }
                        else
                        {
                            // Reached for "CardPoint", the only other tag the drop raycast
                            // returns. The card is removed and re-added at the same level under
                            // the point's name.
                            GameplayController.instance.delCard(card1.name);
                            GameplayController.instance.addCard(card1.level, card.name);
                        }
                    }
                    else
                    {
                        ((Card)cardChoose.GetComponent(typeof(Card))).resetPosition();
                    }
                    // Clears drag state on every release path except a successful deploy, which
                    // returns early.
                    cardChoose = null;
                    ishold = false;

                }
                else
                {
                    cardChoose = null;
                    ishold = false;
                }
            }
        }

            
    }
    /// <summary>
    /// Tests only the point vec, because the cast direction is zero. Returns the first hit whose
    /// tag matches and whose parent's name equals name, or null.
    /// </summary>
    public GameObject rayCast(Vector3 vec, string tag, string name)
    {
        Physics2D.OverlapCircleAll(vec, 50);
        RaycastHit2D[] hits;
        hits = Physics2D.RaycastAll(vec, new Vector2(0, 0), 1000);
        foreach (RaycastHit2D item in hits)
        {
            if (item.collider.tag == tag)
            {
                if(item.collider.transform.parent.name == name)
                {
                    return item.collider.gameObject;
                }
                
            }
        }
        return null;
    }
    /// <summary>
    /// Rotates Vector2.right by angle degrees. For example, 90 gives about (0, 1).
    /// </summary>
    private Vector2 forceCalculator(int angle)
    {
        float angleInRadians = angle * (Mathf.PI / 180f);
        float cos = (Vector2.right.x * Mathf.Cos(angleInRadians)) - (Vector2.right.y * Mathf.Sin(angleInRadians));
        float sin = (Vector2.right.x * Mathf.Sin(angleInRadians)) + (Vector2.right.y * Mathf.Cos(angleInRadians));
        Vector2 force = new Vector2(cos * 1, sin * 1);
        return force;
    }
    public GameObject rayCast(Vector3 vec,float distance)
    {
        Physics2D.OverlapCircleAll(vec, 50);
        RaycastHit2D[] hits;
        // A zero-direction circle cast returns every collider overlapping the radius around vec.
        hits = Physics2D.CircleCastAll(vec, distance, new Vector2(0, 0));

        foreach (RaycastHit2D item in hits)
        {
            // The dragged card is excluded by name, so it can never be its own target.
            if (item.collider.tag == "Card" && cardChoose.name != item.collider.name)
            {
                Card card1;
                card1 = (Card)cardChoose.GetComponent(typeof(Card));
                Card card2;
                card2 = (Card)item.collider.gameObject.GetComponent(typeof(Card));
                if (card2.level == card1.level)
                {
                    return item.collider.gameObject;
                }
            }
        }
        // "Fight" hits are considered only when no same-level card was found.
        foreach (RaycastHit2D item in hits)
        {
            if (item.collider.tag == "Fight" && cardChoose.name != item.collider.name)
            {
                return item.collider.gameObject;
            }
        }
        foreach (RaycastHit2D item in hits)
        {
            // A card point qualifies only when checkCardList returns false for its name.
            if (item.collider.tag == "CardPoint" && cardChoose.name != item.collider.name && (!GameplayController.instance.checkCardList(item.collider.name)))
            {
                return item.collider.gameObject;
            }
        }
        
        return null;
    }
}
