using UnityEngine;

/// <summary>
/// An arrow's explosion: hurts every enemy within the radius, then removes itself.
/// </summary>
public class Boom : MonoBehaviour
{
    public void defaultBoom(int dame, float radius)
    {
        foreach (Collider2D collider in Physics2D.OverlapCircleAll(transform.position, radius))
        {
            Enemy enemy = collider.GetComponent<Enemy>();
            if (enemy != null)
            {
                GameplayController.instance.damageEffect(collider.transform.position, dame);
                enemy.changeBlood(dame);
            }
        }
        Destroy(gameObject, 0.5f);
    }
}
