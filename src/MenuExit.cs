/*
 * Makes Escape act as a back button. Open menus push close actions onto a stack, and Escape pops
 * and runs the newest one. When the stack is empty, the application quits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuExit : MonoBehaviour
{
    private static MenuExit kInstance;

    public static MenuExit Instance
    {
        get { return kInstance; }
    }

    private void Awake()
    {
        kInstance = this;
    }

    private Stack<Action> menuBackActions = new Stack<Action>();

    public void RegisterMenuAction(Action closeAction)
    {
        if (!menuBackActions.Contains(closeAction))
        {
            menuBackActions.Push(closeAction);
        }
    }

    /// <summary>
    /// A menu closed by its own button takes its action off the stack; the others keep their order.
    /// </summary>
    public void UnregisterMenuAction(Action closeAction)
    {
        // A stack enumerates from the top and its constructor pushes in order, so the reverse
        // keeps the top on top; for A, B, C with C on top, removing B gives C, A, reversed A, C,
        // pushed with C on top.
        menuBackActions = new Stack<Action>(menuBackActions.Where(action => action != closeAction).Reverse());
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (menuBackActions.Count > 0)
            {
                menuBackActions.Pop().Invoke();
            }
            else
            {
                Application.Quit();
            }
        }
    }
}
