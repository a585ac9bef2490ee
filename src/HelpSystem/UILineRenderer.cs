/*
 * A UI Graphic that draws a polyline as a chain of segments. For each pair of neighbouring points
 * it adds a ring of segmentsPerCircle vertices around both ends and links the two rings with
 * triangles. Width and colour come from the fraction of total length travelled, from
 * startThickness and the gradient's start at the first point to endThickness and its end at the
 * last. SetPoints and AddPoint mark the vertices dirty, and Unity then calls OnPopulateMesh to
 * rebuild the whole mesh.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace HelpSystem
{
    /// <summary>
    /// 残像を表示させるクラス
    /// </summary>
    [RequireComponent(typeof(CanvasRenderer))] // Require Componentの属性を使って必要なコンポーネントを自動で追加
    public class UILineRenderer : Graphic
    {
        // 残像の始点と終点の太さ
        public float startThickness = 2f;
        /// <summary>
        /// The thickness values are full widths; each ring's radius is half the interpolated value.
        /// </summary>
        public float endThickness = 2f;
        /// <summary>
        /// Each segment adds 2 × segmentsPerCircle vertices and as many triangles, and no vertices
        /// are shared. With 10 and 100 points, 99 segments give 1980 vertices.
        /// </summary>
        public int segmentsPerCircle = 10; // 円を構成する頂点数
        // 始点から終点までのグラデーションの色合いを決定
        public List<Vector2> points;
        /// <summary>
        /// Sampled at 0 for the first point and 1 for the last, by length, not by point index.
        /// </summary>
        public Gradient gradient;

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear(); // 既存のメッシュをクリアしておく

            //////////////////////////////////////////////////////////////////////////////
            // 描画するのに必要な要素があるか否か
            if (this.points == null || this.points.Count < 2)
            {
                return;
            }

            //////////////////////////////////////////////////////////////////////////////
            // 全体の長さ計算
            float totalLength = 0;
            for (int i = 0; i < this.points.Count - 1; i++)
            {
                totalLength += Vector2.Distance(this.points[i], this.points[i + 1]);
            }

            //////////////////////////////////////////////////////////////////////////////
            // 長さが0ならば
            if (totalLength == 0)
            {
                // When every point coincides, the total length is 0; returning here avoids
                // dividing by zero below.
                return;
            }
            
            float accumulatedLength = 0;

            //////////////////////////////////////////////////////////////////////////////
            // ラインの描画
            for (int i = 0; i < this.points.Count - 1; i++)
            {
                //////////////////////////////////////////////////////////////////////////////
                // ポイント同士の距離を計算
                Vector2 start = this.points[i];
                Vector2 end = this.points[i + 1];
                // i番目とi+1番目の点の距離
                float length = Vector2.Distance(start, end);

                //////////////////////////////////////////////////////////////////////////////
                // グラデーションを構成
                // 終点と始点のグラデーション構成
                float startPercent = accumulatedLength / totalLength;
                // With segment lengths 3 and 1 (total 4), the first segment spans 0 to 0.75 and
                // the second spans 0.75 to 1.
                float endPercent = (accumulatedLength + length) / totalLength;

                //////////////////////////////////////////////////////////////////////////////
                // 始点と終点の円を構成するための演算
                float startLerp = Mathf.Lerp(this.startThickness, this.endThickness, startPercent);
                // With a start thickness of 4 and an end thickness of 2, the width at 0.75 is 2.5,
                // giving a ring radius of 1.25.
                float endLerp = Mathf.Lerp(this.startThickness, this.endThickness, endPercent);

                //////////////////////////////////////////////////////////////////////////////
                // 始点と終点の円の頂点を追加
                AddCircleVertices(vh, start, startLerp / 2f, this.gradient.Evaluate(startPercent));
                // After these two calls, the last 2 × segmentsPerCircle vertices are the start
                // ring followed by the end ring, which the offset below relies on. Where segments
                // meet, the end ring of one and the start ring of the next are two separate
                // copies.
                AddCircleVertices(vh, end, endLerp / 2f, this.gradient.Evaluate(endPercent));

                //////////////////////////////////////////////////////////////////////////////
                // どの部分が円の部分かを表すオフセット
                int offset = vh.currentVertCount - (this.segmentsPerCircle * 2);

                //////////////////////////////////////////////////////////////////////////////
                // 2つの円の頂点を三角形でつなぐ
                for (int j = 0; j < this.segmentsPerCircle; j++)
                {
                    // Wraps the last ring vertex back to 0, closing the ring; with 10 per ring, j
                    // = 9 pairs with 0.
                    int nextJ = (j + 1) % this.segmentsPerCircle;
                    int startIndex = offset + j;
                    int nextIndex = offset + nextJ;
                    // The end ring's vertices sit segmentsPerCircle places after the start ring's.
                    int startIndexOffset = offset + this.segmentsPerCircle + j;
                    int nextIndexOffset = offset + this.segmentsPerCircle + nextJ;

                    // The two triangles form one quad between ring vertices j and j+1 of the start
                    // and end rings.
                    vh.AddTriangle(startIndex, startIndexOffset, nextIndex);
                    vh.AddTriangle(nextIndex, startIndexOffset, nextIndexOffset);
                }

                // Added only after the segment is drawn, so the next segment's start fraction
                // equals this one's end fraction.
                accumulatedLength += length;
            }
        }

        /// <summary>
        /// 円を構成するための処理
        /// </summary>
        /// <param name="vh"></param>
        /// <param name="center"></param>
        /// <param name="radius"></param>
        /// <param name="color"></param>
        private void AddCircleVertices(VertexHelper vh, Vector2 center, float radius, Color color)
        {
            // 頂点ごとの角度
            float angleStep = 360f / segmentsPerCircle;

            for (int i = 0; i < segmentsPerCircle; i++)
            {
                // The angle step is 360 / segmentsPerCircle degrees, 36° for 10, converted to
                // radians for Cos and Sin.
                float angle = Mathf.Deg2Rad * (i * angleStep);
                Vector2 position = center + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius;
                AddVertex(vh, position, color);
            }
        }

        /// <summary>
        /// 頂点を発生させる処理
        /// </summary>
        /// <param name="vh"></param>
        /// <param name="position"></param>
        /// <param name="color"></param>
        private void AddVertex(VertexHelper vh, Vector2 position, Color color)
        {
            // Only colour and position are set, so the Graphic's own colour property is not
            // applied to the line.
            UIVertex vertex = UIVertex.simpleVert;
            vertex.color = color;
            vertex.position = position;
            vh.AddVert(vertex);
        }

        public void SetPoints(List<Vector2> newPoints)
        {
            // Keeps the caller's list rather than a copy, so later edits to it show up after the
            // next SetVerticesDirty.
            this.points = newPoints;
            this.SetVerticesDirty(); // 頂点バッファを更新する処理
        }

        // 与えられた点を追加して、線を描くためのポイントを追加
        public void AddPoint(Vector2 screenPoint)
        {
            // スクリーン座標をキャンバスの座標系に対応させる変数
            Vector2 localPoint;
            // Passing null as the camera matches a Screen Space - Overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, null, out localPoint);

            if (this.points == null)
            {
                this.points = new List<Vector2>();
            }
            // If the list came from SetPoints, this appends to the caller's own list.
            this.points.Add(localPoint);
            SetVerticesDirty(); // 頂点情報を更新する
        }
    }
} // HelpSystem
