/*
 * Implements IInputSource by forwarding axis and button queries to Unity's Input class, using the
 * names as given.
 */
using UnityEngine;

public class UnityInputSource : IInputSource
{
    public float GetAxis(string name)
    {
        return Input.GetAxis(name);
    }

    public bool GetButtonUp(string name)
    {
        return Input.GetButtonUp(name);
    }

    public bool GetButtonDown(string name)
    {
        return Input.GetButtonDown(name);
    }

    public bool GetButton(string name)
    {
        return Input.GetButton(name);
    }
}
