/*
 * Third-person camera that slides along its local z axis between a default distance, taken from
 * its starting local position, and nearer targets. FixedUpdate raycasts from several points
 * opposite the player's facing and stores the nearest obstruction distance, or -1 for none. Update
 * eases toward that distance at ZoomSpeed and moves x/y toward AimPosition or DistancePosition as
 * the camera comes nearer. Aim, Shoot and Die are switches set from outside.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
    public class CameraController : BaseGameObject
    {
        public float ZoomSpeed = 3.0f;

        //Action position
        public Vector3 AimPosition;
        public Vector3 DistancePosition;
        public Vector3 DiePosition;
        public Transform Player;

        public Transform[] Points;

        public bool CanUpdate = true;

        private Vector3 startPosition;
        private bool _isAim;
        private bool _isDie;
        private float _distance;
        private bool _isShoot;
        private float _shakeTimeout;
        private int _layer;
        private bool _nextAimState;
        private float aimPause;

        // Use this for initialization
        void Start()
        {
            // Bitmask with only the "GameObject" layer set, so FixedUpdate's raycasts hit nothing
            // else.
            _layer = 1 << LayerMask.NameToLayer("GameObject");
            // Its negated z is the default follow distance, and its x/y are where the camera sits
            // when fully out.
            startPosition = CachedTransform.localPosition;
        }

        

        public void Aim(bool state)
        {
            // Repeated calls with the same state are ignored, so repeated releases do not restart
            // aimPause.
            if (state == _nextAimState)
            {
                return;
            }
            if (state)
            {
                _distance = 2.0f;
                _nextAimState = true;
                _isAim = true;
            }
            else
            {
                _nextAimState = false;

                // _isAim stays true; FixedUpdate clears it once this 2-second delay runs out.
                aimPause = 2;
            }
        }

        public void Shoot(bool state)
        {

            if (state)
            {
                // Update jitters the camera while this is positive, so a shot shakes for about one
                // second.
                _shakeTimeout = 1.0f;

            }
            else
            {
                _shakeTimeout = 0.0f;
            }
        }

        public void Die(bool state)
        {
            if (state == _isDie)
            {
                return;
            }
            Debug.Log("Camera die");
            if (state)
            {
                _distance = 5.0f;
                _isDie = true;
            }
            else
            {
                _isDie = false;
            }
        }

        // Update is called once per frame
        void Update()
        {

            if (!CanUpdate)
                return;

            // -1 means FixedUpdate found no obstruction, so the default distance is used.
            if (_distance == -1)
            {
                _distance = -startPosition.z;
            }
            if (_isDie)
            {
                // Dying overrides zoom and shake entirely.
                CachedTransform.localPosition = DiePosition;
                return;
            }
            Vector3 v;
            // Aim applies only when no obstruction is nearer than 1.8 units.
            if (_isAim && _distance > 1.8f && !_isDie)
            {
                v = AimPosition;
                _distance = 2.0f;
            }
            else
            {
                v = DistancePosition;
            }
            float currentDistance = -CachedTransform.localPosition.z;
            // Zoom in toward _distance, clamped so it does not overshoot, but only while farther
            // than the target's own depth.
            if (-CachedTransform.localPosition.z > _distance)
            {
                if (-CachedTransform.localPosition.z > -v.z)
                {
                    currentDistance -= Time.deltaTime * ZoomSpeed;
                    if (currentDistance < _distance)
                    {
                        currentDistance = _distance;
                    }
                }
            }
            // Zoom out toward _distance, clamped, but never past the starting depth.
            if (-CachedTransform.localPosition.z < _distance)
            {
                if (-CachedTransform.localPosition.z < -startPosition.z)
                {
                    currentDistance += Time.deltaTime * ZoomSpeed;
                    if (currentDistance > _distance)
                    {
                        currentDistance = _distance;
                    }
                }
            }

            // The x/y factor is 1 - currentDistance / -startPosition.z; with start z -4 and
            // currentDistance 2 it is 0.5, halfway between startPosition and v. At distance 4 it
            // gives startPosition's x/y.
            CachedTransform.localPosition = new Vector3(
                startPosition.x - (startPosition.x - v.x) * ((startPosition.z + currentDistance) / startPosition.z),
                startPosition.y - (startPosition.y - v.y) * ((startPosition.z + currentDistance) / startPosition.z),
                -currentDistance);
            if (_shakeTimeout > 0)
            {
                CachedTransform.localPosition = CachedTransform.localPosition + Random.insideUnitSphere * 0.03f;
                _shakeTimeout -= Time.deltaTime;
            }
        }

        void FixedUpdate()
        {
            // Counts down the aim release delay in physics time.
            if (_isAim && !_nextAimState)
            {
                aimPause -= Time.fixedDeltaTime;
                if (aimPause <= 0)
                {
                    _isAim = false;
                }
            }
            // Nearest qualifying hit this step, or -1 if there is none.
            float d = -1.0f;
            foreach (Transform point in Points)
            {
                RaycastHit hit;
                if (Physics.Raycast(point.position, -Player.forward, out hit, 10.0f, _layer))
                {
                    if (hit.collider.tag != "Player")
                    {
                        // Only hits nearer than the default distance count, and the smallest over
                        // all points wins.
                        if (hit.distance < -startPosition.z)
                        {
                            if (hit.distance < d || d == -1)
                            {
                                d = hit.distance;
                            }
                        }
                    }
                }
            }
            // Rewritten on every physics step, replacing any value set by Aim or Die.
            _distance = d;
        }
    }
}
