using UnityEngine;
using radium;
using System.Collections;

using RootMotion.FinalIK;

/// <summary>
/// Moves one IK foot in discrete steps toward a rest point that follows the body; legs listed in
/// unSync never step at the same time as this one.
/// </summary>
public class SpiderLegIK : MonoBehaviour
{
    public Transform body;
    public SpiderLegIK[] unSync;
    public Vector3 offset;
    public ParticleSystem dirt;
    public AnimationCurve yOffset;

    private IK ik;
    private float timeBetweenSteps = 0.5f;
    private float timeSinceStep;

    //how far away the foot needs to move from default until it takes a step
    private float maxOffset = 1f;
    //how far the leg should be from the body when its default position 
    private Vector3 defaultPosition;
    private float stepSpeed = 3f;
    private float stepHeight = 2.5f;
    private TerrainManager terrain;

    //how to much to predict the foot's next resting placement in relation to velocity
    private float velocityPrediction = 0.3f;

    private float stepProgress = 1f;
    /// <summary>
    /// A step is in progress while progress is below 1; 1 means the foot is planted.
    /// </summary>
    public bool isStepping
    {
        get
        {
            return stepProgress < 1f;
        }
    }

    public Vector3 position
    {
        get
        {
            return ik.GetIKSolver().GetIKPosition();
        }
        set
        {
            ik.GetIKSolver().SetIKPosition(value);
        }
    }

    void Awake()
    {
        terrain = TerrainManager.instance;
    }

    /// <summary>
    /// Stopping coroutines mid-step would otherwise leave progress below 1 and the leg would never
    /// step again after re-enabling.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
        stepProgress = 1f;
    }

    // Use this for initialization
    void Start ()
    {
        ik = GetComponent<IK>();
        //we could use the local space, but this gives us some nice control over
        //how far each leg can get from the spider
        stepProgress = 1f;

        IKSolver.Point[] chain = ik.GetIKSolver().GetPoints();
        position = chain[chain.Length-1].transform.position;

        // Keys at 0, 0.5 and 1 give an arc that peaks at stepHeight (2.5) halfway through the step
        // and lands at zero.
        yOffset.AddKey(0, 0);
        yOffset.AddKey(0.5f, stepHeight);
        yOffset.AddKey(1, 0);

        // Rest point is stored in body space so it travels and turns with the body.
        defaultPosition = body.InverseTransformPoint(position + offset);
    }

    Vector3 GetStepTarget()
    {
        Vector3 point = body.TransformPoint(defaultPosition);
        // Overshoot by 30% of the gap: a foot 2 units behind its rest point aims 0.6 units past
        // it.
        point += (point - position) * velocityPrediction;
        IntVec3 voxel_pos = terrain.WorldSpaceToWorldVoxel(point);
        // Snap the target to the nearest surface block within 10 voxels so feet land on terrain.
        voxel_pos = terrain.FindClosestSurfaceBlock(voxel_pos, 10);
        return terrain.WorldVoxelToWorldSpace(voxel_pos);
    }

	// Update is called once per frame
	void Update ()
    {
        if (isStepping)
            return;

        timeSinceStep += Time.deltaTime;
        if (timeSinceStep < timeBetweenSteps)
            return;


        // If any paired leg is mid-step this one waits, which keeps opposite legs alternating.
        for (int i = 0; i < unSync.Length; i++)
        {
            if (unSync[i].isStepping)
                return;
        }

        Vector3 target = GetStepTarget();
        // The threshold is jittered between 0.9 and 1.2 units so legs don't all trigger on the
        // same frame.
        if (Vector3.Distance(position, target) < maxOffset * Random.Range(0.9f, 1.2f))
            return;

        StopAllCoroutines();
        StartCoroutine(Step(position, target));
    }

    IEnumerator Step(Vector3 stepStartPosition, Vector3 targetPosition)
    {
        stepProgress = 0f;
        // halt our timer of how often we're going to step
        timeSinceStep = 0f;
        while (stepProgress < 1)
        {
            // With stepSpeed 3 a step takes about a third of a second.
            stepProgress += Time.deltaTime * stepSpeed;
            position = Vector3.Lerp(stepStartPosition, targetPosition, stepProgress);
            position += body.up * yOffset.Evaluate(stepProgress);
            yield return null;
        }
        // The final frame can overshoot progress past 1, so the foot is pinned exactly on the
        // target.
        position = targetPosition;

        if (dirt != null)
        {
            dirt.transform.position = position;
            dirt.Emit(20);
        }

        yield break;
    }
}
