/*
 * Declares a parameterless callback delegate and the kinds of transition.
 */
using UnityEngine;

public delegate void Callback();

public enum TRANSITION_TYPE
{
    POSITION,
    ROTATION,
    COLOR,
    SCALE
}
