// Stand-in for CodeStage.AntiCheat (Anti-Cheat Toolkit): values kept masked with a per-instance random key, converting implicitly to and from the plain type.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        readonly int key, hidden;

        ObscuredInt(int value) { key = Random.Shared.Next(); hidden = value ^ key; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.hidden ^ value.key; }

        public override bool Equals(object obj) { return obj is ObscuredInt && ((int)this).Equals((int)(ObscuredInt)obj); }
        public override int GetHashCode() { return ((int)this).GetHashCode(); }
        public override string ToString() { return ((int)this).ToString(); }
    }

    public struct ObscuredLong
    {
        readonly long key, hidden;

        ObscuredLong(long value) { key = Random.Shared.NextInt64(); hidden = value ^ key; }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.hidden ^ value.key; }

        public override bool Equals(object obj) { return obj is ObscuredLong && ((long)this).Equals((long)(ObscuredLong)obj); }
        public override int GetHashCode() { return ((long)this).GetHashCode(); }
        public override string ToString() { return ((long)this).ToString(); }
    }

    public struct ObscuredFloat
    {
        readonly int key, hidden;

        ObscuredFloat(float value) { key = Random.Shared.Next(); hidden = BitConverter.SingleToInt32Bits(value) ^ key; }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return BitConverter.Int32BitsToSingle(value.hidden ^ value.key); }

        public override bool Equals(object obj) { return obj is ObscuredFloat && ((float)this).Equals((float)(ObscuredFloat)obj); }
        public override int GetHashCode() { return ((float)this).GetHashCode(); }
        public override string ToString() { return ((float)this).ToString(); }
    }

    public struct ObscuredBool
    {
        readonly int key, hidden;

        ObscuredBool(bool value) { key = Random.Shared.Next(); hidden = (value ? 1 : 0) ^ key; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return (value.hidden ^ value.key) != 0; }

        public override bool Equals(object obj) { return obj is ObscuredBool && ((bool)this).Equals((bool)(ObscuredBool)obj); }
        public override int GetHashCode() { return ((bool)this).GetHashCode(); }
        public override string ToString() { return ((bool)this).ToString(); }
    }

    public sealed class ObscuredString
    {
        readonly char key;
        readonly char[] hidden;

        ObscuredString(string value)
        {
            key = (char)Random.Shared.Next(1, char.MaxValue);
            hidden = value.ToCharArray();
            for (int i = 0; i < hidden.Length; i++) hidden[i] ^= key;
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }

        public static implicit operator string(ObscuredString value)
        {
            if ((object)value == null) return null;
            var chars = (char[])value.hidden.Clone();
            for (int i = 0; i < chars.Length; i++) chars[i] ^= value.key;
            return new string(chars);
        }

        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }

        public override bool Equals(object obj) { return obj is ObscuredString && this == (ObscuredString)obj; }
        public override int GetHashCode() { return ((string)this).GetHashCode(); }
        public override string ToString() { return this; }
    }
}
