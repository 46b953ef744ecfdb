/*
 * A dropdown that switches between sample scenes by name. Start selects the option that matches
 * the active scene and then subscribes, so only later choices load a scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SoftMasking.Samples
{
    public class SoftMaskSampleChooser : MonoBehaviour
    {
        public Dropdown dropdown;
        public Text fallbackLabel;

        public void Start()
        {
            string activeSceneName = SceneManager.GetActiveScene().name;
            // The value is set before AddListener, so selecting the current scene does not trigger
            // a reload. FindIndex returns -1 when no option text matches.
            dropdown.value = dropdown.options.FindIndex(x => x.text == activeSceneName);
            dropdown.onValueChanged.AddListener(Choose);
        }

        public void Choose(int sampleIndex)
        {
            string sceneName = this.dropdown.options[sampleIndex].text;
            SceneManager.LoadScene(sceneName);
        }
    }
}
