/*
 * Rewrites per-vertex alpha on the mesh of a UI Graphic. ModifyMesh borrows a pooled list, reads
 * the mesh as a triangle vertex stream, lets Modify change it, then rebuilds the mesh from the
 * stream and returns the list to the pool. Modify works by stream index rather than vertex
 * position: indices 1 to 3 become fully opaque, 0, 4 and 5 fully transparent, and any later index
 * keeps its color. The graphic then blends alpha across each triangle between those vertices.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Solleren.UI;

namespace Solleren
{
    [AddComponentMenu("UI/Effects/Gradient Color")]
    [RequireComponent(typeof(Graphic))]
    public class uGuiImageGradientColor : BaseMeshEffect
    {
        /// <summary>
        /// カラー
        /// </summary>
        public Color GradientColor = Color.white;

        public override void ModifyMesh(VertexHelper verts)
        {
            if (!this.IsActive())
            {
                return;
            }

            // The list is released only after its vertices have been fed back into verts, so it
            // must not be used after Release.
            List<UIVertex> streams = ListPool<UIVertex>.Get();
            verts.GetUIVertexStream(streams);

            Modify(ref streams);

            verts.Clear();
            verts.AddUIVertexTriangleStream(streams);
            ListPool<UIVertex>.Release(streams);
        }

        void Modify(ref List<UIVertex> stream)
        {
            // A null or empty stream leaves the mesh as it was.
            if (!this.IsActive() || stream == null || stream.Count == 0)
            {
                return;
            }

            float maxX = 0f, maxY = 0f;
            float minX = 0f, minY = 0f;

            for (int i = 0, count = stream.Count; i < count; i++)
            {
                UIVertex uiVertex = stream[i];
                maxX = Mathf.Max(maxX, uiVertex.position.x);
                maxY = Mathf.Max(maxY, uiVertex.position.y);
                minX = Mathf.Min(minX, uiVertex.position.x);
                minY = Mathf.Min(minY, uiVertex.position.y);
            }

            UIVertex vt = stream[0];

            for (int i = 0, count = stream.Count; i < count; i++)
            {
                // グラデーションを生成
                vt = stream[i];

                // UIVertex.color is a Color32, so 255 is fully opaque and 0 fully transparent, and
                // red, green and blue are left unchanged.
                if (i == 1 || i == 2 || i == 3)
                {
                    vt.color.a = 255;
                }

                if (i == 0 || i == 4 || i == 5)
                {
                    vt.color.a = 0;
                }

                // UIVertex is a struct, so the edited copy must be written back into the list for
                // the change to take effect.
                stream[i] = vt;
            }
        }
    }
}
