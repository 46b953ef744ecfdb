/*
 * Drives the shop panel: Show and Hide animate it through shopJumpInJumpOut and register Hide with
 * MenuExit, while ShowPrices staggers the entrance of the child JumpInJumpOut components cached in
 * Awake. The other public methods are callbacks for completed offers: each hides the price, and
 * the paid offers also show check icons and disable their buttons, while the free offers have
 * their coin rewards zeroed. Buying the daily coin package reveals a doubling offer unless that
 * one is already owned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using TMPro;
using CloudOnce;

public class Shop : MonoBehaviour
{
	public JumpInJumpOut shopJumpInJumpOut;

	public ScrollRect shopScrollRect;

	[Header("Anti Ad")]
	public List<GameObject> noAdOffer;
	public List<GameObject> noAdCheckIcon;
	public List<GameObject> noAdIcon;
	public List<GameObject> noAdPrice;
	public List<Button> noAdButtons;
	public Useable noAdUseable;

	[Header("Twitter")]
	public GameObject twitterPrice;
	public ShopItem twitterShopItem;

	[Header("RateApp")]
	public GameObject rateAppPrice;
	public ShopItem rateAppShopItem;

	[Header("Install another game")]
	public GameObject installOtherAppPrice;
	public ShopItem installOtherAppShopItem;

	public Image appLogoImage;
	public TextMeshProUGUI appNameText;

	[Header("DailyCoinPackages")]
	public Useable dailyCoinPackageUseable;
	public List<GameObject> dailyCoinPackageOffer;
	public List<GameObject> dailyCoinPackagePrice;
	public List<Button> dailyCoinPackageButton;
	public List<Image> dailyCoinPackageCheckIcon;

	public GameObject dailyCoinPackageX2Offer;
	public JumpInJumpOut dailyCoinPackageX2JumpInJumpOut;
	public GameObject dailyCoinPackageX2Price;
	public Button dailyCoinPackageX2Button;
	public Image dailyCoinPackageX2CheckIcon;

	JumpInJumpOut[] jumpInJumpOuts;

	public float showPricesTimeInterval = 0.1f;

	void Awake()
	{
		// Caching runs before the X2 offer is deactivated, so its JumpInJumpOut, if a child, is
		// included; children already inactive here are skipped, as includeInactive is not passed.
		jumpInJumpOuts =
			GetComponentsInChildren<JumpInJumpOut>();
		dailyCoinPackageX2Offer.SetActive(false);
	}

	public void Show()
	{
		BrickManager.Instance.clickSound.Play(1, 1);
		// A random other app fills the install offer's logo and name each time the shop opens.
		var randomApp = OtherApps.Instance.GetRandomAppInfo();

		appLogoImage.sprite = randomApp.sprite;

		if (appNameText != null)
		{
			appNameText.SetText(
				"Install my " + randomApp.appType.ToString() + " " + randomApp.name);
		}

		// Hide is passed as the same method group here and in Hide, so the unregister there
		// removes this registration.
		MenuExit.Instance.RegisterMenuAction(Hide);
		shopJumpInJumpOut.Show();
	}

	public void Hide()
	{
		BrickManager.Instance.clickSound.Play(1, 1);
		MenuExit.Instance.UnregisterMenuAction(Hide);
		shopJumpInJumpOut.Hide();
	}

	public void ShowPrices()
	{
		StartCoroutine(ShowPricesRoutine());
	}

	public void SetScrollRectActive(bool active)
	{
		shopScrollRect.enabled = active;
	}

	public void HidePrices()
	{
		for (int i = 0; i < jumpInJumpOuts.Length; i++)
		{
			jumpInJumpOuts[i].Hide();
		}
	}

	IEnumerator ShowPricesRoutine()
	{
		for (int i = 0; i < jumpInJumpOuts.Length; i++)
		{
			jumpInJumpOuts[i].Show();
			// Each item starts showPricesTimeInterval after the previous one: with 10 items and
			// 0.1 s the last starts 0.9 s after the first.
			yield return new WaitForSeconds(showPricesTimeInterval);
		}
	}

	public void AdFreeBuyed()
	{
		if (noAdOffer.Count > 1)
		{
			// The first offer object is kept; from index 1 on they are hidden, and with one or no
			// entries nothing is.
			for (int i = 1; i < noAdOffer.Count; i++)
			{
				noAdOffer[i].SetActive(false);
			}
		}

		for (int i = 0; i < noAdCheckIcon.Count; i++)
		{
			noAdCheckIcon[i].SetActive(true);
		}

		for (int i = 0; i < noAdPrice.Count; i++)
		{
			noAdPrice[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < noAdIcon.Count; i++)
		{
			noAdIcon[i].SetActive(false);
		}

		noAdUseable.buttonForceDisabled = true;
		for (int i = 0; i < noAdButtons.Count; i++)
		{
			noAdButtons[i].interactable = false;
		}

		// With ads removed, the game's ad-block button gives way to the shop button.
		Game.Instance.adBlockButton.SetActive(false);
		Game.Instance.shopButton.SetActive(true);
	}



	public void TwitterFollowed()
	{
		twitterPrice.gameObject.SetActive(false);
		// Zeroing coinsToSpawn makes any later Reward or Purchased call on this item spawn no
		// coins.
		twitterShopItem.coinsToSpawn = 0;
		twitterShopItem.receiveCoinAmount = 0;
	}

	public void AppRated()
	{
		rateAppPrice.gameObject.SetActive(false);
		rateAppShopItem.coinsToSpawn = 0;
		rateAppShopItem.receiveCoinAmount = 0;
	}

	public void InstalledAnotherGame()
	{
		installOtherAppPrice.gameObject.SetActive(false);
		installOtherAppShopItem.coinsToSpawn = 0;
		installOtherAppShopItem.receiveCoinAmount = 0;
	}

	public void DailyCoinPackageBuyed()
	{
		if (dailyCoinPackageOffer.Count > 1)
		{
			for (int i = 1; i < dailyCoinPackageOffer.Count; i++)
			{
				dailyCoinPackageOffer[i].SetActive(false);
			}
		}

		for (int i = 0; i < dailyCoinPackagePrice.Count; i++)
		{
			dailyCoinPackagePrice[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < dailyCoinPackageCheckIcon.Count; i++)
		{
			dailyCoinPackageCheckIcon[i].gameObject.SetActive(true);
		}

		dailyCoinPackageUseable.buttonForceDisabled = true;
		for (int i = 0; i < dailyCoinPackageButton.Count; i++)
		{
			dailyCoinPackageButton[i].interactable = false;
		}

		// The doubling offer is revealed and animated in only after the base package is bought and
		// only while it is not owned.
		if (!CloudVariables.DailyCoinPackageX2)
		{
			dailyCoinPackageX2Offer.SetActive(true);
			dailyCoinPackageX2Price.gameObject.SetActive(true);
			dailyCoinPackageX2JumpInJumpOut.Show();
		}
	}

	public void DailyCoinPackageX2Buyed()
	{
		// The offer is activated even if it was never revealed, so its check icon can show.
		dailyCoinPackageX2Offer.SetActive(true);
		dailyCoinPackageX2Price.gameObject.SetActive(false);
		dailyCoinPackageX2CheckIcon.gameObject.SetActive(true);
		dailyCoinPackageX2Button.interactable = false;
	}


}
