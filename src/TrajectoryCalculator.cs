using UnityEngine;

/// <summary>
/// Solves ballistic launch velocities with gravity acting along -Y.
/// </summary>
public static class TrajectoryCalculator {

	/// <summary>
	/// Calculates the launch velocity a left handed coordinate system.
	/// assuming that Y is up.
	/// </summary>
	public static Vector3 CalcLaunchVelocity(Vector3 origin, Vector3 target, float timeToTarget) {
		// Splits the offset into a horizontal part and a vertical part.
		Vector3 lh = target - origin;
		Vector3 lhFlat = lh;
		lhFlat.y = 0;
		
		float heightDiff = lh.y;
		float lhDist = lhFlat.magnitude;
		
		float horTime = timeToTarget;
		// Vertical speed that reaches height heightDiff in time t despite gravity: vy = dy/t + g*t/2. For
		// example, dy 0, t 1 s and g 9.81 gives 4.905.
		float velocityY = heightDiff / horTime + 0.5f * Physics.gravity.magnitude * horTime;
		
		float velocityFlat = lhDist / horTime;

        Vector3 result = lhFlat.normalized;
		result *= velocityFlat;
		result.y = velocityY;

        return result;
	}

    /// <summary>
	/// Calculates the launch velocity a left handed coordinate system.
	/// assuming that Y is up.
	/// </summary>
	public static Vector3 CalcLaunchVelocity(Vector3 origin, Vector3 target, float gravity, float speed) {
        Vector3 lh = target - origin;
        Vector3 lhFlat = lh;
        lhFlat.y = 0;

        float heightDiff = lh.y;
        float lhDist = lhFlat.magnitude;

        // Flight time comes from horizontal speed; a target straight above or below makes this 0
        // and the division after it non-finite.
        float horTime = lhDist / speed;

        // The same formula as the overload above, using the gravity value passed in.
        float velocityY = heightDiff / horTime + 0.5f * gravity * horTime;

        float velocityFlat = lhDist / horTime;

        Vector3 result = lhFlat.normalized;
        result *= velocityFlat;
        result.y = velocityY;

        return result;
    }
}
