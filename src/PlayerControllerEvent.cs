/*
 * Inspector-assignable event carrying a PlayerController, used by Activity.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class PlayerControllerEvent : UnityEvent<PlayerController>
{ }
