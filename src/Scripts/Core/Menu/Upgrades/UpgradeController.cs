/*
 * Builds the upgrade list UI and serves as the static gateway that UpgradeElement calls to check
 * money, charge a price and save. Start caches GameData's upgrade, money and save objects. It
 * hooks the open and close buttons to show or hide the panel while pausing or resuming game time.
 * It also subscribes the list rebuild and the money label to MoneyChanged and to the static
 * Upgraded action. Buy subtracts the price and raises Upgraded, so every subscribed controller
 * rebuilds its rows. The static members rely on Start having run, since moneyData and saveData are
 * null until then.
 */
using VallaTra.Data;
using VallaTra.Utils;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Upgrades
{
    public class UpgradeController : MonoBehaviour
    {
        [SerializeField]
        private GameObject upgradePrefab;
        [SerializeField]
        private Transform container;
        private UpgradeData data;
        /// <summary>
        /// These are static so UpgradeElement can call Buy, Save and CanPlayerBuyUpgrade without an
        /// instance reference. Start assigns them from GameData.
        /// </summary>
        private static SaveData saveData;
        private static MoneyData moneyData;
        /// <summary>
        /// Raised by Buy after the charge. Every controller adds its FillContainerWithData here in
        /// Start and removes it in OnDestroy.
        /// </summary>
        public static Action Upgraded;

        [Header("Open-Close refs")]
        [SerializeField]
        private GameObject upgradeGameobject;
        [SerializeField]
        private Button openButton;
        [SerializeField]
        private Button closeButton;

        [Header("Other refs")]
        [SerializeField]
        private Text moneyText;
        [SerializeField]
        private Vallatra.Ad.RewardVideoButton reward;
        [SerializeField]
        VallaTra.Game.GameTimeController time;
        private Color moneyTextColor;

        private List<GameObject> upgradesElementList;

        // Use this for initialization
        void Start()
        {
            openButton.onClick.AddListener(() =>
            {
                upgradeGameobject.SetActive(true);
                // The rebuild runs after SetActive(true) because FillContainerWithData returns
                // early while the container is inactive in the hierarchy.
                FillContainerWithData();
                time.Pause();
            });

            closeButton.onClick.AddListener(() =>
            {
                upgradeGameobject.SetActive(false);
                time.Resume();
            });

            data = Singleton<GameData>.Instance.upgradeData;
            moneyData = Singleton<GameData>.Instance.moneyData;
            saveData = Singleton<GameData>.Instance.saveData;
            upgradesElementList = new List<GameObject>();
            // Rebuilding on a money change recomputes each row's buy-button interactable state
            // against the new balance.
            moneyData.MoneyChanged += FillContainerWithData;
            SetupContainer();
            Upgraded += FillContainerWithData;

            // The colour is captured once, before any tween runs, so every flash returns to the
            // same base colour.
            moneyTextColor = moneyText.color;
            Singleton<GameData>.Instance.moneyData.MoneyChanged += ChangeMoneyText;
            // This call shows the starting balance, since no MoneyChanged has fired yet.
            ChangeMoneyText();

            reward.SetReward(() =>
            {
                Singleton<GameData>.Instance.moneyData.Money += 40;
            });
        }

        private void ChangeMoneyText()
        {
            moneyText.text = Singleton<GameData>.Instance.moneyData.Money.ToString();
            // The label flashes only while active: it tweens to green over 0.4 s, then back to the
            // stored colour over 0.2 s.
            if (moneyText.IsActive())
                moneyText.DOColor(Color.green, 0.4f).OnComplete(() =>
                {
                    moneyText.DOColor(moneyTextColor, 0.2f);
                });
        }

        void OnDestroy()
        {
            moneyData.MoneyChanged -= FillContainerWithData;
            Singleton<GameData>.Instance.moneyData.MoneyChanged -= ChangeMoneyText;
            Upgraded -= FillContainerWithData;
        }

        public void FillContainerWithData()
        {
            // Hidden panels skip the rebuild. Opening the panel triggers one anyway.
            if (!container.gameObject.activeInHierarchy)
                return;

            // All previous rows are destroyed and the list is emptied, then one fresh row is
            // created per UpgradeInfo in the asset's order.
            for (int i = 0; i < upgradesElementList.Count; i++)
            {
                Destroy(upgradesElementList[i]);
            }
            upgradesElementList.Clear();

            foreach (UpgradeData.UpgradeInfo info in data)
            {
                GameObject element = Instantiate<GameObject>(upgradePrefab, container, false);
                upgradesElementList.Add(element);
                UpgradeElement upgradeElement = element.GetComponent<UpgradeElement>();
                // The row keeps this controller so its buy handler can request a rebuild after
                // purchasing.
                upgradeElement.upgradeControllerRef = this;
                upgradeElement.SetupUpgrade(info);
            }
        }

        internal static void Buy(int price)
        {
            // The balance is not checked here. ApplyUpgrade checks CanPlayerBuyUpgrade before
            // calling Buy.
            moneyData.Money -= price;
            Upgraded?.Invoke();
        }

        internal static void Save()
        {
            saveData.Save();
        }

        private void SetupContainer()
        {
        }

        internal static bool CanPlayerBuyUpgrade(UpgradeData.UpgradeInfo info)
        {
            // An equal balance is enough: money 100 against price 100 returns true.
            return moneyData.Money >= info.Price;
        }

        private float CalculateContainerHeight()
        {
            return data.Count * (upgradePrefab.GetComponent<RectTransform>().sizeDelta.y + 30);
        }
    }
}
