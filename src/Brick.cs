using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A brick of the tower. Ground bricks fill the bottom of the view; custom colour bricks take the
/// complementary colour of their place in the palette.
/// </summary>
public class Brick : MainBrick
{
    public bool groundBrick;
    public bool customColorBrick;

    /// <summary>
    /// Fades the brick in from transparent over BrickManager.resizeDuration, then calls onShown.
    /// Only the alpha changes, so the brick's width is right while it appears.
    /// </summary>
    public void Show(Action onShown = null)
    {
        Color color = SpriteRenderer.color;
        float alpha = color.a;
        color.a = 0f;
        SpriteRenderer.color = color;

        SpriteRenderer.DOFade(alpha, BrickManager.Instance.resizeDuration).OnComplete(() =>
        {
            if (onShown != null)
            {
                onShown();
            }
        });
    }

    /// <summary>
    /// Collects the waiting tower coins resting on this brick (in the row above it, not the coin
    /// of the next brick higher up) whose centre lies within its width.
    /// </summary>
    public void CollectCoins()
    {
        List<PoolObject> coins = BrickManager.Instance.coinPool.ActiveObjects;
        float halfWidth = transform.localScale.x * 0.5f;

        for (int i = 0; i < coins.Count; i++)
        {
            Coin coin = coins[i].GetComponent<Coin>();
            Vector3 position = coin.transform.position;
            float above = position.y - transform.position.y;
            if (coin.Waiting && above > 0f && above < BrickManager.Instance.brickHeight * 1.5f && Mathf.Abs(position.x - transform.position.x) <= halfWidth)
            {
                coin.Collect();
            }
        }
    }
}
