// What a new process gives the game's scripts: their static fields as the type initializers left them. The Player
// runs many starts in one process (the tests); before each start it puts back what the first start found: a plain
// value as it was, an empty collection or another object made anew as its type makes it. A filled collection (a
// table the initializer built) stays as it is.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Player
{
    static class Statics
    {
        static List<Action> restore;

        public static void Reset()
        {
            if (restore == null)
                Snapshot();
            else
                foreach (Action a in restore) a();
        }

        static void Snapshot()
        {
            restore = new List<Action>();
            foreach (Type t in typeof(CompanyScene).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    object v;
                    try { v = f.GetValue(null); }       // runs the type initializer
                    catch (Exception) { continue; }
                    Type vt = v == null ? null : v.GetType();
                    if (v == null || vt.IsValueType || v is string || v is Delegate)
                        restore.Add(() => f.SetValue(null, v));
                    else if (v is ICollection && ((ICollection)v).Count > 0)
                        continue;
                    else if (vt.GetConstructor(Type.EmptyTypes) != null)
                        restore.Add(() => f.SetValue(null, Activator.CreateInstance(vt)));
                }
            }
        }
    }
}
