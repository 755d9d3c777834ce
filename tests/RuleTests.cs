/*
 * Checks the edge rules behind the features with the same Game and Play helpers: refused merges
 * and full hero slots, arrow damage, slowing, splash, misses and hero lifetime, how a wheel spin
 * is paid for, and the gem balance, best score and sound flags. Several tests change
 * GameplayController.instance fields directly before issuing commands, so those values hold for
 * the rest of that run.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The rules, branches and refusals that the features rest on.
public class CardRules
{
    [Fact]
    public void AMergeIntoLevel15IsRefusedAndOneBelowTheBestShowsAtOnce()
    {
        Game game = Play.Start();
        // Two level-14 cards may not merge: both still show 14 and the dragged one returns to x
        // -5.
        string refused = game.Do("card 14 0", "card 14 1", "drag -5 -3 -3 -3", "show CardList");
        Assert.Equal(2, Regex.Matches(refused, "\"14\"").Count);
        Assert.Equal(-5, Play.X(refused, "0"));
        // With cardMax 5 a merge into level 1 is no new best, so the card appears at once in slot
        // 3 with no Skeleton effect and cardMax stays 5.
        GameplayController.instance.cardMax = 5;
        string atOnce = game.Do("card 0 2", "card 0 3", "drag -1 -3 1 -3", "show CardList", "show lvUpEffectCenter");
        Assert.Matches(@"3 \(1, -3\)\n +Level \(1, -3\) ""1""", atOnce);
        Assert.DoesNotContain("Skeleton", atOnce);
        Assert.Equal(5, GameplayController.instance.cardMax);
    }

    [Fact]
    public void ACardGoesBackWhenEveryHeroSlotIsTaken()
    {
        Game game = Play.Start();
        // Three cards fill the hero slots; the fourth, dragged from x 1, goes back to slot 3.
        game.Do("card 0 0", "card 1 1", "card 2 2", "card 0 3", "drag -5 -3 -6 2", "drag -3 -3 -6 2", "drag -1 -3 -6 2", "drag 1 -3 -6 2");
        Assert.Equal(1, Play.X(game.Do("show CardList"), "3"));
        Assert.Equal(3, Regex.Matches(game.Do("show transformHeroList"), @"Hero\d \(").Count);
    }
}

public class ArrowRules
{
    [Fact]
    public void ASlowingArrowSlowsTheEnemyFor3Seconds()
    {
        Game game = Play.Start();
        game.Do("card 1 0", "drag -5 -3 -6 2", "enemy 3 0");
        Assert.Equal(0.86f, Play.FirstHit(game), 2);
        // The enemy's position is sampled before and after one second to measure its slowed speed.
        float x = Play.X(game.Do("show Enemy"), "Enemy");
        // 0.7 - 0.03 a level.
        Assert.Equal(0.67f, x - Play.X(game.Do("wait 1", "show Enemy"), "Enemy"), 2);
    }

    [Fact]
    public void AnExplodingArrowHurtsEveryEnemyNearby()
    {
        Game game = Play.Start();
        // Two enemies 0.6 apart, both near enough to the blast.
        game.Do("card 2 0", "drag -5 -3 -6 2", "enemy 3 0", "enemy 3.6 0");
        // FirstHit only waits for the impact here; the check below counts life bars at 0.93, one
        // per enemy.
        Play.FirstHit(game);
        // 40% of 18, plus 1% a level.
        Assert.Equal(2, Regex.Matches(game.Do("show"), "BloodBar .* fill 0.93").Count);
    }

    [Fact]
    public void AVipArrowsSplashGrows1PercentAStageLevel()
    {
        Game game = Play.Start();
        // The splash scales with stage level, so it is raised to 30 before the VIP card is played.
        GameplayController.instance.level.level = 30;
        game.Do("card 100 0", "drag -5 -3 -6 2", "enemy 3 0");
        // 70% of 60 at stage level 30.
        Assert.Equal(0.58f, Play.FirstHit(game), 2);
    }

    [Fact]
    public void AnArrowThatMissesLiesOnTheGroundThenReturnsToThePool()
    {
        Game game = Play.Start();
        // The level-14 arrow misses; after 4 s the enemy is gone and the arrow lies near y -1.
        string shown = game.Do("card 14 0", "drag -5 -3 -6 2", "enemy 3 0", "wait 4", "show");
        Assert.DoesNotContain("Enemy (", shown);
        Assert.InRange(Play.Y(shown, "Arrow14"), -1.2f, -0.8f);
        // Pool child 14 holds level-14 arrows; its count is taken while the missed one is still
        // out.
        Transform pool = GameplayController.instance.listBulletTranform.GetChild(14);
        int arrows = pool.childCount;
        Assert.DoesNotContain("Arrow14", game.Do("wait 3", "show listBulletTranform"));
        // Another shot must leave the pool count as it was, so no new arrow objects are added.
        game.Do("enemy 3 0", "wait 3");
        Assert.Equal(arrows, pool.childCount);
    }

    [Fact]
    public void AHeroIsGoneAfterItsShots()
    {
        Game game = Play.Start();
        // Two enemies keep the hero shooting; it is still there at 9 s and gone by 12 s.
        Assert.Contains("Hero0", game.Do("card 0 0", "drag -5 -3 -6 2", "enemy 3 0", "enemy 6 0", "wait 9", "show transformHeroList"));
        Assert.DoesNotContain("Hero0", game.Do("wait 3", "show transformHeroList"));
    }
}

public class WheelRules
{
    [Fact]
    public void AnAdSpinCostsNothingAndCountsTheVideo()
    {
        Game game = Play.Start();
        // spin 0 is the ad spin; it counts one daily video and one daily spin.
        Assert.Contains("Won", game.Do("call Spin spin 0", "wait 8", "show spinReward"));
        Assert.Equal(1, PlayerPrefs.GetInt("dailyVideo"));
        Assert.Equal(1, PlayerPrefs.GetInt("dailySpin"));
    }

    [Fact]
    public void GemsPayForASpin()
    {
        // Exactly 10 gems cover spin 2, leaving 0 and opening no shop.
        Game game = Play.Start(() => Play.Save(1, 10));
        Assert.DoesNotContain("shopPanel", game.Do("call Spin spin 2", "show"));
        Assert.Equal(0, Play.Saved(1));
    }

    [Fact]
    public void TheShopOpensWhenTicketsOrGemsAreShort()
    {
        // With 5 gems and no tickets, spin 1 opens the item page and spin 2 the gem page, and
        // nothing is spent or counted.
        Game game = Play.Start(() => Play.Save(1, 5));
        Assert.Contains("Items (", game.Do("call Spin spin 1", "show shopPanel"));
        Assert.Contains("Gems (", game.Do("call Spin spin 2", "show shopPanel"));
        Assert.Equal(5, Play.Saved(1));
        Assert.Equal(0, PlayerPrefs.GetInt("dailySpin"));
    }
}

public class SaveRules
{
    [Fact]
    public void SetDiamondRefusesABalanceBelowZero()
    {
        Game game = Play.Start(() => Play.Save(1, 3));
        // setDiamond adds its argument and returns false when the result would be below zero;
        // reaching exactly zero is allowed and updates the Hud.
        Assert.False(SaveGame.instance.setDiamond(-5));
        Assert.Equal(3, Play.Saved(1));
        Assert.True(SaveGame.instance.setDiamond(-3));
        Assert.Equal("0", Play.Text(game.Do("show Hud"), "diamondText"));
    }

    [Fact]
    public void ALowerScoreKeepsTheBestAndTheSharePanelShowsBoth()
    {
        // A stored best of 200 outranks the score of 120, so key 2 keeps 200.
        Game game = Play.Start(() => Play.Save(2, 200));
        string shown = game.Do("call UIController dead true 120 3", "call UIController share", "show sharePanel");
        Assert.Equal(200, Play.Saved(2));
        Assert.Equal("120", Play.Text(shown, "ShareScoreText"));
        Assert.Equal("200", Play.Text(shown, "ShareBestText"));
        Assert.Contains("[bridge] share game", shown);
    }

    [Fact]
    public void EffectsFollowTheMusicFlagAndTheIconsTheStoredFlags()
    {
        // Keys 28 and 29 set to 1 start the run with sound and music off.
        Game game = Play.Start(() => { Play.Save(28, 1); Play.Save(29, 1); });
        string icons = game.Do("show soundButton", "show musicButton", "call UIController buttonSound");
        Assert.Contains("SoundOff", icons);
        Assert.Contains("MusicOff", icons);
        // buttonSound plays musics[2] only when the music flag is on, whatever the sound flag,
        // which stays off here.
        Assert.False(SoundController.instance.musics[2].isPlaying);
        game.Do("call UIController setMusic 0", "call UIController buttonSound");
        Assert.True(SoundController.instance.musics[2].isPlaying);
    }
}
