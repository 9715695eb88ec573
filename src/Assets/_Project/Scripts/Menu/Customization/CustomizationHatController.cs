/*
 * Tusk picker built on CustomizationDressController. It previews items by toggling pre-built
 * children under a "Husks" child of dressTransform. Ownership, prices and the saved selection all
 * come from data.tusks and data.tuskCurrentIndex. Start hides every child before the base Start
 * shows the saved item.
 */
using UnityEngine;

namespace VallaTra.Menu.Customization
{
    public class CustomizationHatController : CustomizationDressController
    {
        private Transform tuskTransform;

        protected override void Start()
        {
            if (tuskTransform == null)
            {
                // Children are looked up by name under this transform, so each dressName has to
                // match a child's name.
                tuskTransform = dressTransform.Find("Husks");
            }

            for (var i = 0; i < tuskTransform.childCount; i++)
            {
                tuskTransform.GetChild(i).gameObject.SetActive(false);
            }
            base.Start();
        }

        protected override bool IsBought(int hatNum)
        {
            return data.tusks[hatNum].bought;
        }

        protected override void InstantiateDress(int hatNum)
        {
            if (tuskTransform == null)
            {
                tuskTransform = dressTransform.Find("Husks");
            }

            for (var i = 0; i < tuskTransform.childCount; i++)
            {
                tuskTransform.GetChild(i).gameObject.SetActive(false);
            }

            // An empty dressName shows nothing and leaves all children hidden.
            if (data.tusks[hatNum].dressName != string.Empty)
            {
                var objToSpawn = tuskTransform.Find(data.tusks[hatNum].dressName).gameObject;
                objToSpawn.SetActive(true);

                if (data.tusks[hatNum].material != null)
                {
                    var mR = objToSpawn.GetComponent<MeshRenderer>();
                    if (mR != null)
                    {
                        // new Material copies the asset, so the renderer gets its own instance
                        // rather than editing the shared material.
                        mR.material = new Material(data.tusks[hatNum].material);
                    }

                    var SkMR = objToSpawn.GetComponent<SkinnedMeshRenderer>();
                    if (SkMR != null)
                    {
                        SkMR.material = new Material(data.tusks[hatNum].material);
                    }
                }
            }
        }

        protected override void SetInitialDress()
        {
            currentIndexDress = ChangeDress(data.tuskCurrentIndex);
        }
        
        protected override void BuyDress()
        {
            // The order is deduct, mark owned, then redraw. The redraw then sees the item as
            // bought, which hides the buy button and records it as tuskCurrentIndex before the
            // save.
            if (CheckIfPlayerHasMoneyForBuying())
            {
                moneyData.Money -= GetDressPrice();
                data.tusks[currentIndexDress].bought = true;
                buyDressButton.gameObject.SetActive(false);
                ChangeDress(currentIndexDress);
                saveData.Save();
                Bought?.Invoke();
            }
        }

        protected override bool CheckIfPlayerHasMoneyForBuying()
        {
            return moneyData.Money >= GetDressPrice();
        }

        protected override int GetDressPrice()
        {
            return data.tusks[currentIndexDress].price;
        }

        protected override void SetDressAsCurrent(int dressNumber, bool dressBought)
        {
            // Only owned items become the saved selection. Browsing unowned ones leaves the last
            // owned index in place.
            if (dressBought)
            {
                data.tuskCurrentIndex = dressNumber;
            }
        }
        
        protected override int GetDressArrayLength()
        {
            return data.tusks.Length;
        }

    }
}
