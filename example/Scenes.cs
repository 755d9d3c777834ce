// The two scenes as their scene files would hold them: objects, components, tags, layers, positions,
// serialized fields and prefabs (kept under the inactive object "Prefabs", so that they never run).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene from a one-line spec; Loading and Gameplay are the callbacks Game registers
/// with SceneManager, and each call rebuilds named and built, so lookups after a load see only that
/// scene's objects.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The Enemy prefab, set at the end of Gameplay; Game's enemy command clones it.
    /// </summary>
    public static GameObject enemy;
    /// <summary>
    /// Object names to objects, ignoring case; with a repeated name the first in the spec wins, so
    /// "Life" is the bar under topCenter, not a hero's.
    /// </summary>
    static Dictionary<string, GameObject> named;
    /// <summary>
    /// Every object of the last Build in spec order, prefabs included; the hero lookup and the
    /// field linking walk it.
    /// </summary>
    static List<GameObject> built;
    /// <summary>
    /// Types a component name can stand for; First takes the game's assembly before UnityEngine's
    /// when simple names clash.
    /// </summary>
    static readonly Type[] types = typeof(Card).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes()).ToArray();
    // An object: Name:Component,…#tag@x,y~width,height (its box) ='text' ! (inactive) [children]
    static readonly Regex node = new Regex(@"(\w+)(?::([\w,]+))?(?:#(\w+))?(?:@(-?[\d.]+),(-?[\d.]+))?(?:~([\d.]+),([\d.]+))?(?:='([^']*)')?(!)?(\[)?|\]");

    public static void Loading()
    {
        Build("MainCamera:Camera Loading:Loading[Title:Text='Loading' Bar[Fill:Image]] DontDestroyOnload:DontDestroyOnload");
        // The spec syntax has no fill amount, so the bar is emptied after Build.
        named["Fill"].GetComponent<Image>().fillAmount = 0;
    }

    public static void Gameplay()
    {
        // Shared so that wheel prize i and reward text Won i carry the same label.
        string[] prizes = { "20 gems", "Fire skill", "Time item 2", "Time item 1", "Ice skill", "Time item 3" };
        // CardPoints yields children named 0 to 11: i = 0 sits at (-5, -3), i = 5 at (5, -3), i =
        // 6 at (-5, -4.5), so two rows of six spaced 2 apart, in the child order addCard reaches
        // by GetChild. Names such as tutorial or cardList match script fields for the linking at
        // the end of Build.
        Build("MainCamera:Camera SaveGame:SaveGame MissionController:MissionController PrefapList:PrefapList "
            + "SoundController:SoundController[" + Repeat(20, i => "Sfx" + i + ":AudioSource") + " Loop0:AudioSource] "
            + "GameplayController:GameplayController Joystick:Joystick SocialController:SocialController UIController:UIController "
            + "background[Normal Boss!] Ground:BoxCollider2D#Ground@0,-2~40,2 "
            + "CardPoints[" + Repeat(12, i => i + ":BoxCollider2D#CardPoint@" + (-5 + i % 6 * 2) + "," + (i < 6 ? "-3" : "-4.5")) + "] CardList "
            + "Fight:BoxCollider2D#Fight@-6,2~4,4 transformHeroList@-7,0[Slot0@0,0.5 Slot1@0,2 Slot2@0,3.5] "
            + "listBulletTranform[" + Repeat(16, i => "Pool" + i) + "] lvUpEffectCenter:LvUpEffect,Animator[Skeleton:SkeletonRenderer!] "
            + "tutorial[Hint0:Text='Merge two cards of the same level' Hint1:Text='Merge again for a higher level'! "
            + "Hint2:Text='Drag a card onto the Fight zone'! Hint3:Text='Heroes shoot the enemies in range'!] "
            + "loadingPanel![LoadingFill:Image] "
            + "topCenter[Life[LifeFill:Image LifeText:Text] LevelBox[LevelText:Text] CoinBox[CoinText:Text] ScoreBox[ScoreText:Text]] "
            + "bottomRight[BuyCard[NotEnough BuyHero:Image[BuyPrice:Text]]] "
            + "deadPanel![DeadPopup[DeadBox[DeadScore:Text='Score'[DeadScoreValue:Text] DeadBest:Text='Best'[DeadBestValue:Text] DeadLevel:Text] noThankButton]] "
            + "upgradeTowerButton[UpgradeIcon[UpgradeCost:Text]] upgradeTowerFalseButton![UpgradeFalseIcon[UpgradeFalseCost:Text]] "
            + "x2SpeedButton[Speed1 Speed2!] timeItemPanel[" + Repeat(3, i => "TimeItem" + i + "[TimeBox" + i + "[TimeText" + i + ":Text]]") + "] "
            + "profilesPanel[Profile[Rows[StaticRow[StaticTitle:Text='Player' StaticLevel[StaticLevelText:Text] StaticExp[StaticExpFill:Image]] "
            + "DameRow[DameLevel:Text] SpeedRow[SpeedLevel:Text] BulletRow[BulletLevel:Text]]]] "
            + "noticationPanel![noticationText:Text] topLeft[Exp[ExpBar[ExpFill:Image] ExpLevel[ExpLevelText:Text]]] "
            + "pausePanel! readyPanel! menuPanel! resumePanel! ratePanel FPSText:Text "
            + "Hud[timeTurn:Text speedAttackText:Text dameText:Text bulletsText:Text ticketNumber:Text diamondText:Text waveText:Text! skillPointText:Text] "
            + "Skills[FireSkill:Image[FireBox[fireSkillText:Text]] IceSkill:Image[IceBox[iceSkillText:Text]]] "
            + "shopPanel![Shop[Close Tab1[On] Tab2[On] Title1[On] Title2 Items[List Scroll:Scrollbar] Gems]] "
            + "sharePanel![ShareBox[ShareTitle:Text='Share' ShareBest[ShareBestText:Text] ShareLabel:Text='Score' ShareScore[ShareScoreText:Text]]] "
            + "soundButton[SoundOn SoundOff] musicButton[MusicOn MusicOff] waveText2![Wave2Text:Text] "
            + "Spin:Spin[roll[" + Repeat(6, i => "Prize" + i + "[Light! Label:Text='" + prizes[i] + "' Icon]") + "] "
            + "spinReward![RewardPopup[RewardBox[RewardTitle:Text='You won' Prizes[" + Repeat(6, i => "Won" + i + ":Text='" + prizes[i] + "'") + "]]]]] "
            + "Prefabs![" + Repeat(15, i => "Hero" + i + Hero) + " HeroVip0" + Hero
            + Repeat(15, i => " Arrow" + i + Arrow) + " ArrowVip0" + Arrow
            + " Boom:Boom BloodDrop Card:Card,BoxCollider2D#Card[Level:Text] Damage:Text Enemy:Enemy,BoxCollider2D#Enemy~1.2,3[BloodBar:Image]]");

        // Only the 16 hero prefabs, Hero0 to Hero14 and HeroVip0, carry Hero; each Animator gets
        // an Attack clip pairing 0.2 with setBullet, which the spec cannot express.
        foreach (GameObject hero in built.Where(g => g.GetComponent<Hero>() != null))
            hero.GetComponent<Animator>().clips["Attack"] = new[] { (0.2f, "setBullet") };
        // LvUp pairs 0.1 with sound and 0.8 with setActiveFalse.
        named["lvUpEffectCenter"].GetComponent<Animator>().clips["LvUp"] = new[] { (0.1f, "sound"), (0.8f, "setActiveFalse") };
        var prefabs = named["PrefapList"].GetComponent<PrefapList>();
        // Named throws KeyNotFoundException for a missing name; here it gives Hero0 to Hero14 in
        // level order, while the Boom and BloodDrop lambdas ignore the index.
        prefabs.heroListPrefaps = Named(15, i => "Hero" + i);
        prefabs.heroVipListPrefaps = Named(1, i => "HeroVip" + i);
        prefabs.bulletListPrefaps = Named(15, i => "Arrow" + i);
        prefabs.bulletVipListPrefaps = Named(1, i => "ArrowVip" + i);
        prefabs.boomBulletPrefaps = Named(1, i => "Boom");
        prefabs.bloodListPrefaps = Named(1, i => "BloodDrop");
        prefabs.cardPrefap = named["Card"];
        prefabs.damagePrefap = named["Damage"];
        var sound = named["SoundController"].GetComponent<SoundController>();
        sound.musics = Named(20, i => "Sfx" + i).Select(g => g.GetComponent<AudioSource>()).ToArray();
        // A single looping source, so 0 is the only index turnOnSound and turnOffSound can take.
        sound.sounds = new[] { named["Loop0"].GetComponent<AudioSource>() };
        enemy = named["Enemy"];
        enemy.layer = 8;
        var gameplay = named["GameplayController"].GetComponent<GameplayController>();
        // blood 10 becomes the run's life in GameplayController.Start, shown as 10/10.
        gameplay.level = new Level { iD = "Level_1", level = 0, blood = 10, time = 120, enemy = "Enemy", timeDelayCard = 5 };
        gameplay.coin = 300;
        // 1 << 8 = 256, so casts masked with layerEnemy see only colliders on layer-8 objects.
        gameplay.layerEnemy = 1 << enemy.layer;
    }

    // A hero: life bar and bow icons (child 0), the bow the arrows leave from (child 1).
    const string Hero = ":Hero,Animator[Bar[Life:Image Bows[Plain Slow Burst]] Bow@0.5,0.5]";
    /// <summary>
    /// Tip at x 0.2 sits on the front edge of the 0.4-wide box.
    /// </summary>
    const string Arrow = ":Bullet,Rigidbody2D,BoxCollider2D~0.4,0.2[Tip@0.2,0]";

    /// <summary>
    /// Repeat(3, i =&gt; "P" + i) gives "P0 P1 P2".
    /// </summary>
    static string Repeat(int n, Func<int, string> item) => string.Join(" ", Enumerable.Range(0, n).Select(item));
    static GameObject[] Named(int n, Func<int, string> name) => Enumerable.Range(0, n).Select(i => named[name(i)]).ToArray();

    // Builds the objects of the spec, then sets each script's empty object fields to the object of the
    // field's name, as the scene file links them.
    static void Build(string spec)
    {
        // Ignoring case lets a field such as cardPoints find the object CardPoints.
        named = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        built = new List<GameObject>();
        // An opening bracket pushes the current parent and descends into the object just built; a
        // closing one pops back.
        var parents = new Stack<Transform>();
        Transform parent = null;
        foreach (Match m in node.Matches(spec))
        {
            if (m.Value == "]") { parent = parents.Pop(); continue; }
            Func<int, float> number = i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture);
            var g = new GameObject(m.Groups[1].Value);
            g.transform.parent = parent;
            // localPosition is relative to the parent, so Slot1@0,2 under transformHeroList@-7,0
            // sits at (-7, 2).
            g.transform.localPosition = m.Groups[4].Success ? new Vector3(number(4), number(5), 0) : Vector3.zero;
            foreach (string component in m.Groups[2].Value.Split(',', StringSplitOptions.RemoveEmptyEntries))
                g.AddComponent(types.First(t => t.Name == component));
            if (m.Groups[3].Success) g.tag = m.Groups[3].Value;
            // A box size or a text needs BoxCollider2D or Text among the listed components.
            if (m.Groups[6].Success) g.GetComponent<BoxCollider2D>().size = new Vector2(number(6), number(7));
            if (m.Groups[8].Success) g.GetComponent<Text>().text = m.Groups[8].Value;
            if (m.Groups[9].Success) g.SetActive(false);
            // TryAdd keeps the first object of a name and ignores later ones.
            named.TryAdd(g.name, g);
            built.Add(g);
            if (m.Groups[10].Success) { parents.Push(parent); parent = g.transform; }
        }
        // Public fields typed as an engine object, still null and named like a built object, get
        // that object or its component of the field's type: GameplayController.cardPoints receives
        // the Transform of CardPoints.
        foreach (Component c in built.SelectMany(g => g.GetComponents<Component>()))
            foreach (FieldInfo f in c.GetType().GetFields())
                if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null && named.TryGetValue(f.Name, out GameObject o))
                    f.SetValue(c, f.FieldType == typeof(GameObject) ? o : o.GetComponent(f.FieldType));
    }
}
