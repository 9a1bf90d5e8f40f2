/*
 * A UnityEvent with no arguments, marked serializable so its listeners can be set up in the
 * Inspector.
 */
using UnityEngine;

[System.Serializable]
public class FinalSaveEvent : UnityEngine.Events.UnityEvent
{
}
