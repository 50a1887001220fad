using System.Collections.Generic;
using LitJson;

// 크리스탈로 에너지/골드를 사는 상점 데이터 (GoldAndEnergy_Zenvalor).
// 하루 구매 횟수별 크리스탈 가격 목록과 한 번에 얻는 양.
public class ShopDataManger {

	private static ShopDataManger _instance = null;

	public int BuyEnergyMaxTimes { get; private set; }
	public int EnergyAdded { get; private set; }
	public List<int> EnergyCostCrystalList { get; private set; }

	public int BuyGoldMaxTimes { get; private set; }
	public int GoldAdded { get; private set; }
	public List<int> GoldCostCrystalList { get; private set; }

	public ShopDataManger() {
		EnergyCostCrystalList = new List<int>();
		GoldCostCrystalList = new List<int>();
		InitShopData();
	}

	public static ShopDataManger GetInstance() {
		if( _instance == null) {
			_instance = new ShopDataManger();
		}
		return _instance;
	}

	void InitShopData() {
		string jsonResult = API.Instance.loadServerShopData();
		JsonData jsonData = JsonMapper.ToObject( jsonResult);
		BuyEnergyMaxTimes = jsonData.OptInt("buyEnergyMaxTimes", 0);
		EnergyAdded = jsonData.OptInt("energyAdded", 0);
		ReadIntList(jsonData.OptArray("energyCostCrystal", null), EnergyCostCrystalList);
		BuyGoldMaxTimes = jsonData.OptInt("buyGoldMaxTimes", 0);
		GoldAdded = jsonData.OptInt("goldAdded", 0);
		ReadIntList(jsonData.OptArray("goldCostCrystal", null), GoldCostCrystalList);
	}

	static void ReadIntList(JsonData array, List<int> list) {
		if( array == null) {
			return;
		}
		for( int i=0; i<array.Count; i++) {
			list.Add((int)array[i]);
		}
	}
}
