/*
 * Holds reward definitions as plain data: ItemRewardInfo describes one item drop with a min/max
 * count and a chance value, and RewardPresetInfo bundles experience and currency amounts with a
 * list of such item entries and a monster roulette.
 */
using System.Collections.Generic;
using Core;

namespace Core
{
    /*
     *	報酬１個ごとの情報
     */
	public class ItemRewardInfo
    {
        public int itemType;
        public Tuple2 numItems;			//! x=min, y=max
        public int chance;				//! どっかのスケールじゃない

        /// <summary>
        /// A default entry starts with item type 0, a freshly constructed count range and zero
        /// chance.
        /// </summary>
        public ItemRewardInfo(){
            itemType = 0;
            numItems = new Tuple2();
            chance = 0;
        }

        /// <summary>
        /// All three fields are assigned straight from the arguments, with no check on the range or
        /// the chance.
        /// </summary>
        public ItemRewardInfo(int itemType, Tuple2 numItems, int chance){
            this.itemType = itemType;
            this.numItems = numItems;
            this.chance = chance;
        }
    }

    /*
     *  報酬情報一式
     */
	public class RewardPresetInfo
    {
        public int monsterExp;					//! モンスター獲得経験値
        public int teamExp;						//! トレーナーレベル獲得経験値
        public int gold;						//! ゴールド
        public int crystal;						//! クリスタル
        public int costume;						//! コスチューム効果値
        public int energy;						//! エナジー
        public int honorpoint;					//! 名誉コイン
        public List<ItemRewardInfo> items;		//! アイテム情報配列
        public bool giveAllItems;				//! 　アイテムがすべて与えられるか？
        public bool checkAllItemChances;		//! 　アイテム獲得率が全てパスするか？
        public MonsterRouletteInfo monsters;	//! モンスター情報

        /// <summary>
        /// Only the item list and the roulette are created here; the numeric amounts and both flags
        /// keep the C# defaults of 0 and false.
        /// </summary>
        public RewardPresetInfo()
        {
            items = new List<ItemRewardInfo>();
            monsters = new MonsterRouletteInfo();
        }
    }
}
