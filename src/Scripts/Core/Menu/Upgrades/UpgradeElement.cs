/*
 * Renders one upgrade row with a localized name and description, price, sprite and level
 * indicators, and handles its buy click. SetupUpgrade is the entry point the controller calls
 * after instantiating the row. It stores the UpgradeInfo that the click handler later buys. A
 * purchase raises the level, charges through UpgradeController.Buy and saves. It then asks the
 * controller to rebuild, which destroys this row and creates fresh ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Data;
using VallaTra.Utils;

namespace VallaTra.Menu.Upgrades
{
    public class UpgradeElement : MonoBehaviour
    {
        [SerializeField]
        private Image avatar;
        [SerializeField]
        private Text priceText;
        [SerializeField]
        private Button buyButton;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text descriptionText;

        [Space]
        [SerializeField]
        private Transform indicatorContainer;
        [SerializeField]
        private GameObject indicatorPrefab;

        /// <summary>
        /// Holds the indicators created by this row, so each SetIndicator call can destroy the
        /// previous set before adding new ones.
        /// </summary>
        private List<GameObject> indicatorElements = new List<GameObject>();

        UpgradeData.UpgradeInfo element;
        public UpgradeController upgradeControllerRef;

        private void SetUpgradeName(string upgradeName)
        {
            nameText.text = Singleton<LocalizationService>.Instance.GetTextByKey(upgradeName);
        }

        private void SetUpgradeDescription(string description)
        {
            descriptionText.text = Singleton<LocalizationService>.Instance.GetTextByKey(description);
        }

        private void SetPriceForUpgrade(int price)
        {
            priceText.text = price.ToString();
            // The button is enabled only if the current balance covers the stored upgrade's price.
            buyButton.interactable = UpgradeController.CanPlayerBuyUpgrade(element);
            // Clearing listeners first keeps repeated setups from stacking several purchase
            // handlers on one click.
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(() =>
            {
                ApplyUpgrade(element);
                upgradeControllerRef.FillContainerWithData();
            });
        }

        public void ApplyUpgrade(UpgradeData.UpgradeInfo info)
        {
            // Nothing happens once the level reaches the maximum or when money falls short of the
            // price.
            if (info.MaxUpgradeLevel > info.CurrentUpgradeLevel && UpgradeController.CanPlayerBuyUpgrade(info))
            {
                // The price is read before the increment, so the charge matches the level being
                // bought. With startPrice 50 at level 1, this charges 100, and level 2 then shows
                // 150.
                var price = info.Price;
                info.CurrentUpgradeLevel++;
                UpgradeController.Buy(price);
                // Save runs after both the level and the balance have changed.
                UpgradeController.Save();
            }
        }

        private void SetAvatar(Sprite sprite)
        {
            avatar.overrideSprite = sprite;
        }

        private void SetIndicator(int activatedElements, int allElements)
        {
            for (int i = 0; i < indicatorElements.Count; i++)
            {
                Destroy(indicatorElements[i]);
            }
            indicatorElements.Clear();

            // One indicator is created per maximum level, and its "Enabled" child is shown for the
            // first activatedElements. At level 2 of 5, two are on and three are off. The prefab
            // must contain a child named "Enabled", or Find returns null.
            for (int i = 0; i < allElements; i++)
            {
                var obj = Instantiate<GameObject>(indicatorPrefab, indicatorContainer, false);
                indicatorElements.Add(obj);
                var indicator = obj.transform.Find("Enabled");
                indicator.gameObject.SetActive(i < activatedElements);
            }
            StartCoroutine(KostilFillIndicator());
        }

        private IEnumerator KostilFillIndicator()
        {
            // Waits one frame, so the indicators created this frame are in place before the layout
            // group's width control is switched on and back off.
            yield return null;
            indicatorContainer.GetComponent<HorizontalLayoutGroup>().childControlWidth = true;
            indicatorContainer.GetComponent<HorizontalLayoutGroup>().childControlWidth = false;
        }

        public void SetupUpgrade(UpgradeData.UpgradeInfo element)
        {
            this.element = element;
            SetUpgradeName(element.Name);
            SetUpgradeDescription(element.Description);
            SetPriceForUpgrade(element.Price);
            SetAvatar(element.Sprite);
            SetIndicator(element.CurrentUpgradeLevel, element.MaxUpgradeLevel);
        }
    }
}
