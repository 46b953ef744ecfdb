// Stand-in for the ad network's interstitial (not the network): a load succeeds at once; Show prints, then opens and closes.
// As with the network's, an interstitial is shown once: a shown one loads no more.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string mAdUnitId;
        private bool mLoaded;
        private bool mShown;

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
            if (mShown)
            {
                return;
            }
            mLoaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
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
            mShown = true;
            Console.WriteLine("Ad: interstitial " + mAdUnitId);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Releases the ad; a stand-in holds nothing to release.</summary>
        public void Destroy()
        {
        }
    }
}
