/*
 * Drives a NavMesh enemy that chases the player inside detectionRadius and either bites at close
 * range or, with canShootGun set, shoots once it has line of sight. Update sets the walk animation
 * and passes the distance to HandleBehavior, which picks between MoveToPlayer, StopMoving and
 * TryAttack. TryAttack keeps the shared cooldown in lastAttackTime and damages the
 * SC_FPSController found in Start. Incoming damage goes through TakeDamage, and at zero health
 * Dead disables the agent and schedules destruction. An optional coroutine loop makes the enemy
 * hop with its Rigidbody and hands control back to the agent on landing.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Animator))]
public class EnemyAI : MonoBehaviour
{
    [Header("Настройки дистанции")]
    public float detectionRadius = 10f;  
    public float meleeRange = 2f;        
    public float shootingRange = 7f;     

    [Header("Боевые параметры")]
    public int damageAmount = 10;        
    [Range(0f, 1f)]
    public float shootingAccuracy = 0.5f; 
    public LayerMask obstacleMask;       
    public float missSpread = 1.5f;      

    [Header("Визуализация стрельбы")]
    public Transform gunMuzzle;          
    public LineRenderer bulletTrailPrefab; 
    public GameObject bulletHolePrefab;  
    public bool canShootGun = false;
    private NavMeshAgent agent;         
    private Animator animator;           
    public Transform player;            
    private float lastAttackTime;        
    private SC_FPSController sc_FPSController;
    [Header("Звук")]
    public AudioSource audioSource;
    public AudioClip shootSound;
    public AudioClip bitSound;

    [Header("Состояния")]
    public float timeToDestroy = 3f;     
    public int health = 100;             
    private bool dead;

    [Header("Прыжки")]
    public bool isJumping = false;      
    public float height = 1.5f;         
    public float interval = 3f;          
    public float attackCooldown = 1.5f;
    public Rigidbody rb;                 

    void Start()
    {
        sc_FPSController = FindAnyObjectByType<SC_FPSController>();
        agent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();

        if (player == null)
        {
            var p = GameObject.FindGameObjectWithTag("Player");
            if (p != null) player = p.transform;
        }

        // A mask of zero would make every raycast miss, so an unset mask falls back to all layers
        // (~0).
        if (obstacleMask == 0) obstacleMask = ~0;
        dead = false;

        // Если включены прыжки, запускаем корутину
        if (isJumping)
        {
            // The jump loop starts only here, so turning isJumping on later does not start it.
            StartCoroutine(JumpRoutine());
        }
    }

    void Update()
    {
        // Without a player, or after death, the enemy does nothing, including the animation
        // update.
        if (player == null || dead) return;

        bool isMoving = false;
        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
        {
            // Moving means path is still left and the agent is actually travelling faster than 0.1
            // units per second, so a blocked agent shows as idle.
            isMoving = agent.remainingDistance > agent.stoppingDistance && agent.velocity.magnitude > 0.1f;
        }
        animator.SetBool("Walck", isMoving);

        float distance = Vector3.Distance(transform.position, player.position);

        if (distance <= detectionRadius)
        {
            HandleBehavior(distance);
        }
        else
        {
            // Leaving the radius halts the agent even partway along its path.
            StopMoving();
        }
    }

    

    /// <summary>
    /// A shooter fires only when inside shootingRange with clear sight and otherwise keeps closing
    /// in. A biter closes to meleeRange.
    /// </summary>
    void HandleBehavior(float distance)
    {
        if (canShootGun)
        {
            if (distance <= shootingRange && CheckLineOfSight())
            {
                StopMoving();
                RotateTowardsPlayer();
                // The turn is gradual, but the shot is aimed at the player, so firing does not
                // wait for the enemy to face it.
                TryAttack("ShootAtack");
            }
            else
            {
                MoveToPlayer();
            }
        }
        else
        {
            if (distance <= meleeRange)
            {
                StopMoving();
                TryAttack("BitAtack");
            }
            else
            {
                MoveToPlayer();
            }
        }
    }

    bool CheckLineOfSight()
    {
        // Both ends are raised 1.5 units so the ray runs between the bodies instead of along the
        // ground.
        Vector3 rayStart = transform.position + Vector3.up * 1.5f;
        Vector3 targetPos = player.position + Vector3.up * 1.5f;
        Vector3 direction = (targetPos - rayStart).normalized;

        // The ray reaches only shootingRange. Hitting nothing counts as clear sight. Hitting
        // anything other than the player or one of its children counts as blocked.
        if (Physics.Raycast(rayStart, direction, out RaycastHit hit, shootingRange, obstacleMask))
        {
            if (hit.transform == player || hit.transform.IsChildOf(player))
            {
                return true;
            }
            return false;
        }
        return true;
    }

    void MoveToPlayer()
    {
        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
        {
            // StopMoving sets isStopped, and SetDestination does not clear it, so it is reset here
            // first.
            agent.isStopped = false;
            agent.SetDestination(player.position);
        }
    }

    void StopMoving()
    {
        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
        {
            agent.isStopped = true;
            // Zeroing the velocity halts the agent at once instead of letting it slide to a stop.
            agent.velocity = Vector3.zero;
        }
        animator.SetBool("Walck", false);
    }

    void RotateTowardsPlayer()
    {
        Vector3 direction = (player.position - transform.position).normalized;
        // Only the horizontal direction is used, so the enemy never tilts up or down.
        Quaternion lookRotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
        // With the factor 5 at 60 fps, each frame closes about 8% of the remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5f);
    }

    void TryAttack(string triggerName)
    {
        // With attackCooldown 1.5 and a last attack at 10.0 s, the next attack is allowed from
        // 11.5 s. The time is stored when the attack starts, not when its sound plays.
        if (Time.time >= lastAttackTime + attackCooldown)
        {
            // Ставим триггер анимации
            animator.SetTrigger(triggerName);
            lastAttackTime = Time.time;

            // Вызываем звуки в зависимости от типа атаки
            if (triggerName == "ShootAtack")
            {
                // Задержка в 0.2с под кадр выстрела
                Invoke("PlayShootSound", 0.2f);
            }
            else
            {
                // Задержка в 0.4с под кадр удара
                Invoke("PlayAtackSound", 0.4f);
            }

            // Damage is settled in this frame, while the sounds come later through Invoke. Invoke
            // finds those methods by name, so renaming them needs the strings changed too.
            if (sc_FPSController != null)
            {
                if (triggerName == "ShootAtack")
                {
                    PerformShootingLogic();
                }
                else
                {
                    // A bite lands up to meleeRange plus 0.5, which is 2.5 units with the default
                    // range.
                    if (Vector3.Distance(transform.position, player.position) <= meleeRange + 0.5f)
                    {
                        sc_FPSController.TakeDamage(damageAmount);
                    }
                }
            }
        }
    }
    /// <summary>
    /// A missing source or clip just skips the sound.
    /// </summary>
    void PlayShootSound()
    {
        if (audioSource && shootSound)
        {
            audioSource.PlayOneShot(shootSound);
        }
    }
    void PlayAtackSound()
    {
        if (audioSource && bitSound)
        {
            audioSource.PlayOneShot(bitSound);
        }
    }

    void PerformShootingLogic()
    {
        // Without a muzzle the shot starts 1.5 units above the enemy. It aims 1.3 units above the
        // player's position.
        Vector3 origin = gunMuzzle != null ? gunMuzzle.position : transform.position + Vector3.up * 1.5f;
        Vector3 targetPos = player.position + Vector3.up * 1.3f;
        Vector3 shootDirection;

        // The hit chance equals shootingAccuracy: about half the shots land at 0.5, every shot
        // lands at 1, and almost none land at 0.
        bool isSuccessHit = Random.Range(0f, 1f) <= shootingAccuracy;

        if (isSuccessHit)
        {
            shootDirection = (targetPos - origin).normalized;
            // Damage is decided by the roll alone. The raycast below only places the trail and the
            // hole.
            sc_FPSController.TakeDamage(damageAmount);
        }
        else
        {
            Vector3 missOffset = Random.insideUnitSphere * missSpread;
            // The vertical offset is replaced by 0 to 1, so misses land level with or above the
            // aim point and never below it. With missSpread 1.5 they stray up to 1.5 units
            // sideways.
            missOffset.y = Random.Range(0f, 1f);
            shootDirection = ((targetPos + missOffset) - origin).normalized;
        }

        // The trail ends at the first hit within 100 units or, if nothing is hit, 100 units along
        // the shot.
        if (Physics.Raycast(origin, shootDirection, out RaycastHit hit, 100f, obstacleMask))
        {
            StartCoroutine(SpawnTrail(hit.point));

            // Holes are never placed on the player or on its children.
            if (hit.transform != player && !hit.transform.IsChildOf(player))
            {
                SpawnBulletHole(hit);
            }
        }
        else
        {
            StartCoroutine(SpawnTrail(origin + (shootDirection * 100f)));
        }
    }

    /// <summary>
    /// Without a muzzle no trail is drawn, though the shot itself still fires from the fallback
    /// origin.
    /// </summary>
    IEnumerator SpawnTrail(Vector3 hitPoint)
    {
        // Проверяем, назначоно ли всё в инспекторе
        if (bulletTrailPrefab != null && gunMuzzle != null)
        {
            // Создаем колею на дуле оружия
            LineRenderer trail = Instantiate(bulletTrailPrefab, gunMuzzle.position, Quaternion.identity);

            // Устанавливаем начальную точку в дуле пушки
            trail.SetPosition(0, gunMuzzle.position);

            // Устанавливаем конечную точку на месте попадания/промаха
            trail.SetPosition(1, hitPoint);

            // Ждем корутины (линия будет видна 0.05с)
            yield return new WaitForSeconds(0.05f);

            // Уничтожаем линию
            Destroy(trail.gameObject);
        }
    }

    void SpawnBulletHole(RaycastHit hit)
    {
        if (bulletHolePrefab != null)
        {
            // The hole sits 0.01 units off the surface along its normal so it does not flicker
            // into the surface, and it faces along the normal.
            GameObject holeInstance = Instantiate(bulletHolePrefab,
                                                 hit.point + hit.normal * 0.01f,
                                                 Quaternion.LookRotation(hit.normal));
            // Parenting makes the hole move with the object it hit, and it is removed after 10
            // seconds.
            holeInstance.transform.SetParent(hit.transform);
            Destroy(holeInstance, 10f); 
        }
    }

    /// <summary>
    /// Hits after death are ignored, so Dead runs only once. A head hit shows the player's headshot
    /// marker even when it does not kill.
    /// </summary>
    public void TakeDamage(int damage, bool isHead)
    {
        if (dead) return;
        health = health - damage;
        if (isHead && sc_FPSController != null)
        {
            sc_FPSController.ShowHeadshotMarker();
        }
        if(health <= 0)
        {
            Dead();
        }
    }
    void Dead()
    {
        dead = true;
        // isStopped is set only on an active agent that stands on a NavMesh, since setting it
        // elsewhere fails.
        if (agent != null)
        {
            if (agent.isActiveAndEnabled && agent.isOnNavMesh)
            {
                agent.isStopped = true;
            }
            agent.enabled = false; 
        }
        animator.SetTrigger("Dead");
        // The body stays for timeToDestroy seconds, 3 by default, while the death trigger plays.
        Invoke("DestroyIt", timeToDestroy);
    }
    void DestroyIt()
    {
        Destroy(gameObject);
    }
    IEnumerator JumpRoutine()
    {
        while (!dead)
        {
            yield return new WaitForSeconds(interval);
            // Death is checked again after the wait, so a body that died in the meantime does not
            // jump.
            if (dead) break; 

            yield return StartCoroutine(PerformJump());
        }
    }

    IEnumerator PerformJump()
    {
        // Without an agent or a Rigidbody the jump is skipped and the loop simply waits again.
        if (agent == null || rb == null) yield break;

        // 1. Отключаем агента и включаем физику
        agent.enabled = false;
        // The agent is off before physics moves the body, so the two do not fight over its
        // position.
        rb.isKinematic = false;

        // 2. Рассчитываем силу прыжка
        float jumpVelocity = Mathf.Sqrt(2f * Mathf.Abs(Physics.gravity.y) * height);

        // 3. Сбрасываем текущую скорость по Y и даем импульс вверх
        rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
        // The upward speed is sqrt(2·g·height). With gravity 9.81 and height 1.5 that is about
        // 5.4. Impulse mode divides by mass, so this speed holds for a mass of 1.
        rb.AddForce(Vector3.up * jumpVelocity, ForceMode.Impulse);

        // 4. Ждем, пока враг поднимется и упадет обратно
        yield return new WaitForSeconds(0.3f);

        // Ждем, пока враг приземлится (вертикальная скорость станет почти 0)
        while (Mathf.Abs(rb.velocity.y) > 0.1f)
        {
            // The 0.3 s wait comes first because the impulse only takes effect on the next physics
            // step. Without it, the check would pass at once.
            yield return null;
        }

        // 5. Возвращаем управление NavMeshAgent
        rb.isKinematic = true;
        // A body that died during the jump stays where it landed, its agent left off.
        if (dead) yield break;

        // The body is snapped to the nearest NavMesh point within 2 units before the agent is
        // turned back on, so the agent lands on the mesh.
        NavMeshHit navHit;
        // Находим точку на NavMesh рядом с текущей позицией
        if (NavMesh.SamplePosition(transform.position, out navHit, 2f, NavMesh.AllAreas))
        {
            transform.position = navHit.position;
            agent.enabled = true;
        }
        else
        {
            // Если что-то пошло не так, просто включаем назад
            agent.enabled = true;
        }
    }
    /// <summary>
    /// Only the detection radius is drawn. The melee and shooting ranges are not shown.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, detectionRadius);
    }
}
