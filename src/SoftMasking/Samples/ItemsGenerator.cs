/*
 * Rebuilds a list of sample items under target. Generate first destroys the existing children. It
 * then instantiates count copies of the prefab, names them with a two-digit index, and cycles
 * through the color table from a random starting color.
 */
using UnityEngine;

namespace SoftMasking.Samples
{
    public class ItemsGenerator : MonoBehaviour
    {
        public RectTransform target;
        public Sprite image;
        public int count;
        public string baseName;
        public Item itemPrefab;

        static readonly Color[] colors = { Color.red, Color.green, Color.blue, Color.cyan, Color.yellow, Color.magenta, Color.gray };

        public void Generate()
        {
            DestroyChildren();
            // The int overload of Random.Range excludes its maximum, so the starting index is 0 to
            // 5 of the seven colors.
            int firstColor = Random.Range(0, colors.Length - 1);
            for (int i = 0; i < count; i++)
            {
                Item item = Instantiate(itemPrefab);
                // Passing false keeps the prefab's local layout instead of preserving its world
                // position under the new parent.
                item.transform.SetParent(target, false);
                // i + 1 formatted with D2 gives names ending in 01, 02 and so on.
                item.Set(
                    string.Format("{0} {1:D2}", baseName, i + 1),
                    image,
                    colors[(firstColor + i) % colors.Length],
                    Random.Range(0.4f, 1f),
                    Random.Range(0.4f, 1f));
            }
        }

        private void DestroyChildren()
        {
            while (target.childCount > 0)
            {
                // DestroyImmediate removes the child at once, so childCount drops and the loop
                // ends. A deferred Destroy would leave childCount unchanged this frame.
                DestroyImmediate(target.GetChild(0).gameObject);
            }
        }
    }
}
