namespace Core
{
	//! モンスター属性（その属性が強い・免疫のビット）
	public enum MonsterMagicAttributeType
	{
		Fire	= (int)MonsterMagicAttrType.Fire,
		Water	= (int)MonsterMagicAttrType.Ice,
		Thunder	= (int)MonsterMagicAttrType.Lightning,
		Earth	= (int)MonsterMagicAttrType.Posion,
		Light	= (int)MonsterMagicAttrType.Holy,
		Dark	= (int)MonsterMagicAttrType.Dark,
	}
}
