/*
 * Turns a press of the first touch or left mouse button into at most one swipe report per press.
 * While listening and active, Update reads touch input, then mouse input, to decide whether to
 * check; the check measures the press from its start in centimetres and, once past minSwipeLength,
 * records the velocity, picks the nearest enabled cardinal direction and raises that direction's
 * event and onSwiped. With triggerSwipeAtMinLength the check runs on every held frame, so the
 * report can come mid-swipe; otherwise it comes on release.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeDetectionModule : MonoBehaviour 
{
	[System.Serializable]
	public class OnSwiped : UnityEngine.Events.UnityEvent<SwipeDetectionModule.SwipeDirection, Vector2> { }

	[System.Serializable]
	public class OnSwipedLeft : UnityEngine.Events.UnityEvent<Vector2> { }

	[System.Serializable]
	public class OnSwipedRight : UnityEngine.Events.UnityEvent<Vector2> { }
		
	[System.Serializable]
	public class OnSwipedUp : UnityEngine.Events.UnityEvent<Vector2> { }

	[System.Serializable]
	public class OnSwipedDown : UnityEngine.Events.UnityEvent<Vector2> { }

	public OnSwipedLeft onSwipedLeft;
	public OnSwipedRight onSwipedRight;
	public OnSwipedUp onSwipedUp;
	public OnSwipedDown onSwipedDown;
	public OnSwiped onSwiped;

	/// <summary>
	/// Static, so it is shared by all instances and holds the last swipe any of them reported, in
	/// pixels per second.
	/// </summary>
	public static Vector2 swipeVelocity;

	[SerializeField]
	public bool activeOnStart = false;

	public bool waitForReleasingTouch = true;
	RectTransform mRectTransform;
	RectTransform mCanvasRectTransform;
	bool listenToSwipe = false;
	bool wasOverMinDistance = false;

	[Tooltip("Min swipe distance (inches) to register as swipe")]
	[SerializeField]
	float minSwipeLength = 0.5f;
	[Tooltip("If true, a swipe is counted when the min swipe length is reached. If false, a swipe is counted when the touch/click ends.")]
	[SerializeField]
	bool triggerSwipeAtMinLength = true;

	public bool swipingLeft = true;
	public bool swipingRight = true;
	public bool swipingUp = true;
	public bool swipingDown = true;

	public bool swipeActive = true;

	/// <summary>
	/// Each instance's own directions, added in Awake for the directions it enables.
	/// </summary>
	private Dictionary<SwipeDirection, Vector2> cardinalDirections = new Dictionary<SwipeDirection, Vector2>();

	SwipeDirection swipeDirection;

	/// <summary>
	/// The dot product with a unit vector exceeds 0.7071 only within 45 degrees of an axis, so a
	/// swipe matches the one direction nearest to it.
	/// </summary>
	const float fourDirAngle = 0.7071f;

	const float defaultDPI = 72f; //72 is standard value that Input.dpi returns
	const float dpcmFactor = 2.54f;

	float dpcm;

	private float swipeStartTime;
	private float swipeEndTime;

	private Vector2 firstPressPos;
	private Vector2 secondPressPos;

	public enum SwipeDirection
	{
		/// <summary>
		/// None is the enum's default value, which GetSwipeDirByTouch returns when no enabled
		/// direction matches.
		/// </summary>
		None,
		Right,
		Left,
		Down,
		Up
	}

	bool swipeEnded;

	private class CardinalDirection
	{
		public static readonly Vector2 Up = new Vector2(0, 1);
		public static readonly Vector2 Down = new Vector2(0, -1);
		public static readonly Vector2 Right = new Vector2(1, 0);
		public static readonly Vector2 Left = new Vector2(-1, 0);
	}

	public void SetListenToSwipe(bool active)
	{
		listenToSwipe = active;
	}

	#region unity methods
	void Awake()
	{
		if (swipingLeft)
		{
			cardinalDirections[SwipeDirection.Left] = CardinalDirection.Left;
		}
		if (swipingRight)
		{
			cardinalDirections[SwipeDirection.Right] = CardinalDirection.Right;
		}
		if (swipingUp)
		{
			cardinalDirections[SwipeDirection.Up] = CardinalDirection.Up;
		}
		if (swipingDown)
		{
			cardinalDirections[SwipeDirection.Down] = CardinalDirection.Down; 
		}
		

		listenToSwipe = activeOnStart;

		Canvas parentCanvas = this.GetComponentInParents<Canvas>();
			
		if (parentCanvas != null)
		{
			mCanvasRectTransform = parentCanvas.GetComponent<RectTransform>();
		}
		else
		{
			Debug.LogError("parent should have a canvas component");
		}
		mRectTransform = GetComponent<RectTransform>();

		// Screen.dpi is 0 when the device cannot report it, so 72 is used: 72 / 2.54 gives about
		// 28.35 pixels per centimetre.
		float dpi = (Screen.dpi == 0) ? defaultDPI : Screen.dpi;
		dpcm = dpi / dpcmFactor;
	}

	void Update()
	{
		if (listenToSwipe && swipeActive)
		{
			DetectSwipe();
		}
	}
	#endregion

	#region detection methods
	bool GetTouchInput()
	{
		if (Input.touches.Length > 0)
		{
			// Only the first touch is followed; further touches are ignored.
			Touch lastTouch = Input.GetTouch(0);

			if (lastTouch.phase == TouchPhase.Began)
			{
				firstPressPos = lastTouch.position;
				swipeStartTime = Time.time;
				swipeEnded = false;
			}
			else if (lastTouch.phase == TouchPhase.Ended)
			{               //The touch has ended
				secondPressPos = lastTouch.position;
				return true;
			}
			else
			{               //the touch has not ended
				// Moved, Stationary and Canceled phases all land here and update the current end
				// point.
				Swiping(lastTouch.position);

				// Returning true while held lets DetectSwipe test the distance every frame instead
				// of waiting for release.
				if (triggerSwipeAtMinLength)
					return true;
			}
		}
		return false;
	}

	bool GetMouseInput()
	{
		if (Input.GetMouseButtonDown(0))
		{
			firstPressPos = Input.mousePosition;
			swipeStartTime = Time.time;
			swipeEnded = false;
		}
		else if (Input.GetMouseButtonUp(0))
		{          //the mouse button has been released/user has clicked 
			secondPressPos = Input.mousePosition;
			return true;
		}
		else if (Input.GetMouseButton(0))
		{
			//the mouse button has not been released
			Swiping(Input.mousePosition);

			if (triggerSwipeAtMinLength)
				return true;
		}
		return false;
	}

	bool IsDirection(Vector2 direction, Vector2 cardinalDirection)
	{
		return Vector2.Dot(direction, cardinalDirection) > fourDirAngle;
	}


	SwipeDirection GetSwipeDirByTouch(Vector2 currentSwipe)
	{
		// Vector2 is a struct, so only this copy is normalised; the caller's currentSwipe keeps
		// its pixel length for the events.
		currentSwipe.Normalize();

		// The first enabled direction within 45 degrees wins: (3, -1) normalises to about (0.95,
		// -0.32) and matches Right, but with Right disabled nothing matches and the default key
		// None comes back.
		return cardinalDirections.FirstOrDefault(dir => IsDirection(currentSwipe, dir.Value)).Key;
	}

	private bool IsSwipingDirection(SwipeDirection swipeDir)
	{
		// Runs a detection pass itself; swipeDirection keeps the last detected value, so the
		// result stays true until another swipe is reported.
		DetectSwipe();
		return swipeDirection == swipeDir;
	}

	void DetectSwipe()
	{
		// The mouse is polled only when touch input gives nothing to check, since || stops at the
		// first true.
		if (GetTouchInput() || GetMouseInput())
		{
			wasOverMinDistance = false;

			// A swipe already reported for this press blocks further reports until the next press
			// starts and clears swipeEnded.
			if (swipeEnded) return;

			Vector2 currentSwipe = secondPressPos - firstPressPos;

			// Dividing pixels by pixels per centimetre gives centimetres: 100 px at 72 dpi is
			// about 3.53, well past the default 0.5.
			float dist = currentSwipe.magnitude / dpcm;

			if (dist < minSwipeLength)
			{  
				return;
			}
			
			swipeEndTime = Time.time;
			// The vector is divided by the elapsed seconds: (200, 0) over 0.5 s gives (400, 0).
			swipeVelocity = currentSwipe / (swipeEndTime - swipeStartTime);
			
			Debug.Log(swipeVelocity);

			swipeEnded = true;


			swipeDirection = GetSwipeDirByTouch(currentSwipe);

			Debug.Log(swipeDirection);

			switch (swipeDirection)
			{
				case SwipeDirection.Left:
					onSwipedLeft.Invoke(currentSwipe);
					break;
				case SwipeDirection.Right:
					onSwipedRight.Invoke(currentSwipe);
					break;
				case SwipeDirection.Up:
					onSwipedUp.Invoke(currentSwipe);
					break;
				case SwipeDirection.Down:
					onSwipedDown.Invoke(currentSwipe);
					break;
			}

			// onSwiped also fires for None, after any direction-specific event.
			onSwiped.Invoke(swipeDirection, currentSwipe);
		}
		else
		{
			// Update only gets here with listenToSwipe already true, so this matters only when
			// IsSwipingDirection runs the pass, and then it turns listening on.
			listenToSwipe = true;
		}
	}

	/// <summary>
	/// Continuously called whilst swiping to check whether or not the minimum length has been reached
	/// </summary>
	/// <param name="currentPosition">Current position.</param>
	void Swiping(Vector2 currentPosition)
	{
		// Keeping secondPressPos current lets DetectSwipe measure from the press start to the
		// latest point before release.
		secondPressPos = currentPosition;
		Vector2 distanceSwiped = currentPosition - firstPressPos;

		if (minSwipeLength > (distanceSwiped.magnitude / dpcm) && !wasOverMinDistance)
		{
			return;
		}

		wasOverMinDistance = true;
	}
	#endregion
}
