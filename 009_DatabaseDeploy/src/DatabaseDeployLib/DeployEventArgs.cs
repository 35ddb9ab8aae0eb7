/*
 * Carries Database's deployment messages and errors to event handlers. A DeployMessage pairs a
 * DeployMessageType with its text and travels inside DeployMessageEventArgs, and
 * DeployErrorEventArgs holds the exception caught during deployment.
 */
using System;

namespace DatabaseDeployLib;

public enum DeployMessageType
{
	Info,
	Progress,
	Warning,
	Error,
}

public class DeployMessage
{
	public DeployMessage(DeployMessageType messageType, string text)
	{
		MessageType = messageType;
		Text = text;
	}

	public DeployMessageType MessageType { get; }

	public string Text { get; }
}

public class DeployMessageEventArgs : EventArgs
{
	public DeployMessageEventArgs(DeployMessage message)
	{
		Message = message;
	}

	public DeployMessage Message { get; }
}

public class DeployErrorEventArgs : EventArgs
{
	public DeployErrorEventArgs(Exception exception)
	{
		Exception = exception;
	}

	public Exception Exception { get; }
}
