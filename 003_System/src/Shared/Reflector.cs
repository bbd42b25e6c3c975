/*
 * Gives access by name to the fields, properties, methods and constructors of a type, whatever
 * their visibility. An instance holds the object to work on and the type whose members are
 * searched; the object is null when only static members are wanted. Every lookup uses the same
 * binding flags, so one name can match instance or static, public or non-public members of that
 * type.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace Shared
{
    /// <summary>
    /// Reaches the members of a type or instance, public or not, by name.
    /// </summary>
    public class Reflector
    {
        /// <summary>
        /// With these flags, private members declared on a base class are not found through a
        /// derived type. To reach them, pass the declaring type to the two-argument constructor.
        /// </summary>
        private const BindingFlags ALL_MEMBERS = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly object m_Instance;
        private readonly Type m_Type;

        public Reflector(object instance, Type type)
        {
            m_Instance = instance;
            m_Type = type;
        }

        /// <summary>
        /// For the static members of a type.
        /// </summary>
        public Reflector(Type type)
            : this(null, type)
        {
        }

        /// <summary>
        /// The type searched is the runtime type of the object, not the type of the variable it
        /// came from.
        /// </summary>
        public Reflector(object instance)
            : this(instance, instance.GetType())
        {
        }

        /// <summary>
        /// Creates an instance through a constructor of any visibility.
        /// </summary>
        public static object Activate(Type type, params object[] args)
        {
            return Activator.CreateInstance(type, ALL_MEMBERS, null, args, CultureInfo.InvariantCulture);
        }

        public object InvokeMethod(string methodName)
        {
            // Selects the overload that takes no parameters.
            return InvokeMethod(methodName, new object[0], Type.EmptyTypes);
        }

        public object InvokeMethod(string methodName, object[] args, Type[] argTypes)
        {
            return InvokeMethod(methodName, args, argTypes, null);
        }

        /// <summary>
        /// By-ref arguments are written back into <paramref name="args"/>.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args, Type[] argTypes, ParameterModifier[] modifiers)
        {
            // The argument types choose among overloads of the same name; args must then match
            // that signature in count and order.
            MethodInfo method = m_Type.GetMethod(methodName, ALL_MEMBERS, null, argTypes, modifiers);
            return method.Invoke(m_Instance, args);
        }

        public void SetReflectedValue(string memberName, object value)
        {
            // A field with the name wins; the property is looked up only when no such field
            // exists.
            FieldInfo field = m_Type.GetField(memberName, ALL_MEMBERS);
            if (field != null)
            {
                field.SetValue(m_Instance, value);
                return;
            }
            PropertyInfo property = m_Type.GetProperty(memberName, ALL_MEMBERS);
            property.SetValue(m_Instance, value, null);
        }

        public object GetReflectedValue(string memberName)
        {
            FieldInfo field = m_Type.GetField(memberName, ALL_MEMBERS);
            if (field != null)
            {
                return field.GetValue(m_Instance);
            }
            PropertyInfo property = m_Type.GetProperty(memberName, ALL_MEMBERS);
            return property.GetValue(m_Instance, null);
        }
    }
}
