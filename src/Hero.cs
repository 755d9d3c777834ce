/*
 * Runs a placed archer. loadHero sets its stats, shows its bullet-type icon and starts delayShoot,
 * which restarts itself after every wait. On each tick during play, shoot looks for enemies in
 * range and, if it finds one, fires the Attack animation trigger and stores the target. setBullet
 * then takes an inactive bullet from the controller's listBulletTranform pool, or creates one, and
 * launches it at that target. It also counts down the remaining shots and destroys heroes below
 * level 100 when the count runs out.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class Hero : MonoBehaviour
{
    

    string iD;

    int level;

    /// <summary>
    /// Number of shots before a hero below level 100 is removed. The time field counts down from
    /// it.
    /// </summary>
    int lifeTime;

    int dame;

    float speedAttack;
    bool attack = false;

    float distance ;
    Animator anim;

    int time;
    /// <summary>
    /// shoot sets this and setBullet clears it. Null means no shot is waiting.
    /// </summary>
    GameObject target = null;
    Transform transform;
    void Awake()
    {
        anim = GetComponent<Animator>();
        transform = gameObject.transform;
        attack = false;
        target = null;
    }
    void Start()
    {
        
    }
    /// <summary>
    /// Setting time to lifeTime refills the shot count, so the bar starts full (time / lifeTime =
    /// 1).
    /// </summary>
    public void loadHero(string iD,int level,int lifeTime, int dame, float speedAttack, Vector2 position, float distance)
    {
        this.iD = iD;
        this.level = level;
        this.lifeTime = lifeTime;
        time = lifeTime;
        this.dame = dame;
        this.speedAttack = speedAttack;
        this.transform.position = position;
        this.distance = distance;
        setBulletType();
        attack = true;
        if (level < 100)
        {
            this.gameObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = ((time*1f) / lifeTime);
        }
        StartCoroutine(delayShoot());
    }
    
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Hides the three icons under child 0 / child 1, then shows index 2 for type 2, index 1 for
    /// type 1 and index 0 otherwise. Heroes of level 100 and above keep their icons unchanged.
    /// </summary>
    private void setBulletType()
    {
        if (level < 100)
        {
            transform.GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(false);
            transform.GetChild(0).GetChild(1).GetChild(1).gameObject.SetActive(false);
            transform.GetChild(0).GetChild(1).GetChild(2).gameObject.SetActive(false);

            if (GameplayController.instance.typeBullet[level] == 2)
            {
                transform.GetChild(0).GetChild(1).GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                if (GameplayController.instance.typeBullet[level] == 1)
                {
                    transform.GetChild(0).GetChild(1).GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    transform.GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(true);
                }
            }
        }
    }
    IEnumerator delayShoot()
    {
        // Wait time is 1 / (hero speed × (global speed + tower bonus)). For example, 2 × (1 + 0.5)
        // gives a shot every 1/3 second.
        yield return new WaitForSeconds(1f / (speedAttack * ( GameplayController.instance.speedAttack + GameplayController.instance.plusSpeedTower)));
        if (GameplayController.instance.play)
        {
            shoot();
        }
        // The coroutine restarts after every wait, even when play is false; it only skips firing
        // then.
        StartCoroutine(delayShoot());
    }
    void shoot()
    {
        Physics2D.OverlapCircleAll(transform.position, 50f);
        
        // A zero-length circle cast works as an overlap test of radius distance on the enemy
        // layer.
        RaycastHit2D[] raycastHit2D = Physics2D.CircleCastAll(transform.position, distance, new Vector2(0, 0), 0, GameplayController.instance.layerEnemy);
        if (raycastHit2D.Length != 0)
        {
            // Picks a random enemy in range, not the nearest one.
            RaycastHit2D raycast = raycastHit2D[ Random.Range(0, raycastHit2D.Length)];
            if (raycast.collider.tag == "Enemy")
            {
                anim.SetTrigger("Attack");
                target = raycast.collider.gameObject;
            }
        }
    }
    public void setBullet()
    {
        // Fires only if shoot has stored a target since the last shot.
        if (target != null)
        {
            GameObject g = null;
            
            if (level < 100)
            {
                // Each level below 100 has its own pool child. The first inactive bullet in it is
                // reused.
                Transform t = GameplayController.instance.listBulletTranform.GetChild(level);
                for (int i = 0; i < t.childCount; i++)
                {
                    GameObject temp;
                    temp = t.GetChild(i).gameObject;
                    if (temp.activeSelf == false)
                    {
                        temp.SetActive(true);
                        g = temp;
                        break;
                    }
                }
                if (g == null)
                {
                    // A new bullet is parented to the pool so later searches can find it once it
                    // is deactivated.
                    g = Instantiate(PrefapList.instance.bulletListPrefaps[level], transform.GetChild(1).position, Quaternion.identity);
                    g.transform.parent = t;
                }
            }
            else
            {
                // Levels of 100 and above share pool child 15 and take their prefab from the VIP
                // list at index level - 100.
                Transform t = GameplayController.instance.listBulletTranform.GetChild(15);
                for (int i = 0; i < t.childCount; i++)
                {
                    GameObject temp;
                    temp = t.GetChild(i).gameObject;
                    if (temp.activeSelf == false)
                    {
                        temp.SetActive(true);
                        g = temp;
                        break;
                    }
                }
                if (g == null)
                {
                    g = Instantiate(PrefapList.instance.bulletVipListPrefaps[level-100], transform.GetChild(1).position, Quaternion.identity);
                    g.transform.parent = t;
                }
            }
            
            g.SetActive(true);

            Bullet effect = g.GetComponent<Bullet>();
            Enemy enemy = target.GetComponent<Enemy>();
            // The enemy's absolute speed is passed on so calculatorVelocity can lead the target.
            effect.BulletShoot(transform.GetChild(1).position, target.transform.position,
                    Mathf.Abs(enemy.Speed * enemy.CoefficientSpeed), dame, level);
            
            // For example, lifeTime 20 after five shots gives a fill of 15 / 20 = 0.75. Heroes of
            // level 100 and above are never removed.
            time--;
            if (level < 100)
            {
                if (time > 0)
                {
                    this.gameObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = ((time * 1f) / lifeTime);
                }
                else
                {
                    Destroy(this.gameObject);
                }
            }
            
            SoundController.instance.turnOnMusic(0);
            target = null;
            
        }
    }
    public int Level { get => level; set => level = value; }
    public string ID { get => iD; set => iD = value; }
    public int LifeTime { get => lifeTime; set => lifeTime = value; }
    public int Dame { get => dame; set => dame = value; }
    public float SpeedAttack { get => speedAttack; set => speedAttack = value; }
    public float Distance { get => distance; set => distance = value; }
    public int Time { get => time; set => time = value; }
}
