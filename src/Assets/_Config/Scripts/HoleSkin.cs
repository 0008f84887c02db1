/*
 * Recolours a hole for a skin id, taking the colour from the third column of the skin config row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class HoleSkin : MonoBehaviour
    {
        public GameObject SkinObj;
        public Image CurExpImage;
        public int SkinId;

        public void Change(int skinId)
        {
            // Children are looked up by name when SkinObj is unassigned, so Change also works on a
            // freshly created prefab.
            if (SkinObj == null)
            {
                SkinObj = transform.Find("Skin").gameObject;
                CurExpImage = transform.Find("ExpCanvas/ExpImage").GetComponent<Image>();
            }
            SkinId = skinId;
            // Reading .material gives this renderer its own material instance, so other holes keep
            // their colour.
            SkinObj.GetComponent<MeshRenderer>().material.color = ConfigMgr.SkinConfig[skinId.ToString()][2].ConvertToColor();
        }
    }
}
