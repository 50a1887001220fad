// Stand-in for AnimatedUVs (Unify Community wiki UV scrolling script): holds its scroll speed; nothing is drawn.
using UnityEngine;

public class AnimatedUVs : MonoBehaviour
{
    public float speed;
}
