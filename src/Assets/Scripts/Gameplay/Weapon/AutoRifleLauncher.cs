/*
 * Fires hitscan rounds from a clip, with single, burst and full-auto modes stored as bits in
 * Modes. Every fifth frame, FixedUpdate sphere-casts from the screen centre for an auto-aim target
 * and stores its screen point in target. Fire turns that point into a ray and a direction. Shoot
 * starts a sequence that Fire continues through CoroutineShoot, and CanShoot stays false until the
 * sequence ends. An empty clip hands over to CoroutineReload, or to a wait for reserve ammo.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Scripts.Gameplay.Weapon
{
    public class AutoRifleLauncher : BaseWeaponLauncher
    {
        public bool SingleShoot = true; //100000
        public bool BurstAuto = true; //010000
        public bool FullAuto = true; //001000
        public float BaseDamage = 30;
        /// <summary>
        /// Bit 0 is single, bit 1 burst, bit 2 full auto; CurrentMode holds a bit index.
        /// </summary>
        public int Modes;
        public int CurrentMode;
//счетчик пуль на одну очередь
        public int BulletsToGo;
        public Transform EffectPoint;
        public GameObject ShootEffect;
        public Transform TextPoint;
        public GameObject TextEffect;
        public GameObject Traser;
        /// <summary>
        /// Set when clip and reserve are both empty; FixedUpdate reloads once reserve ammo appears.
        /// </summary>
        private bool _needAmmo;

        public string EnemyAutoAimName;
        public Transform AimSprite;
        private int _autoLayer;

        private void Awake()
        {
        
            CanShoot = true;
            GunModes(SingleShoot, BurstAuto, FullAuto);
            // Example: with Single off and Burst and Full on, Modes is 6. Bit 0 reads 0 and bit 1
            // reads 1, so CurrentMode becomes 1.
            int cm = 0;
            //цикл, выясняющий есть ли выбранный режим, с меньшим номером бита

            while (BitRead(Modes, cm) == 0)
            {
                cm++;
            }
            CurrentMode = cm;
            AmmoClipCount = AmmoClipSize;
            // Shots hit every layer except LayerName's; auto-aim looks only at the
            // EnemyAutoAimName layer.
            _layer = ~(1 << LayerMask.NameToLayer(LayerName));
            _autoLayer = 1 << LayerMask.NameToLayer(EnemyAutoAimName);
        }

        /// <summary>
        /// The start point and direction are ignored; the rifle always aims through Fire.
        /// </summary>
        public override void Shoot(Vector3 startPoint, Vector3 direction, float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            Shoot(baseDamage, criticalHitChance, criticalHitMultipler);
        }

        public override void Shoot(float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            if (CanShoot)
            {
                // Later calls are ignored until CoroutineShoot or CoroutineReload sets CanShoot
                // again.
                CanShoot = false;
                ShootPressing = true;
                if (CurrentMode == 1) // burst
                {
                    // Two more rounds follow the first, so a burst is three. Fire runs, then
                    // CoroutineShoot counts 2 to 1 and 1 to 0 with a shot each, and at 0 waits one
                    // more latency before freeing the trigger.
                    BulletsToGo = 2;
                }
                Fire(baseDamage, criticalHitChance, criticalHitMultipler);
            }
        }

        private Vector2 target;

        private void Fire(float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            if(SoundManager.SharedManager != null)
                SoundManager.SharedManager.PlayEffect2D("GunShot");

            // target is a screen point from FixedUpdate, either the auto-aim target or the screen
            // centre.
            Ray ray = Camera.main.ScreenPointToRay(target);
            RaycastHit hit;

            Physics.Raycast(ray, out hit, 100, _layer);
            Vector3 dir = hit.point - StartPoint.position;
            // An aim point more than 55 degrees off the weapon's forward is replaced by the
            // camera's forward.
            if(Vector3.Angle(dir, CachedTransform.forward) > 55.0f)
            {
                dir = Camera.main.transform.forward;
            }
			// Each component is scaled by 1 plus a random value in [Accuracy-1, 1-Accuracy].
			// Accuracy 1 gives no spread; 0.9 scales each component by 0.9 to 1.1.
			dir = new Vector3(dir.x * (1 + Random.Range(Accuracy - 1f, 1f -  Accuracy)),
				            	dir.y *  (1 + Random.Range(Accuracy - 1f, 1f -  Accuracy)), 
			                  dir.z *  (1 + Random.Range(Accuracy - 1f, 1f -  Accuracy)));

           Transporter.Shoot(StartPoint.position, dir, Damager, _layer, baseDamage, criticalHitChance, criticalHitMultipler);

            // The tracer flies from the muzzle to the aimed point and goes back to the pool.
            if (Traser != null)
            {
                Transform traser = GetCachedObject(Traser.name, Traser, StartPoint.position).transform;
                traser.LookAt(StartPoint.position + dir);
                traser.GetComponent<BulletMover>().StartMove(StartPoint.position + dir);
                ObjectsCache.SharedObjectsCache.DisableObject(traser.gameObject, 2f);
            }

           // The muzzle and text effects come from the pool and are parented to their points with
           // identity local rotation. The text is placed at a random offset of up to one unit.
           Transform fire = GetCachedObject(ShootEffect.name, ShootEffect, EffectPoint.position).transform;
           fire.parent = EffectPoint;
           fire.localRotation = new Quaternion();

            Transform text = GetCachedObject(TextEffect.name, TextEffect, TextPoint.position + Random.insideUnitSphere).transform;
            text.parent = TextPoint;
            text.localRotation = new Quaternion();

            AmmoClipCount--;

            // An empty clip stops firing. With reserve left, a reload starts. Otherwise
            // IsReloading is held true, which keeps PlayerController from firing, until
            // FixedUpdate sees ammo.
            if (AmmoClipCount < 1)
            {
                CanShoot = false;
                if (AmmoCount > 0)
                {
                    StartCoroutine(CoroutineReload());
                }
                else
                {
                    IsReloading = true;
                    _needAmmo = true;
                }
            }
            else
            {
                // A burst goes on after a release, so its coroutine also frees the trigger.
                if (ShootPressing || CurrentMode == 1)
                {
                    StartCoroutine(CoroutineShoot(baseDamage, criticalHitChance, criticalHitMultipler));
                }
            }
        }

        private void GunModes(bool singleShoot, bool burstAuto, bool fullAuto)
        {
            if (singleShoot)
            {
                Modes = BitOn(Modes, 0);
            }
            if (burstAuto)
            {
                Modes = BitOn(Modes, 1);
            }
            if (fullAuto)
            {
                Modes = BitOn(Modes, 2);
            }
        }

        private int BitOn(int modes, int bit)
        {
            return modes | (1 << bit);
        }

        private int BitRead(int modes, int bit)
        {
            // Returns 0 or 1 for the given bit.
            return (modes & (1 << bit)) >> bit;
        }

        /// <summary>
        /// Switches only to an enabled mode, but returns the requested mode either way.
        /// </summary>
        private int ChangeGunMode(int mode)
        {
            if (BitRead(Modes, mode) == 1)
            {
                CurrentMode = mode;
            }
            return mode;
        }

        private IEnumerator CoroutineShoot(float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            switch (CurrentMode)
            {
                case 0: // single
                    // Single mode gives one shot per Shoot call and re-arms after ShootLatency.
                    yield return new WaitForSeconds(ShootLatency);
                    CanShoot = true;
                    break;
                case 1: // burst
                    yield return new WaitForSeconds(ShootLatency);
                    if (BulletsToGo > 0)
                    {
                        BulletsToGo--;
                        Fire(baseDamage, criticalHitChance, criticalHitMultipler);
                    }
                    else
                    {
                        yield return new WaitForSeconds(ShootLatency);
                        CanShoot = true;
                    }
                    break;
                case 2: // full auto
                    // Full auto keeps firing every ShootLatency while ShootPressing stays true;
                    // PlayerController clears it on release.
                    yield return new WaitForSeconds(ShootLatency);
                    if (ShootPressing)
                    {
                        Fire(baseDamage, criticalHitChance, criticalHitMultipler);
                    }
                    else
                    {
                        CanShoot = true;
                    }
                    break;
            }
        }

        public override void Reload()
        {
            StartCoroutine(CoroutineReload());
        }

        public override void AddAmmo(int count)
        {
	        int previousAmmo = AmmoCount;
            // Reserve is capped at MaxBulletCount. With a cap of 300, 280 held and 50 given, only
            // 20 are added.
            if (PlayerInformation.SharedInformation.MaxBulletCount - AmmoCount > count)
            {
                AmmoCount += count;
            }
            else
            {
                AmmoCount += PlayerInformation.SharedInformation.MaxBulletCount - AmmoCount;
            }

	        // Coming from zero, IsReloading is cleared first so the guard in CoroutineReload lets
	        // the reload run.
	        if (previousAmmo == 0)
	        {
		        IsReloading = false;
		        Reload();
	        }
            
            base.AddAmmo(count);
        }

        private IEnumerator CoroutineReload()
        {
            // Does nothing while a reload is running or the out-of-ammo state is set.
            if (IsReloading)
            {
                yield break;
            }
            CanShoot = false;
            IsReloading = true;
            if(SoundManager.SharedManager != null)
                SoundManager.SharedManager.PlayEffect2D("StartReload", 1, true);
            // ReloadTime is split so the second sound plays in its last 0.3 s.
            yield return new WaitForSeconds(ReloadTime - 0.3f);
            if(SoundManager.SharedManager != null)
                SoundManager.SharedManager.PlayEffect2D("Shotgun Reloading", 1, true);
            yield return new WaitForSeconds(0.3f);
            IsReloading = false;
            int ammo = 0;
            // Rounds left in the clip are added back before refilling. With a 30-round clip
            // holding 10, reserve 15 gives clip 25 and reserve 0, and reserve 50 gives clip 30 and
            // reserve 30.
            if (AmmoClipCount > 0)
            {
                ammo = AmmoClipCount;
                AmmoClipCount = 0;
            }
		
            if (AmmoClipSize > AmmoCount)
            {// просто дописать все патроны в магазин
                if (AmmoCount + ammo > AmmoClipSize)
                {
                    AmmoClipCount =  AmmoClipSize;
                    AmmoCount = AmmoCount + ammo - AmmoClipSize;
                }
                else
                {
                    AmmoClipCount = AmmoCount + ammo;
                    AmmoCount = 0;
                }
            }
            else
            {// AmmoClipSize <= AmmoCount
                AmmoClipCount = AmmoClipSize;
                AmmoCount = AmmoCount - AmmoClipSize + ammo;
            }
           
            CanShoot = true;
        }

        public void FixedUpdate()
        {
            // Time.frameCount counts rendered frames, so this runs on every fifth frame, possibly
            // more than once when that frame has several fixed steps.
            if (Time.frameCount % 5 == 0)
            {
                Ray ray = Camera.main.ScreenPointToRay(new Vector3(Camera.main.pixelWidth / 2f, Camera.main.pixelHeight / 2f));
                RaycastHit hit;

                // A sphere of radius 4 is cast up to 50 units from the screen centre, against the
                // auto-aim layer only.
                if (Physics.SphereCast(ray, 4, out hit, 50, _autoLayer))
                {
                    // Targets more than 20 degrees off the camera's forward fall back to the
                    // screen centre.
                    if (Vector3.Angle(hit.point - Camera.main.transform.position, Camera.main.transform.forward) < 20.0f)
                    {
                        target = Camera.main.WorldToScreenPoint(hit.collider.transform.position);// новое под прицел
                        // The aim sprite is placed at the same screen point through the tk2d UI
                        // camera, flattened to z 0.
                        Vector3 position = tk2dCamera.Instance.camera.ScreenToWorldPoint(target);
                        position.z = 0;
                        AimSprite.position = position;
                    }
                    else
                    {
                        target = new Vector3(Camera.main.pixelWidth / 2f, Camera.main.pixelHeight / 2f, 1);
                        Vector3 position = tk2dCamera.Instance.camera.ScreenToWorldPoint(target);
                        position.z = 0;
                        AimSprite.position = position;
                    }
                }
                else
                {
                    target = new Vector3(Camera.main.pixelWidth / 2f, Camera.main.pixelHeight / 2f, 1);
                    Vector3 position = tk2dCamera.Instance.camera.ScreenToWorldPoint(target);
                    position.z = 0;
                    AimSprite.position = position;
                }
            }

            if (_needAmmo)
            {
                if (AmmoCount > 0)
                {
                    Reload();
                    _needAmmo = false;
                }
            }
        }

    }
}
