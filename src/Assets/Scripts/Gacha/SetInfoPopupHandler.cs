/*
 * Declares a MonoBehaviour component that defines no fields or methods.
 */
using UnityEngine;
using Core;

public class SetInfoPopupHandler : MonoBehaviour
{
}
