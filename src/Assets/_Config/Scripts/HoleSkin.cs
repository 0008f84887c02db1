using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class HoleSkin : MonoBehaviour
    {
        public GameObject SkinObj;
        public Image CurExpImage;
        public int SkinId;

        private void Awake()
        {
            FindParts();
        }

        public void Change(int skinId)
        {
            FindParts();
            SkinId = skinId;
            SkinObj.GetComponent<MeshRenderer>().material.color = ConfigMgr.SkinConfig[skinId.ToString()][2].ConvertToColor();
        }

        private void FindParts()
        {
            if (SkinObj != null) return;
            SkinObj = transform.Find("Skin").gameObject;
            CurExpImage = transform.Find("ExpCanvas/ExpImage").GetComponent<Image>();
        }
    }
}
