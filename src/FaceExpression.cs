/*
 * Lists five face expressions as an enum, numbered implicitly from Happy at zero to Evil at four.
 */
using UnityEngine;

public enum FaceExpression
{
    Happy,
    Content,  
    Angry,  
    UnHappy,
    Evil
}
