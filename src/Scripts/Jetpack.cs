/*
 * Adds jetpack flight to a character that has an Animal and a Rigidbody. While Active, pressing
 * the Flying input starts thrust, particles and sound, and releasing it stops them. Update latches
 * button edges so that FixedUpdate, which applies the force, cannot miss them. currentFlyState
 * keeps the thrust going between physics steps. Setting Active changes only the flag and stops the
 * particles, leaving the sound and fly state untouched.
 */
using MalbersAnimations;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace VallaTra.Game {
    public class Jetpack : MonoBehaviour {
        [SerializeField]
        private AudioSource jetpackSound;
        [SerializeField]
        private ForceMode mode;
        [SerializeField]
        private float force;

        const string FLYING = "Flying";

        Rigidbody rb;

        Animal animal;

        /// <summary>
        /// Set true on press and false on release. While true, every physics step adds thrust.
        /// </summary>
        public bool currentFlyState;

        bool active = false;

        // Start is called before the first frame update
        void Start() {
            active = false;
            rb = GetComponent<Rigidbody>();
            animal = GetComponent<Animal>();
            foreach (var item in particles) {
                item.Stop();
            }
        }

        private void OnEnable() {
            foreach (var item in particles) {
                item.Stop();
            }

            if (jetpackSound.isPlaying) {
                jetpackSound.Stop();
            }
        }

        private void OnDisable() {
            if (jetpackSound.isPlaying) {
                jetpackSound.Stop();
            }
        }

        public bool Active {
            get { return active; }
            set {
                active = value;
                foreach (var item in particles) {
                    item.Stop();
                }
            }
        }

        // A press or release in a rendered frame with no physics step is kept for the next step.
        bool buttonPressed, buttonReleased;
        int lastStepFrame;

        /// <summary>
        /// Update runs after FixedUpdate in a frame. If a physics step already ran this frame, it
        /// has read the buttons itself, so nothing is latched.
        /// </summary>
        private void Update() {
            if (lastStepFrame != Time.frameCount) {
                buttonPressed |= CrossPlatformInputManager.GetButtonDown(FLYING);
                buttonReleased |= CrossPlatformInputManager.GetButtonUp(FLYING);
            }
        }

        private void FixedUpdate() {
            if (!active) {
                return;
            }

            // Merges the latched edges with this frame's edges, then clears the latch and marks
            // this frame as handled.
            bool jetpackButtonPressed = buttonPressed || CrossPlatformInputManager.GetButtonDown(FLYING);
            bool jetpackButtonReleased = buttonReleased || CrossPlatformInputManager.GetButtonUp(FLYING);
            buttonPressed = buttonReleased = false;
            lastStepFrame = Time.frameCount;

            if (jetpackButtonPressed) {
                currentFlyState = true;
                // On the ground, the character gets a small upward impulse and is moved up 2 units
                // so it leaves the ground. At a 0.02 s fixed step, the impulse is 100 × 0.02 = 2.
                if (!animal.IsInAir) {
                    rb.AddForce(Vector3.up * 100 * Time.fixedDeltaTime, ForceMode.Impulse);
                    transform.Translate(Vector3.up * 2.0f);
                }

                foreach (var item in particles) {
                    item.Play();
                }

                if (!jetpackSound.isPlaying) {
                    jetpackSound.Play();
                }
            }

            if (jetpackButtonReleased) {
                currentFlyState = false;
                foreach (var item in particles) {
                    item.Stop();
                }

                if (jetpackSound.isPlaying) {
                    jetpackSound.Stop();
                }
            }

            if (currentFlyState) {
                // For a level forward direction, up plus a fifth of forward normalizes to about
                // 0.98 up and 0.20 forward, giving a slight forward tilt.
                direction = (Vector3.up + transform.forward / 5).normalized;
                rb.AddForce(direction * force, mode);
            }
        }

        Vector3 direction;

        [SerializeField]
        private ParticleSystem[] particles;
    }
}
