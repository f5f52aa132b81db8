/*
 * Pairs a public float time value with a public name string.
 */
using UnityEngine;


public class EffectSoundCheck
{
    public float fTime = 0.0f;
    public string strName = string.Empty;
}
