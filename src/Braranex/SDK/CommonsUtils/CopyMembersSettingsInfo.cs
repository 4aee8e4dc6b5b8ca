/*
 * Settings holder for copying members: five values, set through the full constructor or through
 * the setters, plus the TypesToConsiderAsValue array. Nothing here reads them. The parameterless
 * constructor leaves CopyProperties, CopyFields and both null flags false, MaxRecoursionDeep at 0
 * and TypesToConsiderAsValue null.
 */
using System;

namespace Braranex.SDK.CommonsUtils
{
    public class CopyMembersSettingsInfo
    {
        public CopyMembersSettingsInfo() { }

        public CopyMembersSettingsInfo(int maxRecoursionDeep, bool copyProperties, bool copyFields, 
            bool notOverwriteMembersWhenSourceMemberIsNull, bool notOverwriteMemberWhenDestinationMemberIsNull)
        {
            this.MaxRecoursionDeep = maxRecoursionDeep;
            this.CopyProperties = copyProperties;
            this.CopyFields = copyFields;
            this.NotOverwriteMembersWhenSourceMemberIsNull = notOverwriteMembersWhenSourceMemberIsNull;
            this.NotOverwriteMemberWhenDestinationMemberIsNull = notOverwriteMemberWhenDestinationMemberIsNull;
        }

        public bool CopyProperties { get; set; }
        public bool CopyFields { get; set; }
        public bool NotOverwriteMembersWhenSourceMemberIsNull { get; set; }
        public bool NotOverwriteMemberWhenDestinationMemberIsNull { get; set; }
        public int MaxRecoursionDeep { get; set; }

        /// <summary>
        /// Members whose type implements one of these interfaces are assigned as values, not copied recursively.
        /// </summary>
        public Type[] TypesToConsiderAsValue { get; set; }
    }
}
