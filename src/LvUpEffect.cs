/*
 * Plays a level-up skeleton effect. setSkins shows the child skeleton with skin "skin_" + (lv + 1)
 * and gets a card from the controller. setActiveFalse later shows that card, clears the state and
 * hides the effect. setActiveFalse needs setSkins to have run first, because it uses the stored
 * card.
 */
using Spine.Unity;
using UnityEngine;

public class LvUpEffect : MonoBehaviour
{
    public SkeletonRenderer skeletonAnimator;
    public int name = 0;
    public int lv = 0;
    public GameObject g;
    public Transform transform;
    void Start()
    {
        lv = 0;
        name = 0;
        g = null;
        transform = gameObject.transform;
        skeletonAnimator = transform.GetChild(0).GetComponent<SkeletonRenderer>();
    }
    public void sound()
    {
        SoundController.instance.turnOnMusic(17);
    }
    public void setSkins(int lv, int name)
    {
        this.lv = lv;
        this.name = name;
        transform.GetChild(0).gameObject.SetActive(true);
        // For example, lv 2 selects skin "skin_3".
        skeletonAnimator.skeleton.SetSkin("skin_"+(lv+1));
        g = GameplayController.instance.addCard(lv, name);
    }
    public void destroy()
    {
        Destroy(this.gameObject);
    }
    public void setActiveFalse()
    {
        g.SetActive(true);
        g = null;
        lv = 0;
        name = 0;
        skeletonAnimator.skeleton.SetSkin("default");
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
