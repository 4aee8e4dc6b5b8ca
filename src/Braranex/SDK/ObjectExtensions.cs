using System;
using Braranex.SDK.CommonsUtils;
using System.Text;

namespace Braranex.SDK
{
    /// <summary>
    /// Estende il type Object.
    /// <remarks>
    /// su CF non ci sono commenti sugli extended
    /// </remarks>
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// copia i membri dello stesso tipo da un oggetto ad un altro
        /// </summary>
        /// <param name="v"></param>
        /// <param name="slaveObject"></param>
        /// <param name="settings"></param>
        public static void CopyMembersOfSameTypeTo(this Object v, Object slaveObject, CopyMembersSettingsInfo settings)
        {
            ObjectsUtils.CopyMembersOfSameTypeTo(v, slaveObject, settings);
        }

        /// <summary>
        /// copia le proprieta' dello stesso tipo e lo stesso nome da un oggetto ad un altro
        /// </summary>
        /// <param name="v"></param>
        /// <param name="slaveObject"></param>
        /// <param name="copyProperties"></param>
        /// <param name="copyFields"></param>
        public static void CopyMembersOfSameTypeTo(this Object v, Object slaveObject, bool copyProperties, bool copyFields)
        {
            // Only the two flags come from the caller. The other constructor arguments are fixed
            // for every call.
            var settings = new CopyMembersSettingsInfo(-1, copyProperties, copyFields, false, false);
            ObjectsUtils.CopyMembersOfSameTypeTo(v, slaveObject, settings);
        }

        /// <summary>
        /// copia i membri da un oggetto ad un altro
        /// </summary>
        /// <param name="v"></param>
        /// <param name="slaveObject"></param>
        /// <param name="copyProperties"></param>
        /// <param name="copyFields"></param>
        public static void CopyMembersTo(this Object v, Object slaveObject, bool copyProperties, bool copyFields)
        {
            ObjectsUtils.CopyMembersTo(v, slaveObject, copyProperties, copyFields);
        }

        /// <summary>
        /// Converte l'oggetto in XML
        /// </summary>
        /// <param name="v"></param>
        /// <param name="omitXmlDeclararion"></param>
        /// <param name="omitRootAttributes"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string ToXml(this Object v, bool omitXmlDeclararion, bool omitRootAttributes, Encoding encoding)
        {
            return ObjectsUtils.ConvertToXML(v, omitXmlDeclararion, omitRootAttributes, encoding, true);
        }

        /// <summary>
        /// Converte l'oggetto in XML (UTF8)
        /// </summary>
        /// <param name="v"></param>
        /// <param name="omitXmlDeclararion"></param>
        /// <param name="omitRootAttributes"></param>
        /// <returns></returns>
        public static string ToXml(this Object v, bool omitXmlDeclararion, bool omitRootAttributes)
        {
            return ObjectsUtils.ConvertToXML(v, omitXmlDeclararion, omitRootAttributes, Encoding.UTF8, true);
        }

        /// <summary>
        /// Converte l'oggetto in XML (UTF8)
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static string ToXml(this Object v)
        {
            // Same as the other overloads with the XML declaration and root attributes both kept
            // and UTF-8 encoding. The final argument is true in all three overloads.
            return ObjectsUtils.ConvertToXML(v, false, false, Encoding.UTF8, true);
        }

        /// <summary>
        /// restituisce il valore di default se l'oggetto e' null
        /// </summary>
        public static T NotNull<T>(this T v, T defaultValue) where T : class
        {
            // This checks the reference only. defaultValue is returned as is, so every null caller
            // gets that same instance.
            if (v == null)
                return defaultValue;
            return v;
        }

        /// <summary>
        /// restituisce una nuova istanza se l'oggetto e' null
        /// </summary>
        public static T NotNull<T>(this T v) where T : class, new()
        {
            // Each null receiver creates a fresh T, so two calls on null return two different
            // instances. A non-null v is returned unchanged.
            if (v == null)
                return new T();
            return v;
        }
      
        /// <summary>
        /// Returns true if the type is actually a nullable.
        /// <remarks>
        /// Both for the Compact Framework and the standard source
        /// </remarks>
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        /// <remarks>funziona anche con CF, nessun dubbio!</remarks>
        public static bool IsNullable(this Type v)
        {
            // True for closed types such as int? and for the open typeof(Nullable<>) itself. False
            // for reference types and plain value types. A null Type throws.
            return v.IsGenericType && v.GetGenericTypeDefinition() == typeof(Nullable<>);
        }



        #region [ ---------- DEEP COPY ---------- ]
        //DEEP COPY VERSION 1: reflection-based DeepCopy

        /// <summary>
        /// 
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static T Copy<T>(this T original)
        {
            // For a receiver whose static type is object, the non-generic Copy below is chosen,
            // because overload resolution prefers it over Copy<object>.
            return DeepCopyByReflection.Copy(original);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static Object Copy(this Object original)
        {
            // Reached for object-typed receivers. The result is typed object, so the caller must
            // cast.
            return DeepCopyByReflection.Copy(original);
        }



        //DEEP COPY VERSION 3: DeepCopy-by-Expression: attempts to combine best features of preceding two versions.



        /// <summary>
        /// calls DeepCopyByExpressionTree with an empty Dictionary for holding references.
        /// <remarks>Default constructor for class Dictionary uses as default IEqualityComparer for object keys the 'overal' logical equal, so by value!!!<br/>
        /// To use refernce equality instead, we have to inject an extra IEqualityComparer service that underlies Dictionary key's equality logic mechanism</remarks>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="original"></param>
        /// <param name="copiedReferencesDict"></param>
        /// <returns></returns>
        public static T CopyByExpressionTree<T>(this T original, System.Collections.Generic.Dictionary<Object, Object> copiedReferencesDict)
        {
            // The dictionary records references already copied. Build it with a reference
            // comparer, as the overload below does, because a default Dictionary matches keys by
            // Equals. The cast to T throws InvalidCastException if the copy is not a T.
            return (T)DeepCopyByExpressionTrees.DeepCopyByExpressionTreeObj(original, false, copiedReferencesDict);
        }


        /// <summary>
        /// calls DeepCopyByExpressionTree with an empty Dictionary for holding references.
        /// <remarks>Default constructor for class Dictionary uses as default IEqualityComparer for object keys the 'overal' logical equal, so by value!!!<br/>
        /// To use refernce equality instead, we have to inject an extra IEqualityComparer service that underlies Dictionary key's equality logic mechanism</remarks>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="original"></param>
        /// <returns></returns>
        public static T CopyByExpressionTree<T>(this T original)
        {
            // Important to pass a reference comparer for the Dictionary's keys when doing DeepCopies.
            // Otherwise we may get errors when trying to DeepCopy objects that override Equals() but
            // neglect to override GetObjectHashCode(), e.g. IndentedTextWriter (which Expression.Compile() uses internally).
            // Also, we will gain speed by doing pure reference comparison than "de-referencing" comparison.
            return CopyByExpressionTree(original, new System.Collections.Generic.Dictionary<Object, Object>(new ReferenceEqualityComparer()));
        }





        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="original"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static T CopyBySerialization<T>(this T original)
        {
            return DeepCopyBySerialization.Copy(original);
        }
        #endregion
    }
}
