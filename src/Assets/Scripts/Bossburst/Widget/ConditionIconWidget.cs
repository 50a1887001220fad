/*
 * Picks one of five condition icons: up to 20, 21 to 40, 41 to 60, 61 to 99, and 100 or more. For
 * example, 45 gives the third icon.
 */
using UnityEngine;

public class ConditionIconWidget : MonoBehaviour
{
    public UISprite icon;

    public void Set(int condition)
    {
        if (condition <= 20)
        {
            this.icon.spriteName = "Icon_Condition1";
        }
        else if (condition <= 40)
        {
            this.icon.spriteName = "Icon_Condition2";
        }
        else if (condition <= 60)
        {
            this.icon.spriteName = "Icon_Condition3";
        }
        else if (condition <= 99)
        {
            this.icon.spriteName = "Icon_Condition4";
        }
        else if (condition >= 100)
        {
			this.icon.spriteName = "Icon_Condition5";
        }
    }
}
