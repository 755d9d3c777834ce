using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Walks toward the heroes at Speed × CoefficientSpeed a second and is removed when its blood runs out.
/// The first child's Image shows the blood left.
/// </summary>
public class Enemy : MonoBehaviour
{
    public float speed = -1f;
    public int blood = 100;
    float coefficientSpeed = 1f;
    float slowEnd;
    int maxBlood;

    void Awake()
    {
        maxBlood = blood;
    }
    void Update()
    {
        if (Time.time >= slowEnd)
        {
            coefficientSpeed = 1f;
        }
        transform.position = transform.position + new Vector3(speed * coefficientSpeed * Time.deltaTime, 0, 0);
    }
    public void changeBlood(int dame)
    {
        blood -= dame;
        transform.GetChild(0).GetComponent<Image>().fillAmount = blood * 1f / maxBlood;
        if (blood <= 0)
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Walks at f times its speed for s seconds.
    /// </summary>
    public void slowDown(float f, float s)
    {
        coefficientSpeed = f;
        slowEnd = Time.time + s;
    }
    public float Speed { get => speed; set => speed = value; }
    public float CoefficientSpeed { get => coefficientSpeed; set => coefficientSpeed = value; }
}
