/*
 * Moves a pooled projectile along a hand-computed arc and applies its damage on contact.
 * BulletShoot places the bullet, gets a launch velocity from calculatorVelocity and arms it. While
 * armed, FixedUpdate turns it to face its motion and pulls it down each step. OnTriggerEnter2D
 * disarms it on the first Enemy or Ground contact. An enemy hit goes through bulletDame, which
 * picks splash, slowing or plain damage from the controller's typeBullet table. Both paths end in
 * the delayDestroy coroutine, which deactivates the object so Hero.setBullet can reuse it from its
 * pool.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class Bullet : MonoBehaviour
{

    public Rigidbody2D body;
    public Transform transformBody;
    
    /// <summary>
    /// Armed flag: while true, FixedUpdate steers the bullet and pulls it down. Any Enemy or Ground
    /// contact clears it.
    /// </summary>
    private bool shoot;
    private int dame;
    /// <summary>
    /// Level of the hero that fired. The value 100 takes the fixed splash rule in bulletDame; any
    /// other value indexes typeBullet.
    /// </summary>
    private int lv;

    Vector2 positionChild;
    BoxCollider2D boxCollider2D;
    void Awake()
    {
        Init();
        shoot = false;
    }
    void Start()
    {
        // bulletDame reads this child position again at hit time. It marks where the damage number
        // and blood appear.
        positionChild = this.gameObject.transform.GetChild(0).position;
    }
    private void Init()
    {
        body = GetComponent<Rigidbody2D>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        transformBody = this.transform;
    }

    public void BulletShoot(Vector2 position,Vector2 target, float speedEnemy, int dame, int lv)
    {
        transformBody.position = new Vector3(position.x, position.y, -10);
        // The aim point is raised a random 0.6 to 1.5 units above the target, so shots land at
        // different heights.
        body.velocity = calculatorVelocity(transformBody.position, new Vector2(target.x, target.y + Random.Range(0.6f, 1.5f)), speedEnemy);
        this.dame = dame;
        this.lv = lv;
        // Turned back on because a hit or delayDestroy left the collider off when this bullet was
        // last used.
        boxCollider2D.enabled = true;
        shoot = true;
    
    }
    private void FixedUpdate()
    {
        if (shoot == true)
        {
            transformBody.eulerAngles = new Vector3(0, 0, Vector2.SignedAngle(Vector2.right, body.velocity.normalized));
            // Gravity is added by hand with the same bulletDownVelocity that calculatorVelocity
            // assumes, so the flight follows the computed arc. Inside FixedUpdate, Time.deltaTime
            // returns the fixed step.
            body.velocity = new Vector2(body.velocity.x, body.velocity.y - Time.deltaTime * StaticVar.bulletDownVelocity);
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Enemy")
        {
            body.velocity = new Vector2(0f,0f);
            
            shoot = false;

            // The collider goes off before damage is applied, so one bullet cannot trigger on a
            // second enemy.
            boxCollider2D.enabled = false;
            bulletDame(other);
            
        }
        else
        {
            if(other.tag == "Ground")
            {   boxCollider2D.enabled = false;
                body.velocity = new Vector2(0f, 0f);
                shoot = false;
                // A bullet that hits the ground stays for three seconds before it is deactivated.
                delayDestroy();


            }
        }
    }
    /// <summary>
    /// Returns local clock ticks (100-nanosecond units) counted from the Unix epoch, or 0 if the
    /// call throws.
    /// </summary>
    public long getTime()
    {
        try
        {
            return System.DateTime.Now.Ticks - new System.DateTime(1970, 1, 1).Ticks;
        }
        catch
        {
            return 0;
        }
    }

    
    public void bulletDame(Collider2D other)
    {
        
        positionChild = transformBody.GetChild(0).position;
        float plusDameArtofact = GameplayController.instance.plusDameTower;
        // Tower bonus applied to direct hits. For example, dame 100 with plusDameTower 0.25 gives
        // (int)(100 * 1.25) = 125.
        int damePlusState = (int)(dame * (1+plusDameArtofact));
        int levelLevel = GameplayController.instance.level.level;
        // Level 100 always explodes. For other levels the short-circuit reads typeBullet[lv], and
        // only type 2 explodes.
        if (lv == 100 || GameplayController.instance.typeBullet[lv]==2)
        {

            GameObject g = Instantiate(PrefapList.instance.boomBulletPrefaps[0], body.position, Quaternion.identity);
            Boom boom = g.GetComponent<Boom>();
            if (lv != 100)
            {
                // Splash damage is 40% plus 1% per level, times the tower bonus. For example, dame
                // 100, lv 10, bonus 0.2 gives (int)(100 * 0.5 * 1.2) = 60.
                boom.defaultBoom((int)(dame * (0.4f + lv * 0.01f)*(1+ plusDameArtofact)), 1.5f);
            }
            else
            {
                if (levelLevel < 60)
                {
                    // Level-100 splash grows from 40% by 1% a stage level, so it meets full damage
                    // at stage level 60 and stays full from there on.
                    boom.defaultBoom((int)(dame * (0.4f + 0.01f * levelLevel) * (1 + plusDameArtofact)), 1.5f);
                }
                else
                {
                    boom.defaultBoom((int)(dame * (1 + plusDameArtofact)), 1.5f);
                }
            }
        }
        else{
            
            if (GameplayController.instance.typeBullet[lv]==1)
            {
                
                Enemy enemy = other.GetComponent<Enemy>();
                GameplayController.instance.damageEffect(new Vector3(positionChild.x, positionChild.y - 0.1f, -2f), damePlusState);
                enemy.changeBlood(damePlusState);
                // Both slow arguments scale with level. At lv 5 they are 0.7 - 0.15 = 0.55 and 3 +
                // 0.5 = 3.5.
                enemy.slowDown(0.7f-lv*0.03f,3 + lv * 0.1f);
                

                GameObject bloodGameobject = Instantiate(PrefapList.instance.bloodListPrefaps[0],
                    new Vector3(positionChild.x, positionChild.y - 0.1f, -2f),
                    Quaternion.identity);
                // The blood effect is parented to the enemy so it moves with it.
                bloodGameobject.transform.parent = other.transform;
            }
            else
            {
               
                Enemy enemy = other.GetComponent<Enemy>();
                GameplayController.instance.damageEffect(new Vector3(positionChild.x, positionChild.y - 0.1f, -2f), damePlusState);
                enemy.changeBlood(damePlusState);

                GameObject bloodGameobject = Instantiate(PrefapList.instance.bloodListPrefaps[0],
                    new Vector3(positionChild.x, positionChild.y - 0.1f, -2f), 
                    Quaternion.identity);
                bloodGameobject.transform.parent = other.transform;
            }
            
        }
        // After any enemy hit the bullet is deactivated at once, with no delay.
        StartCoroutine(delayDestroy(0f));
    }
    public void delayDestroy()
    {
        try
        {
            StartCoroutine(delayDestroy(3f));
        }
        catch(System.Exception)
        {

        }
        
    }
    /// <summary>
    /// The collider goes off before the wait, so the bullet cannot trigger during it.
    /// StopAllCoroutines then ends any other pending delayDestroy before the object is deactivated
    /// for reuse.
    /// </summary>
    IEnumerator delayDestroy( float time)
    {
        try
        {
            boxCollider2D.enabled = false;
        }
        catch (System.Exception)
        {

        }
        
        yield return new WaitForSeconds(time);

        try
        {
            StopAllCoroutines();
            this.gameObject.SetActive(false);
        }
        catch (System.Exception)
        {

        }
        yield return null;
    }


    public int Dame { get => dame; set => dame = value; }

    /// <summary>
    /// Launch velocity for an arc whose apex is v_max_up above the target. The x speed leads a
    /// target that closes in at speedEnemy. With bulletDownVelocity 10, v_max_up 5, distance 3, gap
    /// 10 and speedEnemy 2: v2 = sqrt(2 * 10 * 2) ≈ 6.32, t1 ≈ 0.632, t2 = 1, and x ≈ (10 - 3.26) /
    /// 1.632 ≈ 4.13.
    /// </summary>
    private Vector2 calculatorVelocity(Vector2 position, Vector2 target, float speedEnemy) 
    {
        // The apex height grows with the horizontal gap plus 2, scaled by bulletVy / 17.
        float v_max_up = StaticVar.bulletVy * (Mathf.Abs(target.x - position.x+2) / 17f);
        float distance = position.y - target.y;
       
        float v2,t1,t2;
        

        // The apex is above the launch point, so the bullet rises for t1 and then falls for t2
        // from the apex.
        if (v_max_up - distance > 0)
        {   
            v2 = Mathf.Sqrt(Mathf.Abs(v_max_up - distance) * 2*StaticVar.bulletDownVelocity);
            t1 = Mathf.Abs(v2/StaticVar.bulletDownVelocity);
            t2 = Mathf.Sqrt(Mathf.Abs(2 * v_max_up / Mathf.Abs(StaticVar.bulletDownVelocity)));
        }
        else
        {
            // The apex is not above the launch point, so the bullet leaves flat and only falls the
            // height gap.
            v2 = 0;
            t1 = 0;
            t2 = Mathf.Sqrt(Mathf.Abs(2 * distance / Mathf.Abs(StaticVar.bulletDownVelocity)));
           
        }
        

        // The enemy's travel during the flight is taken off the gap. The gap is an absolute value,
        // so x has the same sign whichever side the target is on.
        return new Vector2((Mathf.Abs(target.x - position.x) - speedEnemy*(t1+t2)) /(t1+t2), v2);
    }
}
