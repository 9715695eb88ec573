/*
 * Pooled car that follows a waypoint chain and damages player-tagged colliders it touches, on a
 * two-second cooldown. When hit, it can break apart. A lethal hit adds score, marks the car
 * destroyed and reports it to GameState once, throws it with an impulse, and spawns a pooled
 * effect. The car then goes back to the controller's pool five seconds later. OnEnable resets
 * per-use state so a reused car starts whole.
 */
using System;
using System.Collections;
using VallaTra.Sound;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Game
{
    public class Car : MovingObject, IDamagable
    {
        public float destructionForce;
        public float accidentForce;
        public string onDestroyFx;

        private Rigidbody rb;
        private float health;
        private bool destroyed;
        /// <summary>
        /// Matched with Contains, so any tag that includes this text counts as the player.
        /// </summary>
        private const string TAG = "Player";
        private const float DAMAGE = 3f;
        private readonly string DAMAGE_STR = DAMAGE.ToString();
        private bool canAttack = false;
        public float damping = 1;
        public Vector3 Position => transform.position;

        private void OnTriggerEnter(Collider other)
        {
            if (destroyed) { return; }
            if (other.tag.Contains(TAG) && canAttack)
            {
                var damagable = other.gameObject.GetComponentInParent<IDamagable>();
                controller.popup.Show(damagable.Position, DAMAGE_STR, Color.red, 2, 0);
                damagable.GetHit(this, DAMAGE);
                // The coroutine clears canAttack at once and restores it after two seconds, so
                // trigger entries in that window deal no damage.
                StartCoroutine(RechargeAttack());
            }
        }

        private IEnumerator RechargeAttack()
        {
            canAttack = false;
            yield return new WaitForSeconds(2);
            canAttack = true;
        }

        private IEnumerator TranslateUp(Transform transform, Vector3 normalized)
        {
            for (int i = 0; i < 5; i++)
            {
                transform.Translate(normalized);
                yield return null;
            }
        }

        private void OnEnable()
        {
            destroyed = false;
            // The body is kinematic for the first frame, and the coroutine hands it back to
            // physics on the next frame.
            rb = GetComponent<Rigidbody>();
            health = 1f;
            rb.isKinematic = true;
            StartCoroutine(NonRigidbodyCar(rb));
            canAttack = true;
        }

        private void OnDisable()
        {
            // Stops pending coroutines so none of them resumes on the disabled car.
            StopAllCoroutines();
        }

        private IEnumerator NonRigidbodyCar(Rigidbody rb)
        {
            yield return null;
            rb.isKinematic = false;
        }

        protected override void Move()
        {
            if (destroyed) { return; }

            var targetDir = target.transform.position - transform.position;
            if (targetDir != Vector3.zero)
            {
                var newRotation = Quaternion.LookRotation(targetDir);
                transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * damping);
            }

            // Within 3 units of the waypoint, the car switches to nextPoint instead of moving that
            // frame.
            if (Vector3.Distance(target.transform.position, transform.position) > 3f)
            {
                transform.Translate(Vector3.forward * speed * Time.deltaTime);
            }
            else
            {
                target = target.nextPoint;
            }
        }

        public void GetHit(IDamagable damager, float damage)
        {
            if (destroyed) { return; }
            health -= damage;
            // Health starts at 1 in OnEnable, so any damage of 1 or more destroys the car. For
            // example, a hit of 3 leaves -2.
            if (health <= 0)
            {
                GameState.instance.AddScores(10);
                Interract(damager.Position, destructionForce);
                StartCoroutine(ReturningInPull());
            }
            // Every hit that gets past the destroyed check plays this sound, including the lethal
            // one, with two random values between 0.8 and 1.2.
            Singleton<SoundController>.Instance.Play("carHit", UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
        }

        private IEnumerator ReturningInPull()
        {
            yield return new WaitForSeconds(5);
            controller.ReturnInPull(this);
        }

        public void Interract(Vector3 destroyerPosition, float force)
        {
            // Finds a body or adds one with mass 50, so the impulse below always has a Rigidbody
            // to act on.
            if (rb == null)
            {
                rb = gameObject.GetComponent<Rigidbody>();
            }
            if (rb == null)
            {
                rb = gameObject.AddComponent<Rigidbody>();
                rb.mass = 50;
            }


            // The destroyed flag lets only the first call report the car to GameState and spawn
            // the effect. Later calls still push it.
            if (!destroyed)
            {
                destroyed = true;
                GameState.instance.AddCarDestroyed();
                if (onDestroyFx != string.Empty)
                {
                    var op = ObjectPoolManager.Instance.Acquire(onDestroyFx, transform.position, Quaternion.identity);
                    StartCoroutine(ResetObject(5, op));
                }
            }
            else
            {
                StartCoroutine(ResetObject(5, null));
            }
            // Pushes away from the destroyer, aimed 2 units above the car, so it flies up as well
            // as back. The direction is normalized, so force alone sets the strength.
            rb.AddForce((transform.position + Vector3.up * 2f - destroyerPosition).normalized * force, ForceMode.Impulse);
        }

        private IEnumerator ResetObject(float time, GameObject fx)
        {
            yield return new WaitForSeconds(time);
            if (fx != null)
                ObjectPoolManager.Instance.Release(fx);
        }
    }
}
