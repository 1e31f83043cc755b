// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI (the UI text component, not the plug-in): keeps text and font size.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
        public float fontSize = 36;
    }
}
