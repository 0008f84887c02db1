// Replacement for the maker's SoulEngine framework (not available here): the base of a panel's mediator, on the panel's object.
using UnityEngine;

namespace SoulEngine.UI
{
    public class UiMediator : MonoBehaviour
    {
        public UiPanel Panel;

        protected virtual void Awake()
        {
            Panel = GetComponent<UiPanel>();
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
    }
}
