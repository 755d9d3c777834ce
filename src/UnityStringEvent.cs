using UnityEngine.Events;

/// <summary>
/// Non-generic subclass so a string-argument event can be exposed and serialized in the inspector.
/// </summary>
public class UnityStringEvent : UnityEvent<string> {
}
