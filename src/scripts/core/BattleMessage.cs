/*
 * Battle happenings are recorded as Event objects in one shared list that Protocol owns. Each on*
 * method builds an Event through the BattleEventType.create extension, which snapshots the
 * receiving monster, then fills in the fields for that event type and appends it. flushEvents
 * passes the whole list to the registered callback, and only clearEvents empties it, so the caller
 * must clear between batches or earlier events are sent again. Frame carries the result of a
 * single hit or skill step, with outcome bits OR-ed into flag and read back through the is*
 * properties.
 */
using System.Collections.Generic;
using static Core.Sandbox;

namespace Core
{
	public class SkillRange
	{
		/// <summary>
		/// Stays -1 from the constructor unless onMonsterExecuteSkill sets it.
		/// </summary>
		public int applyType;
		public Vec2 tarPos;
		public Vec2 myPos;
		public int width;
		public int height;

		public SkillRange()
		{
			applyType = -1;
			width = 0;
			height = 0;
		}
	}

	public class Frame
	{
		public int eventId;
		public int skillType;
		public int skillMarkType;
		public Monster attacker;
		public Monster defender;
		public int damage;
		public int damageType;
		public int realDamage;
		public int healAmount;
		/// <summary>
		/// Initialised here rather than in the constructor, so every Frame starts with an empty,
		/// non-null list.
		/// </summary>
		public List<Tuple2> buffDebuffs = new List<Tuple2>();
		public int flag;
		public bool updateBuffDebuff;
		public int newTypeIncRate;
		public bool targetIsDead;
		public bool damageToShield;
		public bool lastHit;

		public Frame()
		{
			eventId = -1;
			skillType = (int)SkillType.General;
			attacker = null;
			defender = null;
			damage = 0;
			damageType = (int)SkillDamageType.Phy;
			realDamage = 0;
			healAmount = 0;
			flag = 0;
			updateBuffDebuff = false;
			targetIsDead = false;
			damageToShield = false;
		}

		/// <summary>
		/// The object initializer runs after the constructor, so these four values replace its
		/// defaults while every other field keeps them.
		/// </summary>
		public static Frame create(int eventId, Monster attacker, Monster defender, int skillType = (int)SkillType.General)
		{
			var frame = new Frame()
			{
				eventId = eventId,
				attacker = attacker,
				defender = defender,
				skillType = skillType
			};
			return frame;
		}

		/// <summary>
		/// Bits only accumulate; this method cannot clear one. For example, setFlag(Flag.Critical)
		/// then setFlag(Flag.Evade) leaves flag at 2 | 4 = 6, so both isCritical and isEvade read
		/// true.
		/// </summary>
		public void setFlag(int val)
		{
			flag |= val;
		}

		public bool isEvade
		{
			get
			{
				return ((flag & Flag.Evade) != 0);
			}
		}

		public bool isCritical
		{
			get
			{
				return ((flag & Flag.Critical) != 0);
			}
		}

		public bool isBuff
		{
			get
			{
				return ((flag & Flag.Buff) != 0);
			}
		}

		public bool isDebuff
		{
			get
			{
				return ((flag & Flag.Debuff) != 0);
			}
		}

		public bool isCurse
		{
			get
			{
				return ((flag & Flag.Curse) != 0);
			}
		}

		public bool isBless
		{
			get
			{
				return ((flag & Flag.Bless) != 0);
			}
		}

		public bool isStrongDmg
		{
			get
			{
				return ((flag & Flag.StrongDmg) != 0);
			}
		}

		public bool isWeakDmg
		{
			get
			{
				return ((flag & Flag.WeakDmg) != 0);
			}
		}

		public bool isReflection
		{
			get
			{
				return ((flag & Flag.Reflection) != 0);
			}
		}

		public bool isAbsorb
		{
			get
			{
				return ((flag & Flag.Absorb) != 0);
			}
		}

		public bool isImmune
		{
			get
			{
				return ((flag & Flag.Immune) != 0);
			}
		}

		public bool isPoisoning
		{
			get
			{
				return ((flag & Flag.Poisoning) != 0);
			}
		}

		public bool isFallbackStarted
		{
			get
			{
				return ((flag & Flag.FallbackStart) != 0);
			}
		}

		public bool isFallbackStopped
		{
			get
			{
				return ((flag & Flag.FallbackStop) != 0);
			}
		}

		public bool isBloodsucking
		{
			get
			{
				return ((flag & Flag.Bloodsucking) != 0);
			}
		}

		/// <summary>
		/// Each constant is a single bit, so any mix of outcomes fits in one flag value and each
		/// is* property tests its own bit independently.
		/// </summary>
		public static class Flag
		{
			public const int None = 0;
			public const int Critical = 1 << 1;
			public const int Evade= 1 << 2;
			public const int Buff= 1 << 3;
			public const int Debuff = 1 << 4;
			public const int Curse = 1 << 5;
			public const int Bless = 1 << 6;
			public const int Immune = 1 << 7;
			public const int StrongDmg = 1 << 8;
			public const int WeakDmg = 1 << 9;
			public const int Reflection = 1 << 10;
			public const int Absorb = 1 << 11;
			public const int Poisoning = 1 << 13;
			public const int FallbackStart = 1 << 16;
			public const int FallbackStop = 1 << 17;
			public const int Bloodsucking = 1 << 20;
		}

		public static class EventIdGenerator
		{
			/// <summary>
			/// Static, so the count is shared by every caller for the life of the process.
			/// </summary>
			static int _id = 0;

			/// <summary>
			/// Pre-increments before returning, so the first id is 1 and generated ids never equal
			/// the -1 default set by the Frame constructor.
			/// </summary>
			public static int generate()
			{
				_id++;
				return _id;
			}
		}
	}

	public class Event
	{
		public BattleEventType type;
		public Sandbox.MonsterProxy receiver;
		public Sandbox.MonsterProxy enemy;
		public Sandbox.MonsterProxy target;
		public bool hasBuff;
		public bool hasDebuff;
		public Vec2 pos;
		public Vec2 targetPos;
		public Frame frame;
		public int stateType;
		public int stateDuration;
		public int winTeamFlag;
		public SkillRange skillRange;
		public int shield1;
		public int shield2;
		public int shield3;
		public int shield4;
		public int shield5;
		public int teamFlag;  // for spawn

		/// <summary>
		/// skillRange and frame are always allocated, so the on* methods can write into them
		/// without null checks.
		/// </summary>
		public Event(BattleEventType t)
		{
			type = t;
			teamFlag = (int)TeamFlag.None;
			skillRange = new SkillRange();
			frame = new Frame();
		}

		public override string ToString()
		{
			return string.Format("[{0}] - {1}", type.ToString(), receiver.uid);
		}
	}

	public static class BattleEventExtensionMethods
	{
		public static Event create(this BattleEventType t, Monster receiver)
		{
			var e = new Event(t);
			setReceiver(e, receiver);
			return e;
		}

		/// <summary>
		/// enemy stays null when the monster has no current skill target.
		/// </summary>
		static void setReceiver(Event e, Monster monster)
		{
			e.receiver = new Sandbox.MonsterProxy(monster);

			if (monster.getCurSkillTarget() != null)
			{
				e.enemy = new Sandbox.MonsterProxy(monster.getCurSkillTarget());
			}

			e.hasBuff = monster.getInfo().hasAnyBuff();
			e.hasDebuff = monster.getInfo().hasAnyDebuff();

			// Only the first five shields are copied; any further shields are ignored, and missing
			// ones leave their fields at 0. For example, two shields with hp 30 and 10 give
			// shield1 = 30, shield2 = 10 and shield3 to shield5 = 0.
			for (var i = 0; i < monster.getInfo().getShields().Count; i++)
			{
				var hp = monster.getInfo().getShields()[i].hp;

				switch (i)
				{
					case 0:
						e.shield1 = hp;
						break;

					case 1:
						e.shield2 = hp;
						break;

					case 2:
						e.shield3 = hp;
						break;

					case 3:
						e.shield4 = hp;
						break;

					case 4:
						e.shield5 = hp;
						break;
				}
			}
		}
	}

	public class Protocol
	{
		BattleWorld _world;
		readonly List<Event> _events;
		Callback _callback;
		/// <summary>
		/// The callback receives the internal list itself, not a copy, so a later clearEvents also
		/// empties a list the callback kept.
		/// </summary>
		public delegate void Callback(List<Event> events);

		public Protocol(BattleWorld world)
		{
			_world = world;
			_events = new List<Event>();
		}

		public Callback callback
		{
			set
			{
				_callback = value;
			}
		}

		public void clearEvents()
		{
			_events.Clear();
		}

		/// <summary>
		/// Does not clear the list; with no callback set, the call does nothing and the events
		/// remain queued.
		/// </summary>
		public void flushEvents()
		{
			if (_callback != null)
			{
				_callback(_events);
			}
		}

		public void onMonsterMove(Monster monster, Vec2 targetPos)
		{
			var e = BattleEventType.Move.create(monster);
			e.pos.x = monster.getPos().x;
			e.pos.y = monster.getPos().y;
			e.targetPos.x = targetPos.x;
			e.targetPos.y = targetPos.y;
			_events.Add(e);
		}

		public void onMonsterWarp(int warpType, Monster monster, Vec2 targetPos)
		{
			// The int is cast straight to BattleEventType, so warpType must match one of that
			// enum's values.
			var e = ( (BattleEventType) warpType ).create(monster);
			e.pos.x = monster.getPos().x;
			e.pos.y = monster.getPos().y;
			e.targetPos.x = targetPos.x;
			e.targetPos.y = targetPos.y;
			_events.Add(e);
		}

		public void onMonsterLaunchSkill(int eventId, int skillType, int skillMarkType, Monster monster, Vec2 targetPos)
		{
			var e = BattleEventType.LaunchSkill.create(monster);
			e.frame.eventId = eventId;
			e.frame.skillType = skillType;
			e.frame.skillMarkType = skillMarkType;
			// For a launch, the target position goes into pos; targetPos is left at its default.
			e.pos.x = targetPos.x;
			e.pos.y = targetPos.y;
			_events.Add(e);
		}

		public void onMonsterCancelSkill(int eventId, Monster monster)
		{
			var e = BattleEventType.CancelSkill.create(monster);
			e.frame.eventId = eventId;
			_events.Add(e);
		}

		public void onMonsterExecuteSkill(int eventId, Monster monster, Vec2 targetPos, Vec2 myPos, int applyType, int width, int height)
		{
			var e = BattleEventType.ExecuteSkill.create(monster);
			e.frame.eventId = eventId;
			e.pos.x = targetPos.x;
			e.pos.y = targetPos.y;

			// skillRange repeats targetPos and adds the caster position and area size, so the
			// receiver of the event gets the full area of the skill in one object.
			e.skillRange.applyType = applyType;
			e.skillRange.tarPos.x = targetPos.x;
			e.skillRange.tarPos.y = targetPos.y;
			e.skillRange.myPos.x = myPos.x;
			e.skillRange.myPos.y = myPos.y;
			e.skillRange.width = width;
			e.skillRange.height = height;
			_events.Add(e);
		}

		public void onMonsterAddBattleFrame(Frame frame)
		{
			// The attacker becomes the receiver and the defender the target.
			var e = BattleEventType.AddBattleFrame.create(frame.attacker);
			e.target = new Sandbox.MonsterProxy(frame.defender);
			// Replaces the Frame made by the Event constructor with the caller's instance by
			// reference, so later changes to that frame appear in the queued event.
			e.frame = frame;

			// Marks lastHit when the world already reports game over as this frame is recorded.
			if (frame.attacker.getWorld().isGameOver())
			{
				e.frame.lastHit = true;
			}
			_events.Add(e);
		}

		public void onMonsterDie(Monster monster)
		{
			var e = BattleEventType.Die.create(monster);
			_events.Add(e);
		}

		public void onMonsterStateAdd(int eventId, Monster monster, int stateType, int duration, Monster invoker)
		{
			var e = BattleEventType.StateAdd.create(monster);
			e.frame.eventId = eventId;
			e.stateType = stateType;
			e.stateDuration = duration;
			// Here target holds the monster that applied the state, not an enemy.
			e.target = new Sandbox.MonsterProxy(invoker);
			_events.Add(e);
		}

		public void onMonsterStateRemove(Monster monster, int stateType)
		{
			var e = BattleEventType.StateRemove.create(monster);
			e.stateType = stateType;
			_events.Add(e);
		}

		public void onMonsterGameOver(Monster monster, int winTeamFlag)
		{
			var e = BattleEventType.GameOver.create(monster);
			e.winTeamFlag = winTeamFlag;
			_events.Add(e);
		}

		public void onMonsterSpawn(Monster monster)
		{
			var e = BattleEventType.Spawn.create(monster);
			// Only spawn events copy the team flag; every other event keeps TeamFlag.None from the
			// Event constructor.
			e.teamFlag = monster.getTeamFlag();
			_events.Add(e);
		}

		public void onMonsterDespawn(Monster monster)
		{
			var e = BattleEventType.Despawn.create(monster);
			_events.Add(e);
		}

		public void onMonsterAppear(Monster monster)
		{
			var e = BattleEventType.Appear.create(monster);
			_events.Add(e);
		}

		public void onMonsterDisappear(Monster monster)
		{
			var e = BattleEventType.Disappear.create(monster);
			_events.Add(e);
		}
	}
}
