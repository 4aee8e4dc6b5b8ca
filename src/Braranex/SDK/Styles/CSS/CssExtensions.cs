/*
 * Provides extension methods that combine CssSelector styles. MergeStyle flattens the managed and
 * unmanaged property maps of two selectors into one case-insensitive map, with the source winning
 * on shared keys, and rebuilds a Custom selector from that map through CssSerializationService.
 * InheritStyleFrom and GetInheritableStyle build a fresh selector and fill it through
 * CopyMembersTo. CopyMembersTo is a reflection walk that assigns simple and ICssValue members,
 * clones ICloneable ones, merges dictionaries and recurses into other objects. During that walk, a
 * directly copied destination value that is an Important ICssValue is left in place.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Reflection;

using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    public static class CssExtensions
    {
        /// <summary>
        /// Merge with specified selector this selector. <see cref="CssExtensions.InheritStyleFrom(CssSelector, CssSelector)"/>
        /// </summary>
        internal static CssSelector MergeStyle(this CssSelector source, CssSelector itemToMerge)
        {
            // When one side is null, the other selector instance is returned as is, not copied.
            if (source == null && itemToMerge == null) return null;
            if (source == null && itemToMerge != null) return itemToMerge;
            if (source != null && itemToMerge == null) return source;

            // A single map holds both the managed and the unmanaged entries, and its keys compare
            // without regard to case.
            Dictionary<string, string> dicMerged = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);

            CssSerializationService serializer = new CssSerializationService();

            // Entries from itemToMerge go in only where the source lacks the key, so the source's
            // value wins. Example: source {color:red} merged with item {color:blue, margin:0}
            // gives color:red, margin:0.
            foreach (var item in itemToMerge.ManagedProperties)
            {
                if (!source.ManagedProperties.ContainsKey(item.Key))
                    dicMerged.Add(item.Key, item.Value);
            }

            foreach (var item in source.ManagedProperties)
            {
                dicMerged.Add(item.Key, item.Value);
            }

            foreach (var item in itemToMerge.UnmanagedProperties)
            {
                if (!source.UnmanagedProperties.ContainsKey(item.Key))
                    dicMerged.Add(item.Key, item.Value);
            }

            foreach (var item in source.UnmanagedProperties)
            {
                dicMerged.Add(item.Key, item.Value);
            }

            // The merged selector's name joins both names, so source "p" and item "div" give
            // "[Merged§p§div]".
            return serializer.GetSelector<CssSelector>(SelectorTypes.Custom, 
                string.Format("[Merged§{0}§{1}]", source.SelectorName, itemToMerge.SelectorName), dicMerged);
        }

        /// <summary>
        /// Check if specified ICssValue is not null and not Important.
        /// </summary>
        private static bool CanCopyCssValue(ICssValue value)
        {
            return value != null && !value.Important;
        }

        /// <summary>
        /// Inherit style from.
        /// </summary>
        public static CssSelector InheritStyleFrom(this CssSelector v, CssSelector parentSelector)
        {
            // When only v is null, only the parent's inheritable subset is returned, not the whole
            // parent selector.
            if (v == null && parentSelector == null) return null;
            if (v != null && parentSelector == null) return v;
            if (v == null && parentSelector != null) return parentSelector.GetInheritableStyle();

            // The result is a new selector with v's type and name, so neither input selector
            // object is rewritten; value objects may still be shared by reference.
            CssSelector ret = new CssSelector(v.SelectorType, v.SelectorName);

            // Null parent members are skipped. MaxRecoursionDeep of -1 means no depth limit,
            // because only positive limits are checked.
            CopyMembersSettingsInfo copyParent = new CopyMembersSettingsInfo()
            {
                CopyProperties = true,
                CopyFields = false, 
                NotOverwriteMembersWhenSourceMemberIsNull = true,
                NotOverwriteMemberWhenDestinationMemberIsNull = false, 
                MaxRecoursionDeep = -1
            };

            // Only Font, Color and Text.Align are taken from the parent; every other property
            // comes from v alone.
            CopyMembersTo(parentSelector.Font, ret.Font, copyParent);

            if (parentSelector.Color != null)
                ret.Color = parentSelector.Color;

            if (parentSelector.Text.Align != null)
                ret.Text.Align = parentSelector.Text.Align;

            CopyMembersSettingsInfo copyOwn = new CopyMembersSettingsInfo()
            {
                CopyProperties = true,
                CopyFields = false,
                NotOverwriteMembersWhenSourceMemberIsNull = true,
                NotOverwriteMemberWhenDestinationMemberIsNull = false,
                MaxRecoursionDeep = -1
            };

            // v's own non-null members are then copied over what the parent supplied, except where
            // ret holds an Important ICssValue, which CanCopyValue keeps. Example: if the parent
            // has red marked important and the child has blue, red stays; if the parent's red is
            // not important, blue replaces it.
            CopyMembersTo(v, ret, copyOwn);

            return ret;
        }

        /// <summary>
        /// Get inheritable style from a selector.
        /// </summary>
        public static CssSelector GetInheritableStyle(this CssSelector v)
        {
            // A null selector yields null rather than an empty style.
            if (v == null) return null;

            CssSelector ret = new CssSelector(v.SelectorType, v.SelectorName);

            CopyMembersSettingsInfo copyFont = new CopyMembersSettingsInfo(-1, true, false, true, false);

            CopyMembersTo(v.Font, ret.Font, copyFont);

            // Color is assigned even when it is null, while Text.Align is copied only when set.
            ret.Color = v.Color;

            if (v.Text.Align != null)
                ret.Text.Align = v.Text.Align;

            return ret;
        }

        /// <summary>
        /// The source must be non-null because GetType is called on it, and both objects must have
        /// the exact same runtime type, since the same PropertyInfo and FieldInfo objects read both
        /// of them. The walk starts at depth 0.
        /// </summary>
        private static void CopyMembersTo(this object v, object slaveObject, CopyMembersSettingsInfo settings)
        {
            if (slaveObject == null)
                throw new ArgumentNullException("Destination cannot be null.");
            if (v.GetType() != slaveObject.GetType())
                throw new ArgumentException("Source object and destination must be the same type");

            CopyMembersRecoursively(v, slaveObject, settings, 0);
        }

        private static void CopyMembersRecoursively(object masterObject, object slaveObject, CopyMembersSettingsInfo settings, int currentDeep)
        {
            // Only a positive limit stops the walk. For example, a limit of 2 copies depth 0 and
            // depth 1 and returns at depth 2, while 0 or -1 never stop it.
            if (settings.MaxRecoursionDeep > 0 && currentDeep >= settings.MaxRecoursionDeep)
                return;

            Type t = masterObject.GetType();

            if (settings.CopyProperties)
            {
                foreach (PropertyInfo p in t.GetProperties())
                {
                    if (!p.CanRead) { continue; }

                    // Both sides are read up front so that the null-skip flags and the Important
                    // check can look at them before anything is written.
                    object ownValue = p.GetValue(masterObject, null);
                    object destValue = p.GetValue(slaveObject, null);

                    if (ownValue == null && settings.NotOverwriteMembersWhenSourceMemberIsNull) continue;
                    if (destValue == null && settings.NotOverwriteMemberWhenDestinationMemberIsNull) continue;

                    // A direct copy assigns the source reference, so an ICssValue instance ends up
                    // shared by the source and the destination rather than duplicated.
                    if (TypeIsDirectlyCopiable(p.PropertyType))
                    {
                        if (p.CanWrite)
                        {
                            if (CanCopyValue(destValue))
                                p.SetValue(slaveObject, ownValue, null);
                        }
                    }
                    else
                    {
                        // An ICloneable property is replaced by a clone when it is writable, and
                        // the Important check does not apply here. When it is read-only, it falls
                        // through to the member-by-member recursion into the existing destination
                        // value.
                        if (typeof(ICloneable).IsAssignableFrom(p.PropertyType))
                        {
                            if (p.CanWrite)
                            {
                                p.SetValue(slaveObject, (ownValue as ICloneable).Clone(), null);
                                continue;
                            }
                        }
                        else
                        {
                            // If the destination dictionary is null and writable, a new one is
                            // created with the type's parameterless constructor before the merge.
                            if (typeof(IDictionary).IsAssignableFrom(p.PropertyType))
                            {
                                if (destValue == null && p.CanWrite)
                                {
                                    p.SetValue(slaveObject, Activator.CreateInstance(p.PropertyType), null);
                                    destValue = p.GetValue(slaveObject, null);
                                }

                                // Source keys are added or overwrite, and keys
                                // found only in the destination stay.
                                IDictionary sourceDict = ownValue as IDictionary;
                                IDictionary destDict = destValue as IDictionary;

                                // Example: source {a:1, b:2} merged into destination {b:9, c:3}
                                // gives {a:1, b:2, c:3}.
                                foreach (object key in sourceDict.Keys)
                                {
                                    if (!destDict.Contains(key))
                                        destDict.Add(key, sourceDict[key]);
                                    else
                                        destDict[key] = sourceDict[key];
                                }

                                continue;
                            }

                            // Any other reference type gets an empty instance created when the
                            // destination is null and writable. Otherwise the existing destination
                            // object is kept and filled member by member instead of being
                            // replaced.
                            if (destValue == null && p.CanWrite)
                            {
                                p.SetValue(slaveObject, Activator.CreateInstance(p.PropertyType), null);
                                destValue = p.GetValue(slaveObject, null);
                            }
                        }

                        CopyMembersRecoursively(ownValue, destValue, settings, currentDeep + 1);
                    }
                }
            }

            // Fields are handled more simply than properties: there is no writability check and no
            // ICloneable or dictionary branch, and a null destination field is always created via
            // Activator before recursing.
            if (settings.CopyFields)
            {
                foreach (FieldInfo f in t.GetFields())
                {
                    object ownValue = f.GetValue(masterObject);
                    object destValue = f.GetValue(slaveObject);

                    if (ownValue == null && settings.NotOverwriteMembersWhenSourceMemberIsNull) continue;
                    if (destValue == null && settings.NotOverwriteMemberWhenDestinationMemberIsNull) continue;

                    if (TypeIsDirectlyCopiable(f.FieldType))
                    {
                        if (CanCopyValue(destValue))
                            f.SetValue(slaveObject, ownValue);
                        continue;
                    }

                    if (destValue == null)
                    {
                        f.SetValue(slaveObject, Activator.CreateInstance(f.FieldType));
                        destValue = f.GetValue(slaveObject);
                    }

                    CopyMembersRecoursively(ownValue, destValue, settings, currentDeep + 1);
                }
            }
        }

        /// <summary>
        /// Returns true when the destination is null, is not an ICssValue, or is an ICssValue whose
        /// Important flag is false.
        /// </summary>
        private static bool CanCopyValue(object destinationValue)
        {
            return destinationValue == null || !typeof(ICssValue).IsAssignableFrom(destinationValue.GetType())
                || !(destinationValue as ICssValue).Important;
        }

        /// <summary>
        /// Examples: int?, float, enums and string are directly copiable, and so is any type that
        /// implements ICssValue, while a plain class that does neither is walked recursively
        /// instead.
        /// </summary>
        private static bool TypeIsDirectlyCopiable(Type t)
        {
            if (IsNullable(t))
            {
                Type nullableType = Nullable.GetUnderlyingType(t);
                if (nullableType.IsValueType || nullableType == typeof(string))
                    return true;
            }

            if (t.IsValueType || t == typeof(string)) return true;

            if (t.GetInterfaces().Contains(typeof(ICssValue))) return true;

            return false;
        }

        /// <summary>
        /// True for int? (Nullable&lt;int&gt;), false for int or string.
        /// </summary>
        internal static bool IsNullable(this Type v)
        {
            return v.IsGenericType && v.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        /// <summary>
        /// This is a case-sensitive substring test anywhere in the text, so "bold !important" is
        /// true and "bold !IMPORTANT" is false.
        /// </summary>
        internal static bool IsImportant(this string source)
        {
            if (source == null) return false;
            return source.Contains("!important");
        }
    }
}
