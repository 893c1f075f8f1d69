/*
 * A serializable UnityEvent carrying a NuitrackInitState, so handlers can be wired in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class InitEvent : UnityEvent<NuitrackInitState>
{
}
