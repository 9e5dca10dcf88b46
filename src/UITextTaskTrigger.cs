/*
 * Passes OnTriggerOn to the task text so it moves to the next task description.
 */
using UnityEngine;
using PritaLor;

public class UITextTaskTrigger : MonoBehaviour
{
	public UILevelTaskText levelTaskUI;

	public void OnTriggerOn()
	{
		levelTaskUI.CheckNextTask();
	}
}
