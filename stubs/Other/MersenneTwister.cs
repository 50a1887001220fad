// Stand-in for the MersenneTwister random generator (third-party C# port): the standard MT19937 algorithm, repeatable from its seed.
using System;

public class MersenneTwister
{
    const int N = 624, M = 397;
    readonly uint[] mt = new uint[N];
    int index;

    public int Seed { get; private set; }

    public MersenneTwister() : this(Environment.TickCount) { }

    public MersenneTwister(int seed) { Initialize(seed); }

    // init_genrand
    public void Initialize(int seed)
    {
        Seed = seed;
        mt[0] = (uint)seed;
        for (int i = 1; i < N; i++)
            mt[i] = 1812433253u * (mt[i - 1] ^ (mt[i - 1] >> 30)) + (uint)i;
        index = N;
    }

    // genrand_int32
    uint NextUInt32()
    {
        if (index >= N)
        {
            for (int i = 0; i < N; i++)
            {
                uint y = (mt[i] & 0x80000000u) | (mt[(i + 1) % N] & 0x7fffffffu);
                mt[i] = mt[(i + M) % N] ^ (y >> 1) ^ ((y & 1) * 0x9908b0dfu);
            }
            index = 0;
        }
        uint x = mt[index++];
        x ^= x >> 11;
        x ^= (x << 7) & 0x9d2c5680u;
        x ^= (x << 15) & 0xefc60000u;
        return x ^ (x >> 18);
    }

    // [0, int.MaxValue]
    public int Next() { return (int)(NextUInt32() >> 1); }

    // [0, maxValue)
    public int Next(int maxValue) { return Next(0, maxValue); }

    // [minValue, maxValue)
    public int Next(int minValue, int maxValue)
    {
        if (maxValue <= minValue) return minValue;
        ulong range = (ulong)((long)maxValue - minValue);
        return (int)(minValue + (long)((range * NextUInt32()) >> 32));
    }

    // [0, 1] when includeOne, else [0, 1)
    public float NextFloat(bool includeOne)
    {
        uint bits = NextUInt32() >> 8;
        return includeOne ? bits / 16777215f : bits / 16777216f;
    }
}
