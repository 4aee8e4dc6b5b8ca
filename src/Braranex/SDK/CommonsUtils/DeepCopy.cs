using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace Braranex.SDK.CommonsUtils
{
    /// <summary>
    /// Deep copy by reflection: every object reached from the original is copied once, so shared
    /// references and cycles stay shared in the copy. Strings and primitives are kept, delegates
    /// (event subscribers) become null.
    /// </summary>
    public static class DeepCopyByReflection
    {
        internal static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

        public static T Copy<T>(T original)
        {
            return (T)Copy((object)original);
        }

        public static object Copy(object original)
        {
            return InternalCopy(original, new Dictionary<object, object>(new ReferenceEqualityComparer()));
        }

        internal static bool IsPrimitive(Type type)
        {
            return type == typeof(string) || type.IsPrimitive || type.IsEnum;
        }

        internal static IEnumerable<FieldInfo> GetAllFields(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return field;
        }

        private static object InternalCopy(object original, IDictionary<object, object> visited)
        {
            if (original == null) return null;
            Type type = original.GetType();
            if (IsPrimitive(type)) return original;
            if (original is Delegate) return null;

            object copy;
            if (visited.TryGetValue(original, out copy)) return copy;
            copy = CloneMethod.Invoke(original, null);
            visited.Add(original, copy);

            if (type.IsArray)
            {
                if (!IsPrimitive(type.GetElementType()))
                    ((Array)copy).ForEach((array, indices) => array.SetValue(InternalCopy(array.GetValue(indices), visited), indices));
                return copy;
            }

            foreach (FieldInfo field in GetAllFields(type).Where(f => !IsPrimitive(f.FieldType)))
                field.SetValue(copy, InternalCopy(field.GetValue(original), visited));
            return copy;
        }
    }

    /// <summary>
    /// Deep copy like DeepCopyByReflection, with the fields of each type copied by a method
    /// compiled once from an expression tree.
    /// </summary>
    public static class DeepCopyByExpressionTrees
    {
        private static readonly MethodInfo CopyObjMethod = typeof(DeepCopyByExpressionTrees).GetMethod("DeepCopyByExpressionTreeObj");
        private static readonly MethodInfo SetValueMethod = typeof(FieldInfo).GetMethod("SetValue", new[] { typeof(object), typeof(object) });
        private static readonly ConcurrentDictionary<Type, Action<object, object, Dictionary<object, object>>> FieldsCopiers = new ConcurrentDictionary<Type, Action<object, object, Dictionary<object, object>>>();

        /// <summary>
        /// copiedReferencesDict maps each original already copied to its copy; with forceDeepCopy
        /// the original is copied again even when it is found there.
        /// </summary>
        public static object DeepCopyByExpressionTreeObj(object original, bool forceDeepCopy, Dictionary<object, object> copiedReferencesDict)
        {
            if (original == null) return null;
            Type type = original.GetType();
            if (DeepCopyByReflection.IsPrimitive(type)) return original;
            if (original is Delegate) return null;

            object copy;
            if (!forceDeepCopy && copiedReferencesDict.TryGetValue(original, out copy)) return copy;
            copy = DeepCopyByReflection.CloneMethod.Invoke(original, null);
            copiedReferencesDict[original] = copy;

            if (type.IsArray)
            {
                if (!DeepCopyByReflection.IsPrimitive(type.GetElementType()))
                    ((Array)copy).ForEach((array, indices) => array.SetValue(DeepCopyByExpressionTreeObj(array.GetValue(indices), false, copiedReferencesDict), indices));
                return copy;
            }

            FieldsCopiers.GetOrAdd(type, CompileFieldsCopier)(original, copy, copiedReferencesDict);
            return copy;
        }

        /// <summary>
        /// (original, copy, dict) => { copy.F = (TF)DeepCopyByExpressionTreeObj(original.F, false, dict); ... } for
        /// each field that is not primitive; read-only fields and fields of structs are set through FieldInfo.SetValue.
        /// </summary>
        private static Action<object, object, Dictionary<object, object>> CompileFieldsCopier(Type type)
        {
            var original = Expression.Parameter(typeof(object), "original");
            var copy = Expression.Parameter(typeof(object), "copy");
            var dict = Expression.Parameter(typeof(Dictionary<object, object>), "dict");
            var assignments = new List<Expression> { Expression.Empty() };

            foreach (FieldInfo field in DeepCopyByReflection.GetAllFields(type).Where(f => !DeepCopyByReflection.IsPrimitive(f.FieldType)))
            {
                Expression value = Expression.Convert(Expression.Field(Expression.Convert(original, type), field), typeof(object));
                value = Expression.Call(CopyObjMethod, value, Expression.Constant(false), dict);
                if (field.IsInitOnly || type.IsValueType)
                    assignments.Add(Expression.Call(Expression.Constant(field), SetValueMethod, copy, value));
                else
                    assignments.Add(Expression.Assign(Expression.Field(Expression.Convert(copy, type), field), Expression.Convert(value, field.FieldType)));
            }

            return Expression.Lambda<Action<object, object, Dictionary<object, object>>>(Expression.Block(assignments), original, copy, dict).Compile();
        }
    }

    /// <summary>
    /// Deep copy through a binary serialization round trip: the copied types must be [Serializable].
    /// </summary>
    public static class DeepCopyBySerialization
    {
        public static T Copy<T>(T original)
        {
            if (original == null) return default(T);

            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, original);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
