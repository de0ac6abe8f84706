/*
 * Builds and animates a procedural tube mesh along a bent path from the object's origin down its
 * local forward axis. The path is a quadratic Bezier with optional sine or cosine wobble and
 * Perlin noise. Awake adds the renderer, mesh, lights, particle links and a looping audio source.
 * Each UpdateBeam call, from LateUpdate or from another script with updateSelf off, first
 * recomputes the rings and fills pathPoints. AdjustUVs, PlaceLights, UpdateParticles, UpdateAudio
 * and UpdateAttachments then read that length and pathPoints. The mesh is rebuilt only when the
 * ring or side count changes.
 */
using UnityEngine;

[System.Serializable]
public class PathAttachment {
    public Transform transform;
    [Range(0, 1)]
    public float percentAlongBeam = 1;
}

[System.Serializable]
public class TrigAnim {
    public enum TrigFunc { SIN, COS };
    public TrigFunc func = TrigFunc.SIN;
    public float frequency = 2f;
    public float amplitude = 1f;
    public float speed = 1f;
    public enum OffsetDir { UP_DOWN, SIDE_TO_SIDE };
    public OffsetDir direction;
    public AnimationCurve falloff;
    [HideInInspector]
    public Vector3 vertexOffset;

    private Vector3 offsetDir;
    private float animMag;
    private float lenFalloff;

    public TrigAnim() {
        // Makes sure falloff is never null, so UpdateVertexAnim can check its key count without a
        // null test.
        if (falloff == null) {
            falloff = new AnimationCurve();
        }
    }

    /// <summary>
    /// Computes the offset for one path point, with percent from 0 at the base to 1 at the tip. It
    /// is direction × wave × falloff(percent). With the default falloff, percent 0.5 gives falloff
    /// 1, and with SIN, frequency 2 and amplitude 1 the offset is up × sin(time × speed + 1).
    /// </summary>
    public void UpdateVertexAnim(float percent) {
        // An empty curve gets the 0→1→0 hump, so both ends of the beam stay still.
        if (falloff.length <= 0) {
            BeamGenerator.AddBasicFalloffKeys(falloff);
        }

        offsetDir = (direction == OffsetDir.UP_DOWN) ? Vector3.up : Vector3.right;
        lenFalloff = falloff.Evaluate(percent);

        if (func == TrigFunc.SIN) {
            animMag = Mathf.Sin(Time.time * speed + frequency * percent) * amplitude;
        }
        else { //COS
            animMag = Mathf.Cos(Time.time * speed + frequency * percent) * amplitude;
        }

        vertexOffset = offsetDir * animMag * lenFalloff;
    }
}



public class BeamGenerator : MonoBehaviour {

    [Header("Beam Profile Width / Shape")]
    public AnimationCurve profileWidth;
    public AnimationCurve scaleRadiusWithLength;
    public float bendUp;
    public float bendSide;
    public TrigAnim[] animations;

    [Header("Noise Animation")]
    public bool applyNoise;
    public AnimationCurve noiseFalloff;
    public bool flicker;
    public float timeTillFlicker;
    [HideInInspector]
    public Light[] lights;

    [Header("Emit Particles Along Beam")]
    public GameObject[] particles;
    public bool scaleEmissionWithLength;
    private ParticleSystem[] particleSystems;
    private float[] origEmissionRates;
    private float origVOffset;

    public Material material;
    public bool beamShadows;

    [Header("Audio")]
    public AudioClip loopClip;
    AudioSource source;
    GameObject sourceObject;
    AudioListener listener;

    [Header("Attach To Path")]
    public PathAttachment[] attachments;

    [HideInInspector]
    public MeshRenderer meshRenderer;

    Mesh mesh;
    Vector3[] vertices;
    Vector2[] uvs;
    int[] triangles;
    Vector3[] offsets;
    float[] vCoords;
    int prevNumrings, prevNumSides;
    float invMaxLength;
    Vector2 newTextureScale;
    Vector3 endPoint, midPoint;
    Vector3[] pathPoints;
    float pathLength;
    float pathPercent;

    [Header("Beam Length Grow/Retract")]
    public float beamLength = 5.0f;
    public float maxLength = 45.0f;
    public float radius = 0.5f;

    [Header("Beam Resolution")]
    public int rings = 4;
    public int sides = 4;

    [Header("Procedural Animations")]
    public float animationScale = 1;
    public float noiseMagnitude = 1;
    public float noiseFrequency = 1;
    public float noiseSpeed = 1;
    public float flickerMinTime = 0.1f;
    public float flickerMaxTime = 0.2f;
    float flickerPhase = 1;

    [Header("Place Lights Along Beam")]
    public bool placeLights = true;
    public float lightScale = 1f;
    public Color lightColor = Color.white;
    public float intensity = 2.0f;
    public float range = 10.0f;
    public int maxLights = 4;

    [Header("Rendering")]
    public bool scrollUVsAlongLength = true;
    public float scrollUVSpeed = 4.0f;
    public bool scaleUVsWithLength = true;
    public float tileAtFullLength = 10.0f;
    public bool updateNormalsEachTick = true;
    public float loopVolume = 1f;
    public float falloffDistance = 55f;

    [Header("Update When")]
    public bool updateSelf = true;

    // USAGE
    // if you want to update it manually, set "updateSelf" to false,
    // then, from another script, access the component on this object
    // and call the UpdateBeam function on it.

    void Awake() {
        // Must run before UpdateVertexPositions below, which turns this renderer on or off.
        meshRenderer = gameObject.AddComponent<MeshRenderer>();
        meshRenderer.material = material;
        meshRenderer.shadowCastingMode = (beamShadows) ? UnityEngine.Rendering.ShadowCastingMode.On : 
                UnityEngine.Rendering.ShadowCastingMode.Off;

        // initial cache setup
        mesh = new Mesh();
        MeshFilter meshFilt = gameObject.AddComponent<MeshFilter>();
        meshFilt.mesh = mesh;

        // Sizes the arrays, builds triangles and UVs, and clamps rings and sides to at least 3.
        InitializeMesh();

        UpdateVertexPositions();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;

        // Stored as a reciprocal so AdjustUVs can multiply each frame instead of dividing.
        invMaxLength = 1f / maxLength;
        // Keeps the material's V tiling and V offset, so AdjustUVs changes only the U axis.
        newTextureScale = meshRenderer.material.mainTextureScale;
        origVOffset = meshRenderer.material.mainTextureOffset.y;

        if (profileWidth.length <= 0) { AddBasicFalloffKeys(profileWidth); }

        for (int i = 0; i < animations.Length; i++) {
            if (animations[i].falloff.length <= 0) {
                AddBasicFalloffKeys(animations[i].falloff);
            }
        }

        // A curve with keys only at value 1 yields 1, leaving the profile radius unscaled by
        // length.
        if (scaleRadiusWithLength.length <= 0) { AddFlatKeys(scaleRadiusWithLength); }
        if (noiseFalloff.length <= 0) { AddBasicFalloffKeys(noiseFalloff); }

        // The light count is fixed here. Changing maxLights later does not resize this array, yet
        // PlaceLights loops to maxLights.
        if (placeLights) {
            lights = new Light[maxLights];
            for (int i = 0; i < maxLights; i++) {
                GameObject go = new GameObject("beam_light");
                go.transform.parent = gameObject.transform;
                Light light = go.AddComponent<Light>();
                light.intensity = intensity;
                light.range = range;
                light.color = lightColor;
                lights[i] = light;
            }
        }

        particleSystems = new ParticleSystem[particles.Length];
        origEmissionRates = new float[particles.Length];

        for (int i = 0; i < particles.Length; i++) {
            particleSystems[i] = particles[i].GetComponent<ParticleSystem>();
            // Turns each emitter a quarter turn about Y, so the X scale set in UpdateParticles
            // stretches it along the beam line.
            particles[i].transform.Rotate(new Vector3(0, 90f, 0));
            origEmissionRates[i] = particleSystems[i].emissionRate;
        }

        if (loopClip != null) {
            // Uses the first listener found. UpdateAudio moves the source toward that listener.
            listener = FindObjectsOfType<AudioListener>()[0];
            sourceObject = new GameObject("beam_audio");
            sourceObject.transform.parent = transform;
            source = sourceObject.AddComponent<AudioSource>();
            source.clip = loopClip;
            source.loop = true;
            source.spatialBlend = 1f;
            source.maxDistance = falloffDistance;
            source.volume = loopVolume;
            source.Play();
        }
    }

    /// <summary>
    /// Adds keys (0,0), (0.5,1) and (1,0): zero at both ends and full strength at the middle.
    /// </summary>
    public static void AddBasicFalloffKeys(AnimationCurve curve) {
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);
    }

    /// <summary>
    /// Both keys sit at time 1, value 1.
    /// </summary>
    public static void AddFlatKeys(AnimationCurve curve) {
        curve.AddKey(1, 1);
        curve.AddKey(1, 1);
    }

    void LateUpdate() {
        if (updateSelf) {
            UpdateBeam();
        }
    }

    /// <summary>
    /// Places and aims the beam, then rebuilds it. aim becomes the local forward axis, which the
    /// mesh grows along.
    /// </summary>
    public void UpdateBeam(Vector3 pos, Vector3 aim, float inBeamLength, float inMaxLength) {
        transform.position = pos;
        transform.rotation = Quaternion.LookRotation(aim, Vector3.up);
        maxLength = inMaxLength;
        beamLength = inBeamLength;
        UpdateBeam();
    }

    public void UpdateBeam() {
        // A changed ring or side count means new array sizes. Clear comes first so the old
        // triangle indices never refer past the new vertex array.
        if (prevNumrings != rings || prevNumSides != sides) {
            InitializeMesh();
            UpdateVertexPositions();
            mesh.Clear();
            mesh.vertices = vertices;
            mesh.uv = uvs;
            mesh.triangles = triangles;
        }
        else {
            // Same topology, so only positions are uploaded. The UVs and triangles from the last
            // rebuild still match.
            UpdateVertexPositions();
            mesh.vertices = vertices;
        }

        // These steps read pathPoints and beamLength, so they must follow the vertex update.
        AdjustUVs();
        PlaceLights();
        UpdateParticles();
        UpdateAudio();
        UpdateAttachments();
    }

    void UpdateAttachments() {
        for (int i = 0; i < attachments.Length; i++) {
            attachments[i].transform.position = GetWorldPointOnBeam(attachments[i].percentAlongBeam);
        }
    }

    void UpdateAudio() {
        if (loopClip == null) {
            return;
        }
        // Volume grows with how far the beam is extended. Half of maxLength gives half of
        // loopVolume.
        var p = beamLength / maxLength;
        source.volume = Mathf.Lerp(0, loopVolume, p);
        // Puts the sound at the point on the straight beam segment nearest the listener, so a long
        // beam sounds close along its whole length.
        source.transform.position = ClosestPointOnLine(transform.position, transform.position + transform.forward * beamLength,
                listener.transform.position);
    }

    void UpdateParticles() {
        // The emitter sits at the beam's midpoint and is scaled by half the length. A 10-unit beam
        // gives X scale 5 at 5 units out.
        Vector3 localScale = new Vector3(beamLength * 0.5f, 1f, 1f);
        for (int i = 0; i < particles.Length; i++) {
            particles[i].transform.position = transform.position + transform.forward * beamLength * 0.5f;
            particles[i].transform.localScale = localScale;
            if (scaleEmissionWithLength) {
                // The emission rate is truncated to an integer. A rate of 50 at a length ratio of
                // 0.5 gives 25.
                particleSystems[i].emissionRate = (int)(origEmissionRates[i] * (beamLength / maxLength));
            }
        }
    }

    public void ToggleParticles(bool onOff) {
        for (int i = 0; i < particleSystems.Length; i++) {
            particleSystems[i].enableEmission = onOff;
        }
    }

    void PlaceLights() {
        if (!placeLights) {
            return;
        }

        float u;
        // Lights are switched off while the beam is effectively zero length.
        bool on = (beamLength >= 0.001f);
        for (int i = 0; i < maxLights; i++) {
            // Spreads lights evenly from u 0 to 1; a single light sits at u 0.
            u = (maxLights > 1) ? (float)i / (float)(maxLights - 1) : 0f;
            // GetPointOnBeam returns local path space, so it is set as localPosition on the child
            // lights.
            lights[i].transform.localPosition = GetPointOnBeam(u);
            lights[i].enabled = on;
            // lightScale lets callers fade the lights without losing the base intensity.
            lights[i].intensity = intensity * lightScale;
        }
    }

    void AdjustUVs() {
        if (scaleUVsWithLength) {
            // The U tiling is proportional to length, so the texture keeps its world-space
            // density. A length of 22.5 with a maxLength of 45 and 10 tiles gives 5 tiles.
            newTextureScale.x = beamLength * invMaxLength * tileAtFullLength;
            meshRenderer.material.mainTextureScale = newTextureScale;
        }
        if (scrollUVsAlongLength) {
            // Scrolls U with time and keeps the material's original V offset.
            meshRenderer.material.SetTextureOffset("_MainTex", new Vector2(Time.time * scrollUVSpeed, origVOffset));
        }
    }

    void InitializeMesh() {
        // vertices and uvs
        rings = rings < 3 ? 3 : rings;
        sides = sides < 3 ? 3 : sides;
        // Each ring has one extra vertex, which duplicates the first at the seam, so V can run
        // from 0 to 1 without wrapping. Four rings with four sides give 20 vertices.
        int numVertices = rings * (sides + 1);
        vertices = new Vector3[numVertices];
        uvs = new Vector2[numVertices];

        // triangles
        int numTriangles = (rings - 1) * (sides * 6);
        triangles = new int[numTriangles];
        offsets = new Vector3[sides];
        pathPoints = new Vector3[rings];

        // Recorded so UpdateBeam can detect when the counts change.
        prevNumrings = rings;
        prevNumSides = sides;

        //Make Triangles
        int tri = 0;
        int r, s, j, startOfRing;
        int sidesP1 = sides + 1;
        for (int ring = 0; ring < (rings - 1); ring++) {
            startOfRing = ring * (sides + 1);

            for (s = 0; s < sides; s++) {
                r = startOfRing + s;
                j = r + 1;

                // Vertex r and its neighbour j on this ring, plus the matching pair one ring later
                // (index + sides + 1), form the quad's two triangles.
                triangles[tri] = j;
                triangles[tri + 1] = (r + sidesP1);
                triangles[tri + 2] = r;
                triangles[tri + 3] = (j + sidesP1);
                triangles[tri + 4] = (r + sidesP1);
                triangles[tri + 5] = j;

                tri += 6;
            }
        }

        // Calculate uvs
        vCoords = new float[sides + 1];
        for (int i = 0; i < sides + 1; i++) {
            vCoords[i] = ((float)i / (float)sides);
        }

        int startOfRing2;
        float u;
        for (int ring = 0; ring < rings; ring++) {
            // U runs from 0 at the base ring to 1 at the tip ring. V runs around the
            // circumference.
            u = ring / (float)(rings - 1);
            startOfRing2 = ring * (sides + 1);

            for (int side = 0; side < (sides + 1); side++) {
                uvs[startOfRing2 + side] = new Vector2(u, vCoords[side]);
            }
        }
    }

    void UpdateVertexPositions() {
        // A near-zero length hides the mesh and returns early. The vertices, pathPoints and length
        // keep their last values.
        if (beamLength <= 0.01f) {
            meshRenderer.enabled = false;
            return;
        }
        else {
            meshRenderer.enabled = true;
        }

        // Keeps the length ratio below from dividing by zero.
        if (maxLength <= 0.001f) {
            maxLength = 0.001f;
        }

        endPoint = Vector3.forward * beamLength;
        // The Bezier control point sits halfway along and is pushed sideways and up by the bend
        // values, bowing the beam between its fixed ends.
        midPoint.Set(bendSide, bendUp, beamLength * 0.5f);

        for (int i = 0; i < sides; i++) {
            float circleFraction = ((float)i / (float)(sides));
            Quaternion rot = Quaternion.AngleAxis(circleFraction * 360, Vector3.forward);
            // These are evenly spaced unit-circle directions in the local XY plane, scaled by
            // radius. With four sides they are up, then every 90°.
            offsets[i] = rot * Vector3.up * radius;
        }

        int p;
        int ringStart;
        float radiusDelta;
        Vector3 basePoint;
        float ratio = (beamLength / maxLength);
        // Bezier curve!
        for (int ring = 0; ring < rings; ring++) {

            float u = ring / (float)(rings - 1);
            // The ring radius scale is the profile shape at this position times the length-based
            // scale.
            radiusDelta = profileWidth.Evaluate(u) * scaleRadiusWithLength.Evaluate(ratio);

            basePoint = GetBasePointAlongPath(u);
            pathPoints[ring] = basePoint;

            for (int n = 0; n < animations.Length; n++) {
                animations[n].UpdateVertexAnim(u);
                pathPoints[ring] += animations[n].vertexOffset * animationScale;
            }

            if (applyNoise) {
                float noiseAnimU = (u * noiseFrequency);
                if (flicker) {
                    // This countdown runs inside the ring loop, so it drops by one deltaTime per
                    // ring each frame.
                    timeTillFlicker -= Time.deltaTime;
                    if (timeTillFlicker <= 0f) {
                        // A random jump in the noise input makes the beam snap to a new shape
                        // instead of sliding smoothly.
                        flickerPhase = Random.Range(0f, 100f);
                        timeTillFlicker = Random.Range(flickerMinTime, flickerMaxTime);
                    }
                    noiseAnimU += flickerPhase;
                }
                else {
                    noiseAnimU += (Time.time * noiseSpeed);
                }
                
                var amp = noiseFalloff.Evaluate(u);
                // Perlin output is remapped from 0..1 to -1..1, so the path moves both ways around
                // its center. X and Y sample different axes of the noise so they move
                // independently.
                float offsetAmountX = (Mathf.PerlinNoise(noiseAnimU, 0f) * 2f) - 1f;
                float offsetAmountY = (Mathf.PerlinNoise(0f, noiseAnimU) * 2f) - 1f;
                offsetAmountX = offsetAmountX * amp * noiseMagnitude;
                offsetAmountY = offsetAmountY * amp * noiseMagnitude;
                pathPoints[ring] += new Vector3(offsetAmountX, offsetAmountY, 0f);
            }

            ringStart = ring * (sides + 1);

            for (p = 0; p < (sides + 1); p++) {
                // p % sides wraps the seam vertex back onto the first offset, so the ring closes.
                vertices[ringStart + p] = pathPoints[ring] + offsets[p % sides] * radiusDelta;
            }
        }

        pathLength = 0;
        for (int i = 1; i < pathPoints.Length; i++) {
            pathLength += (pathPoints[i] - pathPoints[i - 1]).sqrMagnitude; 
        }
        pathLength = Mathf.Sqrt(pathLength);

        // Bounds are refreshed after the vertices move so culling follows the beam.
        mesh.RecalculateBounds();
        if (updateNormalsEachTick) {
            mesh.RecalculateNormals();
        }
    }

    Vector3 GetBasePointAlongPath(float u) {
        return ThreePointBezier(Vector3.zero, midPoint, endPoint, u);
    }


    Vector3 GetPointOnBeam(float u) {
        // assume rings - 1
        if (u >= 0.99f) {
            return pathPoints[pathPoints.Length - 1];
        }

        float idxF = u * (rings - 1); 
        int idx = Mathf.FloorToInt(idxF);
        float t = idxF - idx;

        return Vector3.Lerp(pathPoints[idx], pathPoints[idx + 1], t);
    }

    public Vector3 GetWorldPointOnBeam(float u) {
        // Before the arrays exist, the beam origin is returned.
        if (pathPoints == null) {
            return transform.position;
        }
        return transform.TransformPoint(GetPointOnBeam(u));
    }

    Vector3 ThreePointBezier(Vector3 a, Vector3 b, Vector3 c, float t) {
        float iT = 1f - t;
        // Quadratic Bezier: (1−t)²a + 2(1−t)t·b + t²c. At t = 0.5 this is a/4 + b/2 + c/4.
        return iT * iT * a + 2f * iT * t * b + t * t * c;
    }

    Vector3 ClosestPointOnLine(Vector3 a, Vector3 b, Vector3 point) {
        // Vector from a to the point
        Vector3 vector = point - a;

        // Unit vector in the direction of the line
        Vector3 direction = (b - a).normalized;

        // How far along the direction of the line is the closest point to our point?
        float length = Vector3.Distance(a, b);

        float projection = Vector3.Dot(direction, vector);

        // Projections before a or past b are clamped to the segment ends.
        if (projection <= 0)
            return a;

        if (projection >= length)
            return b;

        return a + direction * projection;
    }

    public Material beamMaterial {
        get {
            return material;
        }
        // Also pushes the material to the renderer, so a change takes effect at once.
        set {
            meshRenderer.material = value;
            material = value;
        }
    }
}
