// Replacement for the maker's SoulEngine framework (not available here): the base of every panel: named parts, button clicks, child panels.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SoulEngine.UI
{
    public class UiPanel : MonoBehaviour
    {
        public Dictionary<string, Object> UIComponents = new Dictionary<string, Object>();

        public UiPanel ParentPanel
        {
            get
            {
                for (var parent = transform.parent; parent != null; parent = parent.parent)
                {
                    var panel = parent.GetComponent<UiPanel>();
                    if (panel != null)
                        return panel;
                }
                return null;
            }
        }

        protected virtual void Awake()
        {
            Collect(transform);
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void Close(bool assetBundle = true)
        {
            Destroy(gameObject);
        }

        public void CloseImmediate(bool assetBundle = true)
        {
            DestroyImmediate(gameObject);
        }

        public virtual void BtnClick(GameObject btn)
        {
        }

        public T NewChildPanel<T>(string resPath, LoadType loadType = LoadType.Resources) where T : UiPanel
        {
            var panel = GetChildPanel<T>();
            if (panel != null)
                return panel;
            var prefab = Resources.Load<GameObject>(resPath);
            var view = Instantiate(prefab, transform);
            view.name = prefab.name;
            panel = view.GetComponent<T>();
            return panel != null ? panel : view.AddComponent<T>();
        }

        public T GetChildPanel<T>() where T : UiPanel
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var panel = transform.GetChild(i).GetComponent<T>();
                if (panel != null)
                    return panel;
            }
            return null;
        }

        public T GetMediator<T>() where T : UiMediator => GetComponent<T>();

        private void Collect(Transform parent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                var child = parent.GetChild(i);
                if (child.GetComponent<UiPanel>() != null)
                    continue;
                var part = Part(child);
                if (part != null)
                    UIComponents.TryAdd(child.name, part);
                var button = child.GetComponent<Button>();
                if (button != null)
                    button.onClick.AddListener(() => BtnClick(button.gameObject));
                Collect(child);
            }
        }

        private static Object Part(Transform child)
        {
            string name = child.name;
            return name.Substring(0, name.IndexOf('_') + 1) switch
            {
                "Obj_" => child.gameObject,
                "Tr_" => child,
                "RectTr_" => child.GetComponent<RectTransform>(),
                "Lab_" => child.GetComponent<Text>(),
                "Btn_" => child.GetComponent<Button>(),
                "Img_" => child.GetComponent<Image>(),
                "RawImg_" => child.GetComponent<RawImage>(),
                "Slider_" => child.GetComponent<Slider>(),
                "Tgl_" => child.GetComponent<Toggle>(),
                "Input_" => child.GetComponent<InputField>(),
                _ => null
            };
        }
    }
}
