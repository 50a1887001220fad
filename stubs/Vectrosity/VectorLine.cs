// Stand-in for Vectrosity (line drawing): a VectorLine keeps its points, look and GameObject, and the vector camera renders into its texture; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Vectrosity
{
    public enum LineType { Continuous }

    public enum Joins { None, Fill }

    public class VectorLine
    {
        static Camera vectorCam;

        Vector2[] points2;
        Color color;
        Material material;
        float lineWidth;
        LineType lineType;
        Joins joins;
        public int depth;
        public GameObject vectorObject;

        public VectorLine(string name, Vector2[] points, Color color, Material material, float width, LineType lineType, Joins joins = Joins.None)
        {
            points2 = points;
            this.color = color;
            this.material = material;
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
            vectorObject = new GameObject("Vector " + name);
        }

        public int layer
        {
            get { return vectorObject.layer; }
            set { vectorObject.layer = value; }
        }

        public void Draw() { }

        public void Resize(Vector2[] points) { points2 = points; }

        // Lays the points around the circle, the last one closing it.
        public void MakeCircle(Vector2 origin, float radius)
        {
            int segments = Math.Max(points2.Length - 1, 1);
            for (int i = 0; i < points2.Length; i++)
            {
                float angle = 2f * Mathf.PI * i / segments;
                points2[i] = new Vector2(origin.x + Mathf.Cos(angle) * radius, origin.y + Mathf.Sin(angle) * radius);
            }
        }

        public static void Destroy(ref VectorLine line)
        {
            if (line != null) Object.Destroy(line.vectorObject);
            line = null;
        }

        public static void Destroy(List<VectorLine> lines)
        {
            foreach (var line in lines)
                if (line != null) Object.Destroy(line.vectorObject);
        }

        // The camera that renders vector lines into the texture, cleared to the colour; a null texture renders to the screen again.
        public static Camera SetCameraRenderTexture(RenderTexture texture, Color color = default(Color), bool orthographic = true)
        {
            if (vectorCam == null)
            {
                var go = new GameObject("VectorCam");
                Object.DontDestroyOnLoad(go);
                vectorCam = go.AddComponent<Camera>();
            }
            vectorCam.targetTexture = texture;
            vectorCam.backgroundColor = color;
            vectorCam.clearFlags = CameraClearFlags.SolidColor;
            vectorCam.orthographic = orthographic;
            return vectorCam;
        }
    }
}
