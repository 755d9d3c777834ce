/*
 * Runs a reward wheel. spin(int) takes payment, spin() picks the outcome and starts a highlight
 * animation across the children of roll, and the coroutines end in spinFinish, which shows the
 * popup and grants the prize. isSpin blocks new spins from payment until spinFinish clears it.
 * Each roll child needs a highlight object at child index 0 and a scaled element at index 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class Spin : MonoBehaviour {
    public Transform roll;
    public GameObject spinReward;
    private bool isSpin;

    void Start () {
        isSpin = false;
    }

    /// <summary>
    /// k selects payment: 1 spends one from the saved count under keySaveGame[11], 0 plays a
    /// rewarded ad, 2 spends StaticVar.costTicket diamonds, and any other value does nothing. A
    /// failed payment opens the matching shop.
    /// </summary>
    public void spin(int k){
        if(!isSpin){
            if(k ==1){
                if(SaveGame.instance.getKey(StaticVar.keySaveGame[11],0) > 0){
                    isSpin = true;
                    SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[11],0)-1, StaticVar.keySaveGame[11]);
                    UIController.instance.setTicket();
                    spin();
                }
                else{
                    UIController.instance.openShopItem("1");
                }
            }
            else if(k == 0){
                // On the ad path, isSpin is set only inside this listener, so the wheel starts
                // once the ad invokes it.
                UnityEvent a = new UnityEvent();
                a.AddListener(() => {
                    isSpin = true;
                    spin();
                });
                  
                if(LormeTix.Bridge.BridgeController.instance.ShowRewardedAd(a, null)){
                    GameplayController.instance.watchVideoFinish();
                }
            }
            else if(k == 2){
                if(SaveGame.instance.checkDiamond(StaticVar.costTicket) && SaveGame.instance.setDiamond(-StaticVar.costTicket)){
                    isSpin = true;
                    spin();
                }
                else{
                    UIController.instance.openShopDiamond();
                }

            }
        }
    }
    public void spin(){
        MissionController.instance.eventDailyMission(8, 1);
        int k = 0;
        // Reduces the draw to 0..99. Outcome 0 covers 0–9 (10%) and outcomes 1–5 cover 18 values
        // each (18%); for example, 50 falls in the i<64 band and gives 3.
        int i = Random.Range(0,10000) % 100;
        if(i<10){
            k =0;
        }
        else if(i<28){
            k=1;
        }
        else if(i<46){
            k=2;
        }
        else if(i<64){
            k=3;
        }
        else if(i<82){
            k=4;
        }
        else if(i<100){
            k=5;
        }
        roll.GetChild(0).GetChild(0).gameObject.SetActive(true);
        // Integer Random.Range excludes its upper bound, so there are 36, 42, 48 or 54 steps of
        // about 0.1 s each.
        StartCoroutine(countSpin(Random.Range(6,10) * 6,0,k));
    }
    public void spinFinish(int i){
        // The popup holds one icon per outcome, indexed like the wheel; all are hidden, then only
        // i is shown.
        Transform a = spinReward.transform.GetChild(0).GetChild(0).GetChild(1);
        foreach(Transform child in a)
        {
            child.gameObject.SetActive(false);
        }
        a.GetChild(i).gameObject.SetActive(true);
        spinReward.SetActive(true);
        SoundController.instance.turnOnMusic(11);
        UIController.instance.popupScale(spinReward.transform.GetChild(0).gameObject,new Vector2(0,0));
        isSpin = false;
        // The wheel highlights stay on for one second before rollReset clears them.
        Invoke("rollReset",1);
        if(i==0){
            SaveGame.instance.setDiamond(20);
        }
        else if(i == 1){
            rewardItem(i);
        }
        else if(i == 2){
            rewardItem(i);
        }
        else if(i == 3){
            rewardItem(i);
        }
        else if(i == 4){
            rewardItem(i);
        }
        else if(i == 5){
            rewardItem(i);
        } 
    }
    public void rewardItem(int i){
        // Outcomes 2, 3 and 5 add k (60) to their saved counts; outcomes 1 and 4 add one and call
        // setTopCenter.
        int k = 60;
        if(i==5){
            SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[16],0) + k, StaticVar.keySaveGame[16]);
            Debug.Log("buyItem  "+i);
        }
        else if(i==4){
            SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[19],0) + 1, StaticVar.keySaveGame[19]);
            GameplayController.instance.setTopCenter();
            Debug.Log("buyItem  "+i);
        }
        else if(i==3){
           SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[14],0) + k, StaticVar.keySaveGame[14]);
           Debug.Log("buyItem  "+i);
        }
        else if(i==2){
            SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[15],0) + k, StaticVar.keySaveGame[15]);
            Debug.Log("buyItem  "+i);
        }
        else if(i==1){
            SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[18],0) + 1, StaticVar.keySaveGame[18]);
            GameplayController.instance.setTopCenter();
            Debug.Log("buyItem  "+i);
        }
    }
    public void rollReset(){
        for(int i=0; i<roll.childCount; i++){
            roll.GetChild(i).GetChild(0).gameObject.SetActive(false);
            roll.GetChild(i).GetChild(2).localScale = new Vector3(1,1,1);
        }
    }
    /// <summary>
    /// i is the steps left, j the child lit last, and l the outcome. Each step unlights j and
    /// lights a random child m, so the path is unrelated to l until the end.
    /// </summary>
    public IEnumerator countSpin(int i,int j, int l){
        float k = 2;
        yield return new WaitForSeconds(k * 0.05f);
        int m =Random.Range(0,100)%roll.childCount;
        roll.GetChild(j).GetChild(0).gameObject.SetActive(false);
        roll.GetChild(j).GetChild(2).localScale = new Vector3(1,1,1);
        roll.GetChild(m).GetChild(0).gameObject.SetActive(true);
        SoundController.instance.turnOnMusic(14);
        roll.GetChild(m).GetChild(2).localScale = new Vector3(1.2f,1.2f,1);
        j = m;
        i--;
        if(i > 0){
            StartCoroutine(countSpin(i,j,l));
        }
        else{
            StartCoroutine(effectFinishSpin(l,j));
        }
    }
    /// <summary>
    /// Moves the highlight from j to child i and enlarges it, then blinks it five times with waits
    /// of 0.2/m, about 0.91 s in total.
    /// </summary>
    public IEnumerator effectFinishSpin(int i,int j){
        float k = 0.2f;
        yield return new WaitForSeconds(0.05f);
        roll.GetChild(j % roll.childCount).GetChild(0).gameObject.SetActive(false);
        roll.GetChild(j).GetChild(2).localScale = new Vector3(1,1,1);
        roll.GetChild(i % roll.childCount).GetChild(0).gameObject.SetActive(true);
        roll.GetChild(i).GetChild(2).localScale = new Vector3(1.35f,1.35f,1);
        for(int m = 1; m < 6;m++){
            yield return new WaitForSeconds(k/m);
            SoundController.instance.turnOnMusic(14);
            roll.GetChild(i % roll.childCount).GetChild(0).gameObject.SetActive(false);
            yield return new WaitForSeconds(k/m);
            roll.GetChild(i % roll.childCount).GetChild(0).gameObject.SetActive(true);
        }
        spinFinish(i);
    }
}
