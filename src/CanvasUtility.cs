using UnityEngine;

/// <summary>
/// Canvas Utility.
/// Utility methods that provide a link between the UI and reality.
/// </summary>
public static class CanvasUtility
{
    /// <summary>
    /// Determines the ViewPort Offset that corresponds to a point in space.
    /// </summary>
    /// <returns>The World Position To ViewPort in "zero-anchored" space</returns>
    /// <param name="worldPosition">World position.</param>
    /// <param name="canvasRect">Canvas rect.</param>
    public static Vector2 WorldToViewPort( Vector3 worldPosition, RectTransform canvasRect ) 
	{
        // Viewport coordinates run from 0 to 1 across the main camera's view.
        Vector2 ViewPortPosition = Camera.main.WorldToViewportPoint( worldPosition );
        
        // Shifts to centre-anchored canvas units: on an 800-wide canvas, viewport x 0.75 gives
        // 0.75*800 - 400 = 200.
        return new Vector2((ViewPortPosition.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f), (ViewPortPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f));
    }
}
