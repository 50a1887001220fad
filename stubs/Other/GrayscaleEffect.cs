// Stand-in for GrayscaleEffect (Unity Standard Assets image effect): a plain component; nothing is drawn.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}
