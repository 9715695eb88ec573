/*
 * Exposes one sprite field, amazonVersionSprite, for assignment in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Utils
{
    public class ChangeImageForAMAZON : MonoBehaviour
    {
        public Sprite amazonVersionSprite;

        void Start()
        {
        }
    }
}
