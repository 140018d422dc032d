/*
 * Names three colors as an enum, numbered implicitly from Green at zero to Red at two.
 */
using UnityEngine;

public enum VoodooColors
{
    Green,
    Violet,
    Red
}
