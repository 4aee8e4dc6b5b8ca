/*
 * Copies object members by reflection and converts objects to and from XML text. CopyMembersTo
 * makes a shallow copy between objects whose public members share a name and type.
 * CopyMembersOfSameTypeTo walks two objects of one runtime type recursively under
 * CopyMembersSettingsInfo: it assigns value-like members, clones ICloneable ones, and creates
 * missing nested destination objects before descending. The XML methods use XmlSerializer;
 * LoadInstanceFromXML deserializes into a new object and then copies its properties onto an
 * existing one through the older matchType-based copier.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Xml;
using System.IO;
using System.Xml.Serialization;

namespace Braranex.SDK.CommonsUtils
{
  public static class ObjectsUtils
  {
    public static T CloneObject<T>(T sourceObj)
    {
      return DeepCopyByReflection.Copy<T>(sourceObj);
    }

    /// <summary>
    /// Every readable public property of the source is matched against every writable destination
    /// property with the same name and exact type, and public fields are matched the same way.
    /// Values are assigned as they are, so reference members end up shared between the two objects.
    /// </summary>
    public static void CopyMembersTo(object masterObject, object slaveObject, bool copyProperties, bool copyFields)
    {
      Type masterType = masterObject.GetType();
      Type slaveType = slaveObject.GetType();

      if (copyProperties)
      {
        PropertyInfo[] properties = masterType.GetProperties();

        foreach (PropertyInfo p in properties)
        {
          if (p.CanRead)
          {
            foreach (PropertyInfo p2 in slaveType.GetProperties())
            {
              if (p2.CanWrite)
              {
                if (p.Name == p2.Name && p.PropertyType == p2.PropertyType)
                {
                  object v = p.GetValue(masterObject, null);
                  p2.SetValue(slaveObject, v, null);
                }

              }

            }

          }

        }

      }

      if (copyFields)
      {
        FieldInfo[] fields = masterType.GetFields();

        foreach (FieldInfo f in fields)
        {
          foreach (FieldInfo f2 in slaveType.GetFields())
          {
            if (f.Name == f2.Name && f.FieldType == f2.FieldType)
            {
              object v = f.GetValue(masterObject);
              f2.SetValue(slaveObject, v);
            }

          }

        }

      }

    }

    /// <summary>
    /// Only a null destination is caught here; a null source fails at GetType in the recursive
    /// helper, which also requires equal runtime types and starts at depth 0.
    /// </summary>
    public static void CopyMembersOfSameTypeTo(object masterObject, object slaveObject, CopyMembersSettingsInfo settings)
    {
      if (slaveObject == null)
      {
        throw new ArgumentNullException("Destination cannot be null.");
      }

      copyMembersOfSameTypeRecoursively(masterObject, slaveObject, settings, 0);

    }

    /// <summary>
    /// Both objects must be matchType or assignable to it. Then each writable property and each
    /// field declared by matchType is read from the source and written to the destination with the
    /// same member.
    /// </summary>
    private static void copyMembersRecoursivelyOld(object masterObject, object slaveObject, Type matchType, bool copyProperties, bool copyFields)
    {
      Type masterType = masterObject.GetType();
      Type slaveType = slaveObject.GetType();

      if (matchType != null)
      {
        if (masterType != matchType && !matchType.IsAssignableFrom(masterType))
        {
          throw new ArgumentException("Source object and destination object are not compatible");
        }

        if (slaveType != matchType && !matchType.IsAssignableFrom(slaveType))
        {
          throw new ArgumentException("Source object and destination object are not compatible");
        }

      }

      if (copyProperties)
      {
        foreach (PropertyInfo p in matchType.GetProperties())
        {
          if (p.CanWrite)
          {
            foreach (PropertyInfo nestedP in matchType.GetProperties())
            {

              if (nestedP.CanRead)
              {
                if (nestedP.Name == p.Name && nestedP.PropertyType == p.PropertyType)
                {
                  p.SetValue(slaveObject, nestedP.GetValue(masterObject, null), null);
                }

              }

            }

          }

        }

      }

      if (copyFields)
      {
        foreach (FieldInfo f in matchType.GetFields())
        {
          foreach (FieldInfo f2 in matchType.GetFields())
          {
            if (f2.Name == f.Name && f2.FieldType == f.FieldType)
            {
              f.SetValue(slaveObject, f2.GetValue(masterObject));
            }

          }

        }

      }

    }

    /// <summary>
    /// A MaxRecoursionDeep of zero or less means no limit. With a limit of 2, the top call (depth
    /// 0) and its nested objects (depth 1) are copied, while calls at depth 2 return at once, so
    /// members two levels down keep their destination values.
    /// </summary>
    private static void copyMembersOfSameTypeRecoursively(object masterObject, object slaveObject, CopyMembersSettingsInfo settings, int currentDeep)
    {
      // This check repeats for every nested pair, so a member declared as a base type that holds
      // different runtime types on the two sides throws.
      if (masterObject.GetType() != slaveObject.GetType())
      {
        throw new ArgumentException("Source object and destination must be the same type");
      }

      try
      {
        //*** Max deep is reached. Stop.
        if (settings.MaxRecoursionDeep > 0 && currentDeep >= settings.MaxRecoursionDeep)
        {
          return;
        }

        Type objectType = masterObject.GetType();

        if (settings.CopyProperties)
        {
          foreach (PropertyInfo pr in objectType.GetProperties())
          {
            if (pr.CanRead)
            {
              object masterValue = pr.GetValue(masterObject, null);
              // The destination value is read before any write, both for the skip flags and as the
              // target of recursion.
              object slaveValue = pr.GetValue(slaveObject, null);

              if (settings.NotOverwriteMembersWhenSourceMemberIsNull && masterValue == null)
              {
                continue;
              }

              if (settings.NotOverwriteMemberWhenDestinationMemberIsNull && slaveValue == null)
              {
                continue;
              }

              //*** Standard types can simply be assigned.
              if (typeIsDirectlyCopiable(pr.PropertyType, settings.TypesToConsiderAsValue))
              {
                if (pr.CanWrite)
                {
                  pr.SetValue(slaveObject, masterValue, null);
                }

                continue;
              }

              //*** ICloneable object can be cloned.
              if (typeof(ICloneable).IsAssignableFrom(pr.PropertyType))
              {
                if (pr.CanWrite)
                {
                  pr.SetValue(slaveObject, ((ICloneable)masterValue)?.Clone(), null);
                  continue;
                }
              }

              //*** A null source is assigned; a read-only null destination cannot receive the copy.
              if (masterValue == null || (slaveValue == null && !pr.CanWrite))
              {
                if (pr.CanWrite)
                {
                  pr.SetValue(slaveObject, null, null);
                }

                continue;
              }

              //*** Complex object copy: must create the destination object.
              if (slaveValue == null && pr.CanWrite)
              {
                // Activator needs a public parameterless constructor. The value is read back so
                // that recursion writes into the object the property actually returns.
                pr.SetValue(slaveObject, Activator.CreateInstance(pr.PropertyType), null);
                slaveValue = pr.GetValue(slaveObject, null);
              }

              copyMembersOfSameTypeRecoursively(masterValue, slaveValue, settings, currentDeep + 1);

            }

          }

        }

        if (settings.CopyFields)
        {
          // Fields have no ICloneable step and no writability check; every non-value field that is
          // not null is recursed into, and a null destination field is filled with a new instance.
          foreach (FieldInfo f in objectType.GetFields())
          {
            object masterValue = f.GetValue(masterObject);
            object slaveValue = f.GetValue(slaveObject);

            if (settings.NotOverwriteMembersWhenSourceMemberIsNull && masterValue == null)
            {
              continue;
            }

            if (settings.NotOverwriteMemberWhenDestinationMemberIsNull && slaveValue == null)
            {
              continue;
            }

            //*** Standard types can simply be assigned.
            if (typeIsDirectlyCopiable(f.FieldType, settings.TypesToConsiderAsValue))
            {
              f.SetValue(slaveObject, masterValue);
              continue;
            }

            if (masterValue == null)
            {
              f.SetValue(slaveObject, null);
              continue;
            }

            if (slaveValue == null)
            {
              f.SetValue(slaveObject, Activator.CreateInstance(f.FieldType));
              slaveValue = f.GetValue(slaveObject);
            }

            copyMembersOfSameTypeRecoursively(masterValue, slaveValue, settings, currentDeep + 1);

          }

        }

      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// The checks run in order: a Nullable&lt;&gt; whose underlying type is a value type or string,
    /// then a plain value type or string. Custom entries count only when t implements them as
    /// interfaces, so a class listed there, or t equal to an entry, does not match.
    /// </summary>
    private static bool typeIsDirectlyCopiable(Type t, Type[] customCopiableTypes)
    {
      if (ObjectExtensions.IsNullable(t))
      {
        Type underlyingType = Nullable.GetUnderlyingType(t);
        if (underlyingType.IsValueType || underlyingType == typeof(string))
        {
          return true;
        }

      }

      if (t.IsValueType || t == typeof(string))
      {
        return true;
      }

      if (customCopiableTypes != null && customCopiableTypes.Length > 0)
      {
        foreach (Type customType in customCopiableTypes)
        {
          if (t.GetInterfaces().Contains(customType))
          {
            return true;
          }

        }

      }

      return false;
    }

    private static void CopyMembersOld(object sourceObj, object destinationObj, Type matchType)
    {
      CopyMembersOld(sourceObj, destinationObj, matchType, true, true);
    }

    /// <summary>
    /// Both objects must be non-null before the matchType-based copy starts.
    /// </summary>
    private static void CopyMembersOld(object sourceObj, object destinationObj, Type matchType, bool copyProperties, bool copyFields)
    {

      if (sourceObj == null)
      {
        throw new ArgumentNullException("Destination cannot be null.");
      }
      if (destinationObj == null)
      {
        throw new ArgumentNullException("Destination cannot be null.");
      }

      copyMembersRecoursivelyOld(sourceObj, destinationObj, matchType, copyProperties, copyFields);

    }

    /// <summary>
    /// Treats both null and DBNull.Value as missing: NotDbNull(DBNull.Value, 0) returns 0, while
    /// any other value, even an empty string, is returned as it is.
    /// </summary>
    public static object NotDbNull(object v, object defaultValue)
    {
      if (v != null && v != DBNull.Value)
      {
        return v;
      }
      return defaultValue;
    }

    public static string ConvertToXML(object obj)
    {
      return ConvertToXML(obj, false, false, Encoding.UTF8, false);
    }

    public static string ConvertToXML(object obj, bool omitXmlDeclaration)
    {
      return ConvertToXML(obj, omitXmlDeclaration, false, Encoding.UTF8, false);
    }

    public static string ConvertToXML(object obj, bool omitXmlDeclaration, bool omitRootAttributes)
    {
      return ConvertToXML(obj, omitXmlDeclaration, omitRootAttributes, Encoding.UTF8, false);
    }

    public static string ConvertToXML(object obj, bool omitXmlDeclaration, Encoding textEncoding)
    {
      return ConvertToXML(obj, omitXmlDeclaration, false, textEncoding, false);
    }

    public static string ConvertToXML(object obj, bool omitXmlDeclaration, bool omitRootAttributes, Encoding textEncoding)
    {
      return ConvertToXML(obj, omitXmlDeclaration, omitRootAttributes, textEncoding, false);
    }

    /// <summary>
    /// A null object gives an empty string, not null. Other failures give null unless
    /// raiseExceptions is set, and a null encoding falls back to UTF-8. The output is tab-indented.
    /// </summary>
    public static string ConvertToXML(object obj, bool omitXmlDeclaration, bool omitRootAttributes, Encoding textEncoding, bool raiseExceptions)
    {
      try
      {
        if (obj == null)
        {
          return string.Empty;
        }

        if (textEncoding == null)
        {
          textEncoding = Encoding.UTF8;
        }

        XmlWriterSettings settings = new XmlWriterSettings();
        settings.IndentChars = "\t";
        settings.Indent = true;
        settings.Encoding = textEncoding;
        settings.OmitXmlDeclaration = omitXmlDeclaration;

        XmlSerializerNamespaces nms = new XmlSerializerNamespaces();
        if (omitRootAttributes)
        {
          // An empty prefix/namespace pair stops XmlSerializer from writing its default xsi and
          // xsd namespace declarations on the root element.
          nms.Add(string.Empty, string.Empty);
        }

        string result = string.Empty;

        using (MemoryStream memStream = new MemoryStream())
        {
          using (StreamWriter sw = new StreamWriter(memStream, textEncoding))
          {
            using (XmlWriter writer = XmlWriter.Create(sw, settings))
            {
              XmlSerializer serializer = new XmlSerializer(obj.GetType());
              serializer.Serialize(writer, obj, nms);

              // The same memory stream is rewound and decoded with the encoding that wrote it.
              memStream.Position = 0;
              using (StreamReader reader = new StreamReader(memStream, textEncoding))
              {
                result = reader.ReadToEnd();
              }
            }
          }
        }

        return result;

      }
      catch (Exception ex)
      {
        if (raiseExceptions)
        {
          throw ex;
        }
        else
        {
          return null;
        }
      }
    }

    public static object GetInstanceFromXML(string xml, Type type)
    {

      // Null or empty input gives null; DTD processing is prohibited, so a document with a DOCTYPE
      // makes Deserialize throw.
      if (string.IsNullOrEmpty(xml))
      {
        return null;
      }

      XmlSerializer serializer = new XmlSerializer(type);

      using (StringReader reader = new StringReader(xml))
      {
        using (XmlTextReader xmlReader = new XmlTextReader(reader))
        {
          xmlReader.DtdProcessing = DtdProcessing.Prohibit;
          return serializer.Deserialize(xmlReader);
        }
      }

    }

    public static T GetInstanceFromXML<T>(string xml)
    {
      // Same as the non-generic version, but empty input gives default(T) and the result is cast
      // to T.
      if (string.IsNullOrEmpty(xml))
      {
        return default(T);
      }

      XmlSerializer serializer = new XmlSerializer(typeof(T));

      using (StringReader reader = new StringReader(xml))
      {
        using (XmlTextReader xmlReader = new XmlTextReader(reader))
        {
          xmlReader.DtdProcessing = DtdProcessing.Prohibit;
          return (T)serializer.Deserialize(xmlReader);
        }
      }

    }

    /// <summary>
    /// The caller's object keeps its identity: a fresh T is deserialized, then only the properties
    /// declared by T (not its fields) are copied onto objectToLoad, whose runtime type may derive
    /// from T.
    /// </summary>
    public static void LoadInstanceFromXML<T>(string xml, ref T objectToLoad)
    {
      if (xml == null || xml.Trim().Length == 0)
      {
        throw new ArgumentException("xml source cannot be null or empty");
      }

      if (objectToLoad == null)
      {
        throw new ArgumentException("objectToLoad cannot be nothing");
      }

      T loadedObject;
      loadedObject = GetInstanceFromXML<T>(xml);

      if (objectToLoad != null)
      {
        CopyMembersOld(loadedObject, objectToLoad, typeof(T), true, false);
      }

    }


  }
}
