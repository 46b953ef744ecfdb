// Stand-in for the ad network's rewarded video (not the network): a load succeeds at once; Show prints and rewards.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd kInstance = new RewardBasedVideoAd();

        private string mAdUnitId;
        private bool mLoaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public static RewardBasedVideoAd Instance
        {
            get { return kInstance; }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            mAdUnitId = adUnitId;
            mLoaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return mLoaded;
        }

        /// <summary>Plays a loaded video once: OnAdOpening, OnAdStarted, OnAdRewarded, then OnAdClosed.</summary>
        public void Show()
        {
            if (!mLoaded)
            {
                return;
            }
            mLoaded = false;
            Console.WriteLine("Ad: rewarded video " + mAdUnitId);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            // Every show rewards here, with an empty Reward; the network rewards only a watched
            // video and gives its type and amount.
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
