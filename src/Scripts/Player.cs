/*
 * Player character that wraps an Animal component. Health and MaxHealth read and write the
 * Animal's life value. Trigger contacts damage other IDamagable objects and push Destructible
 * props. Picking up a jetpack shows its UI and starts a one-second countdown coroutine that turns
 * the jetpack off when time runs out.
 */
using System;
using System.Collections;
using VallaTra.Sound;
using VallaTra.Utils;
using MalbersAnimations;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game {
    public class Player : MonoBehaviour, IDamagable {
        [Header("JetpackRef")]
        [SerializeField] GameObject jetpackButton;
        [SerializeField] Jetpack jetpack;
        [SerializeField] Text jetpackTimerText;
        [SerializeField] GameObject jetpackGameobject;

        const string PIG_GET_HIT = "pigGetHit";
        const string PIG_JUMP = "pigJump";

        [SerializeField] 
        private float timeJetpackEnabled = 20;
        [SerializeField]
        private float hitForce;

        public float TimeJetpackEnabled {
            get => timeJetpackEnabled;
            set => timeJetpackEnabled = value;
        }
        /// <summary>
        /// Captured in Awake from the Animal's starting life.
        /// </summary>
        private float maxHealth;

        public float Damage {
            get { return playerAnimal.attackStrength; }
        }

        private Animal playerAnimal;
        public float MaxHealth {
            get => maxHealth;
            // Unlike Health, this setter does not raise HealthChanged.
            set {
                playerAnimal.life = value;
                maxHealth = value;
            }
        }

        public Vector3 Position => transform.position;

        public float Health {
            get { return playerAnimal.life; }
            set {
                playerAnimal.life = value;
                // Listeners run on every change, including damage from GetHit.
                HealthChanged?.Invoke();
            }
        }

        public event Action HealthChanged;

        public void GetHit(IDamagable damager, float damage) {
            Health -= damage;
            Singleton<SoundController>.Instance.Play(PIG_GET_HIT, UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
        }

        private void Awake() {
            playerAnimal = GetComponent<Animal>();
            // MaxHealth must be set after playerAnimal is assigned, because its setter writes to
            // the Animal.
            MaxHealth = Health;
            ActivateJetpack(false);
            playerAnimal.Jumped += PlayJumpSound;
        }

        private void OnTriggerEnter(Collider other) {
            var damagable = other.GetComponentInParent<IDamagable>();
            // The self check stops the player from damaging itself through its own colliders.
            // GetComponentInParent also finds targets hit through a child collider.
            if (damagable != null && damagable != (IDamagable) this) {
                damagable.GetHit(this, Damage);
            }

            var destructible = other.GetComponentInParent<Destructible>();
            if (destructible != null) {
                destructible.Interract(transform.position, hitForce);
            }
        }

        private void OnDisable() {
            playerAnimal.Jumped -= PlayJumpSound;
            // This also stops a running jetpack countdown.
            StopAllCoroutines();
        }

        public void PlayJumpSound() {
            Singleton<SoundController>.Instance.Play(PIG_JUMP, UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
        }

        void ActivateJetpack(bool active) {
            jetpackButton.SetActive(active);
            jetpack.Active = active;
            jetpackGameobject.SetActive(active);
            jetpackTimerText.gameObject.SetActive(active);
        }

        public void EnableJetpack() {
            ActivateJetpack(true);
            // Stops any coroutine on this component, so a second pickup restarts the timer instead
            // of running two countdowns.
            StopAllCoroutines();
            StartCoroutine(CountdownJetpack());
        }

        private IEnumerator CountdownJetpack() {
            var wfs = new WaitForSeconds(1f);
            float seconds = 0;
            // With timeJetpackEnabled at 20, the text shows 20, 19, down to 1, one value per
            // second. After the twentieth wait the loop ends and the jetpack is switched off.
            while (seconds < timeJetpackEnabled) {
                jetpackTimerText.text = new GameTime(timeJetpackEnabled - seconds).ToString();
                yield return wfs;
                seconds++;
            }

            ActivateJetpack(false);
            // Clears the flying state along with hiding the jetpack.
            jetpack.currentFlyState = false;
        }
    }
}
