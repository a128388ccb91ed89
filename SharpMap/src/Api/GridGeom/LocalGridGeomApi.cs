/*
 * Runs the native cell search on a mesh and writes the faces it finds back into the same
 * DisposableMeshGeometry. The input is turned into native structs, and the output face centres and
 * face nodes are copied into managed arrays. The object's face fields are then replaced, and the
 * native output is passed to the destructor.
 */
namespace SharpMap.Api.GridGeom
{
    public class LocalGridGeomApi : IGridGeomApi
    {
        public DisposableMeshGeometry CreateCells(DisposableMeshGeometry disposableMeshGeometry)
        {
            MeshGeometryDimensions meshOutDim;
            MeshGeometry meshOut;
            int error;

            meshOutDim = new MeshGeometryDimensions();
            meshOut = new MeshGeometry();
            error = 0;
            var meshInDim = disposableMeshGeometry.CreateMeshDimensions();
            var meshIn = disposableMeshGeometry.CreateMeshGeometry();
            GridGeomDll.ggeo_find_cells_dll(ref meshInDim, ref meshIn, ref meshOutDim, ref meshOut, ref error);

            var faceX = meshOut.facex.CreateValueArray<double>(meshOutDim.numface);
            var faceY = meshOut.facey.CreateValueArray<double>(meshOutDim.numface);
            // Face nodes arrive as one block of numface rows, each maxnumfacenodes wide.
            var faceNodes = meshOut.face_nodes.CreateValueArray<int>(meshOutDim.maxnumfacenodes * meshOutDim.numface);

            // Memory is unpinned before the arrays are swapped, because any existing pins refer to
            // the old arrays.
            if (disposableMeshGeometry.IsMemoryPinned)
            {
                disposableMeshGeometry.UnPinMemory();
            }
            disposableMeshGeometry.faceNodes = faceNodes;
            disposableMeshGeometry.faceX = faceX;
            disposableMeshGeometry.faceY = faceY;
            disposableMeshGeometry.numberOfFaces = faceX.Length;
            disposableMeshGeometry.maxNumberOfFaceNodes = meshOutDim.maxnumfacenodes;

            GridGeomDll.ggeo_meshgeom_destructor_dll(ref meshOutDim, ref meshOut);
            return disposableMeshGeometry;
        }
    }
}
