/*
 * Four arrow colors with explicit values 0 to 3.
 */
using UnityEngine;

public enum MAP_ARROW {
    BLUE                    = 0,
    LIGHT_YELLOW            = 1,
    DEEP_YELLOW             = 2,
    BULE_PURPLE             = 3
}
