// Stand-in for TextMesh Pro (TMPro): TMP_Text is a UI Graphic that holds a string; TextMeshProUGUI is its UI component.
// Nothing is laid out or drawn.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [UnityEngine.SerializeField] private string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
