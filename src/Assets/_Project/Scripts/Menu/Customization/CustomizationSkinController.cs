/*
 * Skin picker for the customization menu. It previews a skin by swapping the main texture on the
 * player model's first material, and lets the player buy it with the shared money balance. It
 * keeps its own logic instead of deriving from CustomizationDressController, but follows the same
 * flow. Start caches the GameData objects, wires the arrow buttons, restores the saved index and
 * redraws through ChangeSkin. Closing the menu element stops rotation and saves, and money changes
 * redraw so the buy button tracks affordability.
 */
using System.Collections;
using System.Collections.Generic;
using VallaTra.Data;
using VallaTra.Menu.Upgrades;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace VallaTra.Menu.Customization
{
    public class CustomizationSkinController : MonoBehaviour
    {
        [Header("Model Refs")] 
        [SerializeField] private Transform playerModelTransform;
        [SerializeField] private NavigationElement customizationElement;
        [SerializeField] private Button rightButtonChangeSkin;
        [SerializeField] private Button leftButtonChangeSkin;
        [SerializeField] private Button buySkinButton;
        [SerializeField] private Text priceText;
        
        private CustomizationData data;
        protected MoneyData moneyData;
        protected SaveData saveData;

        private readonly Quaternion START_ROTATION = Quaternion.Euler(0, 15, 0);

        private Material playerSkinMaterial;

        /// <summary>
        /// Wrapped view of currentIndexSkin that leaves the field unchanged. With 4 skins, 4 reads
        /// as 0 and -1 reads as 3.
        /// </summary>
        public int CurrentDressIndex
        {
            get
            {
                var indx = currentIndexSkin;
                if (indx > data.skins.Length - 1)
                {
                    indx = 0;
                }

                if (indx < 0)
                {
                    indx = data.skins.Length - 1;
                }

                return indx;
            }
        }

        private int currentIndexSkin;
        private bool rotateModel;

        public System.Action Bought;



        private void Start()
        {
            data = Singleton<GameData>.Instance.customiztionData;
            moneyData = Singleton<GameData>.Instance.moneyData;
            saveData = Singleton<GameData>.Instance.saveData;
            customizationElement.ElementClosed += StopModelRotation;
            customizationElement.ElementClosed += SaveOnExit;
            moneyData.MoneyChanged += RedrawItems;
            playerSkinMaterial = FindPlayerModelMaterial();
            SetChangeSkinButtons();
            
            // Read into the field before RedrawItems, which redraws whatever currentIndexSkin
            // holds.
            currentIndexSkin = data.skinCurrentIndex;
            
            RedrawItems();
        }

        private void SaveOnExit()
        {
            saveData.Save();
        }

        private void RedrawItems()
        {
            ChangeSkin(currentIndexSkin);
        }

        private void OnDestroy()
        {
            customizationElement.ElementClosed -= StopModelRotation;
            moneyData.MoneyChanged -= RedrawItems;
            customizationElement.ElementClosed -= SaveOnExit;
        }


        Material FindPlayerModelMaterial()
        {
            // Renderer.materials returns this renderer's own instances, so the texture changes
            // below affect this model only and not the shared asset. Index 0 is the material whose
            // texture is swapped.
            return playerModelTransform.gameObject.GetComponent<SkinnedMeshRenderer>().materials[0];
        }

        private void StopModelRotation()
        {
            rotateModel = false;
        }

        private void SetChangeSkinButtons()
        {
            // Same pattern as the dress controllers: the field is stepped first, then wrapped by
            // ChangeSkin and stored back.
            rightButtonChangeSkin.onClick.AddListener(() => { currentIndexSkin = ChangeSkin(currentIndexSkin += 1); });
            leftButtonChangeSkin.onClick.AddListener(() => { currentIndexSkin = ChangeSkin(currentIndexSkin -= 1); });
        }

        int ChangeSkin(int skinNum)
        {
            if (skinNum > data.skins.Length - 1)
            {
                skinNum = 0;
            }

            if (skinNum < 0)
            {
                skinNum = data.skins.Length - 1;
            }

            playerSkinMaterial.SetTexture("_MainTex", data.skins[skinNum].playerSkin);

            var skinBought = data.skins[skinNum].bought;

            buySkinButton.gameObject.SetActive(!skinBought);

            // Set before the price text and the affordability check, which both read
            // currentIndexSkin.
            currentIndexSkin = skinNum;
            priceText.text = data.skins[currentIndexSkin].price.ToString();
            buySkinButton.interactable = CheckIfPlayerHasMoneyForBuying();
            
            // Only owned skins are recorded as the saved selection.
            if (skinBought)
            {
                data.skinCurrentIndex = skinNum;
            }

            if (!skinBought)
            {
                // Clearing before adding leaves a single BuySkin listener however often this
                // redraws.
                buySkinButton.onClick.RemoveAllListeners();
                buySkinButton.onClick.AddListener(BuySkin);
            }

            return skinNum;
        }

        private void BuySkin()
        {
            if (CheckIfPlayerHasMoneyForBuying())
            {
                // Once the skin is marked owned, ChangeSkin hides the button and records the skin
                // as skinCurrentIndex before the save.
                moneyData.Money -= data.skins[currentIndexSkin].price;
                data.skins[currentIndexSkin].bought = true;
                buySkinButton.gameObject.SetActive(false);
                ChangeSkin(currentIndexSkin);
                saveData.Save();
                Bought?.Invoke();
            }
        }


        private bool CheckIfPlayerHasMoneyForBuying()
        {
            return moneyData.Money >= data.skins[currentIndexSkin].price;
        }

        private void SetInitialSkin()
        {
            currentIndexSkin = ChangeSkin(data.skinCurrentIndex);
        }

        IEnumerator RotateModelCoroutine()
        {
            // Rotates 0.1 degrees about world up once per frame. The loop ends at the next check
            // after StopModelRotation clears the flag.
            while (rotateModel)
            {
                yield return null;
                playerModelTransform.transform.Rotate(Vector3.up, 0.1f, Space.World);
            }
        }
    }
}
