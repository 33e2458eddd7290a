// Stand-in for the native dialog plugin: keeps the open yes/no dialog for the host to print and answer.
using System;
using UnityEngine;

public class DialogManager
{
	// Every change replaces Instance with a copy, so a snapshot of the static field keeps its state.
	public static DialogManager Instance = new DialogManager();
	public string title, message, yesLabel, noLabel, closeLabel;
	public bool isOpen;
	Action<bool> callback;

	static DialogManager Change()
	{
		return Instance = (DialogManager)Instance.MemberwiseClone();
	}

	public void SetLabel(string yes, string no, string close)
	{
		var d = Change();
		d.yesLabel = yes;
		d.noLabel = no;
		d.closeLabel = close;
	}

	public void ShowSelectDialog(string title, string message, Action<bool> callback)
	{
		var d = Change();
		d.title = title;
		d.message = message;
		d.callback = callback;
		d.isOpen = true;
		Debug.Log("Dialog: " + title + " / " + message + " [" + d.yesLabel + "] [" + d.noLabel + "]");
	}

	public void Answer(bool yes)
	{
		var d = Change();
		d.isOpen = false;
		d.callback(yes);
	}
}
