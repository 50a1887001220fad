/*
 * Holds one item's uid, type, level, random seed and count in anti-cheat obscured fields. Plain
 * int and string properties convert the values on every get and set, so callers never touch the
 * obscured types directly.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Core
{
    [Serializable]
    public class ItemSchema : ICloneable
    {
        private ObscuredString _itemUid;              // itemType이 nonAccum일 때만 쓰는 itemUid
        private ObscuredInt _itemType;                // item type
        private ObscuredInt _itemLevel;               // 어드벤쳐 몬스터일 때는 스킬 레벨
        private ObscuredInt _randSeed;                // 랜덤 시드
        private ObscuredInt _numItems;                // item num

        /// <summary>
        /// The constructor calls clear, so a new schema starts with type, seed and count at -1 and
        /// level at 1.
        /// </summary>
        public ItemSchema()
        {
            this.clear();
        }

        [ObjectID]
        public string itemUid
        {
            get { return _itemUid; }
            set { _itemUid = value; }
        }

        public int itemType
        {
            get { return _itemType; }
            set { _itemType = value; }
        }

        public int itemLevel
        {
            get { return _itemLevel; }
            set { _itemLevel = value; }
        }
        public int randSeed
        {
            get { return _randSeed; }
            set { _randSeed = value; }
        }
        public int numItems
        {
            get { return _numItems; }
            set { _numItems = value; }
        }

        /// <summary>
        /// -1 marks type, seed and count as unset, while level starts at 1 rather than 0.
        /// </summary>
        public void clear()
        {
            this.itemType = -1;
            this.itemLevel = 1;
            this.randSeed = -1;
            this.numItems = -1;
        }

        /// <summary>
        /// Builds a fresh instance and copies type, level, seed and count through the int
        /// properties, so the clone gets its own obscured fields for them.
        /// </summary>
        public object Clone()
        {
            ItemSchema archive = new ItemSchema
            {
                itemType = this.itemType,
                itemLevel = this.itemLevel,
                randSeed = this.randSeed,
                numItems = this.numItems,
            };
            return archive;
        }
    }
}
