// Stand-in for Grid Framework (grids for snapping and alignment): GFGrid, a rectangular grid of
// `spacing` cells placed by its transform, and GFPolarGrid, a polar grid of rings and sectors;
// conversions between world and grid coordinates and the alignments the scripts call.
using UnityEngine;

namespace GridFramework
{
    public enum GridPlane
    {
        YZ,
        XZ,
        XY,
    }
}

// A rectangular grid: grid point (i, j, k) lies at the grid's position + rotation * (i, j, k) * spacing.
public class GFGrid : MonoBehaviour
{
    public Vector3 spacing = Vector3.one;
    public Vector3 size = new Vector3(5, 5, 5);

    public Vector3 WorldToGrid(Vector3 worldPoint)
    {
        Vector3 local = Quaternion.Inverse(transform.rotation) * (worldPoint - transform.position);
        return new Vector3(local.x / spacing.x, local.y / spacing.y, local.z / spacing.z);
    }

    public virtual Vector3 GridToWorld(Vector3 gridPoint)
    {
        Vector3 local = new Vector3(gridPoint.x * spacing.x, gridPoint.y * spacing.y, gridPoint.z * spacing.z);
        return transform.position + transform.rotation * local;
    }

    // Aligns a point for an object of the given size: along an axis where the object spans an even
    // number of cells it sits on a grid line, where odd, in the middle of a cell.
    public Vector3 AlignVector3(Vector3 pos, Vector3 scale)
    {
        Vector3 g = WorldToGrid(pos);
        return GridToWorld(new Vector3(
            AlignAxis(g.x, scale.x / spacing.x),
            AlignAxis(g.y, scale.y / spacing.y),
            AlignAxis(g.z, scale.z / spacing.z)));
    }

    private static float AlignAxis(float g, float cells)
    {
        int n = Mathf.Max(1, Mathf.RoundToInt(cells));
        return n % 2 == 0 ? Mathf.Round(g) : Mathf.Floor(g) + 0.5f;
    }

    // Moves the transform onto the grid by its size (lossyScale) and, if rotate, turns it to the grid.
    public void AlignTransform(Transform theTransform, bool rotate = true)
    {
        theTransform.position = AlignVector3(theTransform.position, theTransform.lossyScale);
        if (rotate)
        {
            theTransform.rotation = transform.rotation;
        }
    }
}

// A polar grid in its gridPlane: rings `radius` apart, `sectors` equal sectors, each drawn with
// `smoothness` segments. Grid coordinates are (ring, sector, layer) in XY, (ring, layer, sector) in
// XZ and (layer, sector, ring) in YZ; a layer is one unit along the plane's normal.
public class GFPolarGrid : GFGrid
{
    public float radius = 1f;
    public int sectors = 8;
    public int smoothness = 5;
    public GridFramework.GridPlane gridPlane = GridFramework.GridPlane.XY;

    // Axis indices of (ring, sector, layer) in grid coordinates, and of (cos, sin, normal) in local space.
    private int[] GridAxes()
    {
        if (gridPlane == GridFramework.GridPlane.XY) return new[] { 0, 1, 2 };
        if (gridPlane == GridFramework.GridPlane.XZ) return new[] { 0, 2, 1 };
        return new[] { 2, 1, 0 };
    }

    private int[] LocalAxes()
    {
        if (gridPlane == GridFramework.GridPlane.XY) return new[] { 0, 1, 2 };
        if (gridPlane == GridFramework.GridPlane.XZ) return new[] { 0, 2, 1 };
        return new[] { 1, 2, 0 };
    }

    public override Vector3 GridToWorld(Vector3 gridPoint)
    {
        int[] g = GridAxes();
        float r = gridPoint[g[0]] * radius;
        float angle = gridPoint[g[1]] * (360f / sectors) * Mathf.Deg2Rad;
        int[] l = LocalAxes();
        Vector3 local = Vector3.zero;
        local[l[0]] = r * Mathf.Cos(angle);
        local[l[1]] = r * Mathf.Sin(angle);
        local[l[2]] = gridPoint[g[2]];
        return transform.position + transform.rotation * local;
    }
}
