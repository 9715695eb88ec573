/*
 * A ScriptableObject asset, made from the Data menu, that stores arrays of tusks and skins with
 * the index chosen in each, plus a Phenotype of nine integer body-shape values. A Phenotype can be
 * built as a copy of another, or overwritten from one with SetValues.
 */
using System;
using UnityEngine;

namespace VallaTra.Menu.Customization
{
    [CreateAssetMenu(fileName = "Customization Data", menuName = "Data/Customization Data", order = 2)]
    public class CustomizationData : ScriptableObject
    {
        public Dress[] tusks;
        public Skin[] skins;
        public int skinCurrentIndex;
        public int tuskCurrentIndex;
        /// <summary>
        /// The field creates the phenotype, so a new asset starts with every value at zero rather
        /// than null.
        /// </summary>
        public Phenotype phenotype = new Phenotype();

        /// <summary>
        /// Serializable lets Unity save these fields inside the asset.
        /// </summary>
        [Serializable]
        public class Phenotype
        {
            public int ears;
            public int eyesDistance;
            public int eyeSize;
            public int face1;
            public int face2;
            public int fat;
            public int legs;
            public int skinny;
            public int withers;

            public Phenotype()
            {
            }

            public Phenotype(Phenotype other)
            {
                SetValues(other);
            }

            /// <summary>
            /// Copies the values one by one, so this instance has its own values afterwards. The
            /// other Phenotype must not be null.
            /// </summary>
            public void SetValues(Phenotype other)
            {
                ears = other.ears;
                eyesDistance = other.eyesDistance;
                eyeSize = other.eyeSize;
                face1 = other.face1;
                face2 = other.face2;
                fat = other.fat;
                legs = other.legs;
                skinny = other.skinny;
                withers = other.withers;
            }
        }
    }
}
