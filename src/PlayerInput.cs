/*
 * Moves and turns the root player from its MultiInput axes and plays footsteps while moving. Start
 * must resolve the MultiInput before Update reads axes.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    MultiInput input;
    float footstepTimer = 0;

    public float MoveSpeed = 10;
    public float TurnSpeed = 90;
    public AudioClip footstepSound;

    // Use this for initialization
    void Start()
    {
        input = MultiInput.Get(this);
    }

    // Update is called once per frame
    void Update()
    {
        float vert = input.GetAxis("Vertical");

        // Vertical moves along the facing direction; Horizontal yaws at TurnSpeed degrees per
        // second.
        transform.position += transform.forward * MoveSpeed * vert * Time.deltaTime;

        transform.eulerAngles += Vector3.up * TurnSpeed * input.GetAxis("Horizontal") * Time.deltaTime;

        //Let's play some infinite footsteps!
        if (vert != 0)
        {
            // The timer is not reset when movement stops, so the first step after resuming can
            // come sooner than 0.3 s.
            footstepTimer += Time.deltaTime;
            if (footstepTimer > 0.3f)
            {
                footstepTimer = 0f;
                // Steps play through MultiAudioSource at volume 0.2 with a random pitch between
                // 0.8 and 1.2.
                MultiAudioSource.PlayClipAtPoint(footstepSound, transform.position, 0.2f, UnityEngine.Random.Range(0.8f, 1.2f));
            }
        }
    }
}
