/*
 * A shop entry that shows its coin amount and, when bought or rewarded, reports to
 * onPurchaseCompletedEvent and throws coinsToSpawn pooled coins out from its position, one per
 * frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using System.Collections;

public class ShopItem : MonoBehaviour
{
	[System.Serializable]
	public class OnPurchaseCompletedEvent : UnityEvent<Product, ShopItem> { }

	public TextMeshProUGUI priceText;

	public float coinAnimationDelay;

	public OnPurchaseCompletedEvent onPurchaseCompletedEvent;

	public ShopItemUseages shopItemUsage;
	public bool showSign = true;

	public int coinsToSpawn = 50;
	public int receiveCoinAmount = 80;
	public RangeFloat spawnCoinsPitchRange = new RangeFloat(1, 1, false);

	public void Awake()
	{
		if (priceText != null)
		{
			string amountText = string.Empty;

			if (showSign)
			{
				// A positive amount gets a plus, so 80 shows as "+80"; a negative one keeps its own minus.
				amountText = receiveCoinAmount > 0 ? "+" : string.Empty;
			}

			amountText += (receiveCoinAmount).ToString();

			priceText.SetText(amountText);
		}
	}

	public void Purchased(Product product)
	{
		StartCoroutine(PurchasedRoutine());

		// The event fires before any coin appears, because every coin is spawned after at least
		// one yield.
		onPurchaseCompletedEvent.Invoke(product, this);
	}

	public void Reward()
	{
		StartCoroutine(PurchasedRoutine());

		// A reward has no store product, so listeners receive null for it.
		onPurchaseCompletedEvent.Invoke(null, this);
	}

	IEnumerator PurchasedRoutine()
	{
		if (coinAnimationDelay > 0)
		{
			yield return new WaitForSeconds(coinAnimationDelay);
		}

		// The count is copied when spawning starts, so zeroing coinsToSpawn afterwards does not
		// cut the run short.
		int coinCount = coinsToSpawn;

		for (int i = 0; i < coinCount; i++)
		{
			yield return null;

			BrickManager.Instance.dispenceSounds
				.Random()
				.Play(
				BrickManager.Instance.dispenseSoundsVolumehRange.Random(),
				BrickManager.Instance.dispenseSoundsPitchRange.Random(0.1f));

			PoolObject coinObject = BrickManager.Instance.coinPool.Pop(true);
			coinObject.transform.localScale = Vector3.one;
			coinObject.transform.position = transform.position;
			Coin coin = coinObject.GetComponent<Coin>();
			coin.SetFree(free: false, autoRotateAndScale: false, fakeCoin: true,
						interactionLayerToBe: 14);

			// x lies in [-0.5, 0.5] and y in [-1, 0], scaled by 300 to 700, so coins fly sideways
			// and down: (0.2, -0.5) times 500 gives (100, -250).
			Vector2 force = new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(-1f, 0)) * Random.Range(300f, 700f);

			coin.RigidBody2D.AddForce(force);
		}
	}


}
