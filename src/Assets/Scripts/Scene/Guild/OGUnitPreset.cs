// OGPresetDB 의 유닛 프리셋: 아바타 유닛 번호와 그 종족.
public class OGUnitPreset
{
	public int UnitId { get; set; }
	public int RaceType { get; set; }
}
