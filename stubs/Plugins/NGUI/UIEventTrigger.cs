// Stand-in for NGUI's inspector event wiring (EventDelegate, UIEventTrigger): the scene names a target script, a method
// and an optional argument, called when the object is pressed, released or clicked.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	public object parameter;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName, object parameter = null)
	{
		this.target = target;
		this.methodName = methodName;
		this.parameter = parameter;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list) d.target.gameObject.SendMessage(d.methodName, d.parameter, SendMessageOptions.RequireReceiver);
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnPress(bool bPressed) { EventDelegate.Execute(bPressed ? onPress : onRelease); }
	void OnClick() { EventDelegate.Execute(onClick); }
}
