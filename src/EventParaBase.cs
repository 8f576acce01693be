/*
 * Abstract base for event parameter objects that fill themselves from a server JSON reply.
 */
using UnityEngine;
using LitJson;

public abstract class EventParaBase 
{
	protected GameEventType eventType;
	protected EventParaBase()
	{
		
	}

	public GameEventType EventType{get{return eventType;}}

	public int eventID = -1;
	
	public abstract void ProcessNetReply(GameEventType eventType, JsonData obj);
}
