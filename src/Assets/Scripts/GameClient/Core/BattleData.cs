/*
 * Holds two data classes: a position index and direction pair, and a serializable snapshot that
 * turns live monsters into packets. Each make call adds one packet, with a launched-skill entry
 * attached when the monster is firing a skill.
 */
using System;
using System.Collections.Generic;
using Core;

namespace Core {

public class NearSpaceInfo {
	public int	idx;		// 위치 인덱스(0~3)
	public Vec2 dir;		// 방향

	public NearSpaceInfo() {
		// -1 marks an index not yet assigned, outside the 0-3 range of valid positions.
		idx = -1;
	}
}

[Serializable]
public class Snapshot {
	[Serializable]
	public class Skill {
		public int		id;
		public int		skillType;
		public int		skillMarkType;
		public float	targetX;
		public float	targetY;
	}

	[Serializable]
	public class Monster {
		public string	uid;
		public int		raceType;
		public int		roleType;
		public int		grade;
		public float	x;
		public float	y;
		public int		hp;
		public Skill	launchSkill;
	}

	public List<Monster> monsters = new List<Monster>();

	public Snapshot() {
	}

	/// <summary>
	/// Appends a packet copied from the monster's current state. Nothing checks uid, so calling it
	/// twice for one monster adds two entries.
	/// </summary>
	public void make(Core.Monster monster) {
		Monster packet = new Monster();
		packet.uid = monster.getUid();
		packet.raceType = monster.getInfo().raceType;
		packet.roleType = monster.getInfo().roleType;
		packet.grade = monster.getInfo().grade;
		packet.x = monster.getPos().x;
		packet.y = monster.getPos().y;
		packet.hp = monster.getCurHp();

		// Skill data is attached only while a skill is launched; otherwise launchSkill stays null.
		if (monster.isSkillLaunched()) {
			Skill skill = new Skill {
				id = monster.getCurEventId(),
				skillType = monster.getSelectedSkill().getSkillType(),
				skillMarkType = monster.getSelectedSkill().getInfo().header.skillMarkType,
			};
			Core.Monster targetUnit = monster.getLaunchSkillTarget();
			// With no target unit, targetX and targetY keep their default of 0.
			if (targetUnit != null) {
				skill.targetX = targetUnit.getPos().x;
				skill.targetY = targetUnit.getPos().y;
			}
			packet.launchSkill = skill;
		}

		monsters.Add(packet);
	}
}

}
