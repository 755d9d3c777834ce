/*
 * Drives the game end to end through a Game whose Do runs text commands in order (card, drag,
 * enemy, wait, call, key, show) and returns all they printed as one string. Play.Start opens a
 * run, optionally after seeding saved keys with Play.Save, and helpers such as Play.Text, Play.X
 * and Play.Fill read single values back out of that printed tree. Each test then checks the
 * printed scene, saved keys and live singletons such as GameplayController.instance. Drag
 * coordinates are world positions: card slots sit on y -3 at x -5, -3, -1 and 1, and the fight
 * zone at (-6, 2).
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a feature of the game, as a user plays it.
public class FeatureTests
{
    [Fact]
    public void LoadingFillsItsBarThenOpensGameplay()
    {
        // A bare Game rather than Play.Start, so the run begins in the Loading scene; after 0.6 s
        // the bar must be partway, neither empty nor full, and one more second reaches Gameplay.
        var game = new Game();
        Assert.InRange(Play.Fill(game.Do("wait 0.6", "show Loading"), "Fill"), 0.1f, 0.99f);
        Assert.Contains("[scene] Gameplay", game.Do("wait 1"));
        Assert.Contains("CardPoints", game.Do("show"));
    }

    [Fact]
    public void MergingTwoEqualCardsMakesANewBestCard()
    {
        Game game = Play.Start();
        // Blood starts at 9 so that the LifeText of 10/10 asserted below can only come from the
        // merge.
        GameplayController.instance.blood = 9;
        // Two level-0 cards sit in slots 0 and 1; dragging the one at x -5 onto the one at -3
        // merges them, and because level 1 is a new best the Skeleton effect shows first.
        Assert.Contains("Skeleton", game.Do("card 0 0", "card 0 1", "drag -5 -3 -3 -3", "show lvUpEffectCenter"));
        // A second later the effect is gone and the merged card, named after slot 1, sits at x -3
        // with level 1; the new best also raises the buy price, the groupCardMax key and the
        // BuyHero sprite.
        string shown = game.Do("wait 1", "show");
        Assert.Equal("1", Play.Text(shown, "Level"));
        Assert.Equal(-3, Play.X(shown, "1"));
        Assert.DoesNotContain("Skeleton", shown);
        Assert.Equal("10/10", Play.Text(shown, "LifeText"));
        Assert.Equal("200", Play.Text(shown, "BuyPrice"));
        Assert.Equal(2, PlayerPrefs.GetInt("groupCardMax"));
        Assert.Equal("heroCoinBuy_1", GameObject.Find("BuyHero").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void ACardMovesToAFreeSlot()
    {
        // A level-3 card dragged from slot 0 at x -5 to empty slot 2 at x -1 is renamed 2, and no
        // child line for slot 0 remains.
        string cards = Play.Start().Do("card 3 0", "drag -5 -3 -1 -3", "show CardList");
        Assert.Equal(-1, Play.X(cards, "2"));
        Assert.Equal("3", Play.Text(cards, "Level"));
        Assert.DoesNotMatch(@"^  0 \(", cards);
    }

    [Fact]
    public void ADropOnNothingOrOnAnUnequalCardSnapsBack()
    {
        // The first drag ends at (3, 3), over no slot, and the second lands on a card of another
        // level; both cards stay where they started and both still show a Level.
        string cards = Play.Start().Do("card 0 0", "card 1 1", "drag -5 -3 3 3", "drag -5 -3 -3 -3", "show CardList");
        Assert.Equal(-5, Play.X(cards, "0"));
        Assert.Equal(-3, Play.X(cards, "1"));
        Assert.Equal(2, Regex.Matches(cards, @" Level \(").Count);
    }

    [Fact]
    public void ACardOnTheFightZoneBecomesAHero()
    {
        // A normal card and card 100 dropped on the fight zone become Hero0 under Slot0 and
        // HeroVip0 under Slot1, leaving no card Level in the scene.
        string shown = Play.Start().Do("card 0 0", "card 100 1", "drag -5 -3 -6 2", "drag -3 -3 -6 2", "show");
        Assert.Matches(@"Slot0 \(.*\n +Hero0 \(", shown);
        Assert.Matches(@"Slot1 \(.*\n +HeroVip0 \(", shown);
        Assert.DoesNotContain(" Level (", shown);
        Assert.Equal("Heroes shoot the enemies in range", Play.Text(shown, "Hint3"));
    }

    [Fact]
    public void AHeroShootsAnEnemyInRangeWithTheTowerBonus()
    {
        // Key 20 is saved as 10, the tower level the comment below relies on.
        Game game = Play.Start(() => Play.Save(20, 10));
        // One arrow of 10 damage, +30% for tower level 10.
        game.Do("card 0 0", "drag -5 -3 -6 2", "enemy 3 0");
        // 10 plus 30% is 13, and 0.87 is one minus 0.13.
        Assert.Equal(0.87f, Play.FirstHit(game), 2);
    }

    [Fact]
    public void TheLuckyWheelPaidByATicketCreditsItsPrize()
    {
        // Key 11 holds one ticket, so spin 1 can pay with it.
        Game game = Play.Start(() => Play.Save(11, 1));
        // key[i] is the save key credited when segment i wins, and amount[i] the value it must
        // then hold.
        int[] key = { 1, 18, 15, 14, 19, 16 }, amount = { 20, 1, 60, 60, 1, 60 };
        string shown = game.Do("call Spin spin 1", "wait 8", "show");
        // The winning segment is read from the single digit after Won in the printed tree.
        int won = int.Parse(Regex.Match(shown, @"Won(\d)").Groups[1].Value);
        Assert.Equal("0", Play.Text(shown, "ticketNumber"));
        // Only the winner's key may be set, to its amount; an unset key reads 0 and is mapped to
        // -1 so it can never equal a real amount.
        for (int i = 0; i < 6; i++) Assert.Equal(i == won ? amount[i] : -1, Play.Saved(key[i]) == 0 ? -1 : Play.Saved(key[i]));
    }

    [Fact]
    public void TheHudShowsWhatTheGameSets()
    {
        // Keys 21, 24 and 18 feed the speed level, skill points and fire skill count read back
        // below.
        Game game = Play.Start(() => { Play.Save(21, 4); Play.Save(24, 2); Play.Save(18, 3); });
        // setWave with a second argument writes Wave2Text instead of waveText,
        // setUpgradeTowerButton with false shows the cost only on the disabled button, and
        // loadTimeItem takes a comma list whose last value lands in TimeText2.
        string shown = game.Do("call UIController setTime 30", "call UIController setStaticLevel 4 0.5", "call UIController setWave 3",
            "call UIController setWave 5 1", "call UIController setUpgradeTowerButton 200 false", "call UIController loadTimeItem 10,20,30",
            "call UIController setNotication Boss 1", "show");
        Assert.Equal("30", Play.Text(shown, "timeTurn"));
        Assert.Equal("+12%", Play.Text(shown, "speedAttackText"));
        Assert.Equal("Level: 4", Play.Text(shown, "SpeedLevel"));
        // setStaticLevel 4 prints Lv: 5, one above its argument, and 0.5 becomes the fill.
        Assert.Equal("Lv: 5", Play.Text(shown, "ExpLevelText"));
        Assert.Equal(0.5f, Play.Fill(shown, "ExpFill"));
        Assert.Equal("2", Play.Text(shown, "skillPointText"));
        Assert.Equal("3", Play.Text(shown, "fireSkillText"));
        Assert.Equal("Wave 3", Play.Text(shown, "waveText"));
        Assert.Equal("Wave 5", Play.Text(shown, "Wave2Text"));
        Assert.Contains("Boss (", shown);
        Assert.Equal("200", Play.Text(shown, "UpgradeFalseCost"));
        Assert.DoesNotContain("UpgradeCost", shown);
        Assert.Equal("30", Play.Text(shown, "TimeText2"));
        Assert.Equal("100", Play.Text(shown, "BuyPrice"));
        Assert.Equal("Boss", Play.Text(shown, "noticationText"));
        // The notice set with 1 disappears after a one-second wait.
        Assert.DoesNotContain("noticationPanel", game.Do("wait 1", "show"));
    }

    [Fact]
    public void SoundAndMusicTogglesAreStored()
    {
        Game game = Play.Start();
        // setSound and setMusic flip the stored flag rather than store their argument: keys 28 and
        // 29 go from unset to 1 here, meaning off.
        string off = game.Do("call UIController setSound 0", "call UIController setMusic 0", "show soundButton", "show musicButton");
        Assert.Equal(1, Play.Saved(28));
        Assert.Equal(1, Play.Saved(29));
        Assert.Contains("SoundOff", off);
        Assert.Contains("MusicOff", off);
        Assert.Contains("SoundOn", game.Do("call UIController setSound 0", "show soundButton"));
        Assert.Equal(0, Play.Saved(28));
        // Turning sound back on plays sounds[0] at once.
        Assert.True(SoundController.instance.sounds[0].isPlaying);
    }

    [Fact]
    public void GameOverShowsAndPublishesTheScore()
    {
        Game game = Play.Start();
        // dead true 120 3 reports score 120 and level 3, printed as Level: 4; rank then posts the
        // best score through the leaderboard bridge.
        string shown = game.Do("call UIController dead true 120 3", "show deadPanel", "call UIController rank");
        Assert.Equal("120", Play.Text(shown, "DeadScoreValue"));
        Assert.Equal("120", Play.Text(shown, "DeadBestValue"));
        Assert.Equal("Level: 4", Play.Text(shown, "DeadLevel"));
        // noThankButton is hidden at first and appears only after 3 seconds.
        Assert.DoesNotContain("noThankButton", shown);
        Assert.Contains("[bridge] leaderboard best 120", shown);
        // With no earlier best, 120 is stored as the new best in key 2.
        Assert.Equal(120, Play.Saved(2));
        Assert.False(GameplayController.instance.play);
        Assert.Contains("noThankButton", game.Do("wait 3", "show deadPanel"));
    }

    [Fact]
    public void RestartReloadsTheRunAndDWipesTheSave()
    {
        // Key 1 holds 50 gems and key 6 holds 4, so the restart can be seen to clear key 6 but
        // keep the gems.
        Game game = Play.Start(() => { Play.Save(1, 50); Play.Save(6, 4); });
        // R reloads through the Loading scene, and the run comes back with no cards.
        string restart = game.Do("card 0 0", "key R", "wait 1.5", "show CardList");
        Assert.Contains("[scene] Loading", restart);
        Assert.DoesNotContain(" Level (", restart);
        Assert.Equal(0, Play.Saved(6));
        Assert.Equal(1, PlayerPrefs.GetInt("dailyRestart"));
        Assert.Equal("50", Play.Text(game.Do("show Hud"), "diamondText"));
        // In a release build D must do nothing; the finally restores the debug flag so later tests
        // are unaffected.
        Debug.isDebugBuild = false;
        try { game.Do("key D"); } finally { Debug.isDebugBuild = true; }
        Assert.Equal(50, Play.Saved(1));
        // In a debug build D wipes the save, so the gem key no longer reads 50.
        game.Do("key D");
        Assert.Equal(-1, Play.Saved(1));
    }

    [Fact]
    public void PauseWhenTheAppLeavesPauseResumeAndDoubleSpeed()
    {
        Game game = Play.Start();
        // The pause command shows the pause panel, which stays up after resume and leaves play
        // off.
        Assert.Contains("pausePanel", game.Do("pause", "resume", "show pausePanel"));
        Assert.False(GameplayController.instance.play);
        // pause 0 stops play, so an enemy spawned at x 5 is still at 4.98 a second later.
        Assert.Equal(4.98f, Play.X(game.Do("enemy 5 0", "call UIController pause 0", "wait 1", "show Enemy"), "Enemy"), 2);
        // pause 1 resumes and x2Speed speeds time up, so the same second moves the enemy 2.06
        // units and shows the Speed2 icon.
        string fast = game.Do("call UIController pause 1", "call UIController x2Speed", "wait 1", "show");
        Assert.Equal(2.92f, Play.X(fast, "Enemy"), 2);
        Assert.Contains("Speed2", fast);
    }

    [Fact]
    public void TheShopOpensOnItsItemOrGemPage()
    {
        Game game = Play.Start();
        // The argument is the scrollbar position the item page opens at; only one page is shown at
        // a time.
        string items = game.Do("call UIController openShopItem 0.5", "show shopPanel");
        Assert.Contains("Items", items);
        Assert.DoesNotContain("Gems", items);
        Assert.Equal(0.5f, GameObject.Find("Scroll").GetComponent<Scrollbar>().value);
        string gems = game.Do("call UIController openShopDiamond", "show shopPanel");
        Assert.Contains("Gems", gems);
        Assert.DoesNotContain("Items", gems);
    }

    [Fact]
    public void SocialButtons()
    {
        // Both the SocialController and UIController entry points are called; each prints one
        // tagged line, and rank with no best reports 0.
        string said = Play.Start().Do("call SocialController OpenFacebookPage", "call SocialController OpenInstaPage", "call SocialController RateGame",
            "call SocialController ShareGame", "call UIController face", "call UIController insta", "call UIController rate",
            "call UIController restore", "call UIController rank", "show ratePanel");
        Assert.Contains("[url] https://www.facebook.com/", said);
        Assert.Contains("[url] https://www.instagram.com/", said);
        Assert.Contains("[url] http://play.google.com/store/apps/details?id=", said);
        Assert.Contains("[share] I'm playing this awesome game!", said);
        Assert.Contains("[bridge] facebook", said);
        Assert.Contains("[bridge] instagram", said);
        Assert.Contains("[bridge] restore purchases: none to restore", said);
        Assert.Contains("[bridge] leaderboard best 0", said);
        // ratePanel is not active after rate, and key 30 records that rate was called.
        Assert.Contains("no active object ratePanel", said);
        Assert.Equal(1, Play.Saved(30));
        // Sharing writes an image into the temporary cache; only its first four bytes are checked.
        byte[] png = File.ReadAllBytes(Path.Combine(Application.temporaryCachePath, "shared img.png"));
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png[..4]);
    }
}
