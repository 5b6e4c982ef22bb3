/*
 * Builds a mesh of a brep coloured by height above a plane. The brep is copied and moved into the
 * plane's frame so that heights become Z values. It is then meshed coarsely and joined into one
 * mesh, each vertex is coloured from its depth below the top, and the mesh is moved back by the
 * reverse change of basis.
 */
using Rhino.Geometry;

/// <summary>
/// Mesh of a brep coloured by its height above the given plane.
/// </summary>
internal class ContourMesh : ZenviNia.Structure.StructObj
{
    internal Brep brep;
    internal Plane plane;
    internal Mesh mesh = new Mesh();
    public ContourMesh()
    {
    }
    internal ContourMesh(Brep source, Plane plane)
    {
        this.plane = plane;
        // The copy keeps the caller's brep from being transformed.
        brep = source.DuplicateBrep();
        brep.Transform(Transform.ChangeBasis(Plane.WorldXY, plane));
        Mesh[] meshes = Mesh.CreateFromBrep(brep, MeshingParameters.Coarse);
        BoundingBox bbox = brep.GetBoundingBox(false);
        double top = bbox.Max.Z;
        double range = top - bbox.Min.Z;
        if (meshes != null)
        {
            for (int i = 0; i < meshes.Length; i++)
                mesh.Append(meshes[i]);
            for (int i = 0; i < mesh.Vertices.Count; i++)
                mesh.VertexColors.Add(ZenviNia.ggBasic.contourColour((top - mesh.Vertices[i].Z) / range));
        }
        mesh.Transform(Transform.ChangeBasis(plane, Plane.WorldXY));
    }
}
