// Stand-in for the cloud library's achievement (not the library): unlock state and progress kept in the local cloud file.
using System;
using System.Globalization;

namespace CloudOnce.Internal
{
    /// <summary>
    /// Progress is a percentage (0 to 100); reaching 100 unlocks. The state is stored under
    /// "achievement.ID" as "unlocked;progress". Callbacks answer at once with a successful request.
    /// </summary>
    public class UnifiedAchievement
    {
        private readonly string mId;

        public UnifiedAchievement(string id)
        {
            mId = id;
        }

        public string ID
        {
            get { return mId; }
        }

        public bool IsUnlocked
        {
            get { return ReadState(out double progress); }
        }

        internal double Progress
        {
            get { ReadState(out double progress); return progress; }
        }

        public void Unlock(Action<CloudRequestResult<bool>> onComplete = null)
        {
            if (!IsUnlocked)
            {
                WriteState(true, 100d);
                Console.WriteLine("Achievement unlocked: " + mId);
            }
            Answer(onComplete);
        }

        /// <summary>Sets the progress to current / target (it never goes down); at the target it unlocks.</summary>
        public void Increment(double current, double target, Action<CloudRequestResult<bool>> onComplete = null)
        {
            double progress = Math.Min(100d, current / target * 100d);
            if (!IsUnlocked && progress > Progress)
            {
                WriteState(progress >= 100d, progress);
                if (progress >= 100d)
                {
                    Console.WriteLine("Achievement unlocked: " + mId);
                }
            }
            Answer(onComplete);
        }

        /// <summary>Resets the progress; an unlocked achievement stays unlocked.</summary>
        public void ResetLocalState()
        {
            WriteState(IsUnlocked, 0d);
        }

        public void UpdateData(bool isUnlocked, double progress, bool isHidden)
        {
            WriteState(isUnlocked, progress);
        }

        private static void Answer(Action<CloudRequestResult<bool>> onComplete)
        {
            if (onComplete != null)
            {
                onComplete(new CloudRequestResult<bool>(true));
            }
        }

        private bool ReadState(out double progress)
        {
            progress = 0d;
            string state = LocalCloud.Get("achievement." + mId);
            if (state == null)
            {
                return false;
            }
            string[] parts = state.Split(';');
            progress = double.Parse(parts[1], CultureInfo.InvariantCulture);
            return parts[0] == "1";
        }

        private void WriteState(bool unlocked, double progress)
        {
            LocalCloud.Set("achievement." + mId,
                (unlocked ? "1;" : "0;") + progress.ToString(CultureInfo.InvariantCulture), true);
        }
    }
}
