/*
 * Pause window reusing all of UIIngameEnd's behavior unchanged.
 */
using UnityEngine;

public class UIIngamePause : UIIngameEnd
{
    
}
