using UnityEngine;

namespace UnityStandardAssets.SceneUtils
{
	// Used from the Detail & Prototyping scene to create an ad hoc world ux effect.
	public class PlaceTargetWithMouse : MonoBehaviour
	{
        // which should receive a SetTarget message when clicked
        public GameObject setTargetOn;
		public float surfaceOffset = 1.5f; // in meters

        private void Update()
		{
			if (!Input.GetMouseButtonDown(0))
			{
				return;
			}

			RaycastHit hit;
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			// A click that hits no collider leaves the target where it is.
			if (!Physics.Raycast(ray, out hit))
			{
				return;
			}

			// Lifts the target off the surface along the hit normal by surfaceOffset, so it rests
			// above the clicked surface instead of inside it.
			transform.position = hit.point + hit.normal * surfaceOffset;
            if (setTargetOn != null)
            {
                setTargetOn.SendMessage("SetTarget", transform);
            }
        }
    }
}
