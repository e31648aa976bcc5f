/*
 * Resolves dotted member paths such as "a.b[first]" against arbitrary objects, reading, writing,
 * checking and copying members one segment at a time. A single instance, set through SetSingleton,
 * holds an accessorGetter that a subclass assigns in GeneratedSetup and that maps each runtime
 * type to a TypeAccessor doing the actual member access. Get walks every segment with
 * GetFieldValue, Set walks all but the last segment and hands the last one to SetFieldValue, and
 * Exists checks each name against the accessor's member list before stepping into it. Bracketed
 * segments pick an element out of a list or dictionary through GetIndexValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

using System.Text.RegularExpressions;
using QFSW.QC;

namespace Lanbera.ObjectDataAccess
{
    [CommandPrefix("ObjectDataAccessor.")]
    public abstract class ObjectDataAccessor {

        static ObjectDataAccessor instance;
        /// <summary>
        /// Logs an error when no instance has been set, but still returns null to the caller.
        /// </summary>
        public static ObjectDataAccessor Instance
        {
            get
            {
                if (instance == null)
                { 
                    DLogger.Error(319, "Tried to access ObjectDataAccessor before it was set to anything."); 
                }
                return instance;
            }
        }
        public static void SetSingleton(ObjectDataAccessor objectDataAccessor)
        {
            instance = objectDataAccessor;
        }

        /// <summary>
        /// Maps a runtime type to the accessor used for it. GeneratedSetup must assign it, since
        /// every lookup through GetTypeAccessor invokes it.
        /// </summary>
        protected Func<Type, TypeAccessor> accessorGetter;
        protected abstract void GeneratedSetup();

        /// <summary>
        /// Group 1 is the name and group 2 is the optional text inside a trailing bracket pair. For
        /// example, "items[last]" gives "items" and "last", while "stats" gives "stats" and a
        /// failed group 2.
        /// </summary>
        Regex regexParameter = new Regex(@"([^\[]+)(?:\[([^\]]+)\])?$");

        public ObjectDataAccessor()
        {
            // Runs the subclass setup from the base constructor so accessorGetter is ready before
            // any lookup. Subclass field initializers have already run at this point, so the setup
            // can use them.
            GeneratedSetup();
        }

        public object Get(object obj, string text)
        {
            object currentObj = obj;

            // Splits on every dot, so a member name or index text containing a dot is cut into
            // separate segments.
            string[] parameters = text.Split('.');

            foreach (string parameter in parameters)
            {
                // Once a step yields null, each later GetFieldValue returns null, so a null
                // partway through the chain gives null instead of throwing.
                currentObj = GetFieldValue(currentObj, parameter);
            }

            return currentObj;
        }

        public List<string> GetMembers(object obj)
        {
            return GetTypeAccessor(obj).GetMembers(obj);
        }

        /// <summary>
        /// Returns whatever the accessor's Set returns for the last segment. For the reflection
        /// accessor that is the assigned value, not the owning object.
        /// </summary>
        public object Set(object obj, string text, object value)
        {
            object currentObj = obj;

            string[] parameters = text.Split('.');

            for (int i = 0, parameterCount = parameters.Length; i < parameterCount; i++)
            {
                if (i == parameters.Length - 1)
                {
                    // The last segment goes to SetFieldValue whole, without the bracket parsing
                    // that GetFieldValue applies.
                    currentObj = SetFieldValue(currentObj, parameters[i], value);
                }
                else 
                {
                    currentObj = GetFieldValue(currentObj, parameters[i]);
                }
            }

            return currentObj;
        }

        /// <summary>
        /// path gathers each visited segment with a leading dot, so "a.b" becomes ".a.b", and it
        /// marks a null result with "(null)". A null at the final segment still returns true, while
        /// a null earlier makes the next check return false.
        /// </summary>
        public bool Exists(object obj, string text, out string path)
        {
            path = "";
            object currentObj = obj;

            string[] parameters = text.Split('.');

            foreach (string parameter in parameters)
            {
                path += "." + parameter;
                if (ExistsFieldValue(currentObj, parameter))
                {
                    currentObj = GetFieldValue(currentObj, parameter);

                    if (currentObj == null)
                    {
                        path += "(null)";
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// For each member path, copies b's value onto a, converting it to the runtime type of a's
        /// current value when both are non-null. A null in b is written as null. Members are
        /// handled one at a time, so a failure is logged and the remaining members still run.
        /// Returns a itself.
        /// </summary>
        public object OverrideAWithB(object a, object b, List<string> memberNames)
        {

            foreach(string memberName in memberNames)
            {
                try
                {
                    object bObj = Get(b, memberName);
                    if (bObj != null)
                    {
                        object aObj = Get(a, memberName);
                        if (aObj != null)
                        {
                            Type aType = aObj.GetType();
                            bObj = CastingHelper.Instance.GetValueAsType(bObj, aType);
                        }
                    }

                    Set(a, memberName, bObj);
                }
                catch(Exception e)
                {
                    DLogger.Error(719, $"Couldn't overwrite a's {memberName} ({a.GetType().FullName}) with b's {memberName} ({b.GetType().FullName}). Skipping over this memberInfo and continuing. Exception: {e}", ProcessTag.IGPSE);
                }
            }

            return a;
        }

        /// <summary>
        /// Reads the name part through the type's accessor, then applies the bracket part, if
        /// present, to the result. For example, "items[last]" reads items and then its final
        /// element.
        /// </summary>
        object GetFieldValue(object obj, string parameter)
        {
            if (obj == null) 
            { 
                return null; 
            }

            Match match = regexParameter.Match(parameter);
            Group mainGroup = match.Groups[1];
            Group indexGroup = match.Groups[2];

            object currentObj = GetTypeAccessor(obj).Get(obj, mainGroup.Value);
            if (indexGroup.Success)
            {
                currentObj = GetIndexValue(currentObj, indexGroup.Value);
            }

            return currentObj;
        }

        /// <summary>
        /// Only the name part is checked here. The bracket part is ignored and resolved later by
        /// GetFieldValue.
        /// </summary>
        bool ExistsFieldValue(object obj, string parameter)
        {
            if (obj == null)
            {
                return false;
            }

            Match match = regexParameter.Match(parameter);
            Group mainGroup = match.Groups[1];

            List<string> members = GetTypeAccessor(obj).GetMembers(obj);
            return members.Contains(mainGroup.Value);
        }

        object SetFieldValue(object obj, string parameter, object value)
        {
            if (obj == null) 
            { 
                return null; 
            }

            return GetTypeAccessor(obj).Set(obj, parameter, value);
        }

        object GetIndexValue(object obj, string indexText)
        {
            // Lowercasing lets "First" or "LAST" match the keywords, and it also means dictionary
            // keys are looked up in lowercase.
            indexText = indexText.ToLower();

            if (obj is IList objList)
            {
                // An empty list gives null instead of an out-of-range error.
                if (objList.Count == 0) 
                { 
                    return null; 
                }

                int index = 0;

                if (indexText == "any")
                {
                    index = utility.RandomRange(0, objList.Count - 1);
                }
                else if (indexText == "first")
                {
                    index = 0;
                }
                else if (indexText == "last")
                {
                    index = objList.Count - 1;
                }
                else
                {
                    // Text that is not a number leaves index at 0, so it selects the first
                    // element.
                    int.TryParse(indexText, out index);
                }

                // A negative or too-large index is not returned here. It falls through to the
                // dictionary check and, for a list, ends in the exception below.
                if (index >= 0 && index < objList.Count)
                {
                    return objList[index];
                }
            }

            if (obj is IDictionary objDict)
            {
                if (objDict.Count == 0)
                {
                    return null; 
                }

                // Only a string key equal to the lowercased text can match.
                if (objDict.Contains(indexText))
                {
                    return objDict[indexText];
                }
            }

            throw new Exception($"No such indexer accepted for instance {obj}.");
        }

        /// <summary>
        /// Logs when no accessor maps to the type, but still returns null to the caller.
        /// </summary>
        TypeAccessor GetTypeAccessor(object obj)
        {
            Type objType = obj.GetType();
            TypeAccessor objAccessor = accessorGetter.Invoke(objType);

            if (objAccessor == null)
            {
                DLogger.Error(720, $"No Accessor found for {obj} of type {objType}.", ProcessTag.IGPSE);
            }

            return objAccessor;
        }
    }
}
