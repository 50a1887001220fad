using System;

namespace Core {
    // 배틀 월드의 논리 좌표 / 방향 벡터.
    public struct Vec2 {
        public float x;
        public float y;

        public Vec2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vec2 Zero { get { return new Vec2(0, 0); } }

        public static Vec2 operator +(Vec2 a, Vec2 b) { return new Vec2(a.x + b.x, a.y + b.y); }
        public static Vec2 operator -(Vec2 a, Vec2 b) { return new Vec2(a.x - b.x, a.y - b.y); }
        public static Vec2 operator +(Vec2 a, float v) { return new Vec2(a.x + v, a.y + v); }
        public static Vec2 operator *(Vec2 a, float v) { return new Vec2(a.x * v, a.y * v); }

        public float getLength() {
            return (float)Math.Sqrt(x * x + y * y);
        }

        public float getDist(Vec2 other) {
            return (this - other).getLength();
        }

        // 길이 1 로 만든다. 길이가 0 이면 그대로 둔다.
        public void normalize() {
            float len = getLength();
            if (len > 0) {
                x /= len;
                y /= len;
            }
        }

        // degree 만큼 반시계 방향으로 회전.
        public void rotate(float degree) {
            double rad = degree * Math.PI / 180.0;
            float cos = (float)Math.Cos(rad);
            float sin = (float)Math.Sin(rad);
            float nx = x * cos - y * sin;
            y = x * sin + y * cos;
            x = nx;
        }

        public bool HasNaN() {
            return float.IsNaN(x) || float.IsNaN(y);
        }
    }
}
