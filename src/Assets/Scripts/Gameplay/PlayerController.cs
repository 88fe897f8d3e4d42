/*
 * Drives the player each frame from on-screen joysticks and buttons. FixedUpdate moves and turns
 * the body and pitches the weapon. Update turns aim-joystick presses into aim state and delayed
 * shots on Weapon. UpdateGUI copies ammo, health and first-aid counts into the HUD, but only when
 * they change. Damage, death, reset and level completion go through overrides of
 * BaseDamageReciever and drive the Animator, the CameraController and the time scale. Start must
 * run before play, because it records the starting health and the HUD scale factors and wires the
 * reload and first-aid buttons.
 */
using UnityEngine;
using System.Collections;

using Assets.Scripts.Gameplay.Weapon;
using Assets.Scripts.Social;
using Holoville.HOTween;

namespace Assets.Scripts.Gameplay
{
    public class PlayerController : BaseDamageReciever
    {
        public float MoveSpeed;
        /// <summary>
        /// These multipliers scale the normalized joystick vector. The forward one applies only
        /// when the player is neither aiming nor shooting and is moving forward. The aim one
        /// applies when aiming without shooting, and the shoot one whenever shooting.
        /// </summary>
        public float ForwardSpeedMultiply;
        public float AimSpeedMultiply;
        public float ShootSpeedMultiply;
        public float rotateSpeed = 1.0f;

        /// <summary>
        /// Delay before the first shot of a press; Update puts it back on release or reload.
        /// </summary>
        public float StartShootLatency = 1.0f;

        public float ReloadTime;
        public float Damage;
        public float CriticalHitChance;
        public float CriticalHitMultipler;
        public float ShootDistance;
        public int AmmoCount;
        public int AmmoClipSize;

        private float currentLatency;
        // Raised on each release or reload, so a shot queued before it is dropped.
        private int _shootPress;

        public int AmmoClipCount;
        public bool IsAim;
        public bool IsShoot;

        public BaseWeaponLauncher Weapon;
        public Animator Animator;
        public Transform WeaponTransform;
        public Transform ModelTransform;
        public CameraController CameraController;
        /// <summary>
        /// Animator layer index whose weight fades in while moving and out when still.
        /// </summary>
        private const int MOVELAYER = 1;
        private bool _isMove;
        private float _moveLayerWeight;
        public float LayerWeightChangeSpeed = 2.0f;

        private CharacterController _controller;

        private Vector3 _moveDirection = Vector3.zero;
        private Vector2 _rotateVector = Vector2.zero;

        #region Управление

        public TKUIJoystick MoveJoystick;
        public TKUIRotator RotatorJoystick;
        public TKUIJoystick AimJoystick;

        public tk2dClippedSprite HealthBar;
        public tk2dClippedSprite AmmoBar;

        public tk2dTextMesh LevelTextMesh;
        public tk2dTextMesh AmmoTextMesh;

        #endregion

        /// <summary>
        /// Last values written to the HUD, so UpdateGUI rewrites sprites and text only on change.
        /// </summary>
        private float _prevHealth;
        private int _prevAmmo;
        private int _prevAmmoTotal;

        /// <summary>
        /// Reciprocals of clip size and starting health, set in Start, so multiplying a count by
        /// one gives the bar's fill fraction.
        /// </summary>
        private float _healthPercent;
        private float _ammoPercent;

        public tk2dUIItem reloadButton;
        public tk2dUIItem firstAidButton;
        public tk2dTextMesh firstAidCount;

        public Transform WeaponPosition;

        private int _prevFirstAidCount;

        private int _canMove;
        private int _enemyLayerMask;

        private void FixedUpdate()
        {
            // The HUD keeps updating after death; only movement and aiming stop.
            UpdateGUI();

            if (IsDead)
            {
                return;
            }

            _moveDirection = new Vector3(MoveJoystick.position.x, 0, MoveJoystick.position.y);

            _moveDirection.Normalize();
            // Example: joystick (0, 1) with ForwardSpeedMultiply 1.5 and no aim or shot gives (0,
            // 0, 1.5) before MoveSpeed. Backward and sideways input is not boosted.
            if (IsAim == false && IsShoot == false && _moveDirection.z > 0)
            {
                _moveDirection.z *= ForwardSpeedMultiply;
            }
            if (IsAim && IsShoot == false)
            {
                _moveDirection *= AimSpeedMultiply;
            }
            if (IsShoot)
            {
                _moveDirection *= ShootSpeedMultiply;
            }
            if (_moveDirection.sqrMagnitude != 0)
            {
                // The animator gets the local vector before MoveSpeed, so MoveSpeed and
                // StrafeSpeed stay near the multiplier range.
                Animator.SetFloat("MoveSpeed", _moveDirection.z);
                Animator.SetFloat("StrafeSpeed", _moveDirection.x);

                _isMove = true;
                Animator.SetBool("IsMove", true);
            }
            else
            {
                _isMove = false;
                Animator.SetBool("IsMove", false);
            }

            // Converted to world space and scaled to units per second only after the animator
            // values are set.
            _moveDirection = transform.TransformDirection(_moveDirection);
            _moveDirection *= MoveSpeed;

            // If an Enemy-layer collider lies within 1 unit along the world move vector, this
            // step's move is skipped, gravity included.
            if (
            Physics.Raycast(CachedTransform.position, _moveDirection, 1.0f, _enemyLayerMask))
            {
                
            }
            else
            {
                if (!_controller.isGrounded)
                {
                    // Gravity is added as a fixed velocity for each airborne step, not built up
                    // across steps.
                    _moveDirection += Physics.gravity;
                }

                _controller.Move(_moveDirection * Time.deltaTime);
            }

            if (AimJoystick.IsPressed)
            {
                // While pressed, the aim joystick takes over turning at a gain of 5, against the
                // rotator's 6.
                _rotateVector = AimJoystick.delta * 5.0f;
            }
            else
            {
                _rotateVector = RotatorJoystick.delta * 6.0f;
            }

            transform.Rotate(0f, rotateSpeed * Time.deltaTime * _rotateVector.x, 0f);

            // localEulerAngles.x lies in 0..360, so values up to 180 are one side of level and
            // values above 180 are the other. These branches keep the pitch within 35 degrees
            // either way. A step that would pass a limit is dropped, not clamped: at 30 a step of
            // +8 would give 38, so nothing turns.
            if (WeaponTransform.localEulerAngles.x <= 180)
            {
                float newPosition = WeaponTransform.localEulerAngles.x +
                                    (-1.0f * rotateSpeed * Time.deltaTime * _rotateVector.y);
                if (newPosition <= 35)
                {
                    WeaponTransform.Rotate(-1.0f * rotateSpeed * Time.deltaTime * _rotateVector.y, 0, 0);
                }
            }

            if (WeaponTransform.localEulerAngles.x > 180)
            {
                float newPosition = WeaponTransform.localEulerAngles.x +
                                    (-1.0f * rotateSpeed * Time.deltaTime * _rotateVector.y);
                if (newPosition >= 325)
                {
                    WeaponTransform.Rotate(-1.0f * rotateSpeed * Time.deltaTime * _rotateVector.y, 0, 0);
                }
            }
        }

        public override void Awake()
        {
            // The tag and the cached CharacterController are set before base.Awake runs.
            tag = "Player";
            _controller = GetComponent<CharacterController>();
            base.Awake();
        }

        private void UpdateGUI()
        {
            if (_prevAmmo != Weapon.AmmoClipCount)
            {
                _prevAmmo = Weapon.AmmoClipCount;

                // Fill is the clip count times 1/clip size; for example, 15 rounds in a 30-round
                // clip gives 0.5.
                AmmoBar.clipTopRight = new Vector2(_ammoPercent*Weapon.AmmoClipCount, 1);
            }

            if (_prevAmmoTotal != Weapon.AmmoCount)
            {
                _prevAmmoTotal = Weapon.AmmoCount;

                AmmoTextMesh.text = Weapon.AmmoCount.ToString();
            }

            if (_prevHealth != Health)
            {
                _prevHealth = Health;
                // Negative health is clamped to zero before the bar is drawn.
                if (Health < 0)
                {
                    Health = 0;
                }

                HealthBar.clipTopRight = new Vector2(_healthPercent*Health, 1);
            }

            if (_prevFirstAidCount != PlayerInformation.SharedInformation.MedecineCount)
            {
                firstAidCount.text = PlayerInformation.SharedInformation.MedecineCount.ToString();
                _prevFirstAidCount = PlayerInformation.SharedInformation.MedecineCount;
            }
        }

        public void Start()
        {
            // Health at Start is the full-health reference used by the health bar, the first-aid
            // button, Complete and Reset.
            _startHealth = Health;

            _ammoPercent = 1.0f / Weapon.AmmoClipSize;
            _healthPercent = 1.0f / Health;

            LevelTextMesh.text = PlayerInformation.SharedInformation.Level.ToString();

            currentLatency = StartShootLatency;
            // Reload runs only when the clip is not full. The bar is emptied at once, and
            // UpdateGUI refills it when the clip count next changes. With no reserve ammo the shop
            // opens as well.
            reloadButton.OnClick += () =>
            {
                if (Weapon.AmmoClipCount != Weapon.AmmoClipSize)
                {
                    Weapon.Reload();
                    AmmoBar.clipTopRight = new Vector2(0, 1);
                }
                if (Weapon.AmmoCount == 0)
                {
                    GameplayController.SharedGameManager.ShowGameShop();
                }
            };

            firstAidCount.text = PlayerInformation.SharedInformation.MedecineCount.ToString();
            firstAidButton.OnClick += () =>
            {
                // A kit is used only when one is left and health differs from the start value; it
                // heals 100 and saves. With none left the shop opens. At full health with kits in
                // hand, only the label is refreshed.
                if (PlayerInformation.SharedInformation.MedecineCount > 0 && Health != _startHealth)
                {
                    PlayerInformation.SharedInformation.MedecineCount--;
                    Heal(100);
                    PlayerInformation.SharedInformation.Save(false);
                }
                else if (PlayerInformation.SharedInformation.MedecineCount <= 0)
                {
                        GameplayController.SharedGameManager.ShowGameShop();                 
                }
                firstAidCount.text = PlayerInformation.SharedInformation.MedecineCount.ToString();
            };

            // Bit mask of the Enemy layer alone, used by the raycast that blocks movement.
            _enemyLayerMask = 1 << LayerMask.NameToLayer("Enemy");
        }

        public void Update()
        {
            if (IsDead)
            {
                // A dead player releases the weapon trigger every frame.
                Weapon.ShootPressing = false;
                return;
            }

            bool aimPressing = AimJoystick.IsPressed;
            // Shooting reads the aim joystick too, so holding it both aims and fires.
            bool shootPressing = AimJoystick.IsPressed;

            if (aimPressing)
            {
                IsAim = true;
                Animator.SetBool("IsAim", true);
                CameraController.Aim(true);
            }
            else
            {
                IsAim = false;
                Animator.SetBool("IsAim", false);
                CameraController.Aim(false);
            }

            //shooting

            if (shootPressing && Weapon.IsReloading == false && IsDead == false)
            {
                // While the aim joystick is held, a delayed shot is queued every frame. The first
                // waits StartShootLatency. Once one fires, latency drops to 0, and releasing or
                // reloading restores it and drops the shots still queued. Extra calls are dropped
                // by the weapon while CanShoot is false.
                int press = _shootPress;
                StartCoroutine(ShootPause(currentLatency, () =>
                {
                    if (press != _shootPress)
                    {
                        return;
                    }
                    CameraController.Shoot(true);
                    Weapon.Shoot(Damage, CriticalHitChance, CriticalHitMultipler);
                    currentLatency = 0;
                }));
                if (IsShoot == false)
                {
                    IsShoot = true;

                    // When the happy animation is on, the start of shooting plays IsComplete once
                    // instead of setting the shoot pose.
                    bool isHappy = Animator.GetBool("IsHappy");

                    if (isHappy == false)
                    {
                        Animator.SetBool("IsShoot", true);
                    }
                    else
                    {
                        StartCoroutine(PlayOnce("IsComplete"));
                    }
                }
            }
            else
            {
                // Also runs on every frame while the weapon reloads or cannot fire, so the start
                // latency stays in place and queued shots keep being dropped.
                if (IsShoot || Weapon.IsReloading || Weapon.CanShoot == false)
                {
                    IsShoot = false;
                    Animator.SetBool("IsShoot", false);
                    Weapon.ShootPressing = false;
                    currentLatency = StartShootLatency;
                    _shootPress++;

                    CameraController.Shoot(false);
                }
            }
            // The camera's shoot mode is turned off on every frame without a press, whether or not
            // the reset above ran.
            if (shootPressing == false)
            {
                CameraController.Shoot(false);
            }

            // The move layer fades at LayerWeightChangeSpeed per second, clamped to 0..1. For
            // example, a speed of 2 takes 0.5 s to go from 0 to 1.
            if (_isMove)
            {
                if(_moveLayerWeight < 1)
                {
                    _moveLayerWeight += Time.deltaTime * LayerWeightChangeSpeed;
                    if(_moveLayerWeight > 1) _moveLayerWeight = 1;
                    Animator.SetLayerWeight(MOVELAYER, _moveLayerWeight);
                } 
            }
            else if(_moveLayerWeight > 0)
            {
                 _moveLayerWeight -= Time.deltaTime * LayerWeightChangeSpeed;
                 if(_moveLayerWeight < 0) _moveLayerWeight = 0;
                 Animator.SetLayerWeight(MOVELAYER, _moveLayerWeight);
            }
        }

        /// <summary>
        /// Ends the level. Full health earns an achievement step. The player is then marked dead,
        /// so Update, FixedUpdate, RecieveDamage and Die all return early. The camera is detached
        /// and frozen, and the body turns over 0.8 s to face it.
        /// </summary>
        public void Complete()
        {
            if(Health == _startHealth)
            {
                SocialHelper.IncrementAchievementProgress("com.pririrex.toyspatrol.achievement.fullhp", 100, false);
            }
            Animator.SetLayerWeight(MOVELAYER, 0);
            Animator.SetBool("IsHappy", true);
            StartCoroutine(PlayOnce("IsComplete"));
            CameraController camer = (CameraController)FindObjectOfType(typeof(CameraController));
            IsDead = true;
            camer.transform.parent = null;
            camer.CanUpdate = false;
            Vector3 pos = camer.transform.position;
            // Matching the camera's height keeps the turn to a rotation about the vertical axis.
            pos.y = transform.position.y;
            Quaternion finalRotation = Quaternion.LookRotation(pos - transform.position);
            HOTween.To(transform, 0.8f, "rotation", finalRotation).Play();
            Health = float.MaxValue;
        }

        /// <summary>
        /// Waits the given seconds of scaled time, then runs the action; Update uses it to delay
        /// each queued shot.
        /// </summary>
        private IEnumerator ShootPause(float pause, System.Action action)
        {
            yield return new WaitForSeconds(pause);
            action();
        }

        public override void RecieveDamage(float damage)
        {
            // Damage is ignored after death or completion. Otherwise the hit flag is pulsed for
            // one frame before the base class applies the damage.
            if (IsDead)
            {
                return;
            }
            StartCoroutine(PlayOnce("IsHit"));
            base.RecieveDamage(damage);
        }

        /// <summary>
        /// Sets an animator bool for a single frame, so it works as a one-shot trigger.
        /// </summary>
        public IEnumerator PlayOnce(string parameter)
        {
            Animator.SetBool(parameter, true);

            yield return null;

            Animator.SetBool(parameter, false);
        }

        public override void Die()
        {
            if (IsDead)
            {
                return;
            }

            // Clears the move layer, shows the death pose, locks the weapon, levels its pitch and
            // starts SlowDie, all before base.Die runs.
            Animator.SetLayerWeight(MOVELAYER, 0);
            Animator.SetBool("IsDead", true);
            Weapon.ShootPressing = false;
            Weapon.CanShoot = false;
            CameraController.Die(true);
            WeaponTransform.localEulerAngles = new Vector3(0, 0, 0);
            StartCoroutine(SlowDie());
            base.Die();
        }

        public override void Reset()
        {
            // Undoes what Die set and restores the starting health before base.Reset.
            Animator.SetBool("IsDead", false);
            Weapon.CanShoot = true;
            CameraController.Die(false);
            Health = _startHealth;

            base.Reset();
        }
        
        public IEnumerator SlowDie()
        {
            SoundManager.SharedManager.PlayEffect2D("die");
            StartCoroutine(GameplayController.SharedModeController.ShowCurtainDead());
            // Pushes every rigidbody within 3 units with an impulse of 20, lifted upward.
            Collider[] colliders = Physics.OverlapSphere(CachedTransform.position, 3.0f);
            Debug.Log(colliders.Length);
            foreach (Collider hit in colliders)
            {
                if (hit.rigidbody)
                    hit.rigidbody.AddExplosionForce(20f, CachedTransform.position, 3.0f, 1f, ForceMode.Impulse);
            }

            // WaitForSeconds counts scaled time, so the four 0.1 s steps take about 0.33 + 0.5 + 1
            // + 2 = 3.8 real seconds. The scale is still 0.05 when PlayerDead is called.
            Time.timeScale = 0.3f;
            yield return new WaitForSeconds(0.1f);
            Time.timeScale = 0.2f;
            yield return new WaitForSeconds(0.1f);
            Time.timeScale = 0.1f;
            yield return new WaitForSeconds(0.1f);
            Time.timeScale = 0.05f;
            yield return new WaitForSeconds(0.1f);

            GameplayController.SharedModeController.PlayerDead();
        }
        
    }
}
