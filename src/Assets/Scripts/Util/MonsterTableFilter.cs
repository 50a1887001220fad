using Core;

//
// monster list filter
//
public class MonsterTableFilter
{
	/// <summary>
	/// The base filter accepts every monster. Subclasses override Check to reject some.
	/// </summary>
	virtual public bool Check(MonsterInfo info)
	{
		return true;
	}
}
