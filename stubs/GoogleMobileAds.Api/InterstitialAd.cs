// Stand-in for the ad network's interstitial (not the network): a load succeeds at once; Show prints, then opens and closes.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string mAdUnitId;
        private bool mLoaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId)
        {
            mAdUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            mLoaded = true;
            AdEvents.Raise(OnAdLoaded, this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return mLoaded;
        }

        /// <summary>Shows a loaded ad once: OnAdOpening, then OnAdClosed.</summary>
        public void Show()
        {
            if (!mLoaded)
            {
                return;
            }
            mLoaded = false;
            Console.WriteLine("Ad: interstitial " + mAdUnitId);
            AdEvents.Raise(OnAdOpening, this, EventArgs.Empty);
            AdEvents.Raise(OnAdClosed, this, EventArgs.Empty);
        }
    }
}
