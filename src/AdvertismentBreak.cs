/*
 * Shows a break panel, waits advertismentDelay seconds, runs the interstitial ad routine and hides
 * the panel only after that routine finishes, each step waiting for the previous one to complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvertismentBreak : MonoBehaviour
{
    public JumpInJumpOut jumpInJumpOut;
    public GoogleInterstitial googleIntersitial;
    public float advertismentDelay = 1f;

    public void Show()
    {
        StartCoroutine(ShowRoutine());
    }

    public void Hide()
    {
        jumpInJumpOut.Hide();
    }

    public IEnumerator ShowRoutine()
    {
        yield return jumpInJumpOut.ShowRoutine(null);

        //text display
        yield return new WaitForSeconds(advertismentDelay);

        yield return googleIntersitial.ShowInterstitialRoutine();

        Hide();
    }
}
