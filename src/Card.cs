/*
 * Holds a card's numeric name, level and home position. defaultCard sets them and moves the card
 * home, and resetPosition snaps it back there.
 */
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour
{


    private Vector2 defaultPosition;
    public int level;
    public int name = 0;
     
    // Start is called before the first frame update
    void Start()
    {
        defaultPosition = transform.position;
    }
    public void defaultCard(string name,Vector2 defaultPosition,int level)
    {
        this.gameObject.name = name;
       
        // int.Parse throws if the given name is not a whole number.
        this.name = int.Parse(name);
        this.defaultPosition = new Vector2( defaultPosition.x,defaultPosition.y);
        this.gameObject.transform.position = new Vector3(defaultPosition.x, defaultPosition.y, 0);
        this.level = level;
    }
    public void resetPosition()
    {
        transform.position = this.defaultPosition;
    }

}
