/*
 * Pooled pedestrian that walks a waypoint chain on a NavMeshAgent, in a random direction, until
 * something hits it. The first attacker becomes its enemy for the rest of that life. Each Move
 * then picks a strike when the enemy is in attack range and the cooldown is ready, or a chase at
 * double speed when the enemy is only in pursue range. A strike deals damage at once and blocks
 * new decisions for 1.5 seconds. A lethal hit adds score and a kill to GameState and returns the
 * body to the pool five seconds later.
 */
using System.Collections;
using VallaTra.Sound;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.AI;

namespace VallaTra.Game
{
    public class Human : MovingObject, IDamagable
    {
        [SerializeField] private string[] soundOnGetHit;
        [SerializeField] private string[] soundOnDie;
        [SerializeField] private float damage;
        [SerializeField] private float health;
        [SerializeField] private float attackRangeDist;
        [SerializeField] private float pursueRangeDist;

        private enum MoveDirection { Forward, Opposite };
        /// <summary>
        /// Attack is a one-shot step that deals damage and moves straight to Attacking, which falls
        /// back to Idle after 1.5 seconds.
        /// </summary>
        private enum State { Idle, Move, Attack, Death, Pursue, Attacking };

        private float currHealth;
        private Timer timerAttack;
        private NavMeshAgent agent;
        private MoveDirection direction;

        /// <summary>
        /// Squared ranges are compared with sqrMagnitude, so no square root is needed. For example,
        /// attackRangeDist 2 gives 4, and an enemy offset of (1,1,1) has sqrMagnitude 3, which is
        /// inside.
        /// </summary>
        private float attackRangeSqrDist;
        private float pursueRangeSqrDist;

        private Animator animator;
        private int animSpeed;
        private int animDeath;
        private int animAttck;
        private int animRandAttck;
        private State currentState;
        private IDamagable enemy;

        public bool Dead { get { return currHealth <= 0; } }
        public Vector3 Position => transform.position;

        private void Start()
        {
            agent = GetComponent<NavMeshAgent>();
            agent.speed = speed;
            animator = GetComponent<Animator>();

            timerAttack = GetComponent<Timer>();

            animSpeed = Animator.StringToHash("Speed");
            animDeath = Animator.StringToHash("Death");
            animAttck = Animator.StringToHash("Attack");
            animRandAttck = Animator.StringToHash("RandAttack");

            currentState = State.Idle;

            attackRangeSqrDist = attackRangeDist * attackRangeDist;
            pursueRangeSqrDist = pursueRangeDist * pursueRangeDist;

            timerAttack.Cooldown = 2;

        }

        private void OnEnable()
        {
            // Chosen per use: Forward follows nextPoint links, and Opposite follows previousPoint
            // links.
            direction = UnityEngine.Random.value > 0.5f ? MoveDirection.Forward : MoveDirection.Opposite;
            currHealth = health;
            // Resets per-use values so a pooled human starts at full health with no enemy. Start
            // does not run again on re-enable, so cached components and hashes persist.
            enemy = null;
        }

        private IEnumerator EnableAgent()
        {
            yield return null;
            agent.updatePosition = true;
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        protected override void Move()
        {
            if (Dead) { return; }

            if (enemy != null)
            {
                var enemyInAttackRange = IsInAttackRange();
                // While a strike plays out, no new decision is made.
                if (currentState == State.Attacking) { return; }
                if (enemyInAttackRange && CanAttack())
                {
                    SetState(State.Attack);
                }
                else if (!enemyInAttackRange && IsInPursueRange())
                {
                    SetState(State.Pursue);
                }

            }
            else
            {
                SetState(State.Move);
            }
        }

        private bool IsInPursueRange()
        {
            if ((enemy.Position - transform.position).sqrMagnitude < pursueRangeSqrDist) { return true; }
            return false;
        }

        private bool CanAttack()
        {
            // Checking readiness also restarts the cooldown, so a true result uses it up; call
            // this only when the attack will happen.
            if (timerAttack.Ready)
            {
                timerAttack.Reset();
                return true;
            }
            return false;
        }

        private bool IsInAttackRange()
        {
            if ((enemy.Position - transform.position).sqrMagnitude < attackRangeSqrDist)
            {
                return true;
            }
            return false;
        }

        private void SetState(State newState)
        {
            currentState = newState;

            switch (newState)
            {
                case State.Idle:
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                    {
                        agent.isStopped = true;
                    }
                    animator.SetFloat(animSpeed, 0);
                    break;
                case State.Move:
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                    {
                        agent.isStopped = false;
                    }
                    agent.speed = speed;
                    animator.SetFloat(animSpeed, agent.velocity.magnitude);
                    // Once within 4 units of the current waypoint, it steps one link in the chosen
                    // direction and routes the agent there.
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh && agent.remainingDistance < 4)
                    {
                        if (direction == MoveDirection.Forward)
                        {
                            target = target.nextPoint;
                        }
                        else
                        {
                            target = target.previousPoint;
                        }
                        agent.SetDestination(target.transform.position);
                    }
                    break;
                case State.Pursue:
                    agent.isStopped = false;
                    // Chases at twice the walking speed, and the destination is refreshed to the
                    // enemy's position each time this state is set.
                    agent.speed = speed * 2;
                    animator.SetFloat(animSpeed, agent.velocity.magnitude);
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                    {
                        agent.SetDestination(enemy.Position);
                    }

                    break;
                case State.Attack:
                    agent.isStopped = true;
                    Attack(damage);
                    // Faces the enemy, then keeps only the yaw, so the body stays upright when the
                    // enemy is higher or lower.
                    transform.LookAt(enemy.Position);
                    transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
                    animator.SetTrigger(animAttck);
                    // Random.Range with ints excludes the upper bound, so the variant is 0 to 3.
                    animator.SetInteger(animRandAttck, UnityEngine.Random.Range(0, 4));
                    animator.SetFloat(animSpeed, 0);
                    // Chains straight into Attacking, so currentState ends as Attacking, not
                    // Attack.
                    SetState(State.Attacking);
                    break;
                case State.Attacking:
                    StartCoroutine(Attacking());
                    break;
                case State.Death:
                    agent.isStopped = true;
                    animator.SetTrigger(animDeath);
                    StartCoroutine(Death());
                    break;
                default:
                    break;
            }
        }

        private IEnumerator Attacking()
        {
            yield return new WaitForSeconds(1.5f);
            SetState(State.Idle);
        }

        private IEnumerator Death()
        {
            yield return new WaitForSeconds(5);
            controller.ReturnInPull(this);
        }

        public void GetHit(IDamagable damager, float damage)
        {
            if (!Dead)
            {
                // Only the first attacker is kept as the target. Hits from others still do damage.
                if (enemy == null)
                {
                    enemy = damager;
                }
                currHealth -= damage;
                controller.popup.Show(transform.position + Vector3.up, damage.ToString(), Color.red, 2f, 0f);

                // The outer Dead check means score and the kill are added once, on the hit that
                // crosses zero. For example, health 10 hit for 4, 4 and 4 reaches -2 on the third
                // hit.
                if (Dead)
                {
                    Singleton<SoundController>.Instance.Play(soundOnDie[UnityEngine.Random.Range(0, soundOnDie.Length)], UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
                    SetState(State.Death);
                    GameState.instance.AddScores(15);
                    GameState.instance.AddBotKilled();
                }
                else
                {
                    Singleton<SoundController>.Instance.Play(soundOnGetHit[UnityEngine.Random.Range(0, soundOnGetHit.Length)], UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
                }
            }
        }

        private void Attack(float damage)
        {
            controller.popup.Show(enemy.Position + Vector3.up, damage.ToString(), Color.red, 2f, 0f);
            // Passing this object as the damager lets a Human target take this one as its enemy.
            enemy.GetHit(this, damage);
        }
    }
}
