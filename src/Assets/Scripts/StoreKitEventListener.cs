/*
 * Declares a MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using MiniJSON;

public class StoreKitEventListener : MonoBehaviour
{
}
