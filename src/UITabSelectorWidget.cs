/*
 * Tab bar whose Toggles match the panels at the same index, so the two arrays must line up. Start
 * turns every tab off and then the first one on. RefreshTab shows only the panels of tabs that are
 * on and dims the labels of the others to half alpha.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UITabSelectorWidget : MonoBehaviour
{
	public GameObject[] tabPanels;
	public Toggle[] tabs;

	void Start ()
	{
		foreach (var t in tabs)
		{
			t.isOn = false;
		}
		tabs[0].isOn = true;
	}

	public void ChangeTab(int index)
	{
		tabs[index].isOn = true;
	}

	public void RefreshTab()
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			
			var c = tabs[i].GetComponentInChildren<Text>().color;
			c.a = tabs[i].isOn ? 1 : 0.5f;
			tabs[i].GetComponentInChildren<Text>().color = c;

			tabPanels[i].SetActive(tabs[i].isOn);
		}
	}
}
