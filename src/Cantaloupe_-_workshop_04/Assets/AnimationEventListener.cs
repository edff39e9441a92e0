/*
 * Relays animation event strings to the handler another script assigns to onEvent.
 */
using UnityEngine;

public class AnimationEventListener : MonoBehaviour
{
    public delegate void OnEventDelegate(string e);
    public OnEventDelegate onEvent { get; set; }

    public void OnEvent(string e)
    {
        onEvent(e);
    }
}
