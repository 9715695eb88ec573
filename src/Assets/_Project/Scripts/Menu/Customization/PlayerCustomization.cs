/*
 * Applies the saved customization to a player model at Start: the selected tusk item, the selected
 * skin texture, and the phenotype blend-shape weights. It reads the same CustomizationData the
 * menu controllers edit. It uses tuskCurrentIndex and skinCurrentIndex, which those controllers
 * set only for owned items. All children under "Husks" are hidden first, so only the saved item
 * ends up visible.
 */
using VallaTra.Data;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Menu.Customization
{
    public class PlayerCustomization : MonoBehaviour
    {
        [SerializeField] private Transform tuskTransform;
        [SerializeField] private SkinnedMeshRenderer playerSkinnedMeshRenderer;

        private CustomizationData data;

        private GameObject instantiatedTusk;
        private Transform tuskHusksTransform;

        private void Start()
        {
            data = Singleton<GameData>.Instance.customiztionData;

            tuskHusksTransform = tuskTransform.Find("Husks");

            for (var i = 0; i < tuskHusksTransform.childCount; i++)
            {
                tuskHusksTransform.GetChild(i).gameObject.SetActive(false);
            }

            InstantiateDress(data.tusks, data.tuskCurrentIndex, tuskHusksTransform, instantiatedTusk);

            // Renderer.material returns this renderer's own instance, so the texture change does
            // not alter the shared material asset.
            ApplySkin(data.skins, data.skinCurrentIndex, playerSkinnedMeshRenderer.material);
            
            SetAllBlendShapes(data.phenotype);
        }

        private void SetAllBlendShapes(CustomizationData.Phenotype phenotype)
        {
            SetBlendShape(CustomizationPhenotype.BlendShapes.Ears, phenotype.ears);
            SetBlendShape(CustomizationPhenotype.BlendShapes.Eyes, phenotype.eyeSize);
            SetBlendShape(CustomizationPhenotype.BlendShapes.EyesDist, phenotype.eyesDistance);
            SetBlendShape(CustomizationPhenotype.BlendShapes.Face1, phenotype.face1);
            SetBlendShape(CustomizationPhenotype.BlendShapes.Face2, phenotype.face2);
            SetBlendShape(CustomizationPhenotype.BlendShapes.Fat, phenotype.fat);
            SetBlendShape(CustomizationPhenotype.BlendShapes.Legs, phenotype.legs);
            SetBlendShape(CustomizationPhenotype.BlendShapes.Skinny, phenotype.skinny);
            SetBlendShape(CustomizationPhenotype.BlendShapes.Wither, phenotype.withers);
        }

        
        
        /// <summary>
        /// Enum values are used directly as blend-shape indices, so this renderer's mesh needs the
        /// same blend-shape order as the customization mesh.
        /// </summary>
        private void SetBlendShape(CustomizationPhenotype.BlendShapes blendShape, int value)
        {
            playerSkinnedMeshRenderer.SetBlendShapeWeight((int) blendShape, value);
        }

        private void ApplySkin(Skin[] skins, int skinCurrentIndex, Material playerSkinMaterial)
        {
            playerSkinMaterial.SetTexture("_MainTex", skins[skinCurrentIndex].playerSkin);
        }

        /// <summary>
        /// An empty dressName leaves every child hidden. Otherwise the named child is shown, and
        /// when the entry has a material, it gets its own copy on whichever renderer type it
        /// carries.
        /// </summary>
        private void InstantiateDress(Dress[] dress, int dressIndex, Transform dressTransform, GameObject instanceObj)
        {
            if (dress[dressIndex].dressName != string.Empty)
            {
                instanceObj = dressTransform.Find(data.tusks[dressIndex].dressName).gameObject;
                instanceObj.SetActive(true);

                if (dress[dressIndex].material != null)
                {
                    var mR = instanceObj.GetComponent<MeshRenderer>();
                    if (mR != null)
                    {
                        mR.material = new Material(dress[dressIndex].material);
                    }

                    var SkMR = instanceObj.GetComponent<SkinnedMeshRenderer>();
                    if (SkMR != null)
                    {
                        SkMR.material = new Material(dress[dressIndex].material);
                    }
                }
            }
        }
    }
}
