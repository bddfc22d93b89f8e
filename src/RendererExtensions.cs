using UnityEngine;


public static class RendererExtensions
{
	// extension method for the renderer component
	public static bool IsVisibleFrom(this Renderer renderer, Camera camera)
	{
		// Rebuilds the six frustum planes on each call, so the result follows the camera's current
		// pose.
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
		// Tests the bounding box only, so an occluded renderer still counts as visible.
		return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
	}
}
