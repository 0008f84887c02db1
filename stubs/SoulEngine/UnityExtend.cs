// Replacement for the maker's SoulEngine framework (not available here): lookups, children, delayed calls and pointer hooks on Unity objects.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SoulEngine
{
    public static class UnityExtend
    {
        public static Transform GetChildByName(this Transform transform, string name)
        {
            if (name.Contains('/'))
                return transform.Find(name);
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                if (child.name == name)
                    return child;
                var found = child.GetChildByName(name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static GameObject GetChildByName(this GameObject gameObject, string name)
        {
            var child = gameObject.transform.GetChildByName(name);
            return child == null ? null : child.gameObject;
        }

        public static Text GetTextByName(this Transform transform, string name) => transform.GetChildByName(name).GetComponent<Text>();

        public static Text GetTextByName(this GameObject gameObject, string name) => gameObject.transform.GetTextByName(name);

        public static Image GetImageByName(this Transform transform, string name) => transform.GetChildByName(name).GetComponent<Image>();

        public static RawImage GetRawImageByName(this Transform transform, string name) => transform.GetChildByName(name).GetComponent<RawImage>();

        public static Button GetButtonByName(this Transform transform, string name) => transform.GetChildByName(name).GetComponent<Button>();

        public static Button GetButtonByName(this GameObject gameObject, string name) => gameObject.transform.GetButtonByName(name);

        public static ScrollRect GetScrollRectByName(this Transform transform, string name) => transform.GetChildByName(name).GetComponent<ScrollRect>();

        public static RectTransform GetRectTransform(this Transform transform) => transform.GetComponent<RectTransform>();

        public static RectTransform GetRectTransform(this GameObject gameObject) => gameObject.GetComponent<RectTransform>();

        public static void HideAllChild(this Transform transform)
        {
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.SetActive(false);
        }

        public static void HideAllChild(this GameObject gameObject) => gameObject.transform.HideAllChild();

        public static GameObject CreateLocalChild(this GameObject parent, GameObject prefab)
        {
            var child = Object.Instantiate(prefab, parent.transform);
            child.name = prefab.name;
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.identity;
            child.transform.localScale = prefab.transform.localScale;
            return child;
        }

        public static void Invoke(this GameObject gameObject, float delay, Action action) => DelayedCalls.Add(gameObject, delay, action);

        public static void OnClick(this Component component, Action<GameObject> action)
        {
            var gameObject = component.gameObject;
            var button = gameObject.GetComponent<Button>();
            if (button != null)
                button.onClick.AddListener(() => action(gameObject));
            else
                gameObject.AddComponent<PointerClickListener>().Action = action;
        }

        public static void OnDrag(this GameObject gameObject, Action<GameObject> action) => gameObject.AddComponent<DragListener>().Action = action;

        public static void OnUp(this GameObject gameObject, Action<GameObject> action) => gameObject.AddComponent<PointerUpListener>().Action = action;
    }

    internal class DelayedCalls : MonoBehaviour
    {
        private class Call
        {
            public GameObject Owner;
            public float Delay;
            public Action Action;
        }

        private static DelayedCalls runner;
        private readonly List<Call> calls = new List<Call>();

        public static void Add(GameObject owner, float delay, Action action)
        {
            if (runner == null)
            {
                runner = new GameObject("DelayedCalls").AddComponent<DelayedCalls>();
                DontDestroyOnLoad(runner.gameObject);
            }
            runner.calls.Add(new Call { Owner = owner, Delay = delay, Action = action });
        }

        private void Update()
        {
            foreach (var call in calls.ToArray())
            {
                call.Delay -= Time.deltaTime;
                if (call.Owner != null && call.Delay > 0)
                    continue;
                calls.Remove(call);
                if (call.Owner != null)
                    call.Action();
            }
        }
    }

    internal class PointerClickListener : MonoBehaviour, IPointerClickHandler
    {
        public Action<GameObject> Action;

        public void OnPointerClick(PointerEventData eventData) => Action(gameObject);
    }

    internal class DragListener : MonoBehaviour, IDragHandler
    {
        public Action<GameObject> Action;

        public void OnDrag(PointerEventData eventData) => Action(gameObject);
    }

    internal class PointerUpListener : MonoBehaviour, IPointerUpHandler
    {
        public Action<GameObject> Action;

        public void OnPointerUp(PointerEventData eventData) => Action(gameObject);
    }
}
