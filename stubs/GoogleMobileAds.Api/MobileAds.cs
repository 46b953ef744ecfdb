// Stand-in for the ad network's setup and request types (not the network): initialize, requests, sizes, positions, event data.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Does nothing here, while the network's Initialize starts its SDK with the app id.
        /// </summary>
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        private readonly int mWidth;
        private readonly int mHeight;

        public AdSize(int width, int height)
        {
            mWidth = width;
            mHeight = height;
        }

        public override string ToString()
        {
            return mWidth + "x" + mHeight;
        }
    }

    public enum AdPosition
    {
    }

    public class Reward : EventArgs
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; }
    }
}
