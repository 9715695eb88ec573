/*
 * Defines the purchasable customization entries: a shared bought flag and price, plus either a
 * skin texture or a named dress material.
 */
using UnityEngine;

namespace VallaTra.Menu.Customization
{
    [System.Serializable]
    public abstract class CustomizationItem
    {
        public bool bought;
        public int price;
    }
    
    [System.Serializable]
    public class Skin : CustomizationItem
    {
        public Texture2D playerSkin;
    }

    [System.Serializable]
    public class Dress : CustomizationItem
    {
        public string dressName;
        public Material material;
    }
}
