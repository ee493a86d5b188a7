/*
 * Eases the attached camera each frame toward a target position, aim and field of view, taken
 * either from its starting pose or from one of the configured CameraPositionObject presets. Start
 * stores the starting pose as the default and, when the camera tilts up or down, stores the point
 * where its view ray meets the y = 0 plane as the default aim. SetCameraAsObservable runs a
 * coroutine that sets the targets through SetMoveIndex and then waits while the move flag stays
 * true. Move, called from Update, clears that flag once position, aim and field of view are all
 * within 0.03 of their targets. Two reactive properties publish whether the camera is moving and
 * which preset is active, with -1 meaning the default pose.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;

namespace Assets
{
    [RequireComponent(typeof(Camera))]
    public class CameraPosition : MonoBehaviour
    {
        /// <summary>
        /// Preset targets; SetCameraAsObservable takes an index into this array.
        /// </summary>
        [SerializeField]
        private CameraPositionObject[] _cameraPositions;
        /// <summary>
        /// Each speed scales the per-frame lerp factor (deltaTime * speed), and zero snaps to the
        /// target in one frame. For example, speed 2 at 60 fps gives about 0.033, so each frame
        /// closes about 3.3% of the remaining gap and never quite arrives, which is why Move uses
        /// 0.03 thresholds.
        /// </summary>
        [SerializeField]
        private float CameraMoveSpeed = 1f;
        [SerializeField]
        private float CameraRotateSpeed = 1f;
        [SerializeField]
        private float CameraFovChangeSpeed = 1f;
        [SerializeField]
        private float CameraLockAtMoveSpeed = 1f;
        public CameraPositionObject[] CameraPositions
        {
            get
            {
                return _cameraPositions;
            }
        }
        private Vector2 guiScreenSize = new Vector2(320f, 568f);
        const float Width = 100f;
        const float Height = 20f;
        const float Margin = 5f;
        /// <summary>
        /// The pose captured in Start; SetMoveIndex(-1) restores these values.
        /// </summary>
        private Vector3 _defauoltPosition;
        private Quaternion _defaultQuaternion;
        private float _defaultFov;
        private Vector3 _defaultCenterPosition;
        /// <summary>
        /// Targets that Move eases toward; SetMoveIndex replaces them.
        /// </summary>
        private Vector3 _movePosition;
        private Quaternion _moveQuaternion;
        private float _moveFov;
        /// <summary>
        /// Picks the aim mode: true turns the camera with LookAt toward the eased point, false
        /// blends the rotation toward _moveQuaternion.
        /// </summary>
        private bool isSetLockAt;
        private Vector3 _moveLockAt;
        /// <summary>
        /// Eased look-at point that trails _moveLockAt each frame; the selection gizmo draws it.
        /// </summary>
        private Vector3 _tempMoveLockAt;
        /// <summary>
        /// Whether the default pose has a ground aim point; returning to default copies it into
        /// isSetLockAt.
        /// </summary>
        private bool isSetDefaultCenter;
        public bool isAttackMoveCamera = true;
        public bool isCutin = true;
        private bool IsUse = false;
        /// <summary>
        /// SetMoveIndex sets this to true, and Move recomputes it every frame.
        /// </summary>
        private readonly BoolReactiveProperty _isMoveReactiveProperty = new BoolReactiveProperty(false);
        private ReadOnlyReactiveProperty<bool> _ismoveReadOnlyReactiveProperty;
        public ReadOnlyReactiveProperty<bool> IsMoveReadOnlyReactiveProperty
        {
            get
            {
                // Created on first access and then reused.
                return _ismoveReadOnlyReactiveProperty ?? (_ismoveReadOnlyReactiveProperty = _isMoveReactiveProperty.ToReadOnlyReactiveProperty());
            }
        }
        private Camera _camera;
        public Camera MainCamera
        {
            get
            {
                // Unity object truthiness re-fetches the component if the cache is unassigned or
                // destroyed.
                return _camera ? _camera : (_camera = GetComponent<Camera>());
            }
        }
        private readonly IntReactiveProperty _moveindexReactiveProperty = new IntReactiveProperty(-1);
        private ReadOnlyReactiveProperty<int> _moveIndexReadOnlyReactiveProperty;

        public ReadOnlyReactiveProperty<int> MoveIndexReactiveProperty
        {
            get
            {
                return _moveIndexReadOnlyReactiveProperty ?? (_moveIndexReadOnlyReactiveProperty = _moveindexReactiveProperty.ToReadOnlyReactiveProperty());
            }
        }

        // Use this for initialization
        private void Start()
        {
            _movePosition = _defauoltPosition = transform.position;
            _moveQuaternion = _defaultQuaternion = transform.rotation;
            _moveFov = _defaultFov = MainCamera.fieldOfView;
            isSetLockAt = true;

            _moveindexReactiveProperty.Value = -1;

            // A level camera never meets the ground plane, so it keeps rotation-based aiming
            // instead of look-at.
            if (transform.forward.y != 0)
            {
                _moveLockAt = _tempMoveLockAt = _defaultCenterPosition = GetLockPosition();
                isSetDefaultCenter = true;
            }
            else
            {
                isSetLockAt = false;
                isSetDefaultCenter = false;
            }

            // Presets serve only as pose sources, so their own cameras are switched off and only
            // this one renders.
            foreach (var d in _cameraPositions)
            {
                d.MainCamera.enabled = false;
            }
        }

        // Update is called once per frame
        private void Update()
        {
            Move();
        }

        private void OnGUI()
        {
        }

        /// <summary>
        /// Returns the rect moved down one row, which is Height + Margin = 25 units.
        /// </summary>
        Rect incRect(Rect nowRect)
        {
            var retRect = nowRect;
            retRect.y += Height + Margin;
            return retRect;
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(1, 0, 0, 0.5f);
            Gizmos.DrawCube(_tempMoveLockAt, new Vector3(1, 1, 1));
        }

        private void Move()
        {
            // A lerp with a time-based factor gives an ease-out that slows as it nears the target.
            transform.position = Vector3.Lerp(transform.position, _movePosition, CameraMoveSpeed == 0 ? 1 : Time.deltaTime * CameraMoveSpeed);

            var isPositionMoving = Mathf.Abs((transform.position - _movePosition).magnitude) > 0.03f;
            var isAimMoving = false;

            // In look-at mode the aim point is eased and the camera faces it; otherwise the
            // rotation itself is eased.
            if (isSetLockAt)
            {
                _tempMoveLockAt = Vector3.Lerp(_tempMoveLockAt, _moveLockAt, CameraLockAtMoveSpeed == 0 ? 1 : Time.deltaTime * CameraLockAtMoveSpeed);
                transform.LookAt(_tempMoveLockAt);
                isAimMoving = Mathf.Abs((_tempMoveLockAt - _moveLockAt).magnitude) > 0.03f;
            }
            else
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, _moveQuaternion, CameraRotateSpeed == 0 ? 1 : Time.deltaTime * CameraRotateSpeed);
                // The angle between the rotations, so 359 against 1 degrees reads as 2 degrees apart.
                isAimMoving = Quaternion.Angle(transform.rotation, _moveQuaternion) > 0.03f;
            }

            MainCamera.fieldOfView = Mathf.Lerp(MainCamera.fieldOfView, _moveFov, CameraFovChangeSpeed == 0 ? 1 : Time.deltaTime * CameraFovChangeSpeed);

            var isFovMoving = Mathf.Abs(MainCamera.fieldOfView - _moveFov) > 0.03f;

            // Recomputed every frame; the coroutine in setCameraMove polls this value to know when
            // the move has settled.
            if (isPositionMoving || isAimMoving || isFovMoving)
            {
                _isMoveReactiveProperty.Value = true;
            }
            else
            {
                _isMoveReactiveProperty.Value = false;
            }
        }

        /// <summary>
        /// Finds where the forward ray crosses y = 0: length = -y / forward.y. For a camera at y =
        /// 10 with forward.y = -0.5, length is 20, and the point 20 units ahead has y = 0. A
        /// negative length puts the point behind the camera.
        /// </summary>
        private Vector3 GetLockPosition()
        {
            if (transform.forward.y != 0)
            {
                var length = (-transform.position.y / transform.forward.y);
                var retvector = transform.position + length * transform.forward;
                return retvector;
            }
            else
            {
                // A level forward never crosses the plane, so this returns the origin.
                return Vector3.zero;
            }
        }

        private void SetMoveIndex(int index)
        {
            if (index == -1)
            {
                // Coming from rotation mode, the eased aim point is seeded from where the camera
                // now points so that a look-at blend starts from the current view.
                if (!isSetLockAt)
                {
                    _tempMoveLockAt = GetLockPosition();
                }
                _movePosition = _defauoltPosition;
                _moveFov = _defaultFov;
                _moveQuaternion = _defaultQuaternion;
                _moveLockAt = _defaultCenterPosition;
                // Restores the default aim mode chosen in Start.
                isSetLockAt = isSetDefaultCenter;
                _moveindexReactiveProperty.Value = -1;
            }
            else
            {
                if (!isSetLockAt)
                {
                    _tempMoveLockAt = GetLockPosition();
                }
                _movePosition = _cameraPositions[index].transform.position;
                _moveQuaternion = _cameraPositions[index].transform.rotation;
                _moveFov = _cameraPositions[index].MainCamera.fieldOfView;
                // Re-seeds the eased aim point from the current view so the blend toward the
                // preset's target starts where the camera is pointing.
                _tempMoveLockAt = GetLockPosition();

                // The look-at target's position is copied now, so later movement of that transform
                // is not followed.
                if (_cameraPositions[index].IsLockAtObject)
                {
                    _moveLockAt = _cameraPositions[index].Lookat.position;
                    isSetLockAt = true;
                }
                else
                {
                    isSetLockAt = false;
                }
                _moveindexReactiveProperty.Value = index;
            }

            // Raised at once so the coroutine's wait loop, which runs before the next Move, does
            // not see a stale false and finish early.
            _isMoveReactiveProperty.Value = true;
        }

        /// <summary>
        /// The coroutine starts on subscription, and the observable completes once the camera has
        /// settled.
        /// </summary>
        public IObservable<Unit> SetCameraAsObservable(int index)
        {
            return Observable.FromCoroutine(() => setCameraMove(index));
        }

        private IEnumerator setCameraMove(int index)
        {
            // An index at or past the array length ends the coroutine without moving the camera;
            // -1 returns to the default pose.
            if (index >= _cameraPositions.Length) yield break;
            SetMoveIndex(index);

            // Waits one frame at a time until Move reports that position, aim and field of view
            // have settled.
            while (IsMoveReadOnlyReactiveProperty.Value)
            {
                yield return 0;
            }

            // One more frame after settling before the observable completes.
            yield return 0;
        }
    }
}
