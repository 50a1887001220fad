/*
 * Produces normally distributed floats from a seeded MersenneTwister using the polar rejection
 * method.
 */
using System;

namespace Core
{
    public class NormalDistRandom
    {
        private MersenneTwister rnd;

        public NormalDistRandom(int seed)
        {
            this.rnd = new MersenneTwister(seed);
        }

        public float Next(float m, float s)
        { // 标准正态分布结果的实际尺度和位置
            return s * this.gauss_N() + m;
        }

        public float gauss_N() { // 均值为 0, 标准差为 1 的正态分布
            float x, y, z;
            do {
                // x and y are uniform in -1 to 1 in steps of one 500000th.
                x = rnd.Next(-500000, 500000 + 1) / 500000f;
                y = rnd.Next(-500000, 500000 + 1) / 500000f;
                z = x * x + y * y;
            } while (z >= 1 || z == 0);

            z = (float)Math.Sqrt(-2 * Math.Log(z) / z);
            // Only x * z is returned; the second deviate, y * z, is not used.
            return x * z;
        }
    }
}
