using UnityEngine;

public class MultiInput : MonoBehaviour {

    /// <summary>
    /// Reads Unity's Input by default. Any IInputSource can replace it.
    /// </summary>
    public IInputSource inputSource = new UnityInputSource();

    public int PlayerNumber = 1;

    /// <summary>
    /// Returns the MultiInput script of the object's root.
    /// </summary>
    public static MultiInput Get(GameObject source)
    {
        // Looks on the root object, so any child of a player finds the player's input. Returns
        // null when the root has none.
        return source.transform.root.GetComponent<MultiInput>();
    }

    /// <summary>
    /// Returns the MultiInput script of the object's root.
    /// </summary>
    public static MultiInput Get(Component source)
    {
        return source.transform.root.GetComponent<MultiInput>();
    }

    int GetPlayerID()
    {
        return PlayerNumber;
    }

    /// <summary>
    /// Gets a interpoalted axis.
    /// </summary>
    /// <param name="name">
    /// Axis name.
    /// </param>
    public float GetAxis(string name)
    {
        // A negative player number mutes this player's input.
        if (GetPlayerID() < 0)
            return 0;

        // Example: "Vertical" for player 2 becomes "VerticalP2". These names must exist in the
        // input source.
        return inputSource.GetAxis(name + "P" + GetPlayerID().ToString());
    }

    /// <summary>
    /// Gets the state of a button.
    /// </summary>
    /// <param name="name">
    /// Button name.
    /// </param>
    public bool GetInput(string name)
    {
        if (GetPlayerID() < 0)
            return false;

        return inputSource.GetButton(name + "P" + GetPlayerID().ToString());
    }

    /// <summary>
    /// Gets the state of a button being pressed.
    /// </summary>
    /// <param name="name">
    /// Button name.
    /// </param>
    public bool GetInputDown(string name)
    {
        if (GetPlayerID() < 0)
            return false;

        return inputSource.GetButtonDown(name + "P" + GetPlayerID().ToString());
    }

    /// <summary>
    /// Gets the state of a button being released.
    /// </summary>
    /// <param name="name">
    /// Button name.
    /// </param>
    public bool GetInputUp(string name)
    {
        if (GetPlayerID() < 0)
            return false;

        return inputSource.GetButtonUp(name + "P" + GetPlayerID().ToString());
    }
}
