/*
 * Fires camera raycasts on Fire1, with magazine ammo, reloads, spread, recoil, effects and a
 * toggled light. Each frame, Update first eases recoil and spread back toward rest. Then, unless a
 * reload is running, it auto-reloads an empty magazine, fires when the fire-rate timer allows, and
 * handles the R and F keys. Each Shoot call spends one magazine round, however many rays it casts,
 * and every ray is jittered by the shared currentSpread. Reload waits reloadTime, moves reserve
 * rounds into the magazine and resets spread, and isReloading blocks input while it waits.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class WeaponShooting : MonoBehaviour
{
    
    [Header("Main Settings")]
    [SerializeField] private int damage = 10;
    [SerializeField] private int headDamage = 30;
    [SerializeField] private float fireRate = 0.1f;
    [SerializeField] private float range = 100f;
    [SerializeField] private bool infiniteAmmoInMagazine = false;

    [Header("Shotgun Settings")]
    [SerializeField] private bool isShotgun = false;
    /// <summary>
    /// Rays cast per Shoot call when isShotgun is set; together they cost one magazine round.
    /// </summary>
    [SerializeField] private int bulletsPerShot = 8;
    
    [SerializeField] private bool isColdGun = false;
    [Header("Cold gun Settings")]
    [SerializeField] private float atackDelay = 0.5f;


    [Header("Ammo settings")]
    [SerializeField] private int maxAmmo = 30;
    [SerializeField] private int ammoPerMagazine = 10;
    [SerializeField] private float reloadTime = 1.5f;
    /// <summary>
    /// When set, UpdateAmmoUI refills the reserve to maxAmmo every time it runs.
    /// </summary>
    [SerializeField] private bool infiniteAmmo = true;
    private int currentAmmo;
    private int currentAmmoInMagazine;
    private bool isReloading = false;

    [Header("Recoil")]
    [SerializeField] private float recoilForce = 0.1f;
    [SerializeField] private float recoilRecoverySpeed = 5f;
    [SerializeField] private float maxRecoilAngle = 10f;
    [SerializeField] private AnimationCurve horizontalRecoilCurve;
    [SerializeField] private AnimationCurve verticalRecoilCurve;

    /// <summary>
    /// Captured at Start; recoil offsets are added to this base instead of piling up on the
    /// transform.
    /// </summary>
    private Vector3 originalPosition;
    private Vector3 recoilOffset;
    /// <summary>
    /// Accumulated camera recoil in degrees, applied as yaw (X) and as negated pitch (Y).
    /// </summary>
    private float currentRecoilX;
    private float currentRecoilY;
    /// <summary>
    /// Each shot raises this up to maxSpread, and it eases back toward baseSpread.
    /// </summary>
    private float currentSpread;

    [Header("Spread Settings")]
    [SerializeField] private float baseSpread = 0.01f;
    [SerializeField] private float maxSpread = 0.1f;
    [SerializeField] private float spreadIncreasePerShot = 0.01f;
    [SerializeField] private float spreadRecoverySpeed = 0.5f;
    [SerializeField] private bool useCircularSpread = true;

    [Header("VFX")]
    [SerializeField] private ParticleSystem muzzleFlash;
    [SerializeField] private GameObject hitEffectPrefab;
    [SerializeField] private AudioClip shootSound;
    [SerializeField] private AudioClip reloadSound;
    [SerializeField] private AudioClip emptySound;
    private AudioSource audioSource;

    [Header("Camera")]
    [SerializeField] private Camera playerCamera;
    [SerializeField] private Transform cameraHolder;
    private float nextTimeToFire = 0f;

    [Header("WepponPosition")]
    [SerializeField] private Transform weppon;
    [SerializeField] private Transform hip_fire;
    [SerializeField] private Transform aimFire;

    [Header("Light")]
    [SerializeField] private GameObject wepponLight;
    private bool switchedOn = false;

    [Header("UI")]
    [SerializeField] private Text ammoText;
    [SerializeField] private GameObject playerAim;

    [Header("Anim")]
    public Animator wepponAnimator;
    [SerializeField] private SC_FPSController sc_FPSController;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        originalPosition = transform.localPosition;
        currentAmmo = maxAmmo;
        currentAmmoInMagazine = ammoPerMagazine;
        currentSpread = baseSpread;

        if (wepponLight != null)
        {
            wepponLight.SetActive(false);
        }

        UpdateAmmoUI();
    }

    /// <summary>
    /// A reload coroutine stopped by deactivating the object never clears the flag itself, so
    /// without this the weapon would stay locked.
    /// </summary>
    private void OnEnable()
    {
        isReloading = false;
    }

    private void Update()
    {
        // These run before the reload check, so recovery continues during a reload.
        HandleRecoil();
        RecoverSpread();

        if (isReloading)
            return;

        // StartCoroutine runs Reload up to its first wait at once, so isReloading is already set
        // when this returns.
        if (currentAmmoInMagazine <= 0 && currentAmmo > 0 && !infiniteAmmoInMagazine)
        {
            wepponAnimator.SetTrigger("Reload");
            StartCoroutine(Reload());
            return;
        }

        // GetButton fires while the button is held; with fireRate 0.1 that is at most about ten
        // shots a second.
        if (Input.GetButton("Fire1") && Time.time >= nextTimeToFire)
        {
            nextTimeToFire = Time.time + fireRate;
            // Shoot is invoked by method name after atackDelay, so its ammo check happens only
            // then.
            if(isColdGun){
                wepponAnimator.SetTrigger("Attack");
                Invoke("Shoot",atackDelay);
            }else{
                Shoot();
            }
            
        }

        // Reload exits at once on a full magazine or an empty reserve, but the animation trigger
        // still fires.
        if (Input.GetKeyDown(KeyCode.R) && !infiniteAmmoInMagazine)
        {
            wepponAnimator.SetTrigger("Reload");
            StartCoroutine(Reload());
        }
        
        if (Input.GetKeyDown(KeyCode.F) && wepponLight != null)
        {
            switchedOn = !switchedOn;
            wepponLight.SetActive(switchedOn);
        }
    }

    private void HandleRecoil()
    {
        // Each frame closes recoilRecoverySpeed × deltaTime of the gap, e.g. 5 × 0.016 ≈ 8% at 60
        // fps.
        recoilOffset = Vector3.Lerp(recoilOffset, Vector3.zero, recoilRecoverySpeed * Time.deltaTime);
        transform.localPosition = originalPosition + recoilOffset;

        currentRecoilX = Mathf.Lerp(currentRecoilX, 0, recoilRecoverySpeed * Time.deltaTime);
        currentRecoilY = Mathf.Lerp(currentRecoilY, 0, recoilRecoverySpeed * Time.deltaTime);
        // Pitch is negated so upward recoil tilts the view up; this rotation is rewritten every
        // frame.
        cameraHolder.localRotation = Quaternion.Euler(-currentRecoilY, currentRecoilX, 0);
    }

    private void RecoverSpread()
    {
        currentSpread = Mathf.Lerp(currentSpread, baseSpread, spreadRecoverySpeed * Time.deltaTime);
    }

    private void Shoot()
    {
        // Reached when the reserve is also empty, since Update reloads first otherwise, or by a
        // delayed cold-gun call.
        if (currentAmmoInMagazine <= 0 && !infiniteAmmoInMagazine)
        {
            audioSource.PlayOneShot(emptySound);
            return;
        }

        if (muzzleFlash != null)
        {
            muzzleFlash.Play();
        }

        if (shootSound != null)
        {
            audioSource.PlayOneShot(shootSound);
        }

        ApplyRecoil();

        // Spread grows before rays are cast, so with the defaults even the first shot uses 0.01 +
        // 0.01 = 0.02.
        currentSpread = Mathf.Min(currentSpread + spreadIncreasePerShot, maxSpread);

        int shots = isShotgun ? bulletsPerShot : 1;

        for (int i = 0; i < shots; i++)
        {
            Vector3 shootDirection = GetShootDirectionWithSpread();
            PerformRaycast(shootDirection);
        }

        // An infinite magazine skips both the decrement and the UI refresh.
        if (!infiniteAmmoInMagazine)
        {
            currentAmmoInMagazine--;
            UpdateAmmoUI();
        }
    }

    private void PerformRaycast(Vector3 direction)
    {
        Ray ray = new Ray(playerCamera.transform.position, direction);
        // Every layer bit is set except Player, so the shooter's own colliders are ignored.
        int layerMask = ~(1 << LayerMask.NameToLayer("Player"));

        if (Physics.Raycast(ray, out RaycastHit hit, range, layerMask))
        {
            // hit.transform is the attached Rigidbody's transform when there is one, and both
            // component lookups run there, so one object can take both body and head damage.
            var enemyAI = hit.transform.GetComponent<EnemyAI>();
            if (enemyAI != null)
            {
                enemyAI.TakeDamage(damage, false);
                
            }

            var headAI = hit.transform.GetComponent<HeadAI>();
            if (headAI != null)
            {
                headAI.TakeDamage(headDamage);
                if(sc_FPSController!=null)
                    sc_FPSController.ShowHeadshotMarker();
            }

            if (hitEffectPrefab != null)
            {
                var hitEffect = Instantiate(hitEffectPrefab, hit.point, Quaternion.LookRotation(hit.normal));
                Destroy(hitEffect, 1f);
            }
        }
    }

    private Vector3 GetShootDirectionWithSpread()
    {
        Vector3 direction;

        // Circular spread picks a point in a disk of radius currentSpread; square spread picks
        // each axis independently, so its corners reach about 1.41 × spread.
        if (useCircularSpread)
        {
            Vector2 spreadOffset = Random.insideUnitCircle * currentSpread;
            direction = playerCamera.transform.forward + playerCamera.transform.right * spreadOffset.x + playerCamera.transform.up * spreadOffset.y;
        }
        else
        {
            float spreadX = Random.Range(-currentSpread, currentSpread);
            float spreadY = Random.Range(-currentSpread, currentSpread);
            direction = playerCamera.transform.forward + playerCamera.transform.right * spreadX + playerCamera.transform.up * spreadY;
        }

        // Offsets are added to the unit forward vector before normalizing, so spread 0.1 deflects
        // a ray by at most about 5.7 degrees.
        return direction.normalized;
    }

    private void ApplyRecoil()
    {
        // Kicks the weapon back along local -Z, and HandleRecoil eases it home.
        recoilOffset += new Vector3(0, 0, -recoilForce);

        // Curves are sampled at random points and scaled by maxRecoilAngle. Horizontal recoil gets
        // a random sign, and repeated shots add up before they decay.
        float verticalRecoil = verticalRecoilCurve.Evaluate(Random.value) * maxRecoilAngle;
        float horizontalRecoil = horizontalRecoilCurve.Evaluate(Random.value) * maxRecoilAngle * (Random.value > 0.5f ? 1 : -1);

        currentRecoilY += verticalRecoil;
        currentRecoilX += horizontalRecoil;
    }

    private IEnumerator Reload()
    {
        // Returns before isReloading is set, so input stays live when no reload is needed.
        if (currentAmmoInMagazine == ammoPerMagazine || currentAmmo <= 0)
            yield break;

        isReloading = true;

        if (reloadSound != null)
        {
            audioSource.PlayOneShot(reloadSound);
        }

        yield return new WaitForSeconds(reloadTime);

        // Example: a magazine at 3 of 10 with 5 in reserve takes min(7, 5) = 5, leaving 8 loaded
        // and 0 in reserve.
        int ammoToReload = Mathf.Min(ammoPerMagazine - currentAmmoInMagazine, currentAmmo);

        currentAmmoInMagazine += ammoToReload;
        currentAmmo -= ammoToReload;

        currentSpread = baseSpread;

        UpdateAmmoUI();
        isReloading = false;
    }

    private void UpdateAmmoUI()
    {
        // Because of this refill, the reserve count shown always equals maxAmmo when infiniteAmmo
        // is set.
        if(infiniteAmmo){
            currentAmmo = maxAmmo;
        }
        if (ammoText != null)
        {
            ammoText.text = infiniteAmmoInMagazine ? "∞/∞" : $"{currentAmmoInMagazine}/{currentAmmo}";
        }
    }
}
