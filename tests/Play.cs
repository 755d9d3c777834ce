using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example as a user does: a new player, typed commands, and what `show` prints.
static class Play
{
    // A new player whose save holds what `save` writes before Loading opens Gameplay.
    public static Game Start(Action save = null)
    {
        var game = new Game();
        save?.Invoke();
        game.StartUp();
        return game;
    }
    public static string Do(this Game game, params string[] lines)
    {
        string output = string.Concat(lines.Select(game.Run));
        Assert.DoesNotContain("[exception]", output);
        return output;
    }
    public static int Saved(int key) => PlayerPrefs.GetInt(StaticVar.keySaveGame[key], -1);
    public static void Save(int key, int value) => PlayerPrefs.SetInt(StaticVar.keySaveGame[key], value);

    // The enemy's blood bar once the first arrow has hit it.
    public static float FirstHit(Game game)
    {
        for (int i = 0; i < 100; i++)
        {
            float fill = Fill(game.Do("wait 0.05", "show Enemy"), "BloodBar");
            if (fill < 1) return fill;
        }
        throw new Exception("no arrow hit the enemy");
    }

    // The text, the fill amount or the x of the first object of that name in `show`'s output.
    public static string Text(string shown, string name) => Line(shown, name).Groups[4].Value;
    public static float Fill(string shown, string name) => float.Parse(Line(shown, name).Groups[5].Value, CultureInfo.InvariantCulture);
    public static float X(string shown, string name) => float.Parse(Line(shown, name).Groups[2].Value, CultureInfo.InvariantCulture);
    public static float Y(string shown, string name) => float.Parse(Line(shown, name).Groups[3].Value, CultureInfo.InvariantCulture);
    static Match Line(string shown, string name)
    {
        Match m = Regex.Match(shown, @"^ *(" + name + @") \((-?[\d.]+), (-?[\d.]+)\)(?: ""([^""]*)"")?(?: fill ([\d.]+))?\r?$", RegexOptions.Multiline);
        Assert.True(m.Success, name + " is not shown in:\n" + shown);
        return m;
    }
}
