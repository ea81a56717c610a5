/*
 * Turns the primary mouse or touch pointer into taps and swipes for interactables under it. On
 * press it calls OnTap on everything hovered and starts the trail. While held, it classifies
 * movement from the press point as a vertical or horizontal swipe and extends the trail. On
 * release it shows a tap effect during play and ends the trail.
 */
using System.Collections.Generic;
using PrireLio;
using UnityEngine;

public class InputSystem : MonoBehaviour
{
	public float DistanceThreshold;
	public float TapMaxDistanceThreshold;

    public GameObject ClickEffect;
    public float TapEffectOffset;

    public enum TouchState
    {
        None,
        Started,
    }

    TouchState state;

	Vector3 startPos;
	Vector3 previousPos;

	List<IInteractable> currentHover = new List<IInteractable>();

    /// <summary>
    /// Hover is rebuilt every frame from a 2D raycast at the pointer, so anything under the
    /// pointer receives tap and swipe events.
    /// </summary>
    void Update()
    {
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		currentHover.Clear();

		var res = Physics2D.RaycastAll(worldPos, Vector2.zero);
		foreach(var r in res)
		{
			var interactable = r.collider.gameObject.GetComponent<BaseInteractable>();
			if(interactable != null)
			{
				currentHover.Add(interactable);
			}
		}

        if(Input.GetMouseButtonDown(0))
        {
            // Only a press with no touch in progress sets the swipe origin.
            if(state == TouchState.None)
            {
                startPos = worldPos;
				previousPos = worldPos;
                state = TouchState.Started;
            }

			foreach(var x in currentHover)
			{
				x.OnTap();
			}

            TrailManager.Instance.TouchStart(worldPos);
        }
        else if(Input.GetMouseButtonUp(0))
        {
			var yDiff = Mathf.Abs(worldPos.y - startPos.y);
			var xDiff = Mathf.Abs(worldPos.x - startPos.x);

			// A release closer than TapMaxDistanceThreshold to the press point on both axes counts
			// as a tap.
			var tap = yDiff < TapMaxDistanceThreshold && xDiff < TapMaxDistanceThreshold;

			if(tap)
            {
                if (GameManager.Instance.State == GameManager.GameState.InGameOne || GameManager.Instance.State == GameManager.GameState.InGameTwo)
                {
                    Vector3 pos = worldPos;
                    pos.z = -3;
                    pos.x += TapEffectOffset;
                    TapPool.Instance.ShowTap(pos);
                }
            }

            //Touch Up handler
            state = TouchState.None;
            TrailManager.Instance.TouchEnd();
        }
        else if(state == TouchState.Started)
        {
            var yDiff = Mathf.Abs(worldPos.y - startPos.y);
            var xDiff = Mathf.Abs(worldPos.x - startPos.x);

            // The dominant axis must also exceed DistanceThreshold; with threshold 1, a drag from
            // the origin to (0.5, 1.5) is vertical. The origin stays fixed while held, so the
            // swipe event repeats every frame past the threshold.
            if(yDiff > xDiff && yDiff > DistanceThreshold)
            {
                //Swipe vertical
				foreach(var x in currentHover)
				{
					x.OnSwipeVertical();
				}
            }
            else if(xDiff > yDiff && xDiff > DistanceThreshold)
            {
                //Swipe horizontal
				foreach(var x in currentHover)
				{
					x.OnSwipeHorizontal();
				}
                // Specter hits are checked along the segment moved since the last frame, not from
                // the press point.
                SpecterTracker.Instance.CheckCollision(previousPos, worldPos);
            }

            TrailManager.Instance.TouchContinue(worldPos);
			previousPos = worldPos;
        }
    }
}
