/*
 * Adds nothing to UIBaseWindow; its showing and hiding come from the base class.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UINoVideo : UIBaseWindow
{
}
