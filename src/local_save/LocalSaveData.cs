/*
 * Stores player settings and account data in Unity PlayerPrefs through GetString and SetString.
 * Each key is MD5-hashed and Base64-encoded, and each value is TripleDES-encrypted in ECB mode.
 * Most properties prefix their key with "[id]", taken from either UserID, which itself depends on
 * LastServerName, or Session.Instance.UserId. Some values are also held in memory: two fast-play
 * flags in Cache objects, WorldMapCursor objects that persist only when SaveWorldMapCursor is
 * called, and typed SaveDataField entries reached through GetField and SetField.
 */
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;

public class LocalSaveData {
	
	/// <summary>
	/// Remembers whether a value was ever set, so a stored false can be told apart from nothing
	/// loaded yet.
	/// </summary>
	class Cache<T>
	{
		bool cached;
		T value;
		
		public bool isCached(){ return cached; }
		
		public void Set(T v){ value = v; cached = true; }
		public T Get() { return value; }
	}

	public static int GetServerStatusTryCount = 0;

	/// <summary>
	/// Holds one named setting as a bool, int, float or string. The Init overload called last
	/// decides which slot is live and which type Save, Load and the conversions use.
	/// </summary>
	private class SaveDataField
	{
		public string name;
		enum ValueType { Bool, Int, Float, String }
		ValueType valueType;

		public bool bval;
		public int nval;
		public float fval;
		public string sval;


		public void Init(bool defval = false)
		{
			bval = defval;
			valueType = ValueType.Bool;
		}

		public void Init(int defval = 0)
		{
			nval = defval;
			valueType = ValueType.Int;
		}

		public void Init(float defval = 0)
		{
			fval = defval;
			valueType = ValueType.Float;
		}

		public void Init(string defval = "")
		{
			sval = defval;
			valueType = ValueType.String;
		}

		/// <summary>
		/// Writes the live slot as text under the field's name; an Int field holding 3 stores "3".
		/// </summary>
		public void Save()
		{
			switch(valueType)
			{
				case ValueType.Bool:
					SetString(name, bval.ToString());
					break;
				case ValueType.Int:
					SetString(name, nval.ToString());
					break;
				case ValueType.Float:
					SetString(name, fval.ToString());
					break;
				case ValueType.String:
					SetString(name, sval);
					break;
			}
		}

		/// <summary>
		/// An empty or missing stored value keeps the default given to Init.
		/// </summary>
		public void Load()
		{
			string str = GetString(name);

			if (string.IsNullOrEmpty(str))
				return;

			switch (valueType) {
			case ValueType.Bool:
				bval = Convert.ToBoolean (str);
				break;
			case ValueType.Int:
				nval = Convert.ToInt32 (str);
				break;
			case ValueType.Float:
				fval = Convert.ToSingle (str);
				break;
			case ValueType.String:
				sval = str;
				break;
			}
		}

		/// <summary>
		/// Each conversion throws when the field holds another type, such as an Int field read as
		/// bool.
		/// </summary>
		public static implicit operator bool(SaveDataField field)
		{
			if(field.valueType != ValueType.Bool)
			{
				throw new Exception("InvalidateTypeConversion");
			}

			return field.bval;
		}

		public static implicit operator int(SaveDataField field)
		{
			if(field.valueType != ValueType.Int)
			{
				throw new Exception("InvalidateTypeConversion");
			}
			
			return field.nval;
		}

		public static implicit operator float(SaveDataField field)
		{
			if(field.valueType != ValueType.Float)
			{
				throw new Exception("InvalidateTypeConversion");
			}
			
			return field.fval;
		}

		public static implicit operator string(SaveDataField field)
		{
			if(field.valueType != ValueType.String)
			{
				throw new Exception("InvalidateTypeConversion");
			}
			
			return field.sval;
		}
	}

	public static byte[] CreateSecret()
	{
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		return md5.ComputeHash( Encoding.UTF8.GetBytes( "LOCAL_SAVE_SECRET_PLACEHOLDER" ) );
	}

	/// <summary>
	/// Cursor objects per key. The getter returns the same instance each time, so edits stay in
	/// memory until they are saved.
	/// </summary>
	static Dictionary<string, WorldMapCursor> _worldMapCursorDict = new Dictionary<string, WorldMapCursor>();

	static Cache<bool> fastModeCache = new Cache<bool> ();
	static Cache<bool> tribleFastCache = new Cache<bool> ();

	/// <summary>
	/// Keyed by the last server name. With no server, reads return empty and writes are dropped.
	/// </summary>
	public static string UserID {
		get {
			if (string.IsNullOrEmpty (LastServerName))
				return string.Empty;

			string key = string.Format ("[{0}]usrid", LastServerName);

			return GetString (key);
		}

		set {
			if (string.IsNullOrEmpty (LastServerName))
				return;

			string key = string.Format ("[{0}]usrid", LastServerName);
			SetString (key, value);
		}
	}

	public static string UserPassword {
		get {
			if (string.IsNullOrEmpty (LastServerName))
				return string.Empty;

			string key = string.Format ("[{0}]usrpwd", LastServerName);
			return GetString (key);
		}
		
		set {
			if (string.IsNullOrEmpty (LastServerName))
				return;

			string key = string.Format ("[{0}]usrpwd", LastServerName);
			SetString (key, value);
		}
	}

	/// <summary>
	/// Stored as the decimal text of the tick count; reads 0 when nothing is stored.
	/// </summary>
	public static long LastMailCheckTimeTick {
		get {
			var key = string.Format ("[{0}]mailchecktime", UserID);
			var strTime = GetString (key);
			
			if (string.IsNullOrEmpty (strTime))
				return 0;
			
			return long.Parse (strTime);
		}
		
		set {
			var key = string.Format ("[{0}]mailchecktime", UserID);
			SetString (key, value.ToString ());
		}
	}

	/// <summary>
	/// On the first read for a key, it parses the stored text, or makes a new cursor when none is
	/// stored, and then caches the result.
	/// </summary>
	public static WorldMapCursor WorldMapCursor {
		get {
			var key = string.Format("[{0}]worldmapcursor", UserID);

			WorldMapCursor cursor;
			if(_worldMapCursorDict.TryGetValue(key, out cursor) == false) {

				string cursorStr = GetString(key);
				if(cursorStr.Length == 0) {

					cursor = new WorldMapCursor();

				}
				else {

					cursor = WorldMapCursor.Parse(cursorStr);

				}

				_worldMapCursorDict.Add(key, cursor);
			}

			return cursor;
		}
	}

	/// <summary>
	/// Writes only a cursor already loaded through the getter for the current UserID; otherwise
	/// nothing is written.
	/// </summary>
	public static void SaveWorldMapCursor() {

		var key = string.Format("[{0}]worldmapcursor", UserID);
		WorldMapCursor cursor;
		if(_worldMapCursorDict.TryGetValue(key, out cursor)) {

			SetString(key, cursor.ToString());
		}
	}

	/// <summary>
	/// Drops all cached cursors. Edits not yet written by SaveWorldMapCursor are lost, and the next
	/// read loads from storage.
	/// </summary>
	public static void ClearWorldMapCursor() {

		_worldMapCursorDict.Clear();
	}

	/// <summary>
	/// A missing stored value returns false without caching it, so later reads check storage again.
	/// Once a value is read or set, it is served from the cache.
	/// </summary>
	public static bool TurnedOnFastPlay {
		get {
			
			if( fastModeCache.isCached() )
				return fastModeCache.Get();
			
			var key = string.Format ("[{0}]turnedonfastplay", Session.Instance.UserId);
			var enabled = GetString (key);
			
			if (string.IsNullOrEmpty (enabled))
				return false;

			fastModeCache.Set( bool.Parse (enabled) );

			return fastModeCache.Get();
		}
		
		set {
			
			fastModeCache.Set( value );
			
			var key = string.Format ("[{0}]turnedonfastplay", Session.Instance.UserId);
			SetString (key, value.ToString ());
		}
	}

	/// <summary>
	/// Uses the same caching scheme as TurnedOnFastPlay, with its own cache and key.
	/// </summary>
	public static bool TurnedOnTriblePlay {
		get {
			
			if( tribleFastCache.isCached() )
				return tribleFastCache.Get();
			
			var key = string.Format ("[{0}]turnedontribleplay", Session.Instance.UserId);
			var enabled = GetString (key);
			
			if (string.IsNullOrEmpty (enabled))
				return false;

			tribleFastCache.Set( bool.Parse (enabled) );

			return tribleFastCache.Get();
		}
		
		set {
			
			tribleFastCache.Set( value );
			
			var key = string.Format ("[{0}]turnedontribleplay", Session.Instance.UserId);
			SetString (key, value.ToString ());
		}
	}

	public static bool IsReviewPageOpened {
		get {
			var key = string.Format ("[{0}]isreviewpageopened", Session.Instance.UserId);
			var enabled = GetString (key);
			
			if (string.IsNullOrEmpty (enabled))
				return false;
			
			return bool.Parse (enabled);
		}
		
		set {
			var key = string.Format ("[{0}]isreviewpageopened", Session.Instance.UserId);
			SetString (key, value.ToString ());
		}
	}


	/// <summary>
	/// A global key, not scoped per user; the UserID and UserPassword keys depend on it.
	/// </summary>
	public static string LastServerName {
		get {
			var name = GetString( "LastServerName" );
			
			if (name.Length == 0)
				return string.Empty;
			
			return name;
		}
		
		set {
			SetString( "LastServerName", value );
		}
	}

	/// <summary>
	/// True only when both credentials are stored for the last server.
	/// </summary>
	public static bool HasAccountInfo {
		get {

			return !string.IsNullOrEmpty( UserID ) && !string.IsNullOrEmpty( UserPassword );

		}
	}


    
	/// <summary>
	/// Stores the day of the month rather than a full date. It reads true when the stored number
	/// equals DateTime.Today.Day, so "5" reads true on a 5th. Writing false stores an empty string,
	/// and unparsable text reads false.
	/// </summary>
	public static bool DontShowFindMentor{
		
		get {

            var key = string.Format("[{0}]DontShowFindMentor", UserID);
            var strBool = GetString(key);

            if (strBool.Length == 0)
                return false;

            try {

                var day = int.Parse(strBool);
                if (day == DateTime.Today.Day)
                    return true;
                else
                    return false;

            } catch (Exception) {

                return false;
            }
		}
		
		set {
            var key = string.Format("[{0}]DontShowFindMentor", UserID);
            if (value)
                SetString(key, DateTime.Today.Day.ToString());
            else
                SetString(key, string.Empty);
        }
	}

	/// <summary>
	/// Uses the same day-of-month scheme as DontShowFindMentor.
	/// </summary>
	public static bool DontShowEventImagesToday {
		
		get {
			
			var key = string.Format("[{0}]DontShowEventImagesToday", UserID);
			var strBool = GetString(key);
			
			if (strBool.Length == 0)
				return false;
			
			try {
				
				var day = int.Parse(strBool);
				if (day == DateTime.Today.Day)
					return true;
				else
					return false;
				
			} catch (Exception) {
				
				return false;
			}
		}
		
		set {
			var key = string.Format("[{0}]DontShowEventImagesToday", UserID);
			if (value)
				SetString(key, DateTime.Today.Day.ToString());
			else
				SetString(key, string.Empty);
		}
	}

	/// <summary>
	/// Uses the same day-of-month scheme as DontShowFindMentor.
	/// </summary>
	public static bool DontShowGuideToTheVictoryToday {
		
		get {
			
			var key = string.Format("[{0}]DontShowGuideToTheVictoryToday", UserID);
			var strBool = GetString(key);
			
			if (strBool.Length == 0)
				return false;
			
			try {
				
				var day = int.Parse(strBool);
				if (day == DateTime.Today.Day)
					return true;
				else
					return false;
				
			} catch (Exception) {
				
				return false;
			}
		}
		
		set {
			var key = string.Format("[{0}]DontShowGuideToTheVictoryToday", UserID);
			if (value)
				SetString(key, DateTime.Today.Day.ToString());
			else
				SetString(key, string.Empty);
		}
	}

	/// <summary>
	/// Reads 0 and ignores writes while Session.Instance.teamInfo is null.
	/// </summary>
	public static int CostumeType {

		get {

            if (Session.Instance.teamInfo != null)
            {
                var raceType = GetString(string.Format("[{0}]CostumeType", UserID));
                return (raceType.Length == 0) ? 0 : Convert.ToInt32(raceType);
            }
            else
                return 0;
		}

		set {

            if(Session.Instance.teamInfo != null)
			    SetString( string.Format("[{0}]CostumeType", UserID), value.ToString() );
		}
	}

	/// <summary>
	/// A global key; reads false when nothing is stored.
	/// </summary>
	public static bool IsEulaAgreed {
		get {

			var val = GetString("IsEulaAgreed");
			if( string.IsNullOrEmpty( val ) ) return false;

			return Convert.ToBoolean(val);
		}
		set {
			SetString( "IsEulaAgreed" , value.ToString() );
		}
	}

	//first targeting line control, 'true' when appeared first time.
	public static bool ShowFirstTargetingLine {
		// Reads true when nothing is stored, unlike most flags here.
		get {
			
			var key = string.Format("[{0}]ShowFirstTargetingLine", UserID);
			var val= GetString(key);
			
			if( string.IsNullOrEmpty( val ) ) return true;
			
			return Convert.ToBoolean(val);
		}
		set {
			var key = string.Format("[{0}]ShowFirstTargetingLine", UserID);
			SetString( key , value.ToString() );
		}
	}


	/// <summary>
	/// Typed fields by name. GetField adds entries, and SetField updates entries already present.
	/// </summary>
	static Dictionary<string, SaveDataField> _cached = new Dictionary<string, SaveDataField>();

	/// <summary>
	/// On a miss, creates a field typed by this overload, loads any stored value over defval and
	/// caches it. The first call for a name fixes its type.
	/// </summary>
	static SaveDataField GetField(string name, bool defval=false)
	{
		SaveDataField f = _cached.Get (name);
		if(f==null)
		{
			f = new SaveDataField(){ name = name};
			f.Init(defval);
			f.Load();
			_cached.Set( name, f);
		}
		
		return f;
	}
	static SaveDataField GetField(string name, int defval=0)
	{
		SaveDataField f = _cached.Get (name);
		if(f==null)
		{
			f = new SaveDataField(){ name = name};
			f.Init(defval);
			f.Load();
			_cached.Set( name, f);
		}

		return f;
	}
	static SaveDataField GetField(string name, float defval=0)
	{
		SaveDataField f = _cached.Get (name);
		if(f==null)
		{
			f = new SaveDataField(){ name = name};
			f.Init(defval);
			f.Load();
			_cached.Set( name, f);
		}
		
		return f;
	}
	static SaveDataField GetField(string name, string defval="")
	{
		SaveDataField f = _cached.Get (name);
		if(f==null)
		{
			f = new SaveDataField(){ name = name};
			f.Init(defval);
			f.Load();
			_cached.Set( name, f);
		}
		
		return f;
	}
	/// <summary>
	/// Reuses the cached field or makes a fresh one that is not cached. Init replaces the value and
	/// type, and Save writes it out, so a cached field is updated in place for later GetField
	/// reads.
	/// </summary>
	static void SetField(string name, bool val)
	{
		SaveDataField f = _cached.Get (name);
		if(f==null)
		{
			f = new SaveDataField(){ name = name};
		}
		f.Init(val);
		f.Save();
	}
	static void SetField(string name, int val)
	{
		SaveDataField f = _cached.Get (name);
		if(f==null)
		{
			f = new SaveDataField(){ name = name};
		}
		f.Init(val);
		f.Save();
	}
	static void SetField(string name, float val)
	{
		SaveDataField f = _cached.Get (name);
		if(f==null)
		{
			f = new SaveDataField(){ name = name};
		}
		f.Init(val);
		f.Save();
	}
	static void SetField(string name, string val)
	{
		SaveDataField f = _cached.Get (name);
		if(f==null)
		{
			f = new SaveDataField(){ name = name};
		}
		f.Init(val);
		f.Save();
	}


	/// <summary>
	/// The key is "AutoPlay" followed directly by the session user id, without brackets.
	/// </summary>
	public static bool AutoPlay{

		get{ return GetField("AutoPlay"+Session.Instance.UserId, false); }
				
		set{ SetField("AutoPlay"+Session.Instance.UserId, value); }
	}

	/// <summary>
	/// Defaults to 2. LowQualityShader is true at 0, and LowQualityShadow is true at 0 or 1.
	/// </summary>
	public static int GraphicQuality{
		
		get{ return GetField("GraphicQuality", 2); }
		
		set{ SetField("GraphicQuality", value); }
	}

	public static bool LowQualityShader
	{
		get{ return GraphicQuality == 0; }
	}

	public static bool LowQualityShadow
	{
		get{ return GraphicQuality < 2; }
	}

	/// <summary>
	/// Hashes the key the same way SetString does, so PlayerPrefs holds only the hash. An empty
	/// stored string returns empty before any decoding. The 16-byte MD5 secret serves as a two-key
	/// TripleDES key, and TransformFinalBlock removes the padding added on encryption.
	/// </summary>
	public static string GetString(string key)
    {
		var secret = CreateSecret ();
		var md5 = MD5.Create ();
		var keyBytes = md5.ComputeHash( Encoding.UTF8.GetBytes(key) );
		var encryptedKey = Convert.ToBase64String( keyBytes );
        
        string valueString = UnityEngine.PlayerPrefs.GetString(encryptedKey);
        if (valueString.Length == 0)
            return string.Empty;

        var bytes = Convert.FromBase64String(valueString);

        var tdes = new TripleDESCryptoServiceProvider();
		tdes.Key = secret;
        tdes.Mode = CipherMode.ECB;
        ICryptoTransform cTransform = tdes.CreateDecryptor();
        var valueArray = cTransform.TransformFinalBlock(bytes, 0,
            bytes.Length);

        var value = Encoding.UTF8.GetString(valueArray);
        return value;
    }

	/// <summary>
	/// Each call flushes PlayerPrefs with Save, so every property setter writes immediately.
	/// </summary>
	public static void SetString(string key, string value)
    {
        var secret = CreateSecret();
        var md5 = MD5.Create();
		var keyBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(key));		
        var encriptedKey = Convert.ToBase64String(keyBytes);

        var byteValues = Encoding.UTF8.GetBytes(value);
        var tdes = new TripleDESCryptoServiceProvider();
		tdes.Key = secret;
        tdes.Mode = CipherMode.ECB;
        ICryptoTransform cTransform = tdes.CreateEncryptor();
        var encCrypted = cTransform.TransformFinalBlock(byteValues, 0,
            byteValues.Length);
        var valueToSave = Convert.ToBase64String(encCrypted);

        UnityEngine.PlayerPrefs.SetString(encriptedKey, valueToSave);
        UnityEngine.PlayerPrefs.Save();
    }



	/// <summary>
	/// Scoped to the session user; reads false when nothing is stored.
	/// </summary>
	public static bool EnteredFirstGame
	{
		get {
			var key = string.Format("[{0}]EnterFirstGame", Session.Instance.UserId);
			var b = GetString(key);
			if( string.IsNullOrEmpty(b) ) return false;
			
			return bool.Parse(b);
		}
		set {
			var key = string.Format("[{0}]EnterFirstGame", Session.Instance.UserId);
			SetString(key, value.ToString() );
		}
	}
	public static bool CompleteFirstGame
	{
		get {
			var key = string.Format("[{0}]CompleteFirstGame", Session.Instance.UserId);
			var b = GetString(key);
			if( string.IsNullOrEmpty(b) ) return false;

			return bool.Parse(b);
		}
		set {
			var key = string.Format("[{0}]CompleteFirstGame", Session.Instance.UserId);
			SetString(key, value.ToString() );
		}
	}

	/// <summary>
	/// The key carries the event id, such as "[abc]GameEvent7" for user abc and event 7. Unset
	/// events read false.
	/// </summary>
	public static bool GetGameEventState(int eventId)
	{
		var key = string.Format("[{0}]GameEvent{1}", Session.Instance.UserId, eventId);

		var b = GetString(key);
		if( string.IsNullOrEmpty(b) ) return false;
		
		return bool.Parse(b);
	}

	public static void SetGameEventState(int eventId, bool state)
	{
		var key = string.Format("[{0}]GameEvent{1}", Session.Instance.UserId, eventId);
		SetString(key, state.ToString() );
	}
}
