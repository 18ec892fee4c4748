/*
 * Builds error messages in one shared StringBuilder. Through SendMessage, it passes them to
 * UserAnalytics only when the caller's flag is true. The buffer is emptied after every call either
 * way, so with the flag false the text is built and then dropped.
 */
using System;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class EditorDebugError
{
	static StringBuilder setMessage;

	static EditorDebugError()
	{
		setMessage = new StringBuilder();
	}

	public static void ComponentIsNull(Type type, Type component, bool IsSendAnalytics = false)
	{
		setMessage.Append("ERROR ").Append(type).Append(": Component ").Append(component).Append(" is null");
		SendMessage(IsSendAnalytics);
	}

	public static void DublicateScript(Type type, GameObject firstGo, GameObject curGo, bool IsSendAnalytics = false)
	{
		setMessage.Append("ERROR ").Append(type).Append(": Dublicate on ").Append(!curGo ? string.Empty : curGo.name).Append(". First on ").Append(!firstGo ? string.Empty : firstGo.name);
		SendMessage(IsSendAnalytics);
	}

	/// <summary>
	/// Clearing the buffer after each message keeps one report from being prefixed to the next.
	/// </summary>
	static void SendMessage(bool send)
	{
		if (send) UserAnalytics.PushMessageSent(setMessage.ToString());
		setMessage.Remove(0, setMessage.Length);
	}

	public static void ObjectIsNull(Type type, string name, bool IsSendAnalytics = false)
	{
		setMessage.Append("ERROR ").Append(type).Append(": Object ").Append(name).Append(" is null");
		SendMessage(IsSendAnalytics);
	}

	public static void AnyError(Type type, string sendText, bool IsSendAnalytics = false)
	{
		setMessage.Append("ERROR ").Append(type).Append(": ").Append(sendText);
		SendMessage(IsSendAnalytics);
	}
}
