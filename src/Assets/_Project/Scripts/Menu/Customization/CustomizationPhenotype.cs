/*
 * Drives the body-shape sliders of the customization menu and mirrors each one into a blend-shape
 * weight on customizationSMR. Start reads the phenotype from GameData and pushes its values into
 * the sliders and the mesh. Only after that does it attach the slider listeners. Each listener
 * truncates the slider value to an int, stores it on the phenotype, and applies it as a weight.
 * PlayerCustomization repeats SetAllBlendShapes and SetBlendShape to apply the same values to
 * another renderer.
 */
using VallaTra.Data;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Customization
{
    public class CustomizationPhenotype : MonoBehaviour
    {
        [SerializeField] private Slider eyesSlider;
        [SerializeField] private Slider eyesDistSlider;
        [SerializeField] private Slider earsSlider;
        [SerializeField] private Slider face1Slider;
        [SerializeField] private Slider face2Slider;
        [SerializeField] private Slider withersSlider;
        [SerializeField] private Slider legsSlider;
        [SerializeField] private Slider fatSlider;
        [SerializeField] private Slider skinnySlider;
        
        [SerializeField] private SkinnedMeshRenderer customizationSMR;

        /// <summary>
        /// Each value is the blend-shape index passed to SetBlendShapeWeight, so it must match the
        /// mesh's blend-shape order. Declaration order does not matter: EyesDist is listed second
        /// but maps to 8.
        /// </summary>
        public enum BlendShapes
        {
            Eyes=0,
            EyesDist=8,
            Ears=1,
            Face1=2,
            Face2=3,
            Wither=4,
            Legs=5,
            Fat=6,
            Skinny=7,
        }
        
        private void Start()
        {
            var phenotype = Singleton<GameData>.Instance.customiztionData.phenotype;
            // Slider values are set before any listener exists, so these assignments do not
            // trigger the handlers. SetAllBlendShapes then applies the loaded values to the mesh
            // directly.
            SetPhenotype(phenotype);
            SetAllBlendShapes(phenotype);
            
            eyesSlider.onValueChanged.AddListener(
                delegate(float val)
                {
                    // The cast truncates toward zero, so a slider value of 42.9 is stored and
                    // applied as 42.
                    phenotype.eyeSize = (int) val;
                    SetBlendShape(BlendShapes.Eyes, phenotype.eyeSize);
                });
            eyesDistSlider.onValueChanged.AddListener(
                delegate(float val)
                {
                    phenotype.eyesDistance = (int) val;
                    SetBlendShape(BlendShapes.EyesDist, phenotype.eyesDistance);
                });
            earsSlider.onValueChanged.AddListener(
                delegate(float val)
                {
                    phenotype.ears = (int) val;
                    SetBlendShape(BlendShapes.Ears, phenotype.ears);
                });
            
            face1Slider.onValueChanged.AddListener(
                delegate(float val)
                {
                    phenotype.face1 = (int) val;
                    SetBlendShape(BlendShapes.Face1,phenotype.face1);
                });
            face2Slider.onValueChanged.AddListener(
                delegate(float val)
                {
                    phenotype.face2 = (int) val;
                    SetBlendShape(BlendShapes.Face2,phenotype.face2);
                });
            
            withersSlider.onValueChanged.AddListener(
                delegate(float val)
                {
                    phenotype.withers = (int) val;
                    SetBlendShape(BlendShapes.Wither, phenotype.withers);
                });
            legsSlider.onValueChanged.AddListener(
                delegate(float val)
                {
                    phenotype.legs = (int) val;
                    SetBlendShape(BlendShapes.Legs, phenotype.legs);
                });
            fatSlider.onValueChanged.AddListener(
                delegate(float val)
                {
                    phenotype.fat = (int) val;
                    SetBlendShape(BlendShapes.Fat, phenotype.fat);
                });
            skinnySlider.onValueChanged.AddListener(
                delegate(float val)
                {
                    phenotype.skinny = (int) val;
                    SetBlendShape(BlendShapes.Skinny, phenotype.skinny);
                });
        }

        private void SetAllBlendShapes(CustomizationData.Phenotype phenotype)
        {
            SetBlendShape(BlendShapes.Ears, phenotype.ears);
            SetBlendShape(BlendShapes.Eyes, phenotype.eyeSize);
            SetBlendShape(BlendShapes.EyesDist, phenotype.eyesDistance);
            SetBlendShape(BlendShapes.Face1, phenotype.face1);
            SetBlendShape(BlendShapes.Face2, phenotype.face2);
            SetBlendShape(BlendShapes.Fat, phenotype.fat);
            SetBlendShape(BlendShapes.Legs, phenotype.legs);
            SetBlendShape(BlendShapes.Skinny, phenotype.skinny);
            SetBlendShape(BlendShapes.Wither, phenotype.withers);
        }

        
        
        /// <summary>
        /// The value goes straight through as the weight with no scaling, so the slider ranges set
        /// the range of weights the mesh receives.
        /// </summary>
        private void SetBlendShape(BlendShapes blendShape, int value)
        {
            customizationSMR.SetBlendShapeWeight((int) blendShape, value);
        }

        /// <summary>
        /// Runs while no listeners are attached. In any later call, each assignment that changes a
        /// value would fire that slider's handler.
        /// </summary>
        private void SetPhenotype(CustomizationData.Phenotype phenotype)
        {
            eyesSlider.value = phenotype.eyeSize;
            eyesDistSlider.value = phenotype.eyesDistance;
            earsSlider.value = phenotype.ears;
            face1Slider.value = phenotype.face1;
            face2Slider.value = phenotype.face2;
            withersSlider.value = phenotype.withers;
            legsSlider.value = phenotype.legs;
            fatSlider.value = phenotype.fat;
            skinnySlider.value = phenotype.skinny;
        }
    }
}
