// Stand-in for the soft-mask UI asset's SoftMask (not the asset): a plain component; nothing is masked.
using UnityEngine.EventSystems;

namespace SoftMasking
{
    public class SoftMask : UIBehaviour
    {
    }
}
