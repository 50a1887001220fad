/*
 * Places pooled battle visual effects in the world or on combatants. Show works out one position
 * per grid cell of a skill area around a center point and hands each position to a delegate
 * supplied by the caller. The Spawn methods and the two Show...ExplosionEffect methods fetch
 * instances from BattleResourcePool.Instance by key and position them. Zone explosions pick a
 * circle, long or wide variant from the cell counts that CalculateGridSizeFromServerAreaSize
 * derives from the skill's area. That variant is then oriented with RotateZoneEffect and shifted
 * with RotatedZoneEffectOffset. The class holds no state and every method is static.
 */
using UnityEngine;
using Core;

public class BattleEffectUtil 
{
	/// <summary>
	/// Selects which of the combatant's vertical offsets AttachEffectOnCombatant uses as the
	/// effect's local height.
	/// </summary>
	public enum AttachPosition
	{
		HeadTop = 0,
		BodyCenter = 1,
		FeetBottom = 2,
	}
	
	/// <summary>
	/// Callback that Show invokes once per computed position; Show itself creates no objects.
	/// </summary>
	public delegate void ShowEffect( Vector3 pos, string eftName );
	
	/// <summary>
	/// Computes effect positions for a skill area and calls showEffectDelegate for each one.
	/// rangeWidth and rangeHeight are divided by 1000 and then by 40 to count cells. When neither
	/// is positive, a single effect is shown at centerPos.
	/// </summary>
	public static void Show( Vector3 invokerPos, Vector3 centerPos, int rangeWidth, int rangeHeight, string eftName, ShowEffect showEffectDelegate )
	{		
		// One grid cell is 40 units passed through Coordinate.toClientSize; every offset below is
		// a multiple of it.
		float gridSize = Coordinate.toClientSize(40f);
		
		Vector3 start = invokerPos;
		Vector3 center = centerPos;
		
		if ( rangeWidth > 0 || rangeHeight > 0 )
		{
			// linear points from the invoker toward the center, and radial is its horizontal
			// perpendicular (cross product with world up). If invoker and center coincide, both
			// normalize to zero and every position collapses onto center.
			Vector3 linear = -(start - center);
			Vector3 radial = Vector3.Cross( linear, new Vector3(0,1,0) );
			
			linear.Normalize();
			radial.Normalize();
	
			if ( rangeHeight == 0 ) // 원 또는 폭이 같은 정사각형 이면서, 타원형인 영역의 경우
			{
				// In this case the width is doubled before cells are counted. Example: rangeWidth
				// 80000 gives size 80, and 160/40 = 4 cells per side, so the effects form a 4x4
				// block.
				int size = rangeWidth / 1000;
				int distanceGridSize = size * 2 / 40;

				Vector3 halfStart = center;
				
				// Moves the start so the block is centred on center. For 4 cells the start sits
				// 1.5 cells along -radial and 1.5 cells along linear, and the loops then visit
				// -1.5, -0.5, 0.5 and 1.5 cells on each axis. Counts other than 2, 3 and 4 get no
				// shift, so the block starts at center.
				if ( distanceGridSize == 2 ) halfStart += -radial * (gridSize / 2);
				else if ( distanceGridSize == 3 ) halfStart += -radial * (gridSize );
				else if ( distanceGridSize == 4 ) halfStart += -radial * (gridSize + gridSize / 2);

				if ( distanceGridSize == 2 ) halfStart += linear * (gridSize / 2);
				else if ( distanceGridSize == 3 ) halfStart += linear * (gridSize );
				else if ( distanceGridSize == 4 ) halfStart += linear * (gridSize + gridSize / 2);
				
				// i steps across along radial and j steps back along -linear, which gives
				// distanceGridSize squared effects.
				for ( int i=0; i<distanceGridSize; i++ )
				{
					for ( int j=0; j<distanceGridSize; j++ )
					{
						Vector3 pos = halfStart + i * gridSize * radial + j * gridSize * -linear + BattleConstant.ExplosionEffectOffset;
						showEffectDelegate( pos, eftName );
					}
				}
			}
			else if ( rangeWidth >= rangeHeight ) // 폭이 가로보다 긴 사각/타원형인 영역의 경우
			{
				// Here cells are counted from the width alone, without doubling it.
				int widthSize = rangeWidth / 1000;
				
				int gridWidthSize = widthSize / 40;
				
				Vector3 startPos = center;;
				
				// Starts n-1 cells ahead along linear, so the row walks back toward the invoker
				// and its last cell lands on center. Example: 3 cells start 2 cells ahead and
				// place effects at 2, 1 and 0 cells.
				if (gridWidthSize == 2) startPos += linear * (gridSize);
				else if (gridWidthSize == 3) startPos += linear * (gridSize * 2);
				else if (gridWidthSize == 4) startPos += linear * (gridSize * 3);

				for ( int i=0; i<gridWidthSize; i++ )
				{
					Vector3 pos = startPos + i * gridSize * -linear + BattleConstant.ExplosionEffectOffset;
					showEffectDelegate( pos, eftName );
				}
				
			}
			else if ( rangeHeight >= rangeWidth ) // 폭이 세로보다 긴 사각/타원형인 영역의 경우
			{
				int heightSize = rangeHeight / 1000;
				
				int gridHeightSize = heightSize / 40;
				
				Vector3 startPos = center;;
				
				// Centres the row across the invoker's line, as in the square case. Example: 3
				// cells start one cell along -radial and place effects at -1, 0 and +1.
				if ( gridHeightSize == 2 ) startPos += -radial * (gridSize/2);
				else if ( gridHeightSize == 3 ) startPos += -radial * (gridSize);
				else if ( gridHeightSize == 4 ) startPos += -radial * ( gridSize + gridSize/2 );
				
				for ( int i=0; i<gridHeightSize; i++ )
				{
					Vector3 pos = startPos + i * gridSize * radial + BattleConstant.ExplosionEffectOffset;
					showEffectDelegate( pos, eftName );
				}
			}
		}
		else
		{
			// With no area, one effect is placed at the center, raised by the shared explosion
			// offset.
			Vector3 pos = center + BattleConstant.ExplosionEffectOffset;
			showEffectDelegate( pos, eftName );
		}
	}
	
	/// <summary>
	/// Takes a pooled heal effect and parents it to the target at its origin, so the effect follows
	/// the combatant. A null from the pool means nothing is shown. The pool has already started the
	/// instance, so no further call is made here.
	/// </summary>
	public static void SpawnHealEffect( Combatant target )
	{
		GameObject eft = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.HealEffect);
		if (eft != null)
		{
			eft.transform.parent = target.cachedTransform;
			eft.transform.localPosition = Vector3.zero;
		}
	}

	public static void SpawnCureEffect( Combatant target )
	{
		GameObject eft = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.CureEffect);
		if (eft != null)
		{
			eft.transform.parent = target.cachedTransform;
			eft.transform.localPosition = Vector3.zero;
		}
	}
	
	public static void SpawnBuffEffect( Combatant target )
	{
		GameObject eft = BattleResourcePool.Instance.getAvailableInstance( BattleResource.KeyType.BuffEffect );
		if (eft != null)
		{
			eft.transform.parent = target.cachedTransform;
			eft.transform.localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Works like the other spawners, but the target's IsWakeUp flag decides the size. When it is
	/// set, the effect is scaled to 1.2 and moved to local y -0.8. Otherwise it is scaled to 0.8
	/// and stays at the origin.
	/// </summary>
	public static void SpawnWuLiDunQiangBuffEffect( Combatant target )
	{
		GameObject eft = BattleResourcePool.Instance.getAvailableInstance( BattleResource.KeyType.WuLiDunQiangBuffEffect );
		if (eft != null)
		{
			eft.transform.parent = target.cachedTransform;
			eft.transform.localPosition = Vector3.zero;

			if(target.IsWakeUp)
			{
				eft.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
				eft.transform.localPosition = new Vector3(0.0f, -0.8f, 0.0f);
			}
			else
			{
				eft.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			}
		}
	}

	/// <summary>
	/// Same as SpawnWuLiDunQiangBuffEffect with a different pool key, including the IsWakeUp scale
	/// and offset.
	/// </summary>
	public static void SpawnMoFaDunQiangBuffEffect( Combatant target )
	{
		GameObject eft = BattleResourcePool.Instance.getAvailableInstance( BattleResource.KeyType.MoFaDunQiangBfuffEffect );
		if (eft != null)
		{
			eft.transform.parent = target.cachedTransform;
			eft.transform.localPosition = Vector3.zero;
			
			if(target.IsWakeUp)
			{
				eft.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
				eft.transform.localPosition = new Vector3(0.0f, -0.8f, 0.0f);
			}
			else
			{
				eft.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			}
		}
	}
	
	/// <summary>
	/// Uses the pool key NewType_FastAttact_Physical_Melee rather than a key of its own.
	/// </summary>
	public static void SpawnYingZiBuffEffect( Combatant target )
	{
		GameObject eft = BattleResourcePool.Instance.getAvailableInstance( BattleResource.KeyType.NewType_FastAttact_Physical_Melee );
		if (eft != null)
		{
			eft.transform.parent = target.cachedTransform;
			eft.transform.localPosition = Vector3.zero;
		}
	}

	public static void SpawnFangTanBuffEffect( Combatant target )
	{
		GameObject eft = BattleResourcePool.Instance.getAvailableInstance( BattleResource.KeyType.NewType_Refelect_Physical );
		if (eft != null)
		{
			eft.transform.parent = target.cachedTransform;
			// Raised half a unit in the target's local space instead of sitting at its origin.
			eft.transform.localPosition = new Vector3(0, 0.5f, 0f);
		}
	}
	
	public static void SpawnShiXueBuffEffect( Combatant target )
	{
		GameObject eft = BattleResourcePool.Instance.getAvailableInstance( BattleResource.KeyType.NewType_HpRecover_Buff );
		if (eft != null)
		{
			eft.transform.parent = target.cachedTransform;
			eft.transform.localPosition = Vector3.zero;
		}
	}
	
	public static void SpawnAllAnagerEffect( Combatant target )
	{
		GameObject eft = BattleResourcePool.Instance.getAvailableInstance( BattleResource.KeyType.AllAnagerEffect );
		if (eft != null)
		{
			eft.transform.parent = target.cachedTransform;
			eft.transform.localPosition = Vector3.zero;
		}
	}
	
	public static void SpawnAllHealthEffect( Combatant target )
	{
		GameObject eft = BattleResourcePool.Instance.getAvailableInstance( BattleResource.KeyType.AllHealthEffect );
		if (eft != null)
		{
			eft.transform.parent = target.cachedTransform;
			eft.transform.localPosition = Vector3.zero;
		}
	}

	public static void SpawnAllStueEffect( Combatant target )
	{
		// Uses the same key that ShowZoneExplosionEffect assigns to skill type 30013.
		GameObject eft = BattleResourcePool.Instance.getAvailableInstance( BattleResource.KeyType.NewType_StickStun_Physical_Melee );
		if (eft != null)
		{
			eft.transform.parent = target.cachedTransform;
			eft.transform.localPosition = Vector3.zero;
		}
	}
	
	public static void SpawnDebuffEffect( Combatant target )
	{
		GameObject eft = BattleResourcePool.Instance.getAvailableInstance( BattleResource.KeyType.DebuffEffect );
		if (eft != null)
		{
			eft.transform.parent = target.cachedTransform;
			eft.transform.localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Parents effect to the combatant and sets its local height from the chosen attach offset plus
	/// offset. An attachPosition outside the three enum values leaves the height at 0. When
	/// ignoreEffectBound is false, half the renderer's bounds height is added. Example: a head
	/// offset of 2 with a bounds height of 1 puts the effect at y 2.5.
	/// </summary>
	public static void AttachEffectOnCombatant( GameObject effect, Combatant combatant, AttachPosition attachPosition, Vector3 offset, bool ignoreEffectBound = true )
	{
		effect.transform.parent = combatant.cachedTransform;
		
		float situationOffset = 0f;
		
		if ( attachPosition == AttachPosition.HeadTop )
		{
			situationOffset = combatant.headTopOffset;
		}
		else if ( attachPosition == AttachPosition.BodyCenter )
		{
			situationOffset = combatant.bodyCenterOffset;
		}
		else if ( attachPosition == AttachPosition.FeetBottom )
		{
			situationOffset = combatant.feetBottomOffset;
		}
		
		float a = situationOffset;
		
		if ( ignoreEffectBound == false )
			a += ( effect.renderer.bounds.size.y / 2 );
		
		effect.transform.localPosition = new Vector3 (0, a, 0) + offset;
	}

	// 시전자 방향에 따른 Zone형 스킬 연출 Swapping & Rotation
	public static void RotateZoneEffect( GameObject effect, Vector3 effectDirection )
	{
		// Measures the signed angle of the direction's XZ projection from +X. Vector2.Angle
		// returns 0 to 180, and a negative z flips the sign, so the result spans -180 to 180.
		Vector2 rightAngle = new Vector2(1, 0);
		Vector2 compareAngle = new Vector2(effectDirection.x, effectDirection.z).normalized;
		
		float test = Vector2.Angle(rightAngle, compareAngle);
		
		if ( effectDirection.z < 0 )
			test = -test;
		
		// Turns about world up by 90 minus that angle, relative to the current orientation. A
		// direction along +X turns the effect 90 degrees, and one along +Z leaves it unturned.
		effect.transform.Rotate (Vector3.up, -test + 90, Space.World);
	}
	
	/// <summary>
	/// Rotates offset about world up by the same signed angle that RotateZoneEffect measures, so
	/// the offset's +X axis points along effectDirection. Example: direction +Z gives an angle of
	/// 90, and (h,0,0) becomes (0,0,h).
	/// </summary>
	public static Vector3 RotatedZoneEffectOffset( Vector3 effectDirection, Vector3 offset )
	{
		Vector2 rightAngle = new Vector2(1, 0);
		Vector2 compareAngle = new Vector2(effectDirection.x, effectDirection.z).normalized;
		
		float test = Vector2.Angle(rightAngle, compareAngle);
		
		if ( effectDirection.z < 0 )
			test = -test;
		
		return Quaternion.AngleAxis(-test, Vector3.up) * offset;
	}
	
	/// <summary>
	/// Converts server area sizes into whole grid cells of 40, rounding up. Example: 90000 becomes
	/// 90, which is 2 full cells plus a remainder of 10, so 3 cells; zero stays 0. Show truncates
	/// instead, so the two can disagree on partial cells.
	/// </summary>
	public static void CalculateGridSizeFromServerAreaSize( int applyAreaWidth, int applyAreaHeight, out int outGridWidth, out int outGridHeight )
	{// mm -> m 단위로 변환
		applyAreaWidth /= 1000;
		applyAreaHeight /= 1000;

		int gridWidth = applyAreaWidth / 40;
		if ( applyAreaWidth % 40 > 0 )
			gridWidth++;
		
		int gridHeight = applyAreaHeight / 40;
		if ( applyAreaHeight % 40 > 0 )
			gridHeight++;
		
		outGridWidth = gridWidth;
		outGridHeight = gridHeight;
	}

	#region 신규 형 타입 이펙트                   

	/// <summary>
	/// Shows one explosion at targetPos, choosing the key from the skill's mark bits and the damage
	/// type.
	/// </summary>
	public static void ShowSingleExplosionEffect( SkillInfo skillInfo, int damageType, Vector3 targetPos )
	{
		BattleResource.KeyType key = BattleResource.KeyType.None;
		
		// Any of the first three masks selects the physical table. That test runs first, so a mark
		// with both a physical bit and the 0x40000000 bit uses the physical keys.
		if ( ( skillInfo.header.skillMarkType & 0x0F000000 ) != 0 ||
			 ( skillInfo.header.skillMarkType & 0x10000000 ) != 0 ||
			 ( skillInfo.header.skillMarkType & 0x20000000 ) != 0 )
		{
			switch( damageType )
			{
				case 64:
					key = BattleResource.KeyType.Phys_FireExplosionEffect;
				break;
				case 128:
					key = BattleResource.KeyType.Phys_IceExplosionEffect;
				break;
				case 512:
					key = BattleResource.KeyType.Phys_PoisonExplosionEffect;
				break;
				case 256:
					key = BattleResource.KeyType.Phys_LightingExplosionEffect;
				break;
				case 1024:
					key = BattleResource.KeyType.Phys_HolyExplosionEffect;
				break;
				case 2048:
					key = BattleResource.KeyType.Phys_DarkExplosionEffect;
				break;
				default:
					// Unmatched damage types fall back to CategoryExplosionEffectBegin in the
					// physical table. The magic table has no default, so there key stays None.
					key = BattleResource.KeyType.CategoryExplosionEffectBegin;
				break;
			}
		}
		else if ( ( skillInfo.header.skillMarkType & 0x40000000 ) != 0 )
		{
			switch( damageType )
			{
				case 64:
					key = BattleResource.KeyType.Magic_FireExplosionEffect;
				break;
				case 128:
					key = BattleResource.KeyType.Magic_IceExplosionEffect;
				break;
				case 512:
					key = BattleResource.KeyType.Magic_PoisonExplosionEffect;
				break;
				case 256:
					key = BattleResource.KeyType.Magic_LightingExplosionEffect;
				break;
				case 1024:
					key = BattleResource.KeyType.Magic_HolyExplosionEffect;
				break;
				case 2048:
					key = BattleResource.KeyType.Magic_DarkExplosionEffect;
				break;
			}
		}
		
		// None means no table matched, and no pool request is made.
		if ( key == BattleResource.KeyType.None )
			return;
		
		GameObject eftInstance = BattleResourcePool.Instance.getAvailableInstance( key );
		if ( eftInstance != null )
		{
			eftInstance.transform.position = targetPos + BattleConstant.ExplosionEffectOffset;
		}
	}
	
	/// <summary>
	/// Chooses a zone effect for a skill and places it oriented along effectDir. Fixed skill types
	/// set only keyCircle. All other skills take circle, long and wide keys from the mark bits and
	/// damage type, in the same way as ShowSingleExplosionEffect.
	/// </summary>
	public static void ShowZoneExplosionEffect( SkillInfo skillInfo, int damageType, Vector3 targetPos, Vector3 effectDir )
	{	
		// 특정 스킬은 damageType으로 판별이 불가능한 것들이 있으므로 강제 지정한다. (우선적으로 실행)
		
		BattleResource.KeyType keyCircle = BattleResource.KeyType.None;
		BattleResource.KeyType keyLong = BattleResource.KeyType.None;
		BattleResource.KeyType keyWide = BattleResource.KeyType.None;
		
		// These skill types bypass the damage-type lookup. Since they set only keyCircle, they
		// show only when the area yields a zero cell count in one dimension.
		if ( skillInfo.type == 22500 ) // 자살공격 - 몬스터 팩 사용 스킬
		{
			keyCircle = BattleResource.KeyType.Suicide_HandZoneCircleEffect;
		}
		else if ( skillInfo.type == 30008 )
		{
			keyCircle = BattleResource.KeyType.Magic_IceZoneNewTypeEffect;
		}
		else if ( skillInfo.type == 30020 )
		{
			keyCircle = BattleResource.KeyType.NewType_Cyclone_Physical_Melee;
		}
		else if ( skillInfo.type == 30023 )
		{
			keyCircle = BattleResource.KeyType.NewType_ArrowRain_Physical_Range;
		}
		else if ( skillInfo.type == 30021 || skillInfo.type == 14041 )
		{
			keyCircle = BattleResource.KeyType.NewType_AllAttack_Magic;
		}
		else if ( skillInfo.type == 30013 )
		{
			keyCircle = BattleResource.KeyType.NewType_StickStun_Physical_Melee;
		}
		else if ( skillInfo.type == 30027 )
		{
			keyCircle = BattleResource.KeyType.NewType_BoatBlind_Physical_Range;
		}
		else
		{
			if ( ( skillInfo.header.skillMarkType & 0x0F000000 ) != 0 ||
				 ( skillInfo.header.skillMarkType & 0x10000000 ) != 0 ||
				 ( skillInfo.header.skillMarkType & 0x20000000 ) != 0 )
			{
				switch( damageType )
				{
					case 64:
						keyCircle = BattleResource.KeyType.Phys_FireZoneCircleEffect;
						keyLong = BattleResource.KeyType.Phys_FireZoneLongEffect;
						keyWide = BattleResource.KeyType.Phys_FireZoneWideEffect;
					break;
					case 128:
						keyCircle = BattleResource.KeyType.Phys_IceZoneCircleEffect;
						keyLong = BattleResource.KeyType.Phys_IceZoneLongEffect;
						keyWide = BattleResource.KeyType.Phys_IceZoneWideEffect;
					break;
					case 512:
						keyCircle = BattleResource.KeyType.Phys_PoisonZoneCircleEffect;
						keyLong = BattleResource.KeyType.Phys_PoisonZoneLongEffect;
						keyWide = BattleResource.KeyType.Phys_PoisonZoneWideEffect;
					break;
					case 256:
						keyCircle = BattleResource.KeyType.Phys_LightningZoneCircleEffect;
						keyLong = BattleResource.KeyType.Phys_LightningZoneLongEffect;
						keyWide = BattleResource.KeyType.Phys_LightningZoneWideEffect;
					break;
					case 1024:
						keyCircle = BattleResource.KeyType.Phys_HolyZoneCircleEffect;
						keyLong = BattleResource.KeyType.Phys_HolyZoneLongEffect;
						keyWide = BattleResource.KeyType.Phys_HolyZoneWideEffect;
					break;
					case 2048:
						keyCircle = BattleResource.KeyType.Phys_DarkZoneCircleEffect;
						keyLong = BattleResource.KeyType.Phys_DarkZoneLongEffect;
						keyWide = BattleResource.KeyType.Phys_DarkZoneWideEffect;
					break;
					default:
						// normal 속성이다.
						keyCircle = BattleResource.KeyType.Phys_NormalZoneCircleEffect;
						// For the normal physical case, the long variant uses
						// CategoryZoneEffectBegin.
						keyLong = BattleResource.KeyType.CategoryZoneEffectBegin;
						keyWide = BattleResource.KeyType.Phys_NormalZoneWideEffect;
					break;
				}
			}
			else if ( ( skillInfo.header.skillMarkType & 0x40000000 ) != 0 )
			{
				switch( damageType )
				{
					case 64:
						keyCircle = BattleResource.KeyType.Magic_FireZoneCircleEffect;
						keyLong = BattleResource.KeyType.Magic_FireZoneLongEffect;
						keyWide = BattleResource.KeyType.Magic_FireZoneWideEffect;
					break;
					case 128:
						keyCircle = BattleResource.KeyType.Magic_IceZoneCircleEffect;
						keyLong = BattleResource.KeyType.Magic_IceZoneLongEffect;
						keyWide = BattleResource.KeyType.Magic_IceZoneWideEffect;
					break;
					case 512:
						keyCircle = BattleResource.KeyType.Magic_PoisonZoneCircleEffect;
						keyLong = BattleResource.KeyType.Magic_PoisonZoneLongEffect;
						keyWide = BattleResource.KeyType.Magic_PoisonZoneWideEffect;
					break;
					case 256:
						keyCircle = BattleResource.KeyType.Magic_LightningZoneCircleEffect;
						keyLong = BattleResource.KeyType.Magic_LightningZoneLongEffect;
						keyWide = BattleResource.KeyType.Magic_LightningZoneWideEffect;
					break;
					case 1024:
						keyCircle = BattleResource.KeyType.Magic_HolyZoneCircleEffect;
						keyLong = BattleResource.KeyType.Magic_HolyZoneLongEffect;
						keyWide = BattleResource.KeyType.Magic_HolyZoneWideEffect;
					break;
					case 2048:
						keyCircle = BattleResource.KeyType.Magic_DarkZoneCircleEffect;
						keyLong = BattleResource.KeyType.Magic_DarkZoneLongEffect;
						keyWide = BattleResource.KeyType.Magic_DarkZoneWideEffect;
					break;
				}
			}
		}
	
		int outGridWidth;
		int outGridHeight;
		
		CalculateGridSizeFromServerAreaSize( skillInfo.header.applyAreaWidth, skillInfo.header.applyAreaHeight,
											out outGridWidth, out outGridHeight );
		
		BattleResource.KeyType key = BattleResource.KeyType.None;
		
		// The shape comes from the cell counts: a zero dimension means circle, wider than high
		// means long, and higher than wide means wide. Equal non-zero counts, such as 2 by 2,
		// leave key at None, and nothing is shown.
		if ( outGridWidth == 0 || outGridHeight == 0)
		{
			key = keyCircle;
		}
		else if ( outGridWidth > outGridHeight )
		{
			key = keyLong;
		}
		else if ( outGridHeight > outGridWidth )
		{
			key = keyWide;
		}
		
		if ( key == BattleResource.KeyType.None )
			return;
		
		GameObject eftInstance = BattleResourcePool.Instance.getAvailableInstance( key );
		if ( eftInstance != null )
		{
			// 이펙트 방향에 따라 방향 전환해 주기
			RotateZoneEffect( eftInstance, effectDir );
			
			Vector3 offset = Vector3.zero;
			
			// Only the long variant is shifted, by half a cell (20 units) along effectDir, through
			// RotatedZoneEffectOffset.
			if ( key == keyLong )
			{
				float halfSize = Coordinate.toClientSize(20f);
				
				offset = RotatedZoneEffectOffset( effectDir, new Vector3(halfSize, 0, 0) );
			}

			eftInstance.transform.position = targetPos + offset;
			
			//여기만 예외처리
			if(skillInfo.type == 14041)
			{
				// Skill type 14041 is also mapped to NewType_AllAttack_Magic above; here its
				// instance is additionally scaled to 6 after placement.
				eftInstance.transform.localScale = new Vector3(6,6,6);
			}
		}
	}

	#endregion
}
