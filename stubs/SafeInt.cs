// Stand-in for the anti-cheat obscured integer type: a plain int, no obfuscation.
using System;

[Serializable]
public struct SafeInt
{
    public int value;

    public SafeInt(int v)
    {
        value = v;
    }

    public static implicit operator SafeInt(int v) => new SafeInt(v);
    public static implicit operator int(SafeInt s) => s.value;
    public static SafeInt operator ++(SafeInt s) => new SafeInt(s.value + 1);

    public override string ToString() => value.ToString();
    public string ToString(string format) => value.ToString(format);
}
