// Stand-in for the Unity engine's UI controls (not the engine): Selectable, Button, Toggle and Dropdown react to pointer clicks.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private bool mInteractable = true;

        public bool interactable
        {
            get { return mInteractable; }
            set { mInteractable = value; }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// eventData is not read, so a click with any pointer button fires onClick; Unity's Button
        /// answers only the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool mIsOn;

        // Setting a new value raises onValueChanged.
        public bool isOn
        {
            get { return mIsOn; }
            set
            {
                if (mIsOn != value)
                {
                    mIsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Any pointer button flips the toggle here; Unity's Toggle ignores clicks that are not
        /// made with the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                isOn = !isOn;
            }
        }
    }

    // A click opens the list: a child "Dropdown List" with an object "Item N: text" per option; a click on an
    // item selects it and closes the list.
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [Serializable]
        public class OptionData
        {
            public string text { get; set; }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        private int mValue;
        private GameObject mList;

        // A new value is clamped to the options and raises onValueChanged.
        public int value
        {
            get { return mValue; }
            set
            {
                if (value == mValue || options.Count == 0)
                {
                    return;
                }
                mValue = Math.Max(0, Math.Min(value, options.Count - 1));
                onValueChanged.Invoke(mValue);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !interactable)
            {
                return;
            }
            if (mList != null)
            {
                Hide();
                return;
            }
            mList = new GameObject("Dropdown List");
            mList.transform.SetParent(transform, false);
            for (int i = 0; i < options.Count; i++)
            {
                GameObject item = new GameObject("Item " + i + ": " + options[i].text);
                item.transform.SetParent(mList.transform, false);
                item.AddComponent<Text>().text = options[i].text;
                DropdownItem itemClick = item.AddComponent<DropdownItem>();
                itemClick.dropdown = this;
                itemClick.index = i;
            }
        }

        public void Hide()
        {
            // The list is handed to Destroy straight away, without the short alpha fade-out that
            // Unity's Dropdown plays before removing it.
            Destroy(mList);
            mList = null;
        }
    }

    internal class DropdownItem : MonoBehaviour, IPointerClickHandler
    {
        public Dropdown dropdown;
        public int index;

        public void OnPointerClick(PointerEventData eventData)
        {
            dropdown.Hide();
            dropdown.value = index;
        }
    }
}
