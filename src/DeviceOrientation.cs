/*
 * Polls the screen size every frame and invokes registered callbacks only when the orientation
 * flips between vertical (taller than wide) and horizontal, where a square screen counts as
 * horizontal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;



public class DeviceOrientation : MonoBehaviour
{
    public enum Orientation { Horizontal, Vertical };
    /// <summary>
    /// Starts as Vertical, so a landscape screen triggers one callback on the first Update.
    /// </summary>
    Orientation orientation = Orientation.Vertical;
    Action<Orientation> OnOrientationChange;

    private void Update()
    {
        if (Screen.height > Screen.width)
        {
            if (orientation != Orientation.Vertical)
            {
                orientation = Orientation.Vertical;
                if (OnOrientationChange != null)
                    OnOrientationChange(orientation);
            }
        }
        else
        {
            if (orientation != Orientation.Horizontal)
            {
                orientation = Orientation.Horizontal;
                if (OnOrientationChange != null)
                    OnOrientationChange(orientation);
            }
        }
    }

    public void AddOnOrienationChange(Action<Orientation> _OnOrientationChange)
    {
        OnOrientationChange += _OnOrientationChange;
    }
}
