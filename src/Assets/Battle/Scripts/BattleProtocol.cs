/*
 * Buffers events that a WorldProxy callback delivers and hands them to subscribers on demand.
 * setup registers onReceiveEvent with the proxy, and each incoming batch is appended to one shared
 * list. dispatch then raises dispatchEvent once per buffered event in arrival order and empties
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Core;
using static Core.Sandbox;
using Event = Core.Event;


public class BattleProtocol : MonoBehaviour {
	private static BattleProtocol	_instance;
	public static BattleProtocol Instance {
		get {
			if (_instance != null) {
				return _instance;
			}
	
			// Reuses a BattleProtocol already in the scene before creating a new GameObject to
			// host one.
			_instance = FindObjectOfType(typeof(BattleProtocol)) as BattleProtocol;
			if (_instance != null) {
				return _instance;
			}

			var gameObject = new GameObject("BattleProtocol");
			_instance = gameObject.AddComponent<BattleProtocol>();
			return _instance;
		}
	}

	public delegate void DispatchEventType(Event e);
	public event DispatchEventType dispatchEvent;

	private List<Event> _events;

	// Do not! use awake, you shouldn't make instance by gameObject.AddComponent
	// just call BattleProtocol.Instance
	void Awake() {
		_events = new List<Event>(10);
	}

	public bool dispatch(ref bool exceptionOccured) {
		foreach (var evt in _events) {
			dispatchEvent(evt);
		}
		_events.Clear();
		return true;
	}

	public void setup(WorldProxy proxy) {
		proxy.setEventCallback(new Core.Protocol.Callback(onReceiveEvent));
	}

	void onReceiveEvent(List<Event> events) {
		_events.AddRange(events);
	}
}
