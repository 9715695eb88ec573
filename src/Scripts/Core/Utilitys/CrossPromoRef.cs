/*
 * On Start, makes the button open the store page for the app whose id is in playMarketBundle,
 * through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Utils
{
    public class CrossPromoRef : MonoBehaviour
    {
        public string playMarketBundle;
        public Button button;

        void Start()
        {
            button.onClick.AddListener(() =>
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=" + playMarketBundle);
            });
		}
	}
}
