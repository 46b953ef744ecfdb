// Stand-in for the text package's TextMeshProUGUI (not the package): holds its text; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        private string mText = "";

        public virtual string text
        {
            get { return mText; }
            set { mText = value; }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }
}
