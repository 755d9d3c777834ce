// Stand-in for the publisher's SDK (LormeTix.Bridge.BridgeController): ads, leaderboard, rate, share and
// purchases. Plain: the rewarded ad counts as watched, the leaderboard keeps the best published score,
// and nothing was ever paid, so a restore restores nothing. Each call prints what it did.
using System;
using UnityEngine.Events;

namespace LormeTix.Bridge
{
    public class BridgeController
    {
        public static BridgeController instance = new BridgeController();
        int bestScore;

        public bool ShowRewardedAd(UnityEvent onRewarded, UnityEvent onFailed)
        {
            Console.WriteLine("[bridge] rewarded ad watched");
            onRewarded?.Invoke();
            return true;
        }
        public void PublishHighScore(int score)
        {
            bestScore = Math.Max(bestScore, score);
            Console.WriteLine("[bridge] score " + score + " published");
        }
        public void ShowLeaderBoard() => Console.WriteLine("[bridge] leaderboard best " + bestScore);
        public void RateGame(UnityEvent onRated) => Done("rate", onRated);
        public void ShareGame(UnityEvent onShared) => Done("share game", onShared);
        public void ShowFacebook(UnityEvent onShown) => Done("facebook", onShown);
        public void ShowInstagram(UnityEvent onShown) => Done("instagram", onShown);
        public void RestorePurchase() => Console.WriteLine("[bridge] restore purchases: none to restore");

        static void Done(string what, UnityEvent callback)
        {
            Console.WriteLine("[bridge] " + what);
            callback?.Invoke();
        }
    }
}
