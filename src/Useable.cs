/*
 * A shop entry bought with coins through a button. Initialize binds the button to Purchase, adds
 * drag listeners so clicks during a scroll drag are ignored, and resets the price and labels.
 * Purchase spends the price through the coin attractor, counts the purchase, multiplies the price
 * by priceMultiplicator, shows a random message and sends an analytics event. Unlockable entries
 * are paid for once, and afterwards fire onPurchased and show a message without charging.
 * AvaliableCoins makes the button interactable from the coins on hand, the unlock state and the
 * stack limit.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Useable : UniqueIDItem
{
    [Header("Useable")]
    public Button button;
    public bool buttonForceDisabled;
    public GameObject notPurchaseableOverlay;
    public bool customControlledPurchase = false;

    public bool unlockeable = false;

    /// <summary>
    /// 0 means no stack limit. Otherwise AvaliableCoins disables purchase once mStackCount reaches
    /// this value.
    /// </summary>
    public int maxStackCount = 0;

    public int BuyCount { get { return mBuyCount; } }
    public int StackCount { get { return mStackCount; } }
    /// <summary>
    /// A zero price counts as unlocked before any purchase, but only for unlockable entries.
    /// </summary>
    public bool Unlocked { get { return unlockeable && (mBuyCount > 0 || price == 0); } }

    public UnityEvent onPurchased;
    public UnityEvent onUnlocked;

    public TextMeshProUGUI priceText;
    public TextMeshProUGUI buyCounterText;
    public TextMeshProUGUI stillAvaliableText;

    public AudioClip clickSound;

    /// <summary>
    /// Factor applied to the price after each paid purchase; the result is passed through
    /// ToNextInt.
    /// </summary>
    public float priceMultiplicator = 1f;

    [Space]
    public int startPrice = 20;
    public int price = 20;

    /// <summary>
    /// Each occurrence of placeholderText in a message is replaced with replacementText.
    /// </summary>
    public string placeholderText = "#";
    public string replacementText = string.Empty;

    public string[] buyMessages;
    public string[] notAvaliableMessages;

    int mBuyCount;
    int mStackCount;
    EventTrigger mEventTrigger = null;
    /// <summary>
    /// Set by the Drag trigger and cleared by the EndDrag trigger. While it is set, Purchase
    /// ignores clicks.
    /// </summary>
    bool mDragging = false;
    public bool compensateClickOnDrag = true;

    protected override void Start()
    {
        base.Start();

        // In edit mode only the ID is assigned. Wiring the button and registering with
        // BrickManager happen only in play mode.
        if (Application.isPlaying)
        {
            Initialize();

            BrickManager.Instance.RegisterUseable(this);
        }
    }

    /// <summary>
    /// Resets the stack count and price but not mBuyCount, so the unlocked state and the buy
    /// counter label are kept.
    /// </summary>
    public void ResetToStartPrice()
    {
        mStackCount = 0;
        price = startPrice;
        priceText.text = price.ToString();

        if (stillAvaliableText != null)
        {
            stillAvaliableText.SetText((maxStackCount - mStackCount).ToString());
        }
    }

    public void Initialize(int buyCount = -1)
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }

        if (button != null && !customControlledPurchase)
        {
            // Removing the listener first stops repeated Initialize calls from adding Purchase
            // twice.
            button.onClick.RemoveListener(Purchase);
            button.onClick.AddListener(Purchase);
        }

        if(compensateClickOnDrag && button != null)
        {
            mEventTrigger = button.GetComponent<EventTrigger>();
            if (mEventTrigger == null)
            {
                mEventTrigger = button.gameObject.AddComponent<EventTrigger>();
            }

            EventTrigger.Entry entryEndDrag = new EventTrigger.Entry();
            entryEndDrag.eventID = EventTriggerType.EndDrag;
            entryEndDrag.callback.AddListener((x) => { mDragging = false; });
            if(!mEventTrigger.triggers.Contains(entryEndDrag))
                mEventTrigger.triggers.Add(entryEndDrag);

            EventTrigger.Entry entryDrag = new EventTrigger.Entry();
            entryDrag.eventID = EventTriggerType.Drag;
            entryDrag.callback.AddListener((x) => 
            {
                mDragging = true; 
            });
            if (!mEventTrigger.triggers.Contains(entryDrag))
                mEventTrigger.triggers.Add(entryDrag);

        }

        // Price restarts at startPrice regardless of mBuyCount, so a restored buy count does not
        // raise it.
        price = startPrice;

        if (priceText != null)
        {
            priceText.text = price.ToString();
        }

        if (buyCounterText != null)
        {
            buyCounterText.text = mBuyCount.ToString();
        }

        if (stillAvaliableText != null)
        {
            // Shows how many stack purchases remain: maxStackCount 5 and mStackCount 2 display 3.
            stillAvaliableText.SetText((maxStackCount - mStackCount).ToString());
        }
    }

    public void SetPrice(int price)
    {
        this.price = price;
        priceText.text = price.ToString();
    }

    /// <summary>
    /// Like ShowMessage, but draws from notAvaliableMessages with customReplacementText in place of
    /// the placeholder. The current message is hidden before the new text is set and shown.
    /// </summary>
    public void ShowNotAvaliableText(string customReplacementText = "")
    {
        replacementText = customReplacementText;
        JumpInJumpOut jump = BrickManager.Instance.messageJumpInJumpOut;
        jump.Hide(() => 
        {
            Debug.Log("change text");

            string message = notAvaliableMessages.Random();
            // If no message is returned, the message stays hidden after Hide.
            if (message != null)
            {
                message = message.Replace(placeholderText, replacementText);
                BrickManager.Instance.messageText.text = message;

                jump.Show();
            }
        });
    }

    /// <summary>
    /// Entry point for customControlledPurchase entries, which Initialize leaves unbound. It sets
    /// replacementText so the buy message uses it, and Purchase still refuses a non-interactable
    /// button.
    /// </summary>
    public void PurchaseCustomized(string customReplacementText = "", bool checkForInteractable = true)
    {
        if (checkForInteractable && button != null && !button.interactable)
        {
            return;
        }

        replacementText = customReplacementText;
        Purchase();
    }

    void Purchase()
    {
        // Clicks during a drag or on a disabled button are dropped before any sound, charge or
        // analytics event.
        if ((compensateClickOnDrag && mDragging) || (button != null && !button.interactable))
        {
            return;
        }

        AudioPoolHelper.Play(clickSound, 1f, 1f);

        // An unlocked entry is never charged again; it only repeats the purchase effects.
        if (unlockeable && mBuyCount >= 1)
        {
            onPurchased.Invoke();
            ShowMessage();
        }
        else if(BrickManager.Instance.coinAttractor.UseScoins(price, () => 
        {
            mBuyCount++;
            mStackCount++;
        }))
        {
            if (buyCounterText != null)
            {
                buyCounterText.text = mBuyCount.ToString();
            }

            if (stillAvaliableText != null)
            {
                stillAvaliableText.SetText((maxStackCount - mStackCount).ToString());
            }

            // Example: price 20 with multiplier 1.5 gives 30.0 before ToNextInt. The new value is
            // what the next purchase costs.
            price = (price * priceMultiplicator).ToNextInt();

            priceText.text = price.ToString();

            ShowMessage();

            onPurchased.Invoke();
            // mBuyCount equal to 1 marks the first paid purchase, so onUnlocked fires only on that
            // purchase.
            if (unlockeable && mBuyCount == 1)
            {
                onUnlocked.Invoke();
            }
        }

        {
            // Sent on every call that passes the drag and interactable check, including failed
            // coin spends and free uses of an unlocked entry.
            string type = "UseUseable";

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("playerID", CloudOnce.Cloud.PlayerID);
            parameters.Add("coins", CoinAttractor.Instance.Coins);
            parameters.Add("adFreeVersion", CloudOnce.CloudVariables.AdFreeVersion);
            parameters.Add("gameTime", Time.time);
            parameters.Add("best", BrickManager.Instance.yourBestMarkerLine.Score);
            parameters.Add("current", BrickManager.Instance.lastAttemptMarkerLine.Score);
            parameters.Add("uniqueID", ID);
            // Recorded after the update, so this is already the next purchase's price.
            parameters.Add("price", price);
            parameters.Add("buyCount", mBuyCount);
            parameters.Add("currentStackCount", mStackCount);
            UnityEngine.Analytics.Analytics.CustomEvent(type, parameters);
        }
    }

    /// <summary>
    /// Hides the current message, then in the Hide callback sets a random buy message with the
    /// placeholder replaced and shows it again.
    /// </summary>
    void ShowMessage()
    {
        JumpInJumpOut jump = BrickManager.Instance.messageJumpInJumpOut;
        jump.Hide(() =>
        {
            string message = buyMessages.Random();
            if (message != null)
            {
                message = message.Replace(placeholderText, replacementText);
                BrickManager.Instance.messageText.text = message;

                jump.Show();
            }
        });
    }

    /// <summary>
    /// Restores a saved count without charging. For unlockable entries, onUnlocked fires on each
    /// call with a positive count. mStackCount and price are left unchanged.
    /// </summary>
    public void SetBuyCount(int value)
    {
        mBuyCount = value;
        if (unlockeable && mBuyCount > 0)
        {
            onUnlocked.Invoke();
        }
        if (buyCounterText != null)
        {
            buyCounterText.text = mBuyCount.ToString();
        }
    }

    public void SetPurchaseable(bool value)
    {
        button.interactable = value;
        if (notPurchaseableOverlay != null)
        {
            // The overlay is shown exactly when the button is not interactable.
            notPurchaseableOverlay.SetActive(!value);
        }
    }

    public void AvaliableCoins(int coins)
    {
        // Example: with price 20, coins 25, maxStackCount 3 and mStackCount 3 the result is false
        // because the stack is full; with mStackCount 2 it is true.
        SetPurchaseable(!buttonForceDisabled && ((coins >= price || (unlockeable && mBuyCount >= 1)) && (maxStackCount == 0 || maxStackCount > mStackCount)));
    }
}
