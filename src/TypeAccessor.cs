/*
 * Defines per-type member access for ObjectDataAccessor: the base class reads and writes a member
 * by name through reflection, and the reflection subclass adds listing of member names. Lookups
 * cover instance and static, public and non-public members, plus static members inherited from
 * base types.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Lanbera.ObjectDataAccess
{
    public class TypeAccessorReflection : TypeAccessor
    {
        /// <summary>
        /// Lists the names of every member kind, including methods and constructors, so overloaded
        /// names appear more than once. Exists only needs a Contains check on this list.
        /// </summary>
        public override List<string> GetMembers(object obj)
        {
            BindingFlags bindings = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            MemberInfo[] memberInfos = obj.GetType().GetMembers(bindings);

            List<string> members = new List<string>();
            foreach (MemberInfo memberInfo in memberInfos)
            {
                members.Add(memberInfo.Name);
            }

            return members;
        }
    }

    public abstract class TypeAccessor
    {
        public virtual object Get(object obj, string member)
        {
            return GetByReflection(obj, member);
        }

        public virtual object Set(object obj, string member, object value)
        {
            return SetByReflection(obj, member, value);
        }

        /// <summary>
        /// The base returns an empty list, so Exists finds no member for an accessor that does not
        /// override this.
        /// </summary>
        public virtual List<string> GetMembers(object obj)
        {
            return new List<string>();
        }

        protected object GetByReflection(object obj, string member)
        {
            MemberInfo memberInfo = GetMemberInfo(obj, member);

            if (memberInfo == null)
            {
                throw new Exception("No getter of name " + member + " found on " + (obj?.GetType()?.Name ?? "null"));
            }

            return UtilityReflection.GetFieldValueOrDefault(memberInfo, obj);
        }

        protected object SetByReflection(object obj, string member, object value)
        {
            MemberInfo memberInfo = GetMemberInfo(obj, member);

            if (memberInfo == null)
            {
                throw new Exception("No setter of name " + member + " found on " + (obj?.GetType()?.Name ?? "null"));
            }

            UtilityReflection.SetField(memberInfo, obj, value);
            // Returns the assigned value rather than obj, and ObjectDataAccessor.Set passes that
            // value back to its caller.
            return value;
        }

        #region Reflection

        protected MemberInfo GetMemberInfo(object obj, string member)
        {
            BindingFlags bindings = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

            MemberInfo[] infos = obj.GetType().GetMember(member, bindings);

            if (infos.Length == 0)
                throw new Exception($@"No member of name ""{member}"" found on DesignData");

            // When several members share the name, such as overloads, the first one reflection
            // returns is used.
            return infos[0];
        }

        #endregion
    }
}
