// Stand-in for the ad network's banner (not the network): a load succeeds at once; showing and hiding print.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private readonly string mAdUnitId;
        private readonly AdSize mSize;
        private readonly AdPosition mPosition;

        public event EventHandler<EventArgs> OnAdLoaded;
        /// <summary>
        /// Never raised here, nor are the three events below; the network's banner raises them on
        /// failed loads and taps.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            mAdUnitId = adUnitId;
            mSize = adSize;
            mPosition = position;
        }

        public void LoadAd(AdRequest request)
        {
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            Console.WriteLine("Ad: banner " + mAdUnitId + " shown (" + mSize + ", " + mPosition + ")");
        }

        public void Hide()
        {
            Console.WriteLine("Ad: banner " + mAdUnitId + " hidden");
        }
    }
}
