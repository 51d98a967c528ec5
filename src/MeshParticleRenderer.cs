/*
 * Draws each particle of a legacy ParticleEmitter as a copy of particleMesh by building one
 * combined mesh on the MeshFilter. SetupSystem sizes buffers for the most particles that can be
 * alive at once, capped so the vertex total stays under 65000. It copies UVs, colors, normals,
 * tangents and offset triangles into every particle slot. Update reruns SetupSystem when the
 * source mesh or the emitter's energy or emission values change. Each frame it places the mesh
 * vertices per live particle, positioned, spun and scaled by particle size, and assigns a padded
 * bounding box. Disabling destroys the generated mesh.
 */
using UnityEngine;
using System;

[AddComponentMenu("Particles/Mesh Particle Renderer")]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(ParticleEmitter))]
[RequireComponent(typeof(ParticleAnimator))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class MeshParticleRenderer : MonoBehaviourEx
{

    private MeshFilter filt;

    private ParticleEmitter emit;
    private ParticleAnimator particleAnim;
    private Transform xForm;

    public Mesh particleMesh;


    public bool calcNormalsAndTans;
    /// <summary>
    /// The first positive component, checked in x, y, z order, picks the spin axis and sets how
    /// much the spin angle grows each frame.
    /// </summary>
    public Vector3 rotateAroundAxis = Vector3.one.normalized;


    /// <summary>
    /// Combined buffers with one slot per particle; slot i covers indices i·count to (i+1)·count-1,
    /// where count is the source mesh's per-vertex count.
    /// </summary>
    Vector3[] verts;
    Color[] cols;
    Vector3[] norms;
    Vector4[] tans;

    /// <summary>
    /// Cached copies of the source mesh's vertices, normals and tangents, read every frame without
    /// going back to the Mesh.
    /// </summary>
    Vector3[] meshVerts;
    Vector3[] meshNorms;
    Vector4[] meshTans;

    /// <summary>
    /// The world-to-local matrix applied to particle positions; it is recomputed only when the
    /// transform changes.
    /// </summary>
    Matrix4x4 transformMatrix;

    /// <summary>
    /// Snapshots taken in SetupSystem; Update compares them with the live values to decide whether
    /// to rebuild.
    /// </summary>
    Mesh previousParticleMesh;

    float emitMinEnergy;
    float emitMaxEnergy;
    float emitMinEmission;
    float emitMaxEmission;

    /// <summary>
    /// Assigned to the mesh every frame, but only recalculated when at least one particle exists.
    /// </summary>
    Bounds roughBounds = new Bounds(Vector3.zero, Vector3.one);

    Vector3 previousPosition = Vector3.zero;
    Quaternion previousRotation = Quaternion.identity;
    /// <summary>
    /// Scale starts at zero, so the first Update normally differs from lossyScale and fills
    /// transformMatrix.
    /// </summary>
    Vector3 previousScale = Vector3.zero;
    Vector3 rotationAxis = Vector3.forward;



	/// <summary>
	/// The MeshFilter's shared mesh, set by SetupSystem; it stays null until a source mesh has been
	/// set up.
	/// </summary>
	Mesh threadMesh;
	Particle[] threadParts;
	int threadNumParts;
	
	/// <summary>
	/// Particle count drawn last frame, used to collapse vertices of slots that fall out of use.
	/// </summary>
	int prevNumParticles;
	int maxParticles;
			
	/// <summary>
	/// Half the diagonal of the source mesh's bounding box, used to pad the rough bounds.
	/// </summary>
	float meshRadius;


    /// <summary>
    /// Caches the components, gives the filter a fresh empty mesh and builds the buffers, because
    /// OnDisable destroyed the previous mesh.
    /// </summary>
    void OnEnable()
    {
        xForm = transform;

        emit = GetComponent<ParticleEmitter>();
        particleAnim = GetComponent<ParticleAnimator>();
        filt = GetComponent<MeshFilter>();

        filt.sharedMesh = new Mesh();
        previousParticleMesh = null;
        SetupSystem();
    }
	
	void OnDisable()
	{
		CleanUpMesh();
	}


    
    /// <summary>
    /// Spin angle in degrees, added to every particle's own rotation. It grows each frame that has
    /// particles and resets to zero when the particle count drops.
    /// </summary>
    float PRotate;

	void Awake () 
	{
		
	}

	void Start () 
	{
		
    }

    void Update()
    {
        // Rebuilds the buffers when the source mesh or any emitter energy or emission value
        // differs from the snapshot, for example after an Inspector edit.
        if (previousParticleMesh != particleMesh || emitMinEnergy != emit.minEnergy || emitMaxEnergy != emit.maxEnergy ||
            emitMinEmission != emit.minEmission || emitMaxEmission != emit.maxEmission)
        {
            SetupSystem();

        }
        // Nothing is drawn until a source mesh is assigned and SetupSystem has created threadMesh.
        if (emit == null || threadMesh == null || filt == null || particleMesh == null)
        {
            return;
        }
        // Recomputes the matrix only when position, rotation or lossy scale has moved since the
        // last frame.
        if (previousPosition != xForm.position || previousRotation != xForm.rotation || previousScale != xForm.lossyScale)
        {
            previousPosition = xForm.position;
            previousRotation = xForm.rotation;
            previousScale = xForm.lossyScale;
            transformMatrix = xForm.worldToLocalMatrix;
        }

        UpdateMeshParticles();

        // apply our verts and norms to the mesh
        threadMesh.vertices = verts;
        // Normals and tangents are uploaded only when they are computed; otherwise the copies made
        // in SetupSystem stay on the mesh.
        if (calcNormalsAndTans)
        {
            threadMesh.normals = norms;
            threadMesh.tangents = tans;
        }
        // Stored so the next frame can zero the vertices of slots that are no longer used.
        prevNumParticles = threadNumParts;

        // Uses the padded box instead of letting the mesh compute bounds from every vertex.
        threadMesh.bounds = roughBounds;
    }

    void UpdateMeshParticles()
    {
        // The extremes start at infinity so the first particle sets them.
        float minX = float.PositiveInfinity;
        float minY = float.PositiveInfinity;
        float minZ = float.PositiveInfinity;

        float maxX = float.NegativeInfinity;
        float maxY = float.NegativeInfinity;
        float maxZ = float.NegativeInfinity;

        Vector3 zeroVec = Vector3.zero;
        Vector3 oneScaleVec = Vector3.one;


        Vector3 tempNormal = zeroVec;
        Vector4 tempTangent = Vector4.zero;

        threadParts = emit.particles;
        // Particles beyond maxParticles are not drawn, because the buffers only hold that many
        // slots.
        threadNumParts = Mathf.Min(threadParts.Length, maxParticles);
        int i = 0;

        // update each particle
        // and work out a rough bounding box
        // we use a rough bounding box so that the optimisation
        // time doesnt grow with the number of particles

        for (i = 0; i < threadNumParts; ++i)
        {

            Particle p = threadParts[i];

            Vector3 pos = p.position;
            float size = p.size;

            // The box is built from particle centres only and is padded afterwards to cover the
            // mesh extent.
            Vector3 scaledPos = transformMatrix.MultiplyPoint3x4(pos);

            // update bounding extremes
            if (scaledPos.x > maxX)
            {
                maxX = scaledPos.x;
            }

            if (scaledPos.x < minX)
            {
                minX = scaledPos.x;
            }

            if (scaledPos.y > maxY)
            {
                maxY = scaledPos.y;
            }
            if (scaledPos.y < minY)
            {
                minY = scaledPos.y;
            }
            if (scaledPos.z > maxZ)
            {
                maxZ = scaledPos.z;
            }
            if (scaledPos.z < minZ)
            {
                minZ = scaledPos.z;
            }

            // compute the rotation of this one particle
            p.rotation += PRotate;
            Quaternion rot = Quaternion.AngleAxis(p.rotation, rotationAxis);



            // TRS this one particle
            Matrix4x4 pMatrix = Matrix4x4.TRS(scaledPos, rot, new Vector3(size, size, size));
            // Rotation-only matrix for normals and tangents; it stays a zero matrix when they are
            // not computed.
            Matrix4x4 pMatrixNoT = new Matrix4x4();
            if (calcNormalsAndTans)
            {
                pMatrixNoT = Matrix4x4.TRS(zeroVec, rot, oneScaleVec);
            }





            // apply this transform to all the verts of the mesh and place them within our one result vert array
            for (int vc = 0; vc < meshVerts.Length; ++vc)
            {
                Vector3 end = pMatrix.MultiplyPoint3x4(meshVerts[vc]);
                // Vertex vc of particle i goes to index vc + i·meshVerts.Length; with a 24-vertex
                // mesh, particle 3 fills indices 72 to 95.
                verts[vc + (i * meshVerts.Length)] = end;
            }

            // if this particle is rotated then do the same for normals and tangents
            bool doEpicRotate = calcNormalsAndTans && (p.rotation != 0.0f);
            if (doEpicRotate)
            {
                for (int nc = 0; nc < meshNorms.Length; ++nc)
                {
                    Vector3 end = pMatrixNoT.MultiplyPoint3x4(meshNorms[nc]);
                    norms[nc + (i * meshNorms.Length)] = end;
                }

                for (int tc = 0; tc < meshTans.Length; ++tc)
                {
                    tempNormal.x = meshTans[tc].x;
                    tempNormal.y = meshTans[tc].y;
                    tempNormal.z = meshTans[tc].z;

                    // Only the xyz direction of a tangent is rotated; w carries its handedness and
                    // is copied unchanged.
                    Vector3 end = pMatrixNoT.MultiplyPoint3x4(tempNormal);

                    tempTangent.x = end.x;
                    tempTangent.y = end.y;
                    tempTangent.z = end.z;
                    tempTangent.w = meshTans[tc].w;
                    tans[(tc + (i * meshTans.Length))] = tempTangent;
                }
            }


        }





        // nullify the leftovers for smooth transition when reducing the particle count
        // this procedure is only executed when the particle count is decreasing

        if (i < prevNumParticles)
        {
            for (int disableVertLoc = (i * meshVerts.Length); disableVertLoc < (prevNumParticles * meshVerts.Length); ++disableVertLoc)
            {
                verts[disableVertLoc] = zeroVec;
            }
            PRotate = 0f;
        }



        // compute rough bounds
        if (i > 0)
        { // don't waste peoples time if they are only testing the editor!

            // Padding is meshRadius × (max size + sizeGrow × max energy), covering growth over a
            // full lifetime. For example, radius 0.5, maxSize 1, sizeGrow 0.5 and energy 2 give 1
            // unit on every side.
            float extraSize = emit.maxSize;
            if (particleAnim)
            {
                extraSize += (particleAnim.sizeGrow * emitMaxEnergy);
            }

            float scalarGrowth = (meshRadius * extraSize);

            Vector3 min = new Vector3((minX - scalarGrowth), (minY - scalarGrowth), (minZ - scalarGrowth));
            Vector3 max = new Vector3((maxX + scalarGrowth), (maxY + scalarGrowth), (maxZ + scalarGrowth));

            Vector3 origo = (max + min) * 0.5f;

            roughBounds = new Bounds(origo, (max - min));

            //compute arbitrary particle Rotation
            if (rotateAroundAxis.x > 0)
            {
                PRotate += rotateAroundAxis.x;
                rotationAxis = Vector3.left;
            }
            else if (rotateAroundAxis.y > 0)
            {
                PRotate += rotateAroundAxis.y;
                rotationAxis = Vector3.up;
            }
            else if (rotateAroundAxis.z > 0)
            {
                PRotate += rotateAroundAxis.z;
                rotationAxis = Vector3.forward;
            }
        }

    }



    void SetupSystem()
    {
        previousParticleMesh = particleMesh;
        // Without a source mesh, the generated mesh is destroyed and no buffers are built.
        if (particleMesh == null)
        {
            if (filt.sharedMesh != null)
            {
                CleanUpMesh();
            }
            return;
        }

        if (filt.sharedMesh == null)
        {
            filt.sharedMesh = new Mesh();
        }

        prevNumParticles = 0;
        threadNumParts = 0;

        // CACHE Mesh data
        meshVerts = particleMesh.vertices;
        meshNorms = particleMesh.normals;
        meshTans = particleMesh.tangents;

        Color[] meshCols = particleMesh.colors;
        Vector2[] meshUVs = particleMesh.uv;
        int[] meshTris = particleMesh.triangles;



        bool hasNormals = meshNorms.Length > 0;
        bool hasTans = meshTans.Length > 0;

        // Vertex budget per particle copy; a 24-vertex mesh allows floor(65000/24) = 2708 copies.
        int maxMeshVertsAllowed = Mathf.FloorToInt(65000f / meshVerts.Length);


        // Lifetime × emission rate bounds how many particles can be alive at once; 3 seconds at 10
        // per second gives 30 slots.
        maxParticles = Mathf.Min(Mathf.CeilToInt(emit.maxEnergy * emit.maxEmission), maxMeshVertsAllowed);
        if (maxParticles == maxMeshVertsAllowed)
        {
            // set this to prevent users from exceeding the vertex count limit
            // (Keeps their animation at the cost of quality when they reach that limit)
            emit.maxEmission = Mathf.Floor(((float)maxMeshVertsAllowed - 1) / emit.maxEnergy);

            if (emit.minEmission > emit.maxEmission)
            {
                emit.minEmission = emit.maxEmission;
            }
            if (emit.minEmission > emit.maxEmission)
            {
                emit.minEmission = emit.maxEmission;
            }
        }

        // The snapshot is taken after any clamp, so Update does not treat the clamped emitter as
        // changed.
        emitMinEnergy = emit.minEnergy;
        emitMaxEnergy = emit.maxEnergy;
        emitMinEmission = emit.minEmission;
        emitMaxEmission = emit.maxEmission;


        verts = new Vector3[meshVerts.Length * maxParticles];
        Vector2[] UVs = new Vector2[particleMesh.uv.Length * maxParticles];


        cols = new Color[particleMesh.colors.Length * maxParticles];
        norms = new Vector3[meshNorms.Length * maxParticles];
        tans = new Vector4[meshTans.Length * maxParticles];


        int[] tris = new int[meshTris.Length * maxParticles];


        float minX = float.PositiveInfinity;
        float minY = float.PositiveInfinity;
        float minZ = float.PositiveInfinity;

        float maxX = float.NegativeInfinity;
        float maxY = float.NegativeInfinity;
        float maxZ = float.NegativeInfinity;

        // Find the size of the mesh
        for (int i = 0; i < meshVerts.Length; ++i)
        {
            if (meshVerts[i].x > maxX)
            {
                maxX = meshVerts[i].x;
            }
            if (meshVerts[i].x < minX)
            {
                minX = meshVerts[i].x;
            }
            if (meshVerts[i].y > maxY)
            {
                maxY = meshVerts[i].y;
            }
            if (meshVerts[i].y < minY)
            {
                minY = meshVerts[i].y;
            }
            if (meshVerts[i].z > maxZ)
            {
                maxZ = meshVerts[i].z;
            }
            if (meshVerts[i].z < minZ)
            {
                minZ = meshVerts[i].z;
            }
        }

        Vector3 meshSize = new Vector3(minX, minY, minZ) - new Vector3(maxX, maxY, maxZ);
        // The vector points from max to min, but its magnitude is still the box diagonal, so this
        // is half the diagonal.
        meshRadius = meshSize.magnitude * 0.5f;




        // Copy mesh into particles
        // generates a boatload of verts, uvs and tris
        // based on the maximum amount of particles allowed (currently without reaching the 65k vert cap)

        for (int i = 0; i < maxParticles; ++i)
        {
            // UV
            int meshUVOffset = i * meshVerts.Length;
            Array.Copy(meshUVs, 0, UVs, meshUVOffset, meshUVs.Length);

            // normals
            if (hasNormals)
            {
                Array.Copy(meshNorms, 0, norms, meshUVOffset, meshNorms.Length);
            }
            // tangents
            if (hasTans)
            {
                Array.Copy(meshTans, 0, tans, meshUVOffset, meshTans.Length);
            }

            // Colors
            int meshColOffset = (i * meshCols.Length);
            Array.Copy(meshCols, 0, cols, meshColOffset, meshCols.Length);


            // Triangles
            int vertCount = (i * meshTris.Length);
            for (int tc = 0; tc < meshTris.Length; ++tc)
            {
                // Shifts each index by the slot's vertex offset so every copy uses its own
                // vertices; index 5 in slot 2 of a 24-vertex mesh becomes 53.
                tris[tc + vertCount] = (meshTris[tc] + meshUVOffset);
            }

        }


        // Setup mesh
        threadMesh = filt.sharedMesh;
        // Clearing first and assigning vertices before triangles keeps old triangle indices from
        // pointing past a smaller vertex array.
        threadMesh.Clear();

        threadMesh.vertices = verts;
        threadMesh.uv = UVs;
        threadMesh.colors = cols;
        threadMesh.normals = norms;
        threadMesh.tangents = tans;
        threadMesh.triangles = tris;
    }


    /// <summary>
    /// Destroy is deferred and not allowed in edit mode, so the editor path uses DestroyImmediate;
    /// the reference is then cleared.
    /// </summary>
    void CleanUpMesh()
    {
        if (Application.isPlaying)
        {
            Destroy(filt.sharedMesh);
        }
        else
        {
            DestroyImmediate(filt.sharedMesh);
        }
        filt.sharedMesh = null;
    }

}
