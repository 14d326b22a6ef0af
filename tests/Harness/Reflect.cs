/*
 * Extension methods that read, write and call members of an object by name. Each method walks from
 * the object's runtime type up through its base types, using DeclaredOnly at each level, so
 * private members declared on a base class are found too. Failures are reported as missing-member
 * exceptions that name the runtime type.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Web.UI.WebControls;

namespace Tests.Harness
{
    /// <summary>Reaches the page's private fields, controls and methods by name (the page class and its bases).</summary>
    public static class Reflect
    {
        /// <summary>
        /// Covers public and non-public, instance and static members; DeclaredOnly is added at each
        /// level of the walk.
        /// </summary>
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Get returns a field or a property with that name, casting the value to T.
        /// </summary>
        public static T Get<T>(this object target, string name)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null)
                    return (T)f.GetValue(target);
                // At each level a field is tried before a property, and the most derived match
                // wins.
                var p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
                if (p != null)
                    return (T)p.GetValue(target);
            }
            throw new MissingMemberException(target.GetType().Name, name);
        }

        /// <summary>
        /// Set writes only fields; a property of that name is not considered.
        /// </summary>
        public static void Set(this object target, string name, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new MissingMemberException(target.GetType().Name, name);
        }

        /// <summary>Calls a method by name; among overloads, the one whose parameters take the arguments' types.</summary>
        public static object Call(this object target, string name, params object[] args)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                // The first declared method whose name matches and whose parameters accept the
                // arguments is invoked. If none fits at this level, the search moves to the base
                // type.
                var m = t.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && Fits(x.GetParameters(), args));
                if (m == null)
                    continue;
                try
                {
                    // Static methods are invoked with a null target.
                    return m.Invoke(m.IsStatic ? null : target, args);
                }
                catch (TargetInvocationException ex)
                {
                    // Rethrows the exception the method threw, keeping its stack, so tests see the
                    // page's own exception rather than the reflection wrapper.
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
            throw new MissingMethodException(target.GetType().Name, name);
        }

        /// <summary>Sets a hidden field's value.</summary>
        public static void Hidden(this object page, string id, string value)
        {
            page.Get<HiddenField>(id).Value = value;
        }

        /// <summary>The texts of a list control's items, in order.</summary>
        public static string[] Texts(this ListControl list)
        {
            return list.Items.Cast<ListItem>().Select(i => i.Text).ToArray();
        }

        private static bool Fits(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length)
                return false;
            for (int i = 0; i < ps.Length; i++)
            {
                var pt = ps[i].ParameterType;
                // A null argument fits only a parameter whose type is not a value type. Any other
                // argument must be an instance of the parameter type, so a boxed int fits an int
                // parameter.
                if (args[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(args[i]))
                    return false;
            }
            return true;
        }
    }
}
