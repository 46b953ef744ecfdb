// Not part of the engine's API: the host's pointer entry points, standing in for the engine's event system.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // Pointer down, up and click on the active object of that name; true when a handler took any of them.
        public static bool Click(string name)
        {
            GameObject go = PointerTarget(name);
            if (go == null)
            {
                return false;
            }
            PointerEventData data = NewPointerData(go);
            bool handled = SendPointer<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            handled |= SendPointer<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            handled |= SendPointer<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            return handled;
        }

        // Pointer down, begin drag, drag by (dx, dy), pointer up and end drag; true when a drag handler took it.
        public static bool Drag(string name, float dx, float dy)
        {
            GameObject go = PointerTarget(name);
            if (go == null)
            {
                return false;
            }
            PointerEventData data = NewPointerData(go);
            SendPointer<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            data.delta = new Vector2(dx, dy);
            data.position = new Vector2(data.position.x + dx, data.position.y + dy);
            bool handled = SendPointer<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            handled |= SendPointer<IDragHandler>(go, h => h.OnDrag(data));
            SendPointer<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            handled |= SendPointer<IEndDragHandler>(go, h => h.OnEndDrag(data));
            return handled;
        }

        public static bool PointerEnter(string name)
        {
            GameObject go = PointerTarget(name);
            return go != null && SendPointer<IPointerEnterHandler>(go, h => h.OnPointerEnter(NewPointerData(go)));
        }

        public static bool PointerExit(string name)
        {
            GameObject go = PointerTarget(name);
            return go != null && SendPointer<IPointerExitHandler>(go, h => h.OnPointerExit(NewPointerData(go)));
        }

        // The active object of that name, unless a CanvasGroup above it blocks raycasts (a hidden panel).
        static GameObject PointerTarget(string name)
        {
            GameObject go = GameObject.Find(name);
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                {
                    return null;
                }
            }
            return go;
        }

        // The object's position is its screen point on an overlay canvas.
        static PointerEventData NewPointerData(GameObject go)
        {
            Vector3 p = go.transform.position;
            PointerEventData data = new PointerEventData();
            data.position = new Vector2(p.x, p.y);
            return data;
        }

        // As the event system does: the first object up the parent chain with an enabled handler gets the
        // event on each of its handler components.
        static bool SendPointer<T>(GameObject go, Action<T> send) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<T> handlers = new List<T>();
                foreach (MonoBehaviour b in t.gameObject.GetComponents<MonoBehaviour>())
                {
                    if (b is T && b.isActiveAndEnabled)
                    {
                        handlers.Add(b as T);
                    }
                }
                if (handlers.Count > 0)
                {
                    foreach (T h in handlers)
                    {
                        send(h);
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
