/*
 * Walks the monsters of a MonsterTeamScheme as a ring, keeping one cursor index. An optional
 * Filter skips monsters it returns true for. Seek puts the cursor on a monster by id. MoveNext and
 * MovePrev step forward or back, wrapping at the ends, and return the first monster the filter
 * allows. Invalidate clamps the cursor after the list shrinks, and Current reads the monster at
 * the cursor.
 */
using Core;

/**
 * @brief 팀원 순환할때 쓰는 클래스
 */
public class mgMonsterTeamIterator
{
	public delegate bool FilterType(MonsterInfo info);

	readonly MonsterTeamScheme _teamScheme;
	int		_index;

	public mgMonsterTeamIterator(MonsterTeamScheme teamScheme)
	{
		_teamScheme = teamScheme;
	}

	/** 필터 설정, true이면 exclude */
	public FilterType		Filter { get; set; }

	/** 필터 적용된 팀 숫자 */
	public int				Count
	{ 
		get
		{ 
			int result = 0;

			foreach(var each in _teamScheme.monsters)
			{
				// A filter returning true excludes the monster, so Count counts only the entries
				// that a null filter or a false result lets through.
				if ( Filter != null && Filter(each) )
					continue;
				++result;
			}
			return result;	
		}
	}

	public bool Seek(MonsterInfo info) { return Seek ( info._id ); }

	public bool Seek(string uid)
	{
		for(int i=0;i<_teamScheme.monsters.Count;++i)
		{
			// The first monster whose _id matches wins; when none matches, _index stays where it
			// was and false is returned.
			if ( _teamScheme.monsters[i]._id != uid )
				continue;

			_index = i;
			return true;
		}

		return false;
	}

	public MonsterInfo MoveNext()
	{
		if ( _teamScheme.monsters.Count == 0 )
			return null;

		// The loop makes at most one full lap. For example, with 3 monsters and _index 2, MoveNext
		// first tries index 0. If every monster is filtered out, it returns null with _index back
		// at its starting value.
		for (int i = 0; i < _teamScheme.monsters.Count; ++i)
		{
			++_index;

			if ( _index >= _teamScheme.monsters.Count )
				_index = 0;

			MonsterInfo result = _teamScheme.monsters[_index];

			if ( Filter == null || ( Filter != null && Filter(result) == false )  )
				return result;
		}

		return null;
	}

	public MonsterInfo MovePrev()
	{
		if (_teamScheme.monsters.Count == 0)
			return null;

		for (int i = 0; i < _teamScheme.monsters.Count; ++i)
		{
			--_index;

			// Stepping back from 0 wraps to the last index, the mirror of MoveNext.
			if ( _index < 0 )
				_index = _teamScheme.monsters.Count - 1;
		
			MonsterInfo result = _teamScheme.monsters[_index];

			if ( Filter == null || ( Filter != null && Filter(result) == false )  )
				return result;
		}

		return null;
	}


	public void Invalidate()
	{
		// Only clamps an index that is past the end. An empty list resets the cursor to 0 so that
		// Current returns null.
		if ( _teamScheme.monsters.Count == 0 )
			_index = 0;
		else if ( _index >= _teamScheme.monsters.Count )
			_index = _teamScheme.monsters.Count - 1;
	}

	public MonsterInfo 			Current()
	{
		// Current does not apply Filter, so it can return a monster that MoveNext would skip.
		return ( _index < _teamScheme.monsters.Count ) ?  _teamScheme.monsters[_index] : null;
	}
}
