/*
 * Gives UnityEvent<string> a non-generic serializable type so it can be set up in the Unity
 * inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class UnityStringEvent : UnityEvent<string> {
}
