/*
 * Starts loading the Gameplay scene after a half-second pause and shows its progress in a fill
 * bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(loadGameplay()); 
    }
    IEnumerator loadGameplay()
    {
        yield return new WaitForSeconds(0.5f);
        AsyncOperation async = SceneManager.LoadSceneAsync("Gameplay");
        while(!async.isDone)
        {
            // Unity reports load progress only up to 0.9 before scene activation, so dividing by
            // 0.9 lets the bar reach full.
            gameObject.transform.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = async.progress / 0.9f;
            yield return null;
        }
    }

}
