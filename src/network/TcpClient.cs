/*
 * Length-prefixed JSON messaging over one TCP socket, split between socket callbacks on background
 * threads and a main-thread pump. The callbacks only queue TcpEvent values under _syncObj. Work
 * drains that queue, updates State and raises ConnectEvent, ReceiveEvent and DisconnectEvent, so
 * it must be called regularly. The next read is posted only from Work, after a successful connect
 * or after the end-of-batch event that closes each completed read. A packet is a 4-byte
 * BitConverter length that counts itself, followed by UTF-8 JSON text.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;

using LitJson;

public class TcpClient
{
	public delegate void DisconnectEventType();
	public DisconnectEventType DisconnectEvent = null;
	
	public delegate void ConnectEventType(bool isConnected);
	public ConnectEventType ConnectEvent = null;
	
	public delegate void ReceiveEventType(JsonData data);
	public ReceiveEventType ReceiveEvent = null;
	
	/// <summary>
	/// Idle has the same value as Shutdown, so comparing State with either gives the same result.
	/// </summary>
	public enum StateType
	{
		Shutdown = 0x00,
		Connecting = 0x01,
		Connected = 0x02,
		Disconnecting = 0x03,
		Authorized = 0x04,
		Idle = Shutdown,
	};


	
	public StateType State { get; private set; }

	private object _syncObj = new object();
	private Socket _sock = null;
	
	/// <summary>
	/// Filled by the Add* methods from callbacks and emptied by Work, always under a lock on
	/// _syncObj.
	/// </summary>
	private Queue<TcpEvent> _eventQueue = new Queue<TcpEvent>();
	private List<TcpEvent> _eventList = new List<TcpEvent>();
	
	private const int HeaderSize = 4; //length
	private const int BufferSize = 2048;
	/// <summary>
	/// Each socket read lands here, and its bytes are copied into _buffer before the next read is
	/// posted.
	/// </summary>
	private byte[] _recvBuffer = new byte[BufferSize];
	
	/// <summary>
	/// Bytes from _bufferReadPos up to _bufferWrittenSize in _buffer are received but not yet
	/// framed; _tempBuffer is scratch space for moving that unread tail to the front.
	/// </summary>
	private byte[] _buffer = new byte[BufferSize];
	private byte[] _tempBuffer = new byte[BufferSize];
	private int _bufferWrittenSize = 0;
	private int _bufferReadPos = 0;
	
	public struct TcpEvent
	{
		public enum Type
		{
			Unknown,
			Connect,
			Disconnect,
			Recv
		};
		
		public Type type;
		public bool result_bool;
		public string result_string;
	};
	
	public TcpClient()
	{
	}
	
	/// <summary>
	/// Returns true once the asynchronous connect has started, not when it succeeds; the outcome
	/// reaches ConnectEvent later through Work. Returns false while a connect is in progress, or
	/// when parsing the address or starting the socket throws.
	/// </summary>
	public bool Connect(string ip, int port)
	{
		try {
			if (State == StateType.Connecting) {
				return false; // Already try to connect
			}
			
			IPAddress ipAddr = IPAddress.Parse(ip);
			IPEndPoint ep = new IPEndPoint(ipAddr, port);
			
			_sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			_sock.BeginConnect(ep, new AsyncCallback(AsyncConnectCallback), this);
			
			State = StateType.Connecting;
			
			return true;
		}
		catch (Exception e) {
			Logger.Log(e.ToString());
			return false;
		}
	}

	/// <summary>
	/// The message is dropped without notice in offline mode or unless State is Connected; the send
	/// completes asynchronously and failures are only logged.
	/// </summary>
	public void Send(JsonData data)
	{
		if (Session.Instance.OfflineMode) {
			return;
		}

		if (State != StateType.Connected) {
			return;
		}
		
		try {
			byte[] bytes = EncodePacket(data);
			_sock.BeginSend(bytes, 0, bytes.Length, 0, new AsyncCallback(AsyncSendCallback), this);
		}
		catch (Exception e) {
			Logger.Log(e.ToString());
		}
	}
	
	/// <summary>
	/// State and the socket are cleared at once. A read that completes afterwards finds no socket
	/// and queues a disconnect, which Work turns into DisconnectEvent.
	/// </summary>
	public void Shutdown()
	{
		if (_sock == null) {
			return;
		}
		
		State = StateType.Shutdown;

		// life cycle is end with disconnect
		try {
			_sock.Shutdown(SocketShutdown.Both);
			_sock = null;
		}
		catch {
		}
	}
	
	/// <summary>
	/// The queue is copied and cleared inside the lock so handlers run without holding it. Events
	/// are dispatched in the order they were queued, and events queued during dispatch wait for the
	/// next call.
	/// </summary>
	public void Work()
	{
		TcpEvent[] events;
		lock (_syncObj) {
			events = _eventQueue.ToArray();
			_eventQueue.Clear();
		}
		
		foreach (TcpEvent e in events) {
			switch (e.type) {
			case TcpEvent.Type.Connect:
				ProcessConnectEvent(e);
				break;
			case TcpEvent.Type.Disconnect:
				ProcessDisconnectEvent(e);
				break;
			case TcpEvent.Type.Recv:
				ProcessRecvEvent(e);
				break;
			default:
				break;
			}
		}
		_eventList.Clear();
	}
	
	// main thread
	private void ProcessConnectEvent(TcpEvent e)
	{
		// On success the first read is posted before listeners are told of the connection.
		if (e.result_bool) {
			State = StateType.Connected;
			BeginReceive();
		}
		else {
			State = StateType.Shutdown;
		}
		
		if (ConnectEvent != null) {
			ConnectEvent(e.result_bool);
		}
	}
	
	// main thread
	private void ProcessRecvEvent(TcpEvent e)
	{
		try {
			if (!string.IsNullOrEmpty(e.result_string)) {
				JsonData data = JsonMapper.ToObject(e.result_string);
				if (data != null && ReceiveEvent != null) {
					ReceiveEvent(data);
				}
			}
		} catch (Exception exception) {
			Logger.Log(exception.ToString());
		}
		// Message events carry text and leave result_bool false; only the end-of-batch event sets
		// it. So the next read is posted once per completed read, after all its messages were
		// delivered, and a message that fails to parse is logged without stopping the loop.
		if (e.result_bool) {
			BeginReceive();
		}
	}
	
	private void ProcessDisconnectEvent(TcpEvent e)
	{
		if (State == StateType.Connecting) {
			// 이건 connect에 대한 disconnect니까 무시
			return;
		}
		
		// Clearing the socket makes a later Shutdown call return immediately.
		State = StateType.Shutdown;
		_sock = null;
		
		if (DisconnectEvent != null) {
			DisconnectEvent();
		}
	}
	
	private void AddConnectEvent(bool isConnected)
	{
		TcpEvent e = new TcpEvent();
		e.type = TcpEvent.Type.Connect;
		e.result_bool = isConnected;

		lock (_syncObj) {
			_eventQueue.Enqueue(e);
		}
	}
	
	private void AddRecvEvent(string data)
	{
		TcpEvent e = new TcpEvent();
		e.type = TcpEvent.Type.Recv;
		e.result_string = data;

		lock (_syncObj) {
			_eventQueue.Enqueue(e);
		}
	}
	
	/// <summary>
	/// Queues a Recv event with no text and result_bool true, marking the end of one read's
	/// messages.
	/// </summary>
	private void AddRecvDoneEvent()
	{
		TcpEvent e = new TcpEvent();
		e.type = TcpEvent.Type.Recv;
		e.result_bool = true;

		lock (_syncObj) {
			_eventQueue.Enqueue(e);
		}
	}
	
	private void AddDisconnectEvent()
	{
		TcpEvent e = new TcpEvent();
		e.type = TcpEvent.Type.Disconnect;

		lock (_syncObj) {
			_eventQueue.Enqueue(e);
		}
	}
	
	// main thread
	private void BeginReceive()
	{
		try {
			// The read size is capped at the room left once the unread bytes are moved to the
			// front of _buffer, so ProcessReceiveData can always fit them; 100 unread bytes allow
			// a read of at most 1,948.
			_sock.BeginReceive(_recvBuffer, 0, BufferSize - (_bufferWrittenSize - _bufferReadPos), 0, new AsyncCallback(AsyncReceiveCallback), this);
		}
		catch (Exception e) {
			Logger.Log(e.ToString());
		}
		
	}
	
	// thread로 실행된다. 
	private static void AsyncConnectCallback(System.IAsyncResult ar)
	{	
		// Success and failure are both queued for Work rather than handled here, and a failed
		// connect surfaces as an exception from EndConnect.
		TcpClient client = ar.AsyncState as TcpClient;
		if (client == null) {
			return;
		}
		
		try {
			// this call is only for check processing
			client._sock.EndConnect(ar);

			client.AddConnectEvent(true);
		}
		catch (Exception e) {
			Logger.Log(e.ToString());

			string message = e.Message;
			var sockEx = e as System.Net.Sockets.SocketException;
			if(sockEx != null) {
				message += " SocketException:"+sockEx.ErrorCode;
			}
			client.SendExceptionLog("EndConnect ", message);
			
			client.AddConnectEvent(false);
		}
	}

	void SendExceptionLog(string when, string message)
	{
		JsonData data = new JsonData();
		data["type"] = "exceptionLog";
		data["when"] = when;
		data["msg"] = message;
		Send (data);

	}
	
	// thread로 실행된다. 
	private static void AsyncReceiveCallback(System.IAsyncResult ar)
	{	
		if(ar == null) {
			return;
		}
		
		TcpClient client = ar.AsyncState as TcpClient;
		if (client == null) {
			return;
		}

		
		try {
			

			int bytes = 0;
			
			// A zero-byte read means the peer closed the connection. That case, a cleared socket,
			// or any exception (including an invalid packet size thrown while framing) queues a
			// disconnect without an end-of-batch event, so no further read is posted.
			if(client._sock != null) {
				bytes = client._sock.EndReceive(ar);
				if (bytes == 0) {
					client.AddDisconnectEvent();
				} else {
					client.ProcessReceiveData(client._recvBuffer, bytes);
				}
			
			} else {
			
				client.AddDisconnectEvent();
				
			}

			
		}
		catch (Exception) {
			client.AddDisconnectEvent();
		}
	}
	
	// thread로 실행된다. 
	private static void AsyncSendCallback(System.IAsyncResult ar)
	{
		TcpClient client = ar.AsyncState as TcpClient;
		if (client == null) {
			return;
		}

		try {
			int sentSize = client._sock.EndSend(ar);
		}
		catch (Exception e) {
			Logger.Log(e.ToString());
		}
	}
	
	// thread로 실행된다
	private void ProcessReceiveData(byte[] data, int bytesRead)
	{
		// When the new bytes would run past the end, the unread tail is moved to offset 0 through
		// _tempBuffer and the new bytes follow it. For example, written 2,000, read position 1,990
		// and 100 new bytes give 2,100 > 2,048, so 10 bytes move to the front and the written size
		// becomes 110.
		if ((bytesRead + _bufferWrittenSize) > BufferSize) {
			int remainedSize = _bufferWrittenSize - _bufferReadPos;
			Buffer.BlockCopy(_buffer, _bufferReadPos, _tempBuffer, 0, remainedSize);
			Buffer.BlockCopy(_tempBuffer, 0, _buffer, 0, remainedSize);
			
			Buffer.BlockCopy(data, 0, _buffer, remainedSize, bytesRead);
			
			_bufferWrittenSize = remainedSize + bytesRead;
			_bufferReadPos = 0;
		}
		else {
			Buffer.BlockCopy(data, 0, _buffer, _bufferWrittenSize, bytesRead);
			_bufferWrittenSize += bytesRead;
		}
		
		int messageCount = 0;
		while (_bufferReadPos < _bufferWrittenSize) { 
			if (_bufferWrittenSize - _bufferReadPos < HeaderSize) {
				break;
			}
			
			// The length uses this machine's byte order through BitConverter and includes its own
			// 4 bytes; sizes below 4 or above BufferSize throw, which the receive callback turns
			// into a disconnect.
			int packetSize = BitConverter.ToInt32(_buffer, _bufferReadPos);
			if (packetSize < HeaderSize || packetSize > BufferSize) {
				throw new InvalidOperationException("Invalid packet size: " + packetSize);
			}
			int dataSize = packetSize - 4;
			
			//아직 버퍼에 완전한 패킷이 도착하지 않았으면 나중에 다시 처리한다.
			if (packetSize > _bufferWrittenSize - _bufferReadPos) {
				break;
			}
			
			//packetSize는 이미 처리했으니 넘어가자.
			_bufferReadPos += 4;
			
			//실제 프로토콜 데이터를 가져오자
			string message = Encoding.UTF8.GetString(_buffer, _bufferReadPos, dataSize);
			
			//이번 프로토콜을 읽은 만큼 readPos를 이동한다.
			_bufferReadPos += dataSize;
			
			if (message != null) {
				AddRecvEvent(message);
				++messageCount;
			}
		}
		
		// Queued even when the read held no complete packet, so Work still posts the next read to
		// finish it.
		AddRecvDoneEvent();
	}
	
	/// <summary>
	/// Builds the frame that ProcessReceiveData parses, with a length prefix that counts itself
	/// plus the UTF-8 bytes; the 2-byte text {} gives a packetSize of 6.
	/// </summary>
	private static byte[] EncodePacket(JsonData data)
	{
		string dataString = data.ToJson(false, true);

		int packetSize = Encoding.UTF8.GetByteCount(dataString) + 4;
		byte[] messageBytes = Encoding.UTF8.GetBytes(dataString);
		
		byte[] sendBytes = new byte[packetSize];
		byte[] packetSizeBytes = BitConverter.GetBytes(packetSize);

		Buffer.BlockCopy(packetSizeBytes, 0, sendBytes, 0, packetSizeBytes.Length);
		Buffer.BlockCopy(messageBytes, 0, sendBytes, packetSizeBytes.Length, messageBytes.Length);

		return sendBytes;
	}
}
