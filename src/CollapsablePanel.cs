using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A panel that slides between a collapsed and an expanded anchored position. Each change plays
/// BrickManager's expand or collapse sound and saves the panel's state through
/// BrickManager.SaveCollapsePanelState; startState (loaded by BrickManager) is taken at Start.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class CollapsablePanel : MonoBehaviour
{
    public enum State
    {
        Collapsed,
        Expanded
    }

    public State startState = State.Collapsed;
    public Vector2 collapsedPosition;
    public Vector2 expandedPosition;
    public float duration = 0.3f;
    public Ease ease = Ease.OutQuad;

    private State mState;
    private RectTransform mRectTransform;

    /// <summary>
    /// Before Start (when loading the auto-close toggle saves the panel), this is startState.
    /// </summary>
    public State CollapseState
    {
        get { return mRectTransform == null ? startState : mState; }
    }

    private void Start()
    {
        mRectTransform = GetComponent<RectTransform>();
        mState = startState;
        mRectTransform.anchoredPosition = mState == State.Collapsed ? collapsedPosition : expandedPosition;
    }

    /// <summary>
    /// For the panel's button: expands a collapsed panel and collapses an expanded one.
    /// </summary>
    public void Toggle()
    {
        StartCoroutine(mState == State.Collapsed ? ExpandRoutine() : CollapseRoutine());
    }

    public void Collapse()
    {
        StartCoroutine(CollapseRoutine());
    }

    public IEnumerator CollapseRoutine()
    {
        yield return MoveRoutine(State.Collapsed, collapsedPosition, BrickManager.Instance.collapseSound);
    }

    public IEnumerator ExpandRoutine()
    {
        yield return MoveRoutine(State.Expanded, expandedPosition, BrickManager.Instance.expandSound);
    }

    /// <summary>
    /// Does nothing when the panel is already in that state.
    /// </summary>
    private IEnumerator MoveRoutine(State state, Vector2 position, AudioClip sound)
    {
        if (mState == state)
        {
            yield break;
        }

        mState = state;
        BrickManager.Instance.SaveCollapsePanelState();
        AudioPoolHelper.Play(sound);

        DOTween.Kill(mRectTransform);
        yield return mRectTransform.DOAnchorPos(position, duration).SetEase(ease).WaitForCompletion();
    }
}
