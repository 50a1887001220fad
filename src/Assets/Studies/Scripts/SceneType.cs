/*
 * Scene identifiers; regular scenes count up from Prev at zero, test scenes start at 10000, and
 * Unknown is a negative sentinel.
 */
using UnityEngine;

public enum SceneType
{
    /// <summary>
    /// Values after Prev are implicit, so inserting a member shifts every later number, and the
    /// trailing numeric comments with them.
    /// </summary>
    Prev = 0,		
    Camp,           // 1
    Login,          // 2
    MonsterInfo,    // 3
    MonsterList,    // 4
    Battle,         // 5
    Achievement,    // 6
    Intro,          // 7
    MonsterCollection,  // 8
    Tactics,        // 9
    Mail,           // 10
    Friend,         // 11
    Pub,            // 12
    SelectTrainingMonster,  // 13
    TrainingCenter,         // 14
    TeamInfo,               // 15
    Colosseum,              // 16
    WorldBoss,              // 17
    Bag,                    // 18
    Survival,               // 19
    Gotcha,                 // 20

    BattleReport,           // 21
    Raid,					// 22	
    
    MonsterCompare,			// 23
	
    Reserved01,				// 24
    Reserved02,				// 25

    WorldMap,				// 26
    BlackSmith,				// 27
	
    Guild,                  // 28
    SkillLearn,             // 29

    FriendCamp,				// 30

	MercSelect,				// 31

	Gotcha10,				// 32

	DailyQuest,				// 33

	TreasureBox,			// 34

	Explorer,				// 35

	MonsterCombination,		// 36

    /** TEST GROUP START POINT */
    TestGroupBegin = 10000,             // 10000 TEST GROUP START POINT
    /// <summary>
    /// BattleTest shares 10000 with TestGroupBegin, so the two compare equal and ToString may
    /// return either name.
    /// </summary>
    BattleTest = 10000,

    /** 보내서는 안 되는 씬 코드 */
    Unknown = -99999,
}
