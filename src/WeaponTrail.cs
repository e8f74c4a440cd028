/*
 * Builds a ribbon mesh that follows a point on this object, for a swing or motion trail. Each
 * frame, LateUpdate or ForceUpdate adds a sample to `history` with the current position, a
 * normalized width direction and a timestamp, and drops samples older than `duration`. UpdateMesh
 * then rebuilds the strip from those samples, fading alpha and UV from 1 to 0 with age. The mesh
 * lives on a separate GameObject created in Start, so Start must run before any update can draw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponTrail : MonoBehaviour
{
    public bool updateAutomaticaly = true;
    /// <summary>
    /// Only sizes the placeholder strip in GenerateMesh, which needs at least 1 because its
    /// triangle array has length (segmentNumber - 1) * 6. After that, UpdateMesh overwrites it with
    /// the sample count every frame.
    /// </summary>
    public int segmentNumber = 10;
    /// <summary>
    /// Seconds a sample stays live. Its fade falls linearly from 1 when it is new to 0 at this age.
    /// </summary>
    public float duration = 2f;
    public Material material;
    public Vector3 trailOrigin;
    public Vector3 trailDirection;
    public float trailSize;
    /// <summary>
    /// Width multiplier reached at fade 0. A new sample is trailSize wide, and it widens or narrows
    /// toward trailSize * sizeGrow as it ages.
    /// </summary>
    public float sizeGrow = 1f;
    public bool localSpace;
    public bool localDirection = true;
    /// <summary>
    /// While true, no new samples are recorded, but existing ones still age out in UpdateHistory.
    /// </summary>
    public bool stop;
    private GameObject trailGO;
    /// <summary>
    /// Samples are appended, so index 0 is always the oldest one.
    /// </summary>
    private List<PointHistory> history = new List<PointHistory>();
    private Transform _transform;

    public void SetTexture(Texture2D tex)
    {
        this.trailGO.GetComponent<Renderer>().material.mainTexture = tex;
    }

    private void OnDestroy()
    {
        UnityEngine.Object.Destroy(this.trailGO);
    }

    private void Awake()
    {
        this._transform = base.transform;
    }

    private void Start()
    {
        // In world mode the trail object sits at the origin with identity rotation, so vertex
        // coordinates are world positions. In local mode it shares this object's parent, matching
        // the localPosition samples.
        this.trailGO = new GameObject("zzTrail");
        if (this.localSpace)
        {
            this.trailGO.transform.parent = this._transform.parent;
            this.trailGO.transform.localPosition = Vector3.zero;
            this.trailGO.transform.localRotation = Quaternion.identity;
        }
        else
        {
            this.trailGO.transform.position = Vector3.zero;
            this.trailGO.transform.rotation = Quaternion.identity;
        }
        this.trailGO.transform.localScale = Vector3.one;
        this.trailGO.layer = base.gameObject.layer;
        this.trailGO.AddComponent<MeshFilter>();
        this.trailGO.AddComponent<MeshRenderer>().sharedMaterial = this.material;
        this.GenerateMesh();
    }

    public void ResetTrail()
    {
        // Clears the history and uploads an empty mesh, unless the trail object is missing or
        // deltaTime is zero.
        this.UpdateMesh(true);
    }

    private Vector3 GetDirection()
    {
        Vector3 direction = this.trailDirection;
        if (this.localSpace)
        {
            direction = this.trailDirection;
        }
        else if (this.localDirection)
        {
            // Transforming two points and subtracting them applies this transform's rotation and
            // scale to trailDirection. The other branches use trailDirection unchanged.
            Vector3 a = this._transform.TransformPoint(this.trailOrigin);
            Vector3 b = this._transform.TransformPoint(this.trailOrigin + this.trailDirection);
            direction = b - a;
        }
        direction.Normalize();
        return direction;
    }

    private void GenerateMesh()
    {
        Vector3[] vertices;
        Vector2[] uvs;
        int[] triangles;
        Color[] colors;
        // Two vertices per sample, and each consecutive pair forms a quad of two triangles. With
        // segmentNumber 10 that gives 20 vertices and 54 triangle indices.
        vertices = new Vector3[this.segmentNumber * 2];
        uvs = new Vector2[this.segmentNumber * 2];
        triangles = new int[(this.segmentNumber - 1) * 6];
        colors = new Color[this.segmentNumber * 2];
        vertices[0] = new Vector3(0f, 0f, 0f);
        vertices[1] = new Vector3(0f, 1f, 0f);
        for (int i = 1; i < this.segmentNumber; i++)
        {
            vertices[2 * i] = new Vector3(1f * i, 0f, 0f);
            vertices[2 * i + 1] = new Vector3(1f * i, 1f, 0f);
            uvs[2 * i] = new Vector2(0f, 0f);
            uvs[2 * i + 1] = new Vector2(0f, 0f);
            // Quad i uses triangles (2i-2, 2i-1, 2i) and (2i, 2i-1, 2i+1).
            triangles[(i - 1) * 6] = (2 * i - 2);
            triangles[(i - 1) * 6 + 1] = (2 * i - 1);
            triangles[(i - 1) * 6 + 2] = (2 * i);
            triangles[(i - 1) * 6 + 3] = 2 * i;
            triangles[(i - 1) * 6 + 4] = 2 * i - 1;
            triangles[(i - 1) * 6 + 5] = 2 * i + 1;
            // Alpha ramps from 0 to (n-1)/n along the placeholder strip.
            colors[2 * i] = new Color(1f, 1f, 1f, ((float) i) / ((float) this.segmentNumber));
            colors[2 * i + 1] = new Color(1f, 1f, 1f, ((float) i) / ((float) this.segmentNumber));
        }
        Mesh mesh = this.trailGO.GetComponent<MeshFilter>().mesh;
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.colors = colors;
        mesh.uv = uvs;
    }

    private void UpdateMesh(bool reset)
    {
        // Skipped while paused, when deltaTime is zero or below, so the mesh stays frozen.
        if ((this.trailGO == null) || (Time.deltaTime <= 0f))
        {
            return;
        }
        if (reset)
        {
            this.history.Clear();
        }
        this.segmentNumber = this.history.Count;
        Mesh mesh = this.trailGO.GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = new Vector3[this.segmentNumber * 2];
        Vector2[] uvs = new Vector2[this.segmentNumber * 2];
        int[] triangles;
        // With no samples, every array is empty and the mesh is cleared.
        if (this.segmentNumber > 0)
        {
            triangles = new int[(this.segmentNumber - 1) * 6];
        }
        else
        {
            triangles = new int[0];
        }
        Color[] colors = new Color[this.segmentNumber * 2];
        float time = Time.time;
        for (int i = 0; i < this.segmentNumber; i++)
        {
            PointHistory sample = this.history[i];
            // With duration 2, an age of 0.5 gives a fade of 0.75. Any sample older than duration
            // gives a negative fade.
            float fade = 1f - ((time - sample.time) / this.duration);
            // Mathf.Lerp clamps its t value, so expired samples use the full trailSize * sizeGrow
            // width.
            float size = Mathf.Lerp(this.trailSize * this.sizeGrow, this.trailSize, fade);
            // The offset keeps each quad centered on the midpoint of trailSize. With trailSize 1,
            // sizeGrow 3 and fade 0.75, size is 1.5 and offset is -0.25, so the quad spans -0.25
            // to 1.25, centered at 0.5.
            float offset = (this.trailSize - size) / 2f;
            Vector3 pt = sample.pt;
            Vector3 dir = sample.dir;
            if (this.localSpace)
            {
                vertices[2 * i] = pt + dir * offset;
                vertices[2 * i + 1] = pt + dir * (offset + size);
            }
            else
            {
                vertices[2 * i] = pt + dir * offset;
                vertices[2 * i + 1] = pt + dir * (offset + size);
            }
            uvs[2 * i] = new Vector2(0f, fade);
            uvs[2 * i + 1] = new Vector2(1f, fade);
            colors[2 * i] = new Color(1f, 1f, 1f, fade);
            colors[2 * i + 1] = new Color(1f, 1f, 1f, fade);
            if (i > 0)
            {
                triangles[(i - 1) * 6] = (2 * i) - 2;
                triangles[((i - 1) * 6) + 1] = (2 * i) - 1;
                triangles[((i - 1) * 6) + 2] = 2 * i;
                triangles[((i - 1) * 6) + 3] = 2 * i;
                triangles[((i - 1) * 6) + 4] = (2 * i) - 1;
                triangles[((i - 1) * 6) + 5] = (2 * i) + 1;
            }
        }
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.colors = colors;
        mesh.uv = uvs;
        // Bounds must follow the rewritten vertices, or the renderer may cull the trail
        // incorrectly.
        mesh.RecalculateBounds();
    }

    private void UpdateHistory()
    {
        float time = Time.time;
        if (!this.stop)
        {
            PointHistory item = new PointHistory();
            if (this.localSpace)
            {
                item.pt = this._transform.localPosition + this.trailOrigin;
            }
            else if (this.localDirection)
            {
                item.pt = this._transform.TransformPoint(this.trailOrigin);
            }
            else
            {
                item.pt = this._transform.position + this.trailOrigin;
            }
            item.dir = this.GetDirection();
            item.time = time;
            this.history.Add(item);
        }
        // Finds the oldest sample that is still live. Since samples are in time order, every
        // sample before it has expired.
        int firstLive = -1;
        for (int i = 0; i < this.history.Count; i++)
        {
            PointHistory sample = this.history[i];
            if ((time - sample.time) <= this.duration)
            {
                firstLive = i;
                break;
            }
        }
        if (firstLive > 1)
        {
            // Keeps one expired sample ahead of the first live one so the strip reaches zero fade.
            // Ages 2.5, 2.2, 1.8 with duration 2 give firstLive 2, dropping only the 2.5 sample.
            // When no sample is live, firstLive stays -1 and nothing is removed.
            this.history.RemoveRange(0, firstLive - 1);
        }
    }

    public void SetEnabled(bool en)
    {
        // Turning the trail on discards old samples, so the new trail does not connect to where
        // the previous one ended.
        this.stop = !en;
        if (en)
        {
            this.history.Clear();
        }
    }

    /// <summary>
    /// Runs after all Update calls, so each sample reflects this frame's final transform.
    /// </summary>
    private void LateUpdate()
    {
        if (this.updateAutomaticaly)
        {
            this.UpdateHistory();
            this.UpdateMesh(false);
        }
    }

    public void ForceUpdate()
    {
        // Manual alternative to LateUpdate, for when updateAutomaticaly is false. It does nothing
        // while the GameObject is inactive.
        if (base.gameObject.active)
        {
            this.UpdateHistory();
            this.UpdateMesh(false);
        }
    }

    [Serializable]
    private class PointHistory
    {
        public Vector3 pt = Vector3.zero;
        /// <summary>
        /// Only a default; UpdateHistory always overwrites it with GetDirection.
        /// </summary>
        public Vector3 dir = Vector3.up;
        public float time;
    }
}
