/*
 * Declares a two-member enum, BASE as 0 and MATERIAL as 1.
 */
using UnityEngine;

public enum MixEnchantPositionType
{
    BASE,                   
    MATERIAL,               
}
