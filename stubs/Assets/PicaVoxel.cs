// Stand-in for the PicaVoxel voxel asset, as this game uses it: a volume's voxel grid, its current
// frame, world-to-grid lookups, rebuild, and an exploder that strips voxels and reports the count.
// Meshing is a renderer's work and is kept plain.
using System.Linq;
using UnityEngine;

namespace PicaVoxel
{
    public struct Voxel
    {
        public VoxelState State;
        public Color32 Color;
        public byte Value;
        public bool Active { get { return State == VoxelState.Active; } }
    }

    // One frame of a volume: its grid of XSize × YSize × ZSize voxels, x fastest.
    public class Frame : MonoBehaviour
    {
        public int XSize, YSize, ZSize;
        public Voxel[] Voxels;

        public int CountVoxels() { return Voxels.Count(v => v.Active); }
        // The meshes are built from Voxels by the renderer; there is no mesh to build here.
        public void CreateChunks() { }
        public void UpdateChunks(bool immediate) { }
    }

    // The grid is centred on the volume's transform; each voxel is VoxelSize wide.
    public class Volume : MonoBehaviour
    {
        public float VoxelSize = 0.1f;
        public Frame[] Frames;
        public int CurrentFrame;
        Voxel[] startVoxels;

        void Awake() { startVoxels = (Voxel[])GetCurrentFrame().Voxels.Clone(); }

        public Frame GetCurrentFrame() { return Frames[CurrentFrame]; }

        public void Rebuild()
        {
            Frame f = GetCurrentFrame();
            f.Voxels = (Voxel[])startVoxels.Clone();
            f.CreateChunks();
        }

        int Index(Vector3 worldPosition)
        {
            Frame f = GetCurrentFrame();
            Vector3 p = transform.InverseTransformPoint(worldPosition) / VoxelSize;
            int x = Mathf.FloorToInt(p.x + f.XSize / 2f), y = Mathf.FloorToInt(p.y + f.YSize / 2f), z = Mathf.FloorToInt(p.z + f.ZSize / 2f);
            if (x < 0 || y < 0 || z < 0 || x >= f.XSize || y >= f.YSize || z >= f.ZSize) return -1;
            return x + f.XSize * (y + f.YSize * z);
        }

        internal Vector3 VoxelPosition(int index)
        {
            Frame f = GetCurrentFrame();
            int x = index % f.XSize, y = index / f.XSize % f.YSize, z = index / (f.XSize * f.YSize);
            return transform.TransformPoint(new Vector3(x + 0.5f - f.XSize / 2f, y + 0.5f - f.YSize / 2f, z + 0.5f - f.ZSize / 2f) * VoxelSize);
        }

        public Voxel? GetVoxelAtWorldPosition(Vector3 worldPosition)
        {
            int i = Index(worldPosition);
            return i < 0 ? (Voxel?)null : GetCurrentFrame().Voxels[i];
        }

        public Voxel? SetVoxelAtWorldPosition(Vector3 worldPosition, Voxel voxel)
        {
            int i = Index(worldPosition);
            if (i < 0) return null;
            GetCurrentFrame().Voxels[i] = voxel;
            return voxel;
        }

        public Voxel? SetVoxelStateAtWorldPosition(Vector3 worldPosition, VoxelState state)
        {
            int i = Index(worldPosition);
            if (i < 0) return null;
            GetCurrentFrame().Voxels[i].State = state;
            return GetCurrentFrame().Voxels[i];
        }
    }

    public class Exploder : MonoBehaviour
    {
        public enum ExplodeTargets { All, AllButSelf, SelfOnly }
        public float ExplosionRadius = 2f;
        public ExplodeTargets ExplodeTarget = ExplodeTargets.All;

        // Deactivates the active voxels within the radius in the targeted volumes, then hands each
        // volume's count to the owning damage manager and to the volume's enemy part.
        public void Explode(Vector3 particleVelocity)
        {
            Vector3 centre = transform.position;
            foreach (Volume v in FindObjectsOfType<Volume>())
            {
                bool self = v.transform.root == transform.root;
                if ((ExplodeTarget == ExplodeTargets.SelfOnly && !self) || (ExplodeTarget == ExplodeTargets.AllButSelf && self)) continue;
                Frame f = v.GetCurrentFrame();
                int count = 0;
                for (int i = 0; i < f.Voxels.Length; i++)
                    if (f.Voxels[i].Active && (v.VoxelPosition(i) - centre).sqrMagnitude <= ExplosionRadius * ExplosionRadius)
                    {
                        f.Voxels[i].State = VoxelState.Inactive;
                        count++;
                    }
                if (count == 0) continue;
                f.UpdateChunks(true);
                VoxelDamageManager owner = GetComponentInParent<VoxelDamageManager>();
                if (owner != null) owner.UpdateChunks(count, v.gameObject);
                EnemyVoxelPart part = v.GetComponent<EnemyVoxelPart>();
                if (part != null && part.isActiveAndEnabled) part.UpdateDamage(count);
            }
        }
    }
}
