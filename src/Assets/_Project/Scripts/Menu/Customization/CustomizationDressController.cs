/*
 * Base for menu pickers that cycle through a list of wearable items, preview one, and let the
 * player buy it. Subclasses supply the item list, ownership and prices through the abstract
 * members. ChangeDress is the single path that wraps an index, shows the item, updates the price
 * and buy button, and records the item as current. Start caches the data, money and save objects
 * from the GameData singleton before it wires the arrow buttons and shows the initial item. Money
 * changes redraw the current item, and closing the menu element saves.
 */
using System;
using VallaTra.Data;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Customization
{
    public abstract class CustomizationDressController : MonoBehaviour
    {
        [SerializeField] protected Transform dressTransform;
        [SerializeField] protected NavigationElement customizationElement;
        [SerializeField] protected Button rightButtonChangeDress;
        [SerializeField] protected Button leftButtonChangeDress;
        [SerializeField] protected Button buyDressButton;
        [SerializeField] protected Text dressPriceText;

        protected CustomizationData data;
        protected MoneyData moneyData;
        protected SaveData saveData;

        /// <summary>
        /// Raised by subclass purchase code after a successful buy and save; the hat subclass
        /// invokes it.
        /// </summary>
        public Action Bought;

        /// <summary>
        /// Index of the previewed item. The arrow-button handlers can push it one step outside the
        /// array before ChangeDress wraps it back.
        /// </summary>
        protected int currentIndexDress;
        protected GameObject instantiatedDress;
        /// <summary>
        /// Wrapped view of currentIndexDress that leaves the field untouched. With 5 items, 5 (or
        /// any larger value) reads as 0, and any negative value reads as 4.
        /// </summary>
        public int CurrentDressIndex
        {
            get
            {
                var indx = currentIndexDress;
                if (indx > GetDressArrayLength() - 1)
                {
                    indx = 0;
                }

                if (indx < 0)
                {
                    indx = GetDressArrayLength() - 1;
                }

                return indx;
            }
        }

        protected virtual void Start()
        {
            // Cached before the buttons and initial item are set up, because SetInitialDress and
            // ChangeDress read these.
            data = Singleton<GameData>.Instance.customiztionData;
            moneyData = Singleton<GameData>.Instance.moneyData;
            saveData = Singleton<GameData>.Instance.saveData;

            SetChangeDressButtons();
            SetInitialDress();

            // Redrawing on money changes keeps the buy button's interactable state in step with
            // the balance. Both subscriptions are removed in OnDestroy.
            moneyData.MoneyChanged += RedrawItems;
            customizationElement.ElementClosed += SaveOnClose;
        }

        private void SaveOnClose()
        {
            saveData.Save();
        }

        private void RedrawItems()
        {
            ChangeDress(currentIndexDress);
        }

        protected abstract bool IsBought(int dressNumber);
        
        protected abstract void InstantiateDress(int dressNumber);
      
        private void OnDestroy()
        {
            moneyData.MoneyChanged -= RedrawItems;
            customizationElement.ElementClosed -= SaveOnClose;
        }

        private void SetChangeDressButtons()
        {
            // The increment writes the field first, then ChangeDress wraps it and the wrapped
            // value is stored back. With 3 items at index 2, right gives 3, which wraps to 0.
            rightButtonChangeDress.onClick.AddListener(() => { currentIndexDress = ChangeDress(currentIndexDress += 1); });
            leftButtonChangeDress.onClick.AddListener(() => { currentIndexDress = ChangeDress(currentIndexDress -= 1); });
        }

        /// <summary>
        /// Wraps by one step only: anything above the last index goes to 0, and anything below 0
        /// goes to the last index.
        /// </summary>
        protected int ChangeDress(int dressNumber)
        {
            if (dressNumber > GetDressArrayLength() - 1)
            {
                dressNumber = 0;
            }

            if (dressNumber < 0)
            {
                dressNumber = GetDressArrayLength() - 1;
            }

            InstantiateDress(dressNumber);

            var dressBought = IsBought(dressNumber);

            buyDressButton.gameObject.SetActive(!dressBought);

            // Must be set before the price and affordability checks below, because subclasses read
            // currentIndexDress there rather than the argument.
            currentIndexDress = dressNumber;
            dressPriceText.text = GetDressPrice().ToString();
            buyDressButton.interactable = CheckIfPlayerHasMoneyForBuying();
            
            SetDressAsCurrent(dressNumber, dressBought);
            
            if (!dressBought)
            {
                // Clearing first keeps exactly one BuyDress listener however often the item is
                // redrawn.
                buyDressButton.onClick.RemoveAllListeners();
                buyDressButton.onClick.AddListener(BuyDress);
            }

            return dressNumber;
        }

        protected abstract void SetInitialDress();
        protected abstract void BuyDress();

        protected abstract bool CheckIfPlayerHasMoneyForBuying();

        protected abstract int GetDressPrice();

        protected abstract void SetDressAsCurrent(int dressNumber, bool dressBought);

        protected abstract int GetDressArrayLength();
    }
}
