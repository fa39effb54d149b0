/*
 * Helper functions the scene builders share. Each one either creates a GameObject or adds a
 * component and sets the fields a scene needs, then returns the result so calls can be nested, as
 * in Inactive(Obj(...)). Obj is the base the others build on. Voxels builds a PicaVoxel frame and
 * volume, Label and Bar make UI elements with RectTransforms, Set writes fields by reflection, and
 * Shell combines Obj, Engine.Prefab, Body and Box.
 */
using System.Linq;
using System.Reflection;
using PicaVoxel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the scene and prefab files would hold, written as code: objects, components with their
/// inspector values, and blank placeholder art.
/// </summary>
public static class Build
{
    /// <summary>
    /// The parent is set with worldPositionStays false before localPosition, so x, y and z are
    /// relative to the parent, or world coordinates when parent is null. Tag and layer are set only
    /// when given, and the layer is looked up by name.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f, string tag = null, string layer = null)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, z);
        if (tag != null) g.tag = tag;
        if (layer != null) g.layer = LayerMask.NameToLayer(layer);
        return g;
    }

    /// <summary>
    /// Returns the same object so it can be used inline, for example on a canvas that menu code
    /// shows later.
    /// </summary>
    public static GameObject Inactive(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// The size is in the object's local units. trigger defaults to false, which gives a solid
    /// collider.
    /// </summary>
    public static BoxCollider Box(GameObject g, float sx, float sy, float sz, bool trigger = false)
    {
        BoxCollider b = g.AddComponent<BoxCollider>();
        b.size = new Vector3(sx, sy, sz);
        b.isTrigger = trigger;
        return b;
    }

    public static Rigidbody Body(GameObject g, float mass)
    {
        Rigidbody rb = g.AddComponent<Rigidbody>();
        rb.mass = mass;
        return rb;
    }

    // A volume full of active voxels, with its frame on the same object.
    public static Volume Voxels(Transform parent, string name, int x, int y, int z, float voxelSize, float px = 0f, float py = 0f, float pz = 0f)
    {
        GameObject g = Obj(name, parent, px, py, pz);
        Frame f = g.AddComponent<Frame>();
        f.XSize = x; f.YSize = y; f.ZSize = z;
        // The voxel array holds x*y*z entries, all active and white with Value 128. A 20 × 10 × 40
        // vehicle body gives 8000 voxels.
        f.Voxels = Enumerable.Repeat(new Voxel { State = VoxelState.Active, Color = Color.white, Value = 128 }, x * y * z).ToArray();
        Volume v = g.AddComponent<Volume>();
        // Voxel size scales the grid into world units: 20 × 10 × 40 voxels at 0.1 make a 2 × 1 × 4
        // volume. The volume's only frame is the one built above.
        v.VoxelSize = voxelSize;
        v.Frames = new[] { f };
        return v;
    }

    public static Text Label(Transform parent, string name, string text = "")
    {
        // The object is created with a RectTransform before Text is added, and is parented with
        // worldPositionStays false so its layout stays local.
        Text t = new GameObject(name, typeof(RectTransform)).AddComponent<Text>();
        t.transform.SetParent(parent, false);
        t.text = text;
        return t;
    }

    /// <summary>
    /// The slider's range runs up to max and starts at value; PlayerHP bars use 1, 1 and the aim
    /// slider 1, 0.
    /// </summary>
    public static Slider Bar(Transform parent, string name, float max, float value)
    {
        Slider s = new GameObject(name, typeof(RectTransform)).AddComponent<Slider>();
        s.transform.SetParent(parent, false);
        s.maxValue = max;
        s.value = value;
        return s;
    }

    public static AudioClip Clip(string name) { return new AudioClip(name, 1f); }

    // A [SerializeField] private value, as the inspector sets it.
    public static void Set(object component, string field, object value)
    {
        // Instance fields are searched whether public or not. If the name isn't found, GetField
        // returns null and SetValue then throws NullReferenceException.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }

    public static GameObject Shell(string name, float size)
    {
        // The prefab is made from a bare object first; the Rigidbody (mass 5) and cube collider of
        // side size are then added to the returned object, whose Rigidbody callers read.
        GameObject shell = Engine.Prefab(Obj(name));
        Body(shell, 5f);
        Box(shell, size, size, size);
        return shell;
    }
}
