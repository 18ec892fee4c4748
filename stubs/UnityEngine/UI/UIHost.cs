// Stand-in for Unity's pointer input to the UI (the EventSystem's input module): the host's tap on a GameObject; written from this project's callers.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    internal static partial class EngineHooks
    {
        static partial void ResetUI()
        {
            EventSystem.ResetAll();
        }
    }

    public static partial class EngineHost
    {
        // The player's tap on go: pointer down, up, then click, if go is active in the hierarchy.
        public static void Click(GameObject go)
        {
            if (!Tappable(go))
                return;
            PointerEventData data = NewPointerData(go);
            Deliver<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d), true);
            if (!go.activeInHierarchy)
                return;
            Deliver<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d), false);
            if (!go.activeInHierarchy)
                return;
            data.clickCount = 1;
            Deliver<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick(d), false);
        }

        // The finger going down on go and staying there (hold-to-fire buttons).
        public static void PointerDown(GameObject go)
        {
            if (Tappable(go))
                Deliver<IPointerDownHandler>(go, NewPointerData(go), (h, d) => h.OnPointerDown(d), true);
        }

        // The finger lifted from go.
        public static void PointerUp(GameObject go)
        {
            if (Tappable(go))
                Deliver<IPointerUpHandler>(go, NewPointerData(go), (h, d) => h.OnPointerUp(d), false);
        }

        // The finger going down on, or lifted from, go (a touch area) at a screen point: taps and swipes.
        public static void PointerDown(GameObject go, Vector2 at)
        {
            if (Tappable(go))
                Deliver<IPointerDownHandler>(go, NewPointerData(go, at), (h, d) => h.OnPointerDown(d), true);
        }

        public static void PointerUp(GameObject go, Vector2 at)
        {
            if (Tappable(go))
                Deliver<IPointerUpHandler>(go, NewPointerData(go, at), (h, d) => h.OnPointerUp(d), false);
        }

        static bool Tappable(GameObject go)
        {
            return go != null && go.activeInHierarchy;
        }

        static PointerEventData NewPointerData(GameObject go, Vector2? at = null)
        {
            Vector2 p = at ?? ScreenPointOf(go);
            var data = new PointerEventData(EventSystem.current);
            data.pointerId = 0;
            data.button = PointerEventData.InputButton.Left;
            data.position = p;
            data.pressPosition = p;
            data.pointerEnter = go;
            return data;
        }

        static Vector2 ScreenPointOf(GameObject go)
        {
            Vector3 world = go.transform.position;
            Canvas canvas = go.GetComponentInParent<Canvas>();
            if (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay && canvas.worldCamera != null)
            {
                Vector3 s = canvas.worldCamera.WorldToScreenPoint(world);
                return new Vector2(s.x, s.y);
            }
            return new Vector2(world.x, world.y);
        }

        // Sends the event to the handlers on go or, if it has none, on its nearest ancestor that has
        // some, as Unity's event system does; only enabled behaviours on active objects take it.
        static void Deliver<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call, bool press) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; !ReferenceEquals(t, null); t = t.parent)
            {
                List<T> handlers = HandlersOn<T>(t.gameObject);
                if (handlers.Count == 0)
                    continue;
                if (press)
                    data.pointerPress = t.gameObject;
                foreach (T h in handlers)
                {
                    if (h is Behaviour b && !b.isActiveAndEnabled)
                        continue;
                    try
                    {
                        call(h, data);
                    }
                    catch (Exception e)
                    {
                        ReportException(e);
                    }
                }
                return;
            }
        }

        static List<T> HandlersOn<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var list = new List<T>();
            foreach (Component c in go.GetComponents<Component>())
            {
                T h = c as T;
                if (h != null && (!(c is Behaviour b) || b.isActiveAndEnabled))
                    list.Add(h);
            }
            return list;
        }
    }
}
