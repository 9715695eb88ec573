/*
 * Save adapter that copies the money amount into gold on Save and back on Load. Loading goes
 * through the setter, so it raises MoneyChanged.
 */
using System;
using VallaTra.Utils;

namespace VallaTra.Data
{
    [Serializable]
    public class MoneySaveData : ISavable
    {
        private int gold;
        public MoneyData Data => Singleton<GameData>.Instance.moneyData;

        public void Load()
        {
            Data.Money = gold;
        }

        public void LoadDefault()
        {
            Data.Money = 0;
        }

        public void Save()
        {
            gold = Data.Money;
        }
    }
}
