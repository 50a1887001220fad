/*
 * Holds tween controllers for the battle's prepare, info, game and replay menus.
 */
using UnityEngine;

public class BattleTweenController : MonoBehaviour
{
	public TweenController prepareMenu;
	public TweenController infoMenu;
	public TweenController gameMenu;
	public TweenController replayMenu;
}
