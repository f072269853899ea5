/*
 * Fills an IMesh with flat rectangles in the XY plane that hang below the origin, with y running
 * from minus the height up to 0. InitializeMesh builds one quad that shows a whole texture.
 * InitializeClippedMesh builds a quad the size of a clip rectangle whose UVs select that region of
 * a width by height texture. InitializeComplexMesh builds the same rectangle as a 10 by 10 grid of
 * quads. Each method sets vertices, UVs and triangles, then recalculates bounds and normals.
 */
using UnityEngine;
using Imagine.Interface.Primitives;
using Imagine.Interface.Framework;
using Rect = UnityEngine.Rect;

namespace Uniject
{
    public static class MeshExtensions
    {
        public static void InitializeMesh(this IMesh mesh, int width, int height)
        {
            Vector3[] vertices = new Vector3[4];
            Vector2[] uv = new Vector2[4];
            int[] triangles = new int[6];

            int vector3Index = 0;

            // Vertices come out as bottom-left (0,-height), bottom-right (width,-height), top-left
            // (0,0) and top-right (width,0), with UVs (0,0), (1,0), (0,1) and (1,1), so the
            // texture maps once over the quad.
            for (float i = 0; i < 2; i++)
            {
                for (float j = 0; j < 2; j++)
                {
                    vertices[vector3Index] = new Vector3((j * width), (i * height) - height, 0);
                    uv[vector3Index++] = new Vector2(j, i);
                }
            }

            vector3Index = 0;
            // Both loops run once with i = j = 0, giving triangles 0,2,1 and 2,3,1, which split
            // the quad along the diagonal from vertex 2 to vertex 1.
            for (int i = 0; i < 1; i++)
            {
                for (int j = 0; j < 1; j++)
                {
                    triangles[vector3Index] = (i * 2) + j;
                    triangles[vector3Index + 1] = ((i + 1) * 2) + j;
                    triangles[vector3Index + 2] = (i * 2) + j + 1;
                    triangles[vector3Index + 3] = ((i + 1) * 2) + j;
                    triangles[vector3Index + 4] = ((i + 1) * 2) + j + 1;
                    triangles[vector3Index + 5] = (i * 2) + j + 1;

                    vector3Index += 6;
                }
            }

            // All three arrays are assigned before the recalculation calls, which work from the
            // geometry just set.
            mesh.Vertices = vertices;
            mesh.UV = uv;
            mesh.Triangles = triangles;

            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
        }

        public static void InitializeClippedMesh(this IMesh mesh, int width, int height, Rect clipRect)
        {
            Vector3[] vertices = new Vector3[4];
            Vector2[] uv = new Vector2[4];
            int[] triangles = new int[6];

            int vector3Index = 0;

            for (float i = 0; i < 2; i++)
            {
                for (float j = 0; j < 2; j++)
                {
                    // Only the clip size is used here, not its position: clip (10,20,30,40) gives
                    // corners from (0,-40) to (30,0).
                    vertices[vector3Index++] = new Vector3(j * clipRect.width, (i * clipRect.height) - clipRect.height, 0);
                }
            }

            // Converts the clip from pixels to 0–1 texture space: a 100x200 texture with clip
            // (10,20,30,40) gives (0.1,0.1,0.3,0.2), so uv[0] is (0.1,0.1) and uv[3] is (0.4,0.3).
            // A zero width or height yields non-finite UVs, since this is float division.
            Rect uvClipRect = new Rect(clipRect.x / width, clipRect.y / height, clipRect.width / width, clipRect.height / height);

            // The UV order matches the vertex order above: bottom-left, bottom-right, top-left,
            // top-right.
            uv[0] = new Vector2(uvClipRect.x, uvClipRect.y);
            uv[1] = new Vector2(uvClipRect.xMax, uvClipRect.y);
            uv[2] = new Vector2(uvClipRect.x, uvClipRect.yMax);
            uv[3] = new Vector2(uvClipRect.xMax, uvClipRect.yMax);

            vector3Index = 0;
            for (int i = 0; i < 1; i++)
            {
                for (int j = 0; j < 1; j++)
                {
                    triangles[vector3Index] = (i * 2) + j;
                    triangles[vector3Index + 1] = ((i + 1) * 2) + j;
                    triangles[vector3Index + 2] = (i * 2) + j + 1;
                    triangles[vector3Index + 3] = ((i + 1) * 2) + j;
                    triangles[vector3Index + 4] = ((i + 1) * 2) + j + 1;
                    triangles[vector3Index + 5] = (i * 2) + j + 1;

                    vector3Index += 6;
                }
            }

            mesh.Vertices = vertices;
            mesh.UV = uv;
            mesh.Triangles = triangles;

            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
        }

		public static void InitializeComplexMesh(this IMesh mesh, int width, int height)
		{
			// 11 by 11 vertices frame a 10 by 10 grid; 100 quads at 6 indices each fill 600
			// entries.
			Vector3[] vertices = new Vector3[11 * 11];
			Vector2[] uv = new Vector2[11 * 11];
			int[] triangles = new int[10 * 10 * 6];

			int vector3Index = 0;

			// Scaling by 10 makes the integer loop step equal to width, and dividing by 10.0f
			// brings it back: width 50 gives i = 0, 50, …, 500 and x = 0, 5, …, 50.
			int totalWidth = width * 10;
			int totalHeight = height * 10;

            // A zero size would make the loop step 0 and the loops never end, so only positive
            // sizes build a grid; otherwise the mesh gets empty arrays.
            if (width > 0 && height > 0) {
                // The outer loop walks x and the inner walks y, so index = column*11 + row: index
                // 1 is (0,-height/10) and index 11 is (width/10,0). The UV v = (height + y)/height
                // maps y = 0 to 1 and y = -height to 0.
                for (int i = 0; i <= totalWidth; i += totalWidth / 10)
                {
                    for (int j = 0; j <= totalHeight; j += totalHeight / 10)
                    {
                        float x = i / 10.0f;
                        float y = j / 10.0f;

                        Vector3 vert = new Vector3(x, y * -1, 0);
                        vertices[vector3Index] = vert;

                        float u = vert.x / width;
                        float v = (height + vert.y) / height;

                        uv[vector3Index] = new Vector2(u, v);

                        vector3Index++;
                    }
                }

                vector3Index = 0;
                // Each pass builds a quad from i, i+1 (one row down in the same column) and k =
                // i+11, k+1 (next column), as triangles (i,k,i+1) and (k,k+1,i+1).
                for (int i = 0, k = 11; i < 121 && k < 121; i++, k++)
                {
                    int a = i;
                    int b = k;
                    int c = i + 1;
                    int d = k;
                    int e = k + 1;
                    int f = i + 1;

                    triangles[vector3Index] = a;
                    triangles[vector3Index + 1] = b;
                    triangles[vector3Index + 2] = c;
                    triangles[vector3Index + 3] = d;
                    triangles[vector3Index + 4] = e;
                    triangles[vector3Index + 5] = f;

                    vector3Index += 6;

                    // The skip fires at i = 9, 20, 31, …, so a column's bottom vertex never starts
                    // a quad; the loop stops when k reaches 121, after exactly 100 quads.
                    if (((i + 2) % 11) == 0) { i++; k++; }
                }
            }
            else {
                vertices = new Vector3[0];
                uv = new Vector2[0];
                triangles = new int[0];
            }

			mesh.Vertices = vertices;
			mesh.UV = uv;
			mesh.Triangles = triangles;

			mesh.RecalculateBounds();
			mesh.RecalculateNormals();
		}
	}
}
