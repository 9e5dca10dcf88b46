/*
 * Styles one Toggle tab: when on, its background is invisible and its label opaque. When off, the
 * background is visible and the label half-transparent. Awake applies this once.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UITabsWidget : MonoBehaviour
{
	public Image backImg;
	
	void Awake ()
	{
		RefreshTab();
	}
	
	void Update ()
	{
		
	}

	public void RefreshTab()
	{
		backImg.color = new Color(1, 1, 1, this.GetComponent<Toggle>().isOn ? 0 : 1);
		var c = this.GetComponentInChildren<Text>().color;
		c.a = this.GetComponent<Toggle>().isOn ? 1 : 0.5f;
		this.GetComponentInChildren<Text>().color = c;
	}
}
