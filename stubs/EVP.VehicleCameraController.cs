// Small working replacement for the third-party vehicle camera (EVP): while enabled and with a target,
// it puts its camera distance behind (-z) and height above the target each LateUpdate, with no damping.
using UnityEngine;

namespace EVP
{
    public class VehicleCameraController : MonoBehaviour
    {
        public Transform target;
        public SmoothFollowSettings smoothFollowSettings = new SmoothFollowSettings();

        public class SmoothFollowSettings
        {
            public float distance = 10;
            public float height = 5;
            public float viewHeightRatio = 0.5f;
            public float heightDamping = 2;
        }

        void LateUpdate()
        {
            if (target)
            {
                transform.position = target.position + new Vector3(0, smoothFollowSettings.height, -smoothFollowSettings.distance);
            }
        }
    }
}
