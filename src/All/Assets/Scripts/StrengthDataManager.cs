/*
 * Loads strengthening grade data once, through a lazily created shared instance, and answers
 * lookups by grade. The constructor pulls a JSON string from API.Instance, reads its
 * "strengthenInfos" array and turns each element into a StrengthGradeInfo, kept in array order.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class StrengthDataManager  {

	private static StrengthDataManager _instance = null;
	private List<StrengthGradeInfo> _gradeInfoList = new List<StrengthGradeInfo>();
	public List<StrengthGradeInfo> GradeInfoList{ get {return _gradeInfoList;} }
	
	public StrengthDataManager() {
		InitStrengthData();
	}
	
	public static StrengthDataManager GetInstance() {
		if( _instance == null) {
			_instance = new StrengthDataManager();
		}
		return _instance;
	}
	
	/// <summary>
	/// Scans the list in order and returns the first entry whose grade matches, or null when none
	/// does; with duplicate grades the earlier one from the server array wins.
	/// </summary>
	public StrengthGradeInfo FindGradeInfo(int grade) { 
		int size = _gradeInfoList.Count;
		for( int i=0; i<size; i++) {
			if( _gradeInfoList[i].grade == grade)
				return _gradeInfoList[i];
		}
		return null;
	}

	void InitStrengthData() {
		string jsonResult = API.Instance.loadServerStrengthData();
		JsonData jsonData = JsonMapper.ToObject( jsonResult);
		// A missing array leaves the list empty rather than failing.
		JsonData gradeInfoList = jsonData.OptArray( "strengthenInfos");
		if( gradeInfoList != null) {
			int size = gradeInfoList.Count;
			for( int i=0; i<size; i++) {
				StrengthGradeInfo info = CreateDataInfo( gradeInfoList[ i]);
				_gradeInfoList.Add( info);
			}
		}
	}
	
	StrengthGradeInfo CreateDataInfo( JsonData jsondata) {
		if( jsondata == null) {
			return null;
		}
		// Any absent field falls back to 0.
		StrengthGradeInfo info = new StrengthGradeInfo{ 
			grade = jsondata.OptInt("grade", 0),
			needGold = jsondata.OptInt("needGold", 0),
			basicValue = jsondata.OptInt("basicValue", 0),
			lvParameter = jsondata.OptInt("lvParameter", 0),};
		return info;
	}
}

public class StrengthGradeInfo {
	public int grade;
	public int needGold;
	public int basicValue;
	public int lvParameter;
	
	public StrengthGradeInfo () {
		grade = 0;
		needGold = 0;
		basicValue = 0;
		lvParameter = 0;
	}
}
