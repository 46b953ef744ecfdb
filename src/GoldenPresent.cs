/*
 * Makes a present object that starts hopping once it touches something tagged "PresentCollector".
 * A coroutine applies random upward pushes and spins at random intervals. The coroutine handle
 * doubles as a flag that blocks further starts until the present is shown or hidden again. Tapping
 * it stops the hopping and plays a rewarded video.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoldenPresent : MonoBehaviour {
    public JumpInJumpOut jumpInJumpOut;
    public GoolgeRewardedVideo rewardedVideo;
    public Rigidbody2D rigidBody2D;
    Coroutine jumpingRoutine;

    public float jumpingStrength = 2f;
    public RangeFloat jumpIntervalRange = new RangeFloat(0.5f, 1f, false);
    IEnumerator Jumper() {
        while(true) {
            // Force is scaled by mass, so the hop does not depend on the body's weight. With
            // strength 2 and the draws (0.1, 0.5), the force is (0.2, 1.0) times mass.
            rigidBody2D.AddForce(new Vector2(Random.Range(-0.2f, 0.2f), Random.Range(0.1f, 1f)) * jumpingStrength * rigidBody2D.mass);
            rigidBody2D.AddTorque(Random.Range(-0.2f, 0.2f), ForceMode2D.Impulse);
            yield return new WaitForSeconds(jumpIntervalRange.Random());
        }
    }
    public void ShowGoldenPresent() {
        // Clearing the handle lets the next collision start hopping again.
        jumpingRoutine = null;
        gameObject.SetActive(true);
    }

    public void HideGoldenPresent() {
        jumpingRoutine = null;
        gameObject.SetActive(false);
    }

    public void ShowRewardedVideo() {
        if(jumpingRoutine != null)
            StopCoroutine(jumpingRoutine);
        jumpInJumpOut.displayTime = 0f;
        rewardedVideo.SetActive(true);
        rewardedVideo.ShowRewardedVideo();
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        // Starts at most one hopping coroutine per show, however many collisions follow.
        if(collision.gameObject.tag == "PresentCollector" && jumpingRoutine == null) {
            jumpingRoutine = StartCoroutine(Jumper());
        }
    }
}
