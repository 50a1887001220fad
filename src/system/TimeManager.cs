/*
 * Keeps the offset between server time and local milliseconds from TimeUtil.GetCurrentTick.
 * SyncTick stores a server tick with the local tick taken at that moment, and both converters
 * shift a tick by their difference. Before SyncTick both fields are 0, so every tick passes
 * through unchanged.
 */
using UnityEngine;

public class TimeManager 
{
	long _syncTick = 0;
	long _serverTick = 0;
	
	private static TimeManager _mInstance = null;
	
	public static TimeManager Instance {
		get
		{
			if (_mInstance != null) {
				return _mInstance;
			}
			
			_mInstance = new TimeManager();
			
			return _mInstance;
		}
	}
	
	public void SyncTick(long tick)
	{
		_serverTick = tick;
		_syncTick = TimeUtil.GetCurrentTick();
	}
	
	public long ConvertServerTickToLocalTick(long tick)
	{
		long diffTick = 0;
		
		// With the server ahead, the offset is subtracted, and the result is 0 when _serverTick is
		// not above the offset.
		if (_serverTick > _syncTick) {
			diffTick = _serverTick - _syncTick;
			
			if ( _serverTick > diffTick ) {
				return tick - diffTick;
			}
			else {
				return 0;
			}
		}
		else if (_serverTick < _syncTick) {
			diffTick = _syncTick - _serverTick;
			
			return tick + diffTick;
		}
		
		return tick;
	}

	/// <summary>
	/// A sync of server 10,000 at local 7,000 gives an offset of 3,000, so local 8,000 becomes
	/// server 11,000. With the server behind, a result of 0 or below is returned as 0.
	/// </summary>
	public long ConvertLocalTickToServerTick(long tick)
	{
		long diffTick = 0;
		
		if (_serverTick > _syncTick) {
			diffTick = _serverTick - _syncTick;
			
			return tick + diffTick;
			
		}
		else if (_serverTick < _syncTick) {
			diffTick = _syncTick - _serverTick;
			
			if (tick > diffTick) {
				return tick - diffTick;
			}
			else {
				return 0;
			}
		}
		
		return tick;
	}
}
