/*
 * A ScriptableObject asset holds upgrade definitions in an inspector-edited array and exposes them
 * by index, Count, enumeration and name lookup. Each UpgradeInfo carries a mutable current level,
 * and its price grows linearly with that level. Because UpgradeInfo is a class, the indexer and
 * enumerator hand out references. Level changes made through them therefore modify the array
 * entries themselves.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Menu.Upgrades
{
    [CreateAssetMenu(fileName = "Upgrade Data", menuName = "Data/Upgrade Data", order = 1)]
    public class UpgradeData : ScriptableObject, IEnumerable<UpgradeData.UpgradeInfo>
    {
        [SerializeField]
        private UpgradeInfo[] elements;
        public UpgradeInfo MyProperty { get; set; }

        public UpgradeInfo this[int index]
        {
            get
            {
                return elements[index];
            }
            set
            {
                elements[index] = value;
            }
        }

        /// <summary>
        /// Count is the array length, which is the number of rows UpgradeController builds.
        /// </summary>
        public int Count { get { return elements.Length; } }

        /// <summary>
        /// The generic enumerator yields the array elements in order, which fixes the order of rows
        /// in the upgrade list.
        /// </summary>
        public IEnumerator<UpgradeInfo> GetEnumerator()
        {
            foreach (var elem in elements)
            {
                yield return elem;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return elements.GetEnumerator();
        }

        [Serializable]
        public class UpgradeInfo
        {
            [SerializeField]
            private Sprite elementSprite;
            [SerializeField]
            private int maxUpgradeLevel;
            [SerializeField]
            private int currentUpgradeLevel;
            [SerializeField]
            private int startPrice;
            [SerializeField]
            private string name;
            [SerializeField]
            private string description;

            public Sprite Sprite { get { return elementSprite; } }
            public int MaxUpgradeLevel { get { return maxUpgradeLevel; } }
            public int CurrentUpgradeLevel { get => currentUpgradeLevel; set => currentUpgradeLevel = value; }
            /// <summary>
            /// Price equals startPrice × (level + 1). With startPrice 50, level 0 costs 50 and
            /// level 2 costs 150.
            /// </summary>
            public int Price { get { return startPrice + startPrice * currentUpgradeLevel; } }
            public string Description { get { return description; } }
            public string Name { get { return name; } }

        }

        public UpgradeInfo GetUpgradeByName(string name)
        {
            // Returns the first entry whose Name matches, or null when none does.
            return elements.FirstOrDefault(i => i.Name == name);
        }
    }
}
