/*
 * Moves customization state between the shared CustomizationData held by the GameData singleton
 * and this object's private fields. Save reads each item's bought flag, the current skin and tusk
 * indexes and the phenotype out of that data, and Load writes the stored values back into it.
 * LoadDefault writes a starting state instead, with only the first tusk and the first skin marked
 * bought. Load, LoadDefault and Save all reach the data through the Data property, so the
 * singleton must exist before any of them is called.
 */
using System;
using VallaTra.Menu.Customization;
using VallaTra.Menu.Upgrades;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data
{
    [Serializable]
    public class CustomizationSaveData : ISavable
    {
        bool[] boughtTusks;
        bool[] boughtSkins;
        private CustomizationData.Phenotype phenotype;
        int tuskCurrentIndex;
        int skinCurrentIndex;

        public CustomizationData Data =>  Singleton<GameData>.Instance.customiztionData;
        
        public void Load()
        {
            LoadArray(ref boughtTusks, Data.tusks);
            LoadArray(ref boughtSkins, Data.skins);
            LoadCustomizationIndexes(skinCurrentIndex, tuskCurrentIndex);
            LoadPhenotype(phenotype);
        }

        public void LoadDefault()
        {
            boughtTusks = new bool[Data.tusks.Length];
            // Index 0 needs at least one tusk. The following LoadArray then pushes these flags
            // onto the items, so every other tusk ends up unbought.
            boughtTusks[0] = true;
            LoadArray(ref boughtTusks, Data.tusks);
            
            boughtSkins = new bool[Data.skins.Length];
            boughtSkins[0] = true;
            LoadArray(ref boughtSkins, Data.skins);

            LoadPhenotype(new CustomizationData.Phenotype()
            {
                ears = 0, eyesDistance = 0, eyeSize = 50, face1 = 100, face2 = 0, fat = 0, legs = 100, skinny = 0,
                withers = 0
            });
            LoadCustomizationIndexes(0, 0);
        }

        public void Save()
        {
            SaveArray(ref boughtTusks, Data.tusks);
            SaveArray(ref boughtSkins, Data.skins);
            SaveCustomizationIndexes(this.Data.skinCurrentIndex, this.Data.tuskCurrentIndex);
            SavePhenotype(this.Data.phenotype);
        }

        private void SaveCustomizationIndexes(int skin, int tusk)
        {
            skinCurrentIndex = skin;
            tuskCurrentIndex = tusk;
        }

        private void SaveArray(ref bool[] saveArray, CustomizationItem[] arrayToBeSaved)
        {
            // The array is rebuilt at the current item count, so its length always matches the
            // list it was read from.
            saveArray = new bool[arrayToBeSaved.Length];
            
            for (var i = 0; i < arrayToBeSaved.Length; i++)
            {
                saveArray[i] = arrayToBeSaved[i].bought;
            }
        }

        private void SavePhenotype(CustomizationData.Phenotype phenotypeData)
        {
            phenotype = new CustomizationData.Phenotype(phenotypeData);
        }

        private void LoadCustomizationIndexes(int skinCurrentIndex, int tuskCurrentIndex)
        {
            this.Data.skinCurrentIndex = skinCurrentIndex;
            this.Data.tuskCurrentIndex = tuskCurrentIndex;
        }

        private void LoadArray(ref bool[] loadedArray, CustomizationItem[] arrayToLoadInfoInto)
        {
            for (int i = 0; i < arrayToLoadInfoInto.Length; i++)
            {
                // Items past the end of the saved array are treated as unbought; for example,
                // saved [true, false] with three items gives true, false, false.
                arrayToLoadInfoInto[i].bought = i < loadedArray.Length && loadedArray[i];
            }
        }

        private void LoadPhenotype(CustomizationData.Phenotype phenotype)
        {
            this.Data.phenotype.SetValues(phenotype);
        }
    }
}
